/*
 * Presents a two-choice SingleChoiceAction as a ribbon check box. Each choice item's Data is a
 * bool, and the box is checked when the selected choice's Data is true. Toggling the box executes
 * the choice whose Data equals the new state. A flag stops the action's own events from writing
 * back to the box while that execution runs. One builder holds one action and one item, so a
 * second CreateRibbonItem call replaces both fields.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.XtraBars;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class BarCheckItemBuilder : IRibbonItemBuilder {
        private SingleChoiceAction singleChoiceAction;
        private BarCheckItem barCheckItem;
        /// <summary>
        /// True only inside result_CheckedChanged, so DoExecute's Execute and SelectedItemChanged
        /// events do not reset Checked mid-toggle.
        /// </summary>
        bool isInCheckChangedProcessing;
        public BarItem CreateRibbonItem(ActionBase action, ItemInfoNodeWrapper itemInfo, BarManager barManager) {
            Guard.ArgumentIs(typeof(SingleChoiceAction), action, "action"); 
            barCheckItem = new BarCheckItem();
            singleChoiceAction = (SingleChoiceAction)action;
            singleChoiceAction.Execute += new SingleChoiceActionExecuteEventHandler(singleChoiceAction_Execute);
            this.singleChoiceAction.SelectedItemChanged += new EventHandler(singleChoiceAction_SelectedItemChanged);
            barCheckItem.Caption = singleChoiceAction.Caption;
            // With no selected choice, the box starts unchecked and its Hint stays unset.
            if(singleChoiceAction.SelectedItem != null) {
                this.barCheckItem.Checked = (bool)singleChoiceAction.SelectedItem.Data;
                barCheckItem.Hint = this.singleChoiceAction.SelectedItem.Caption;
            } else {
                this.barCheckItem.Checked = false;
            }
            this.barCheckItem.CheckedChanged += new ItemClickEventHandler(result_CheckedChanged);
            return barCheckItem;
        }
        private void singleChoiceAction_SelectedItemChanged(object sender, EventArgs e) {
            // Only reacts to a non-null selection; the (bool) cast throws if the selected item's
            // Data is not a bool.
            if(!isInCheckChangedProcessing && ((SingleChoiceAction)sender).SelectedItem != null) {
                this.barCheckItem.Checked = (bool)singleChoiceAction.SelectedItem.Data;
                barCheckItem.Hint = this.singleChoiceAction.SelectedItem.Caption;
            }
        }
        private void singleChoiceAction_Execute(object sender, SingleChoiceActionExecuteEventArgs e) {
            if(!isInCheckChangedProcessing) {
                this.barCheckItem.Checked = (bool)e.SelectedChoiceActionItem.Data;
            }
        }
        void result_CheckedChanged(object sender, ItemClickEventArgs e) {
            isInCheckChangedProcessing = true;
            try {
                // Needs at least two items. For example, if Items[0].Data is true and the box
                // becomes checked, Items[0] runs; if it becomes unchecked, Items[1] runs.
                ChoiceActionItem selectedActionItem = (bool)this.singleChoiceAction.Items[0].Data == this.barCheckItem.Checked ? this.singleChoiceAction.Items[0] : this.singleChoiceAction.Items[1];
                singleChoiceAction.DoExecute(selectedActionItem); 
                barCheckItem.Hint = this.singleChoiceAction.SelectedItem.Caption;
            } finally {
                // Reset in finally, so an exception from DoExecute does not leave the action
                // events permanently ignored.
                isInCheckChangedProcessing = false;
            }
        }
    }
}
