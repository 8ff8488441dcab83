/*
 * Holds the actions registered with an owner web control and turns them into one child control
 * through a builder chosen by the container style. Each Register call subscribes to the action's
 * exception event and has the builder create an action item. It records that item per container
 * for tests, then rebuilds the child control unless a BeginUpdate/EndUpdate bracket is open.
 * Orientation, wrapping and image-text style are pushed into the builder, and changing the style
 * replaces the builder outright. Callback update scripts are gathered from the items, optionally
 * filtered by category.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Collections.ObjectModel;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using System.Runtime.CompilerServices;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class WebActionContainerHolderImpl: IWebActionContainerHolder {
        /// <summary>
        /// Nesting depth of BeginUpdate calls; rebuilding is deferred while it is above zero.
        /// </summary>
        private int updateCount = 0;
        private Control owner;
        private List<ActionBase> actions = new List<ActionBase>();
        /// <summary>
        /// Items grouped by the container they were registered for, read by GetTestableControls.
        /// </summary>
        private Dictionary<IActionContainer, List<ITestable>> testableControls = new Dictionary<IActionContainer, List<ITestable>>();
        private IActionContainerControlBuilder builder;
        private ActionContainerStyle style = ActionContainerStyle.Buttons;
        private ActionContainerOrientation orientation = ActionContainerOrientation.Horizontal;
        private ActionItemPaintStyle imageTextStyle;
        private bool wrapped = false;
        /// <summary>
        /// The child control added last, so the next rebuild can remove it from the owner first.
        /// </summary>
        private Control lastCtreatedControl;
        private List<ActionItem> actionItems = new List<ActionItem>();
        private EventHandler<ActionItemCreatedEventArgs> actionItemCreated;

        public WebActionContainerHolderImpl(Control owner) {
            this.owner = owner;
        }
        /// <summary>
        /// Creates the builder lazily, then builds; the builder exposes the resulting control.
        /// </summary>
        private Control CreateContainerControl() {
            EnsureControlBuilder();
            builder.BuildControl();
            return builder.Control;
        }
        private void EnsureControlBuilder() {
            if(builder == null) {
                RecreateActionContainerControlBuilder();
            }
        }
        private void UnsubscribeFromControlBuilderEvents() {
            builder.ActionItemCreated -= new EventHandler<ActionItemCreatedEventArgs>(builder_ActionItemCreated);
        }
        private void SubscribeToControlBuilderEvents() {
            builder.ActionItemCreated += new EventHandler<ActionItemCreatedEventArgs>(builder_ActionItemCreated);
        }
        private void builder_ActionItemCreated(object sender, ActionItemCreatedEventArgs e) {
            OnActionItemCreated(e);
        }
        /// <summary>
        /// Copies the current layout settings onto the builder, and wrapping applies only to
        /// builders that implement ISupportWrappedLayout. Without a builder it does nothing, and
        /// the settings are applied when a builder is created.
        /// </summary>
        private void SetupControlBuilder() {
            if(builder != null) {
                builder.Orientation = Orientation;
                builder.ImageTextStyle = ImageTextStyle;
                ISupportWrappedLayout wrappedBuilder = builder as ISupportWrappedLayout;
                if(wrappedBuilder != null) {
                    wrappedBuilder.Wrapped = Wrapped;
                }
            }
        }
        /// <summary>
        /// The old builder is unsubscribed and disposed before it is replaced, so its
        /// ActionItemCreated no longer reaches this holder. Toolbar style uses the menu builder,
        /// and links use the default builder with the LinkButton skin. Buttons, or any other value,
        /// use the plain default builder.
        /// </summary>
        private void RecreateActionContainerControlBuilder() {
            if(builder != null) {
                UnsubscribeFromControlBuilderEvents();
                builder.Dispose();
            }
            switch(ContainerStyle) {
                case ActionContainerStyle.ToolBar:
                    builder = new MenuActionContainerControlBuilder();
                    break;
                case ActionContainerStyle.Links:
                    DefaultActionContainerControlBuilder linkBuilder = new DefaultActionContainerControlBuilder();
                    linkBuilder.SkinID = "LinkButton";
                    builder = linkBuilder;
                    break;
                case ActionContainerStyle.Buttons:
                default:
                    builder = new DefaultActionContainerControlBuilder();
                    break;
            }
            SubscribeToControlBuilderEvents();
            SetupControlBuilder();
        }
        /// <summary>
        /// Failures of every registered action are routed to the shared exception handler.
        /// </summary>
        private void action_ExecutionException(object sender, HandleExceptionEventArgs e) {
            ActionExceptionHandler.HandleException(e);
        }
        protected virtual void OnActionItemCreated(ActionItemCreatedEventArgs e) {
            // Copying the delegate to a local keeps the null check and the call on the same value
            // even if a handler is removed in between.
            EventHandler<ActionItemCreatedEventArgs> handler = actionItemCreated;
            if(handler != null) {
                handler(this, e);
            }
        }
        #region IWebActionContainerHolder Members
        public IActionContainerControlBuilder Builder {
            get { return builder; }
        }
        /// <summary>
        /// Setting the style, even to the same value, always replaces the builder and rebuilds the
        /// control.
        /// </summary>
        public ActionContainerStyle ContainerStyle {
            get { return style; }
            set {
                style = value;
                RecreateActionContainerControlBuilder();
                RecreateContainerControl();
            }
        }
        public ActionItemPaintStyle ImageTextStyle {
            get { return imageTextStyle; }
            // This only reconfigures the builder and, unlike orientation and wrapping, does not
            // rebuild the control, so the change appears at the next rebuild.
            set {
                if(imageTextStyle != value) {
                    imageTextStyle = value;
                    SetupControlBuilder();
                }
            }
        }
        public ActionContainerOrientation Orientation {
            get { return orientation; }
            set {
                if(orientation != value) {
                    orientation = value;
                    SetupControlBuilder();
                    RecreateContainerControl();
                }
            }
        }
        public bool Wrapped {
            get { return wrapped; }
            set {
                if(wrapped != value) {
                    wrapped = value;
                    SetupControlBuilder();
                    RecreateContainerControl();
                }
            }
        }
        public IList<ActionItem> ActionItems {
            get { return actionItems; }
        }
        /// <summary>
        /// Does nothing if the owner's child list is read-only. Any previous control is removed,
        /// but a new one is added only when the owner is on a page, so an owner outside a page ends
        /// up with no child control. The fixed ID keeps the child's id the same across rebuilds.
        /// </summary>
        public void RecreateContainerControl() {
            if(!owner.Controls.IsReadOnly) {
                if(lastCtreatedControl != null) {
                    owner.Controls.Remove(lastCtreatedControl);
                }
                if(owner.Page != null) {
                    lastCtreatedControl = CreateContainerControl();
                    lastCtreatedControl.ID = "ContainerControl";
                    owner.Controls.Add(lastCtreatedControl);
                }
            }
        }
        /// <summary>
        /// Detaches from every action and from the builder, and drops the references to them and to
        /// the event subscribers.
        /// </summary>
        public void Dispose() {
            if(actions != null) {
                foreach(ActionBase action in actions) {
                    action.HandleException -= new EventHandler<HandleExceptionEventArgs>(action_ExecutionException);
                }
                actions.Clear();
                actions = null;
            }
            if(testableControls != null) {
                testableControls.Clear();
                testableControls = null;
            }
            if(builder != null) {
                UnsubscribeFromControlBuilderEvents();
                builder.Dispose();
                builder = null;
            }
            lastCtreatedControl = null;
            actionItemCreated = null;
        }
        /// <summary>
        /// The action is recorded and subscribed even if the builder returns no item for it; only
        /// returned items are listed and made testable.
        /// </summary>
        public void Register(IActionContainer container, int containerIndex, ActionBase action) {
            actions.Add(action);
            action.HandleException += new EventHandler<HandleExceptionEventArgs>(action_ExecutionException);

            EnsureControlBuilder();
            ActionItem actionItem = builder.CreateActionItem(container, containerIndex, action);
            if(actionItem != null) {
                actionItems.Add(actionItem);
                List<ITestable> list;
                // TryGetValue followed by reassignment covers both a new container and one already
                // seen.
                if(!testableControls.TryGetValue(container, out list)) {
                    list = new List<ITestable>();
                }
                list.Add(actionItem);
                testableControls[container] = list;
            }

            // Example: after two BeginUpdate calls, three Register calls cause no rebuild. The
            // second EndUpdate brings the count back to zero and rebuilds once.
            if(updateCount == 0) {
                RecreateContainerControl();
            }
        }
        public ReadOnlyCollection<ActionBase> Actions {
            get { return actions.AsReadOnly(); }
        }
        #endregion
        #region IUpdatable Members
        public void BeginUpdate() {
            updateCount++;
        }
        public void EndUpdate() {
            updateCount--;
            if(updateCount == 0) {
                RecreateContainerControl();
            }
        }
        #endregion
        #region ITestable Members
        internal ITestable[] GetTestableControls(IActionContainer container) {
            List<ITestable> containerControls;
            if(!testableControls.TryGetValue(container, out containerControls)) {
                // A container with no registered items yields an empty array, not null.
                return new ITestable[]{};
            }
            return containerControls.ToArray();
        }
        #endregion
        #region ISupportCallbackUpdate Members
        /// <summary>
        /// An item is included when no category is given, when its action's category matches, or
        /// when its action is in the objects-creation category, which passes every filter. Scripts
        /// are concatenated in registration order.
        /// </summary>
        internal string GetUpdateScript(ControlUpdateReason reason, string category) {
            string result = string.Empty;
            foreach(ActionItem actionItem in actionItems) {
                if(actionItem is ISupportCallbackUpdate && (string.IsNullOrEmpty(category) || actionItem.Action.Category == category || actionItem.Action.Category == PredefinedCategory.ObjectsCreation.ToString())) {
                    result += ((ISupportCallbackUpdate)actionItem).GetUpdateScript(reason);
                }
            }
            return result;
        }
        public string GetUpdateScript(ControlUpdateReason reason) {
            return GetUpdateScript(reason, null);
        }
        /// <summary>
        /// Executes when the new action item is created by the action container.
        /// </summary>
        public event EventHandler<ActionItemCreatedEventArgs> ActionItemCreated {
            // The synchronized accessors lock on this instance while the handler list changes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { actionItemCreated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { actionItemCreated -= value; }
        }
        #endregion
    }
}
