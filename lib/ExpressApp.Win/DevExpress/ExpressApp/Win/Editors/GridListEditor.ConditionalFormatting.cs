using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Win.Editors {
	// Each cell asks for the colours of its object and column before it paints.
	public partial class GridListEditor : ISupportConditionalFormatting {
		public event EventHandler<ObjectConditionalFormattingEventArgs> ObjectConditionalFormatting;
		private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
			if(ObjectConditionalFormatting == null || e.RowIndex < 0 || e.RowIndex >= grid.Rows.Count || e.ColumnIndex < 0) {
				return;
			}
			ObjectConditionalFormattingEventArgs args = new ObjectConditionalFormattingEventArgs(grid.Rows[e.RowIndex].DataBoundItem, grid.Columns[e.ColumnIndex].DataPropertyName);
			ObjectConditionalFormatting(this, args);
			Color color;
			if(args.ColorSet != null && args.ColorSet.TryGetTargetColor(ColorHighlightingTarget.BackColor.ToString(), out color)) {
				e.CellStyle.BackColor = color;
			}
			if(args.ColorSet != null && args.ColorSet.TryGetTargetColor(ColorHighlightingTarget.ForeColor.ToString(), out color)) {
				e.CellStyle.ForeColor = color;
			}
		}
	}
}
