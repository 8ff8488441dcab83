/*
 * Describes a change to a column's sort or group settings: the column, its sort order, an index,
 * and whether grouping changes as well.
 */
using System;
using DevExpress.AgData;

namespace DevExpress.AgDataGrid {
    public class SortGroupPropertiesChangedEventArgs : EventArgs {
        public AgDataGridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
        public int Index { get; private set; }
        public bool ChangeGrouping { get; private set; }
        public SortGroupPropertiesChangedEventArgs(AgDataGridColumn column, ColumnSortOrder sortOrder, int value, bool changeGrouping) {
            Column = column;
            SortOrder = sortOrder;
            // Index is filled from the constructor's value argument.
            Index = value;
            ChangeGrouping = changeGrouping;
        }
    }

}
