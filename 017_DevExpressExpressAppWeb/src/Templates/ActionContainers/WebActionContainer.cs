/*
 * A Panel-based action container that hands its actions, style settings, builder, child-control
 * creation and update script to a WebActionContainerHolderImpl. While Owner is set, every
 * delegated member uses the owner's implementation instead of the container's own, so containers
 * in one holder share it. The ActionItemCreated subscription follows Impl: it is removed before
 * the owner changes and added after, and the implementation's event is re-raised as this
 * container's own. Dispose releases only the container's own implementation and clears its
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Utils;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxMenu;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [ToolboxBitmap(typeof(WebApplication), "Resources.ActionContainers.WrappedHorizontalActionContainer.bmp")]
    [Designer(typeof(WebActionContainerDesigner))]
    [ToolboxTabName("DX.9.1: XAF Action Containers")]
    [ToolboxItem(true)]
    public class WebActionContainer : Panel, IActionContainer, ISupportUpdate, IDisposable, INamingContainer, ITestableContainer, ISupportCallbackUpdate {
        /// <summary>
        /// Null means the container works through its own implementation held in impl.
        /// </summary>
        private ActionContainerHolder owner;
        private string containerId;
        private WebActionContainerHolderImpl impl;
        private int indexWithinHolder;
        /// <summary>
        /// The getter prefers Owner.impl, but the setter only writes this container's field, so
        /// setting Impl while owned does not change what the getter returns.
        /// </summary>
        private WebActionContainerHolderImpl Impl {
            get {
                if(Owner != null) {
                    return Owner.impl;
                } else {
                    return impl;
                }
            }
            set { impl = value; }
        }
        private void impl_ActionItemCreated(object sender, ActionItemCreatedEventArgs args) {
            OnActionItemCreated(args);
        }
        private void SubscribeToImplEvents() {
            if(Impl != null) {
                Impl.ActionItemCreated += new EventHandler<ActionItemCreatedEventArgs>(impl_ActionItemCreated);
            }
        }
        private void UnsubscribeFromImplEvents() {
            if(Impl != null) {
                // Removing a freshly created delegate works because delegates compare equal when
                // they have the same target and method.
                Impl.ActionItemCreated -= new EventHandler<ActionItemCreatedEventArgs>(impl_ActionItemCreated);
            }
        }
        private void OnOwnerChanging() {
            UnsubscribeFromImplEvents();
        }
        private void OnOwnerChanged() {
            SubscribeToImplEvents();
        }
        protected override void CreateChildControls() {
            base.CreateChildControls();
            // Runs after the base so the implementation rebuilds its container control into a
            // freshly created child set; with an owner it is the owner's implementation that
            // rebuilds.
            Impl.RecreateContainerControl();
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ActionContainerHolder Owner {
            get { return owner; }
            set {
                // Assigning the current owner again is skipped, which keeps the handler from being
                // subscribed twice to the same implementation.
                if(owner != value) {
                    // Unsubscribing has to happen before owner changes because Impl resolves
                    // through Owner; in the opposite order the handler would stay on the old
                    // implementation.
                    OnOwnerChanging();
                    owner = value;
                    OnOwnerChanged();
                }
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HasActiveActions {
            get {
                // Returns on the first active action, so an empty list or a list with no active
                // actions yields false.
                foreach(ActionBase ba in Impl.Actions) {
                    if(ba.Active) {
                        return true;
                    }
                }
                return false;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int IndexWithinHolder {
            get { return indexWithinHolder; }
            set { indexWithinHolder = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IActionContainerControlBuilder Builder {
            get {
                return Impl.Builder;
            }
        }
        [DefaultValue(typeof(ActionContainerStyle), "Buttons")]
        public ActionContainerStyle ContainerStyle {
            get {
                return Impl.ContainerStyle;
            }
            set {
                Impl.ContainerStyle = value;
            }
        }
        [DefaultValue(ActionItemPaintStyle.Default)]
        public ActionItemPaintStyle ImageTextStyle {
            get {
                return Impl.ImageTextStyle;
            }
            set {
                Impl.ImageTextStyle = value;
            }
        }
        [DefaultValue(typeof(ActionContainerOrientation), "Horizontal")]
        public ActionContainerOrientation Orientation {
            get {
                return Impl.Orientation;
            }
            set {
                Impl.Orientation = value;
            }
        }
        [DefaultValue(false)]
        public bool Wrapped {
            get {
                return Impl.Wrapped;
            }
            set {
                Impl.Wrapped = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<ActionItem> ActionItems {
            get {
                return Impl.ActionItems;
            }
        }
        /// <summary>
        /// The constructor creates and subscribes to the container's own implementation; it serves
        /// until an owner is assigned.
        /// </summary>
        public WebActionContainer()
            : base() {
            Impl = new WebActionContainerHolderImpl(this);
            SubscribeToImplEvents();
        }
        public override void Dispose() {
            try {
                // Unsubscribing uses Impl, meaning the owner's implementation if owned, while only
                // the private impl field is disposed, never the owner's.
                UnsubscribeFromImplEvents();
                if(impl != null) {
                    impl.Dispose();
                    impl = null;
                }
                // Drops external subscribers so the disposed container no longer holds references
                // to them.
                actionItemCreated = null;
            } finally {
                // The finally block still disposes the Panel if unsubscribing or disposing the
                // implementation throws.
                base.Dispose();
            }
        }
        public string ContainerId {
            get {
                return containerId;
            }
            set {
                containerId = value;
            }
        }
        public void Register(ActionBase action) {
            // The container and its IndexWithinHolder are passed along, which lets a shared
            // implementation tell which container an action was registered from.
            Impl.Register(this, IndexWithinHolder, action);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public System.Collections.ObjectModel.ReadOnlyCollection<ActionBase> Actions {
            get { return Impl.Actions; }
        }
        public void BeginUpdate() {
            Impl.BeginUpdate();
        }
        public void EndUpdate() {
            Impl.EndUpdate();
        }
        ITestable[] ITestableContainer.GetTestableControls() {
            return Impl.GetTestableControls(this);
        }
        public string GetUpdateScript(ControlUpdateReason reason) {
            if(Owner != null) {
                ActionContainerHolder controlWithActionContainerHolder = Owner;
                // With an owner, the holder builds the script and picks this container by
                // ContainerId, so that id has to match what the holder uses.
                return controlWithActionContainerHolder.GetUpdateScript(reason, ContainerId);
            } else {
                return Impl.GetUpdateScript(reason);
            }
        }
        /// <summary>
        /// A private backing event lets Dispose clear every subscriber at once, which the public
        /// add and remove accessors alone could not do.
        /// </summary>
        private event EventHandler<ActionItemCreatedEventArgs> actionItemCreated;
        public event EventHandler<ActionItemCreatedEventArgs> ActionItemCreated {
            add { actionItemCreated += value; }
            remove { actionItemCreated -= value; }
        }
        protected virtual void OnActionItemCreated(ActionItemCreatedEventArgs args) {
            if(actionItemCreated != null) {
                actionItemCreated(this, args);
            }
        }
    }
}
