/*
 * Wraps framework actions as menu items for a menu actions holder and keeps each item in step with
 * its action. Each item subscribes to its action's or choice item's change events, copies
 * visibility, enabled state and tooltip onto itself, and unsubscribes in Dispose. Execution on the
 * server goes through ServerExecution overrides that call the action's DoExecute, while items that
 * need editors act as their own ITemplate and build those controls when the menu instantiates
 * them. Callback update scripts and test client ids point either at the whole menu or at the
 * item's own child controls.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.SystemModule;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public abstract class ActionMenuItem : ExecutableMenuItem {
        /// <summary>
        /// Assigned once in the constructor and set to null in Dispose, so Action returns null
        /// after disposal.
        /// </summary>
        private ActionBase action;
        /// <summary>
        /// Only Active, Caption and ToolTip changes trigger a refresh. Other change kinds leave the
        /// item as it is.
        /// </summary>
        private void action_Changed(object sender, ActionChangedEventArgs e) {
            if (e.ChangedPropertyType == ActionChangedType.Active ||
                e.ChangedPropertyType == ActionChangedType.Caption ||
                e.ChangedPropertyType == ActionChangedType.ToolTip) {
                UpdateControlState();
            }
        }
        /// <summary>
        /// Visible follows the action's Active flag, while Enabled is set to true on every refresh
        /// whatever the action reports.
        /// </summary>
        protected virtual void UpdateControlState() {
            this.Visible = action.Active;
            this.Enabled = true;
            this.ToolTip = this.action.ToolTip;
        }
        protected override string GetTestCaption() {
            return Action.Caption;
        }
        /// <summary>
        /// The field is assigned before the subscription and the UpdateControlState call because
        /// both read it. UpdateControlState is virtual, so an override runs here before the derived
        /// constructor body has initialized that subclass's fields.
        /// </summary>
        protected ActionMenuItem(ActionBase action) {
            this.action = action;
            this.Text = action.Caption;
            this.Name = action.Id;
            ASPxImageHelper.SetImageProperties(this.Image, action.ImageName);
            this.action.Changed += new EventHandler<ActionChangedEventArgs>(action_Changed);
            UpdateControlState();
        }
        /// <summary>
        /// No test control exists at this level. Subclasses that take part in test scripts override
        /// this.
        /// </summary>
        protected override DevExpress.ExpressApp.Web.TestScripts.IJScriptTestControl GetMenuItemTestControlImpl() {
            return null;
        }
        /// <summary>
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare equal. Nulling the field makes a second Dispose skip the unsubscribe, and
        /// base.Dispose runs even if the unsubscribe throws.
        /// </summary>
        public override void Dispose() {
            try {
                if(action != null) {
                    this.action.Changed -= new EventHandler<ActionChangedEventArgs>(action_Changed);
                    this.action = null;
                }
            }
            finally {
                base.Dispose();
            }
        }
        public ActionBase Action {
            get { return action; }
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class SimpleActionMenuItem : ActionMenuItem, ISupportCallbackUpdate {
        /// <summary>
        /// The cast holds because the only constructor accepts a SimpleAction.
        /// </summary>
        protected override void ServerExecution() {
            ((SimpleAction)Action).DoExecute();
        }
        public SimpleActionMenuItem(SimpleAction action) : base(action) { }
        /// <summary>
        /// The update script targets the whole menu rather than this item.
        /// </summary>
        public string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(Menu, Action, reason);
        }
        protected override string GetTestCaption() {
            return Action.Caption;
        }
        protected override string GetClientId() {
            return Menu.ClientID;
        }
        protected override DevExpress.ExpressApp.Web.TestScripts.IJScriptTestControl GetMenuItemTestControlImpl() {
            return new DevExpress.ExpressApp.Web.TestScripts.JSASPxMenuActionsHolderItem();
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class DropDownItem : ExecutableMenuItem {
        /// <summary>
        /// Each instance stands for one choice item of a single-choice action and runs the action
        /// with that item.
        /// </summary>
        private SingleChoiceAction action;
        private ChoiceActionItem item;
        protected override void ServerExecution() {
            action.DoExecute(item);
        }
        protected override string GetTestCaption() {
            return item.Caption;
        }
        /// <summary>
        /// Enabled and Visible are copied from the choice item now, and item_Changed copies them
        /// again on each later change.
        /// </summary>
        public DropDownItem(SingleChoiceAction action, ChoiceActionItem item) {
            this.Enabled = item.Enabled;
            this.Visible = item.Active;
            item.Changed += new EventHandler<ChoiceActionItemChangedEventArgs>(item_Changed);
            this.action = action;
            this.item = item;
            this.Text = item.Caption;
            this.Name = item.Id;
            this.BeginGroup = item.BeginGroup;
            ASPxImageHelper.SetImageProperties(this.Image, item.ImageName);
        }
        private void item_Changed(object sender, ChoiceActionItemChangedEventArgs e) {
            this.Enabled = item.Enabled;
            this.Visible = item.Active;
        }
        /// <summary>
        /// Unsubscribes from the choice item without a null check, relying on the constructor
        /// having set it.
        /// </summary>
        public override void Dispose() {
            item.Changed -= new EventHandler<ChoiceActionItemChangedEventArgs>(item_Changed);
            base.Dispose();
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class OperationsActionMenuItem : ActionMenuItem, ISupportCallbackUpdate {
        /// <summary>
        /// Runs the action with the first item that is both active and enabled, then stops. With
        /// items A (inactive), B (active, enabled) and C, only B executes. If no item qualifies,
        /// nothing runs.
        /// </summary>
        protected override void ServerExecution() {
            SingleChoiceAction action = (SingleChoiceAction)Action;
            foreach (ChoiceActionItem item in action.Items) {
                if (item.Active && item.Enabled) {
                    action.DoExecute(item);
                    return;
                }
            }
        }
        /// <summary>
        /// Builds the menu recursively, but only when a level holds more than one item. For
        /// top-level items X (children X1, X2) and Y, the result is X and Y, with X1 and X2 under
        /// X. A level holding a single item gets no sub-items, and its children are skipped too.
        /// </summary>
        private void CreateMenuItem(SingleChoiceAction action, ChoiceActionItemCollection actionItems, DevExpress.Web.ASPxMenu.MenuItemCollection items) {
            if(actionItems.Count > 1) {
                foreach(ChoiceActionItem item in actionItems) {
                    DropDownItem dropDownItem = new DropDownItem(action, item);
                    items.Add(dropDownItem);
                    if(item.Items.Count != 0) {
                        CreateMenuItem(action, item.Items, dropDownItem.Items);
                    }
                }
            }
        }
        public OperationsActionMenuItem(SingleChoiceAction action)
            : base(action) {
            // Items is this menu item's own sub-item collection, so the choice items appear as a
            // dropdown under it.
            CreateMenuItem(action, action.Items, Items);
        }
        public string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(Menu, Action, reason);
        }
        protected override string GetTestCaption() {
            return Action.Caption;
        }
        protected override string GetClientId() {
            return Menu.ClientID;
        }
        protected override DevExpress.ExpressApp.Web.TestScripts.IJScriptTestControl GetMenuItemTestControlImpl() {
            return new DevExpress.ExpressApp.Web.TestScripts.JSASPxMenuActionsHolderItem();
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class ActionMenuItemWithTemplate : ActionMenuItem, ITemplate, ISupportCallbackUpdate {
        /// <summary>
        /// Refilled on each InstantiateIn call. UpdateControlState also pushes the tooltip and
        /// enabled state to every control in it.
        /// </summary>
        private List<WebControl> templateControls;
        private DevExpress.Web.ASPxEditors.ASPxImage image;
        private System.Web.UI.Control container;
        /// <summary>
        /// The base template adds only an image, and only when the image loader returns non-empty
        /// info for the action's image name.
        /// </summary>
        protected virtual void FillTemplate(ICollection<WebControl> templateControls) {
            ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(Action.ImageName);
            if(!imageInfo.IsEmpty) {
                this.image = RenderHelper.CreateASPxImage();
                image.ImageUrl = imageInfo.ImageUrl;
                image.Width = imageInfo.Width;
                image.Height = imageInfo.Height;
                templateControls.Add(image);
            }
        }
        protected override void UpdateControlState() {
            base.UpdateControlState();
            // The null check is needed because the base constructor calls this override before
            // this class's constructor creates the list.
            if(templateControls != null) {
                foreach(WebControl control in templateControls) {
                    control.Enabled = true;
                    control.ToolTip = Action.ToolTip;
                }
            }
        }
        protected ActionMenuItemWithTemplate(ActionBase action) : base(action) {
            // The item serves as its own template, so the menu calls InstantiateIn to render its
            // controls.
            this.Template = this;
            this.templateControls = new List<WebControl>();
        }
        public override void Dispose() {
            try {
                this.container = null;
                this.templateControls.Clear();
            }
            finally {
                base.Dispose();
            }
        }
        /// <summary>
        /// The order matters: old controls are dropped, new ones are built, state is applied so
        /// they get the current tooltip, and only then are they added to the container.
        /// </summary>
        void ITemplate.InstantiateIn(System.Web.UI.Control container) {
            this.container = container;
            templateControls.Clear();
            FillTemplate(templateControls);
            UpdateControlState();
            foreach(System.Web.UI.Control control in templateControls) {
                container.Controls.Add(control);
            }
        }
        /// <summary>
        /// Uses the container from the most recent InstantiateIn. It is null before instantiation
        /// and after Dispose.
        /// </summary>
        public virtual string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(container, Action, reason);
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class ParametrizedActionMenuItem : ActionMenuItemWithTemplate, ISupportCallbackUpdate {
        private ParametrizedActionControl control;
        /// <summary>
        /// Nonzero while the action's value is being pushed into the editor, so executions raised
        /// by that update are ignored.
        /// </summary>
        private int executionLockCount;
        private void UpdateEditorValue() {
            executionLockCount++;
            try {
                if(control != null && !control.IsDisposed) {
                    control.Value = ((ParametrizedAction)Action).Value;
                }
            } finally {
                executionLockCount--;
            }
        }
        private void action_CurrentValueChanged(object sender, EventArgs e) {
            UpdateEditorValue();
        }
        private void ExecuteWithCurrentValue() {
            // Runs only outside an editor update and only when the control has an editor, passing
            // the editor's current value to the action.
            if(executionLockCount == 0 && control.Editor != null) {
                ((ParametrizedAction)Action).DoExecute(control.Value);
            }
        }
        private void button_Click(object sender, EventArgs args) {
            ExecuteWithCurrentValue();
        }
        /// <summary>
        /// Does not call the base, so this item gets no image. It creates an editor matching the
        /// action's ValueType, whose button shows the caption and whose click runs the action.
        /// </summary>
        protected override void FillTemplate(ICollection<WebControl> templateControls) {
            this.control = ParametrizedActionControl.CreateControl(((ParametrizedAction)Action).ValueType);
            this.control.ID = WebIdHelper.GetCorrectedActionId(Action);
            this.control.Button.Text = Action.Caption;
            this.control.Click += new EventHandler(button_Click);
            templateControls.Add(control);
            UpdateEditorValue();
        }
        protected override string GetClientId() {
            // Joins the item element's client id, an underscore and the same corrected action id
            // assigned as control.ID in FillTemplate.
            return ((MenuActionsHolder)Menu).GetItemElementClientId(this) + "_" + WebIdHelper.GetCorrectedActionId(Action);
        }
        protected override DevExpress.ExpressApp.Web.TestScripts.IJScriptTestControl GetMenuItemTestControlImpl() {
            return new JSASPxTestParametrizedActionControl();
        }
        public ParametrizedActionMenuItem(ParametrizedAction action) : base(action) {
            // Subscribes so that later changes to the action's value reach the editor.
            action.ValueChanged += new EventHandler(action_CurrentValueChanged);
        }
        /// <summary>
        /// Unsubscribes and disposes the editor control before the base clears the template list
        /// and detaches from the action.
        /// </summary>
        public override void Dispose() {
            try {
                if(Action != null) {
                    ((ParametrizedAction)Action).ValueChanged -= new EventHandler(action_CurrentValueChanged);
                }
                if(control != null) {
                    control.Dispose();
                }
            } finally {
                base.Dispose();
            }
        }
        public ParametrizedActionControl Control {
            get { return control; }
        }
        public override string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(this.control, Action, reason);
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class ModeActionMenuItem : ActionMenuItemWithTemplate, ISupportCallbackUpdate {
        /// <summary>
        /// Used both as the combo box ID and in GetClientId, so the two stay in step.
        /// </summary>
        private const string ComboBoxID = "ComboBox";
        /// <summary>
        /// Maps each listed item's hash code, as a string, back to the choice item. The combo box
        /// stores the code as its value, and the selection handler looks it up here.
        /// </summary>
        private Dictionary<string, ChoiceActionItem> items;
        private DevExpress.Web.ASPxEditors.ASPxComboBox comboBox;
        private DevExpress.Web.ASPxEditors.ASPxLabel label;
        /// <summary>
        /// Runs the action with the item whose hash-code key matches the selected value.
        /// </summary>
        private void list_SelectedIndexChanged(object source, EventArgs args) {
            if(comboBox.SelectedItem != null) {
                ((SingleChoiceAction)Action).DoExecute(items[comboBox.SelectedItem.Value.ToString()]);
            }
        }
        /// <summary>
        /// Renders the base image first, then a caption label, then a combo box. Only enabled and
        /// active items are listed, and the action's current SelectedItem is preselected by
        /// reference match.
        /// </summary>
        protected override void FillTemplate(ICollection<WebControl> templateControls) {
            base.FillTemplate(templateControls);
            label = RenderHelper.CreateASPxLabel();
            label.Text = Action.Caption;
            label.CssClass = "Label";
            templateControls.Add(label);
            comboBox = RenderHelper.CreateASPxComboBox();
            comboBox.ID = ComboBoxID;
            label.ID = "Label";
            SingleChoiceAction action = (SingleChoiceAction)Action;
            items.Clear();
            foreach(ChoiceActionItem item in action.Items) {
                if(item.Enabled && item.Active) {
                    int i = item.GetHashCode();
                    items.Add(i.ToString(), item);
                    DevExpress.Web.ASPxEditors.ListEditItem listBoxItem = new DevExpress.Web.ASPxEditors.ListEditItem(item.Caption, i);
                    comboBox.Items.Add(listBoxItem);
                    if(Object.ReferenceEquals(item, action.SelectedItem)) {
                        comboBox.SelectedItem = listBoxItem;
                    }
                }
            }
            comboBox.SelectedIndexChanged += new EventHandler(list_SelectedIndexChanged);
            // AutoPostBack makes a selection post back so SelectedIndexChanged fires on the
            // server.
            comboBox.AutoPostBack = true;
            templateControls.Add(comboBox);
        }
        protected override string GetClientId() {
            // Points at the combo box, whose ID is ComboBoxID.
            return ((MenuActionsHolder)Menu).GetItemElementClientId(this) + "_" + ComboBoxID;
        }
        protected override DevExpress.ExpressApp.Web.TestScripts.IJScriptTestControl GetMenuItemTestControlImpl() {
            return new DevExpress.ExpressApp.Web.TestScripts.JSASPxComboBoxTestControl();
        }
        /// <summary>
        /// Detaches and disposes the combo box once; the null check skips it on later calls or if
        /// the template was never built.
        /// </summary>
        public override void Dispose() {
            try {
                if(this.comboBox != null) {
                    comboBox.SelectedIndexChanged -= new EventHandler(list_SelectedIndexChanged);
                    comboBox.Dispose();
                    this.comboBox = null;
                }
                items.Clear();
            }
            finally {
                base.Dispose();
            }
        }
        /// <summary>
        /// The dictionary is created with a capacity equal to the item count. FillTemplate clears
        /// and refills it on each instantiation.
        /// </summary>
        public ModeActionMenuItem(SingleChoiceAction action) : base(action) {
            this.items = new Dictionary<string, ChoiceActionItem>(action.Items.Count);
        }
        public override string GetUpdateScript(ControlUpdateReason reason) {
            // Joins the update scripts for the combo box and the label so one callback refreshes
            // both.
            return JSUpdateScriptHelper.GetControlUpdateScript(comboBox, Action, reason) +
                JSUpdateScriptHelper.GetControlUpdateScript(label, Action, reason);
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class PopupWindowActionMenuItem : ActionMenuItem, ISupportCallbackUpdate {
        /// <summary>
        /// The opening script is built lazily and cached. It stays null while Menu is null, so a
        /// later read can still build it once the item is in a menu.
        /// </summary>
        private string script;
        public PopupWindowActionMenuItem(PopupWindowShowAction action) : base(action) {
        }
        public override string ClientExecutionScript {
            get {
                if (script == null && Menu != null) {
                    script = WebApplication.Instance.PopupWindowManager.GenerateOpeningScript(Menu, ((PopupWindowShowAction)Action));
                }
                return script;
            }
        }
        public string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(Menu, Action, reason);
        }
        protected override DevExpress.ExpressApp.Web.TestScripts.IJScriptTestControl GetMenuItemTestControlImpl() {
            return new DevExpress.ExpressApp.Web.TestScripts.JSASPxMenuActionsHolderItem();
        }
        protected override string GetClientId() {
            return Menu.ClientID;
        }
    }
    [Obsolete("Use the 'ActionContainerHolder' control instead of the 'MenuActionsHolder' one.")]
    public class MenuActionItemCreatedEventArgs : EventArgs {
        private ActionBase action;
        private ExecutableMenuItem actionItem;
        public MenuActionItemCreatedEventArgs(ActionBase action, ExecutableMenuItem actionItem) {
            this.action = action;
            this.actionItem = actionItem;
        }
        public ActionBase Action {
            get { return action; }
        }
        public ExecutableMenuItem ActionItem {
            get { return actionItem; }
            set { actionItem = value; }
        }
    }
}
