/*
 * Keeps a horizontal row of text boxes in step with the owning grid's visible columns, each box
 * bound two-way to its column's AutoFilterValue. PerformLayout takes the visibility, line width
 * and column list from Owner. It rebuilds the boxes only when the visible columns differ from
 * those recorded at the last build, and on every call it sizes and enables each box.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.AgDataGrid.Internal;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// The row above the data where a value typed under a column filters by that column (the
    /// column's AutoFilterValue). It shows one box per visible column, as wide as the column.
    /// </summary>
    public class AgDataGridAutoFilterRow : ContentControl {
        readonly AgLineStackPanel panel = new AgLineStackPanel { Orientation = Orientation.Horizontal };
        /// <summary>
        /// Columns the boxes were built for, in the same order as panel.Children. Index i of one
        /// list matches index i of the other, which the TextBox cast in PerformLayout relies on.
        /// </summary>
        readonly List<AgDataGridColumn> shownColumns = new List<AgDataGridColumn>();
        public AgDataGridAutoFilterRow() {
            Content = panel;
        }
        public AgDataGrid Owner { get; set; }
        public void PerformLayout() {
            if(Owner == null) return;
            Visibility = Owner.ShowAutoFilterRow;
            panel.LinesWidth = Owner.LinesWidth;
            panel.ShowLines = Owner.LinesWidth > 0;
            // Columns are compared by reference and order, so a change that only touches widths
            // keeps the existing boxes and their bindings.
            if(!IsSameColumns()) BuildCells();
            for(int i = 0; i < shownColumns.Count; i++) {
                TextBox box = (TextBox)panel.Children[i];
                box.Width = shownColumns[i].ActualWidth;
                box.IsEnabled = shownColumns[i].AllowFiltering && Owner.AllowColumnFiltering;
            }
        }
        bool IsSameColumns() {
            if(shownColumns.Count != Owner.VisibleColumns.Count) return false;
            for(int i = 0; i < shownColumns.Count; i++)
                if(shownColumns[i] != Owner.VisibleColumns[i]) return false;
            return true;
        }
        void BuildCells() {
            panel.Children.Clear();
            shownColumns.Clear();
            foreach(AgDataGridColumn column in Owner.VisibleColumns) {
                var box = new TextBox();
                if(Owner.AutoFilterRowCellStyle != null) box.Style = Owner.AutoFilterRowCellStyle;
                box.SetBinding(TextBox.TextProperty, new Binding("AutoFilterValue") { Source = column, Mode = BindingMode.TwoWay });
                panel.Children.Add(box);
                shownColumns.Add(column);
            }
        }
    }
}
