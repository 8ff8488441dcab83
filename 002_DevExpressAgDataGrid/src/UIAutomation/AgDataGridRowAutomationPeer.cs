/*
 * Exposes a grid row to UI Automation, reporting the row's State as its item status and its
 * RowType as its item type, both as ToString text.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation.Peers;

namespace DevExpress.AgDataGrid.UIAutomation {
    public class AgDataGridRowAutomationPeer : AgFrameworkElementAutomationPeer {
        public AgDataGridRowAutomationPeer(AgDataGridRowBase row)
            : base(row) {
        }
        protected AgDataGridRowBase Row { get { return (AgDataGridRowBase)Elem; } }
        protected override string GetItemStatusCore() {
            return Row.State.ToString();
        }
        protected override string GetItemTypeCore() {
            return Row.RowType.ToString();
        }
    }
}
