/*
 * Event data for a change of the selected item in a drop-down, carrying the chosen
 * ChoiceActionItem exactly as passed to the constructor, with no null check.
 */
using System;
using System.Web.UI;
using DevExpress.ExpressApp.Actions;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.Utils;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class DropDownSelectedItemChangedEventArgs : EventArgs {
        private ChoiceActionItem item;
        public ChoiceActionItem Item {
            get { return item; }
        }
        public DropDownSelectedItemChangedEventArgs(ChoiceActionItem item) {
            this.item = item;
        }
    }
}
