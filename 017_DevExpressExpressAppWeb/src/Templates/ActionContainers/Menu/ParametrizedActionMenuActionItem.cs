/*
 * Renders a parametrized action as a control with an editor and a button, and runs the action with
 * the editor's value. CreateControlCore builds the control for the action's value type and hooks
 * its Click. The action's ValueChanged event pushes new values back into the editor through
 * UpdateEditorValue. Both directions share executionLockCount, so values written by code never
 * trigger an execution, and isExecuted limits each created control to one DoExecute.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxMenu;
using DevExpress.ExpressApp.Web.SystemModule;
#pragma warning disable 612, 618

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers.Menu
{
    public class ParametrizedActionMenuActionItem : TemplatedMenuActionItem {
        /// <summary>
        /// Set on the first execution and reset only in CreateControlCore, so a second click on the
        /// same control is ignored.
        /// </summary>
        private bool isExecuted = false;
        /// <summary>
        /// Nonzero while code copies the action value into the editor; ExecuteWithCurrentValue
        /// refuses to run during that window.
        /// </summary>
        private int executionLockCount = 0;
        private void UpdateEditorValue() {
            executionLockCount++;
            try {
                if(Control != null) {
                    Control.Value = Action.Value;
                }
            }
            finally {
                executionLockCount--;
            }
        }
        private void action_CurrentValueChanged(object sender, EventArgs e) {
            UpdateEditorValue();
        }
        /// <summary>
        /// Runs the action only when no value copy is in progress and the control has an editor;
        /// Control itself is not null-checked here.
        /// </summary>
        private void ExecuteWithCurrentValue() {
            if(executionLockCount == 0 && Control.Editor != null) {
                if(isExecuted == false) {
                    isExecuted = true;
                    Action.DoExecute(Control.Value);
                }
            }
        }
        private void button_Click(object sender, EventArgs args) {
            ExecuteWithCurrentValue();
        }
        private void textBox_TextChanged(object source, EventArgs e) {
            ExecuteWithCurrentValue();
        }
        protected override void SetCaption(String caption) {
            if(Control != null) {
                Control.Button.Text = Action.ShortCaption;
            }
        }
        protected override void SetEnabled(bool enabled) {
            if(Control != null) {
                Control.ClientEnabled = enabled;
            }
        }
        protected override void SetToolTip(string toolTip) {
            if(Control != null) {
                Control.ToolTip = toolTip;
            }
        }
        protected override void SetConfirmationMessage(string message) {
            if(Control != null) {
                Control.SetConfirmationMessage(message);
            }
        }
        protected override System.Web.UI.Control CreateControlCore() {
            isExecuted = false;
            ParametrizedActionControl result = ParametrizedActionControl.CreateControl(Action.ValueType);
            result.ID = WebIdHelper.GetCorrectedActionId(Action);
            result.Button.Text = Action.ShortCaption;
            result.Click += new EventHandler(button_Click);
            // Guards the initial value assignment so that it cannot execute the action.
            executionLockCount++;
            try {
                result.Value = Action.Value;
            }
            finally {
                executionLockCount--;
            }
            return result;
        }
        public ParametrizedActionMenuActionItem(ParametrizedAction action)
            : base(action) {
            action.ValueChanged += new EventHandler(action_CurrentValueChanged);
        }
        public override void Dispose() {
            if(Action != null) {
                // Removing a newly built delegate works because delegate equality compares target
                // and method.
                Action.ValueChanged -= new EventHandler(action_CurrentValueChanged);
            }
            base.Dispose();
        }
        public new ParametrizedActionControl Control {
            get { return (ParametrizedActionControl)base.Control; }
        }
        public new ParametrizedAction Action {
            get { return (ParametrizedAction)base.Action; }
        }
    }
}
