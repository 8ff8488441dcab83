/*
 * Event argument types that the grid passes to its handlers. The row-based types hold a
 * DataController and an integer row handle. They look up the bound row object, its validity and
 * its group status from the controller on every property read, so the answers reflect the
 * controller at that moment rather than at construction. The cell and separator-line types stand
 * alone. ShowLineEventArgs is the one type with a property a handler can set.
 */
using System;
using DevExpress.AgData;
using System.Windows;

namespace DevExpress.AgDataGrid {
    public class DataGridRowEventArgsBase : EventArgs {
        DataController dataController;
        int rowHandle;
        public DataGridRowEventArgsBase(DataController dataController, int rowHandle) {
            this.dataController = dataController;
            this.rowHandle = rowHandle;
        }
        protected DataController DataController {
            get { return dataController; }
        }
        public int RowHandle {
            get { return rowHandle; }
        }
        public object DataRow {
            get {
                // Nothing is cached here; every read calls GetRowValue again for the stored
                // handle.
                return DataController.GetRowValue(RowHandle);
            }
        }
        public bool IsRowValid {
            get { return DataController.IsValidControllerRowHandle(RowHandle); }
        }
        public bool IsRowGrouped {
            // Validity is checked first, so the group lookup only runs for handles the controller
            // accepts as valid.
            get { return IsRowValid && DataController.IsGroupRowHandle(RowHandle); }
        }

    }
    public class NewDataRowEventArgs : DataGridRowEventArgsBase {
        AgDataGridRow row;
        public NewDataRowEventArgs(DataController dataController, AgDataGridRow row)
            : base(dataController, row.Handle) {
            this.row = row;
        }
        public AgDataGridRow Row { get { return row; } }
    }
    public class PreviewStatusEventArgs : DataGridRowEventArgsBase {
        bool isOpening;
        UIElement preview;
        public PreviewStatusEventArgs(DataController dataController, int rowHandle, bool isOpening, UIElement preview)
            : base(dataController, rowHandle) {
            this.isOpening = isOpening;
            this.preview = preview;
        }
        public bool IsOpening {
            get { return isOpening; }
        }
        public UIElement Preview {
            get { return preview; }
        }
    }
    public class PrepareCellDisplayElementEventArgs : EventArgs {
        AgDataGridCellData cellData;
        FrameworkElement displayElement;
        public PrepareCellDisplayElementEventArgs(AgDataGridCellData cellData, FrameworkElement displayElement) {
            this.cellData = cellData;
            this.displayElement = displayElement;
        }
        public AgDataGridCellData CellData { get { return cellData; } }
        public FrameworkElement DisplayElement { get { return displayElement; } }
    }
    public class ShowLineEventArgs : EventArgs {
        public object PrevContent { get; private set; }
        public object NextContent { get; private set; }
        /// <summary>
        /// This is the only member a handler can write. It starts as false because the constructor
        /// never sets it.
        /// </summary>
        public bool ShowLine { get; set; }
        public ShowLineEventArgs(object prevContent, object nextContent) {
            PrevContent = prevContent;
            NextContent = nextContent;
        }
    }

}
