/*
 * Shows a parametrized action as a ParametrizedActionControl, an editor for the action's value
 * type paired with a button. Clicking the button executes the action with the editor's current
 * value. Changes to the action's Value are written back into the editor, and each synchronization
 * with the action also copies the value. Enabled, visible, caption, tooltip and confirmation
 * settings are all applied to the one control.
 */
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Utils;
using System;
using System.Web.UI;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Web.Utils;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.Web.ASPxEditors;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class ParametrizedActionItem : ControlActionItem, ISupportCallbackUpdate {
        private const string parametrizedActionForceClickByEnterFunctionName = "ParametrizedActionForceClickByEnter";
        private ParametrizedActionControl control;
        private void control_Click(object sender, EventArgs e) {
            // Passes whatever the editor holds at the time of the click as the execution
            // parameter.
            ExecuteAction(control.Value);
        }
        private void ExecuteAction(object parameter) {
            Action.DoExecute(parameter);
        }
        private void action_ValueChanged(object sender, EventArgs e) {
            SetValue(Action.Value);
        }
        protected override void SetEnabled(bool enabled) {
            // ClientEnabled is used here, so enabling is applied to the control on the client
            // side.
            control.ClientEnabled = enabled;
        }
        protected override void SetVisible(bool visible) {
            control.Visible = visible;
        }
        protected override void SetCaption(string caption) {
            // The argument is ignored, and the button always shows the action's ShortCaption.
            control.Button.Text = Action.ShortCaption;
        }
        protected override void SetToolTip(string toolTip) {
            control.Button.ToolTip = toolTip;
            control.Editor.ToolTip = toolTip;
        }
        protected override void SetConfirmationMessage(string message) {
            ConfirmationsHelper.SetConfirmationScript(control.Button, message);
        }
        protected override void SetImage(ImageInfo imageInfo) {
        }
        /// <summary>
        /// Adds copying the value to the base synchronization, so the editor matches Action.Value
        /// after each sync.
        /// </summary>
        protected override void SynchronizeWithActionCore() {
            base.SynchronizeWithActionCore();
            SetValue(Action.Value);
        }
        /// <summary>
        /// Virtual so derived items can change how a value is placed into the control.
        /// </summary>
        protected virtual void SetValue(object value) {
            control.Value = value;
        }
        public ParametrizedActionItem(ParametrizedAction action)
            : base(action) {
            // The control must exist before SynchronizeWithAction runs, because every setter
            // dereferences it.
            control = ParametrizedActionControl.CreateControl(action.ValueType);
            // Derived from the corrected action ID, so each action gets its own control ID.
            control.ID = "ParametrizedActionControl_" + WebIdHelper.GetCorrectedActionId(action);
            control.Click += new EventHandler(control_Click);
            Action.ValueChanged += new EventHandler(action_ValueChanged);
            SynchronizeWithAction();
        }
         /// <summary>
         /// Detaches from the action's ValueChanged event and from the click, disposes the control,
         /// and always calls the base Dispose, even if a step throws.
         /// </summary>
         public override void Dispose() {
            try {
                if (Action != null) {
                    Action.ValueChanged -= new EventHandler(action_ValueChanged);
                }
                if (control != null) {
                    control.Click -= new EventHandler(control_Click);
                    control.Dispose();
                    control = null;
                }
            } finally {
                base.Dispose();
            }
        }
        public override string TestCaption {
            get { return Action.Caption; }
        }
        public override string ClientId {
            get { return control.ClientID; }
        }
        public override IJScriptTestControl TestControl {
            get { return new JSParametrizedActionTestControl(); }
        }
        public override Control Control {
            get { return control; }
        }
        public ASPxEdit Editor {
            get { return control.Editor; }
        }
        public ParametrizedAction Action {
            get { return (ParametrizedAction)base.Action; }
        }
        public string GetUpdateScript(ControlUpdateReason reason) {
            return JSUpdateScriptHelper.GetControlUpdateScript(control, Action, reason);
        }
    }
}
