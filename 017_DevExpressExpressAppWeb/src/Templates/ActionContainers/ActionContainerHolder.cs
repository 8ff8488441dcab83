/*
 * A web panel that hosts action containers declared as child markup and shows the action items
 * registered for them. Nearly all state lives in a WebActionContainerHolderImpl created in the
 * constructor. Style, orientation, wrapping, items, registration and update batching are passed
 * straight through to it. The panel rebuilds the container control when ASP.NET creates child
 * controls, and hides itself before rendering when none of its action items is visible.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Actions;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [System.Drawing.ToolboxBitmap(typeof(WebApplication), "Resources.ActionContainers.MenuActionsHolder.bmp")]
    [ToolboxItem(true)]
    [DevExpress.Utils.ToolboxTabName("DX.9.1: XAF Action Containers")]
    [Designer(typeof(ActionContainerHolderDesigner))]
    [ParseChildren(true, "ChildActionContainers")]
    [PersistChildren(true)]
    public class ActionContainerHolder : Panel, IWebActionContainerHolder {
        internal WebActionContainerHolderImpl impl;
        private IList<WebActionContainer> actionContainers;
        private WebActionContainerList childActionContainers;
        private bool isPrerendered;
        /// <summary>
        /// Stops at the first visible item; with no items, or none visible, it returns false.
        /// </summary>
        private bool IsContainerVisible() {
            bool result = false;
            foreach (ActionItem actionItem in ActionItems) {
                if (actionItem.IsVisible) {
                    result = true;//This holder's content won't be empty.
                    break;
                }
            }
            return result;
        }
        protected override void CreateChildControls() {
            base.CreateChildControls();
            // Rebuilds the container control whenever ASP.NET creates this panel's child controls,
            // after the base class has done its part.
            impl.RecreateContainerControl();
        }
        protected override void OnPreRender(EventArgs e) {
            // The flag tells Render that this stage already ran. Visibility is set last, from the
            // items' state at this point, so if every item is hidden the whole panel is hidden.
            isPrerendered = true;
            base.OnPreRender(e);
            Visible = IsContainerVisible();
        }
        protected override void Render(HtmlTextWriter writer) {
            // If the prerender stage did not run for this control, it is run here so visibility is
            // still decided before output.
            if (!isPrerendered) {
                OnPreRender(EventArgs.Empty);
            }
            base.Render(writer);
        }
        public ActionContainerHolder() {
            // The list gets this holder, so every container added to it, including those parsed
            // from markup, receives this panel as owner and its position as index.
            childActionContainers = new WebActionContainerList(this);
            impl = new WebActionContainerHolderImpl(this);
        }
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false)]
        public ArrayList ChildActionContainers {
            get {
                return childActionContainers;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<WebActionContainer> ActionContainers {
            get {
                // Built once, on first read, as a copy of ChildActionContainers; containers added
                // to the child list afterwards do not appear here.
                if (actionContainers == null) {
                    actionContainers = new List<WebActionContainer>();
                    foreach (WebActionContainer actionContainer in childActionContainers) {
                        actionContainers.Add(actionContainer);
                    }
                }
                return actionContainers;
            }
        }
        internal string GetUpdateScript(ControlUpdateReason reason, string category) {
            return impl.GetUpdateScript(reason, category);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IActionContainerControlBuilder Builder {
            get { return impl.Builder; }
        }
        [DefaultValue(ActionContainerStyle.Buttons)]
        public ActionContainerStyle ContainerStyle {
            get { return impl.ContainerStyle; }
            set { impl.ContainerStyle = value; }
        }
        [DefaultValue(ActionItemPaintStyle.Default)]
        public ActionItemPaintStyle ImageTextStyle {
            get { return impl.ImageTextStyle; }
            set { impl.ImageTextStyle = value; }
        }
        [DefaultValue(ActionContainerOrientation.Horizontal)]
        public ActionContainerOrientation Orientation {
            get { return impl.Orientation; }
            set { impl.Orientation = value; }
        }
        [DefaultValue(false)]
        public bool Wrapped {
            get { return impl.Wrapped; }
            set { impl.Wrapped = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<ActionItem> ActionItems {
            get { return impl.ActionItems; }
        }
        public override void Dispose() {
            // The finally block makes base.Dispose run even if the implementation's Dispose
            // throws; clearing impl keeps a second call from disposing it again.
            try {
                if (impl != null) {
                    impl.Dispose();
                    impl = null;
                }
            }
            finally {
                base.Dispose();
            }
        }
        void IWebActionContainerHolder.RecreateContainerControl() {
            impl.RecreateContainerControl();
        }
        public void Register(IActionContainer container, int containerIndex, ActionBase action) {
            impl.Register(container, containerIndex, action);
        }
        public ReadOnlyCollection<ActionBase> Actions {
            get { return impl.Actions; }
        }
        public void BeginUpdate() {
            impl.BeginUpdate();
        }
        public void EndUpdate() {
            impl.EndUpdate();
        }
    }
}
