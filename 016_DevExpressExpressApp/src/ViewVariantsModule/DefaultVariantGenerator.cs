/*
 * Gives a list view model node a Variants child with Current set to Default and a Variant entry
 * Default whose ViewID is the view's own ID, so the view has a variant pointing to itself.
 */
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.InfoGenerators;

namespace DevExpress.ExpressApp.ViewVariantsModule {
    public class DefaultVariantGenerator : ViewCustomizer<ListViewInfoNodeWrapper> {
        protected override void OnView(ListViewInfoNodeWrapper info) {
            DictionaryNode variantsNode = info.Node.GetChildNode("Variants");
            variantsNode.SetAttribute("Current", "Default");
            DictionaryNode variantNode = variantsNode.GetChildNode("Variant");
            variantNode.AddAttribute("ID", "Default");
            variantNode.AddAttribute("Caption", "Default");
            variantNode.AddAttribute("ViewID", info.Id);
        }
    }
}
