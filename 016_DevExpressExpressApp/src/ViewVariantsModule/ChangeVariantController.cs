/*
 * Lets the user switch a list view between the variants listed under its Variants model node.
 * Before the frame shows a list view, OnViewChanging enables the action only if the view has more
 * than one variant. It then fills one choice per variant, with the variant's ViewID as Data, and
 * selects the one named by the Current attribute. Executing a choice stores it in Current and
 * replaces the frame's view with the chosen list view. A one-shot ViewChanged handler reopens the
 * saved variant, and the isChangeVariant flag keeps the switch from triggering it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Localization;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.ViewVariantsModule {
    public class ChangeVariantController : Controller {
        private IContainer components;
        /// <summary>
        /// Variants node of the last list view that had variants. It is kept while moving among its
        /// variants so the choices stay available.
        /// </summary>
        private DictionaryNode variantsNode = null;
        private SingleChoiceAction changeVariantAction;
        /// <summary>
        /// True only while ChangeVariant calls Frame.SetView, so Frame_ViewChanged ignores the view
        /// change it causes.
        /// </summary>
        private bool isChangeVariant;
        
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.changeVariantAction = new DevExpress.ExpressApp.Actions.SingleChoiceAction(this.components);
            // 
            // changeVariantAction
            // 
            this.changeVariantAction.Id = "ChangeVariant";
            this.changeVariantAction.Caption = "View";
            this.changeVariantAction.Category = "View";
            this.changeVariantAction.ToolTip = "Switch current view representation";
            this.changeVariantAction.Execute += new DevExpress.ExpressApp.Actions.SingleChoiceActionExecuteEventHandler(this.changeVariantAction_OnExecute);
        }
        private void changeVariantAction_OnExecute(object sender, SingleChoiceActionExecuteEventArgs args) {
            ChangeVariant(args);
        }
        private void Frame_ViewChanging(object sender, EventArgs e) {
            OnViewChanging(((ViewChangingEventArgs)e).View);
        }
        /// <summary>
        /// Changes view variant
        /// </summary>        
        protected virtual void ChangeVariant(SingleChoiceActionExecuteEventArgs args) {
            string viewId = (string)args.SelectedChoiceActionItem.Data;
            // With no view shown the ID is empty, so any chosen variant counts as a change.
            string currentViewId = (Frame.View == null) ? "" : Frame.View.Info.GetAttributeValue("ID");
            if (viewId != currentViewId) {
                // A variant's ViewID must name a ListView node under Views; otherwise an exception
                // is thrown before Current is changed.
                DictionaryNode viewInfoNode = Application.Model.RootNode.GetChildNode("Views").FindChildNode("ListView", "ID", viewId);
                if (viewInfoNode == null) {
                    throw new ArgumentNullException(ExceptionLocalizerTemplate<SystemExceptionResourceLocalizer, ExceptionId>.GetExceptionMessage(ExceptionId.ViewNodeIsNull, viewId));
                }
                variantsNode.SetAttribute("Current", args.SelectedChoiceActionItem.Id);
                View newView = null;
                // A nested list view bound to a master object's collection is recreated with a new
                // property collection source. It uses the same object space, master object and
                // member, so the new variant shows the same detail collection.
                if (((ListView)Frame.View).CollectionSource is PropertyCollectionSource) {
                    PropertyCollectionSource oldPropertyCollectionSource = ((ListView)Frame.View).CollectionSource as PropertyCollectionSource;
                    PropertyCollectionSource newPropertyCollectionSource = Application.CreatePropertyCollectionSource(oldPropertyCollectionSource.ObjectSpace, oldPropertyCollectionSource.MasterObjectType,
                                                                  oldPropertyCollectionSource.MasterObject, oldPropertyCollectionSource.MemberInfo, viewInfoNode.GetAttributeValue("ID"));
                    newView = Application.CreateListView(viewInfoNode, newPropertyCollectionSource, Frame.View.IsRoot);
                }
                else {
                    // Other list views are opened through a shortcut built from the current object
                    // type and the variant's view ID.
                    ViewShortcut shortcut = new ViewShortcut();
                    if(Frame.View != null) {
                        shortcut.ObjectClassName = Frame.View.ObjectTypeInfo.Name;
                    }
                    shortcut.ViewId = viewInfoNode.GetAttributeValue("ID");
                    newView = Application.ProcessShortcut(shortcut);
                }
                isChangeVariant = true;
                try {
                    Frame.SetView(newView);
                }
                finally {
                    isChangeVariant = false;
                }
            }
        }
        private void Frame_ViewChanged(object sender, EventArgs e) {
            if (isChangeVariant)
                return;
            // Detaches itself, so the check below runs only on the first view change after the
            // items were filled.
            Frame.ViewChanged -= new EventHandler(Frame_ViewChanged);
            // If the saved Current variant is not the view just shown, executes it so the frame
            // switches to that variant.
            if ((changeVariantAction.SelectedItem != null) && ((string)changeVariantAction.SelectedItem.Data) != Frame.View.Id) {
                changeVariantAction.DoExecute(changeVariantAction.SelectedItem);
            }
        }
        private void FillVariantsActionItems() {
            ChoiceActionItem currentItem = null;
            changeVariantAction.BeginUpdate();
            string currentVariant = variantsNode.GetAttributeValue("Current");
            try {
                changeVariantAction.Items.Clear();
                ChoiceActionItem item;
                foreach (DictionaryNode vi in variantsNode.ChildNodes) {
                    // Data holds the variant's ViewID, which ChangeVariant uses to find the view
                    // node; the variant's ID attribute is compared with Current to pick the
                    // selected item.
                    item = new ChoiceActionItem(vi, vi.GetAttributeValue("ViewID"));
                    changeVariantAction.Items.Add(item);
                    if (currentVariant == vi.GetAttributeValue("ID")) {
                        currentItem = item;
                    }
                }
                Frame.ViewChanged += new EventHandler(Frame_ViewChanged);
            }
            finally {
                changeVariantAction.EndUpdate();
            }
            if (currentItem != null)
                changeVariantAction.SelectedItem = currentItem;
        }
        protected void OnViewChanging(View view) {
            changeVariantAction.Active["isListView"] = view is ListView;
            if (view is ListView) {
                bool viewCreatedByVariants = false;
                if (view != null) {
                    // True when the incoming view is one of the listed variants, that is, it was
                    // opened by a switch.
                    viewCreatedByVariants = (Enumerator.Find(changeVariantAction.Items, delegate(ChoiceActionItem item) {
                        return ((string)item.Data) == view.Id;
                    }) != null);
                    DictionaryNode variantsNode = view.Info.FindChildNode("Variants");
                    // Fewer than two variants leaves nothing to switch to. Such a view keeps the
                    // previous variants node only if it is one of those variants, so the action
                    // still offers its siblings.
                    if ((variantsNode != null) && (variantsNode.ChildNodeCount > 1)) {
                        this.variantsNode = variantsNode;
                        FillVariantsActionItems();
                    }
                    else if (!viewCreatedByVariants)
                        this.variantsNode = null;
                }
                else {
                    this.variantsNode = null;
                    changeVariantAction.Items.Clear();
                }
                bool hasVariants = (this.variantsNode != null) && (this.variantsNode.ChildNodeCount > 1);
                changeVariantAction.Active["HasVariants"] = hasVariants;
            }
        }
        protected override void OnActivated() {
            base.OnActivated();
            Frame.ViewChanging += new EventHandler(Frame_ViewChanging);
        }
        protected override void OnDeactivating() {
            Frame.ViewChanging -= new EventHandler(Frame_ViewChanging);
            base.OnDeactivating();
        }
        public ChangeVariantController() {
            InitializeComponent();
            RegisterActions(components);
        }
        [Obsolete("Use ChangeVariantAction instead.")]
        public SingleChoiceAction Action {
            get { return ChangeVariantAction; }
        }
        public SingleChoiceAction ChangeVariantAction {
            get { return changeVariantAction; }
        }
    }
}
