/*
 * Lays out a drop-down single-choice action in one table row with two cells, the label on the left
 * and the editor on the right.
 */
using System.Web.UI;
using System.ComponentModel;
using DevExpress.ExpressApp.Actions;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.Utils;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    [ToolboxItem(false)]
    public class DropDownSingleChoiceActionControlHorizontal : DropDownSingleChoiceActionControlBase {
        /// <summary>
        /// The row and both cells must exist before FillLabelCell and FillEditorCell run, since
        /// those calls write into cells addressed by index.
        /// </summary>
        public DropDownSingleChoiceActionControlHorizontal() {
            Rows.Add(new TableRow());
            Rows[0].Cells.Add(new TableCell());
            Rows[0].Cells.Add(new TableCell());
            FillLabelCell(Rows[0].Cells[0]);
            FillEditorCell(Rows[0].Cells[1]);
        }
        public void SetConfirmationMessage(string message) {
            //Do nothng
        }
    }
}
