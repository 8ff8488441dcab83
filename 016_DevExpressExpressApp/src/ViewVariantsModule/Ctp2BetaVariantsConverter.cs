/*
 * Rewrites list views saved in an older diffs format, where the view's only child is a
 * _NODEVARIANTS node, into the current form. The Default entry's settings and children merge into
 * the view itself. Every other entry becomes a copy of the view's attributes with ID "<view
 * ID>_<VariantID>", takes the entry's attributes and children, and is listed under
 * Variants/Variant with its caption and new ViewID. The old node is then removed and
 * OldVariantsFound is set.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.ViewVariantsModule {
    public class Ctp2BetaVariantsConverter {
        private bool isOldVariantsFound = false;
        private void SetIsNew(DictionaryNode node) {
            node.SetAttribute("IsNewNode", true);
            for(int i = 0; i < node.ChildNodeCount; i++) {
                SetIsNew(node.ChildNodes[i]);
            }
        }
        private void ConvertView(DictionaryNode viewNode) {
            // Only views whose single child is the old variants node are converted; any other view
            // is left unchanged.
            if(viewNode.ChildNodeCount != 1) {
                return;
            }
            DictionaryNode variantsNode = viewNode.ChildNodes[0];
            if(variantsNode.Name != "_NODEVARIANTS") {
                return;
            }
            isOldVariantsFound = true;
            string id = variantsNode.GetAttributeValue("Current");
            if(!string.IsNullOrEmpty(id)) {
                viewNode.GetChildNode("Variants").SetAttribute("Current", id);
            }
            for(int i = 0; i < variantsNode.ChildNodeCount; i++) {
                DictionaryNode variantNode = variantsNode.ChildNodes[i];
                DictionaryNode newNode = null;
                string viewId = variantNode.GetAttributeValue("VariantID");
                string caption = variantNode.GetAttributeValue("VariantCaption");
                if(viewId == "Default") {
                    newNode = viewNode;
                    if(!string.IsNullOrEmpty(caption)) {
                        viewNode.GetChildNode("Variants").GetChildNode("Variant", "ID", viewId).SetAttribute("Caption", caption);
                    }
                }
                else {
                    // Example: a view with ID "Task_ListView" and an entry with VariantID "Brief"
                    // yield a sibling node with ID "Task_ListView_Brief".
                    newNode = viewNode.Parent.AddChildNode(viewNode.Name);
                    foreach(DictionaryAttribute attr in viewNode.Attributes) {
                        attr.CopyTo(newNode.AddAttribute(attr.Name));
                    }
                    string newId = viewNode.GetAttributeValue("ID") + "_" + viewId;
                    newNode.SetAttribute("ID", newId);
                    newNode.SetAttribute("IsNewNode", true);
                    DictionaryNode variantNodeInfo = viewNode.GetChildNode("Variants").GetChildNode("Variant", "ID", viewId);
                    variantNodeInfo.SetAttribute("Caption", caption);
                    variantNodeInfo.SetAttribute("ViewID", newId);
                    variantNodeInfo.SetAttribute("IsNewNode", true);
                }
                // Entry attributes other than its ID and caption overwrite or extend those of the
                // target node.
                foreach(DictionaryAttribute attribute in variantNode.Attributes) {
                    if(attribute.Name != "VariantID" && attribute.Name != "VariantCaption") {
                        DictionaryAttribute newAttribute = newNode.FindAttribute(attribute.Name);
                        if(newAttribute == null) {
                            newAttribute = newNode.AddAttribute(attribute.Name);
                        }
                        attribute.CopyTo(newAttribute);
                    }
                }
                for(int j = variantNode.ChildNodeCount - 1; j >= 0; j--) {
                    newNode.AddChildNode(variantNode.ChildNodes[j]);
                }
                // Copies are flagged when created, so the whole copied subtree, moved children
                // included, is marked IsNewNode here; the Default view is marked only if it
                // already carried the flag.
                if(newNode.GetAttributeBoolValue("IsNewNode")) {
                    SetIsNew(newNode);
                }
            }
            viewNode.RemoveChildNode(variantsNode);
        }
        public void Convert(Dictionary model) {
            DictionaryNode viewsNode = model.RootNode.FindChildNode("Views");
            if(viewsNode != null) {
                // Iterates a snapshot because converting adds sibling view nodes to this
                // collection; the added copies are not visited.
                foreach(DictionaryNode viewNode in new List<DictionaryNode>(viewsNode.ChildNodes)) {
                    if(viewNode.Name == "ListView") {
                        ConvertView(viewNode);
                    }
                }
            }
        }
        public bool OldVariantsFound {
            get { return isOldVariantsFound; ; }
            set { isOldVariantsFound = value; }
        }
    }
}
