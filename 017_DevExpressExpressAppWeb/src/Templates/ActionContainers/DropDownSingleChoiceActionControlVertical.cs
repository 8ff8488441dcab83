/*
 * Lays out a drop-down single-choice action as a two-row table with one cell each, the label above
 * the editor.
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
    public class DropDownSingleChoiceActionControlVertical : DropDownSingleChoiceActionControlBase {
        /// <summary>
        /// Both rows and their cells are created before filling, since the fill calls write into
        /// cells addressed by row and cell index.
        /// </summary>
        public DropDownSingleChoiceActionControlVertical() {
            Rows.Add(new TableRow());
            Rows.Add(new TableRow());
            Rows[0].Cells.Add(new TableCell());
            Rows[1].Cells.Add(new TableCell());
            FillLabelCell(Rows[0].Cells[0]);
            FillEditorCell(Rows[1].Cells[0]);
        }
    }
}
