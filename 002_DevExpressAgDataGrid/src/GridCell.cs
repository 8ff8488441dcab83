/*
 * Identifies one grid cell by row handle and column; Equals compares the handle by value and the
 * column by reference, and IsColumnValid holds only for a non-null, visible column with a
 * non-negative visible index.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.AgDataGrid {
  public class GridCell {
    private int rowHandle;
    private AgDataGridColumn column;
    public GridCell(int rowHandle, AgDataGridColumn column) {
      this.column = column;
      this.rowHandle = rowHandle;
    }
    public int RowHandle { get { return this.rowHandle; } }
    public AgDataGridColumn Column { get { return this.column; } }
    public bool Equals(GridCell cell) {
      return cell != null && cell.RowHandle == RowHandle && cell.Column == Column;
    }
    internal bool IsColumnValid {
      get { return Column != null && Column.Visible && Column.VisibleIndex >= 0; }
    }
  }
}
