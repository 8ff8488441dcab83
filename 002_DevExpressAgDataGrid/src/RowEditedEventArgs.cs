/*
 * Carries the outcome of a row edit to handlers: the row's handle and list index, the row object,
 * the column values saved before editing, and whether the edit was cancelled.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.AgDataGrid {
    public class RowEditedEventArgs : EventArgs {
        Dictionary<AgDataGridColumn, object> oldValues;
        int rowHandle;
        int listIndex;
        object rowObject;
        bool isCancel;
        public int RowHandle { get { return rowHandle; } }
        public int ListIndex { get { return listIndex; } }
        public object RowObject { get { return rowObject; } }
        public Dictionary<AgDataGridColumn, object> OldValues { get { return oldValues; } }
        public bool IsCancel { get { return isCancel; } }
        public RowEditedEventArgs(int rowHandle, int listIndex, object rowObject, Dictionary<AgDataGridColumn, object> savedValues, bool cancel) {
            this.rowHandle = rowHandle;
            this.listIndex = listIndex;
            this.rowObject = rowObject;
            // The saved values are stored as passed in, keyed by column.
            this.oldValues = savedValues;
            this.isCancel = cancel;
        }
    }
}
