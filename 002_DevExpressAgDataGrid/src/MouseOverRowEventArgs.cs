/*
 * Carries a data controller and row handle for a mouse-over-row event; it adds no state of its
 * own.
 */
using DevExpress.AgData;

namespace DevExpress.AgDataGrid {
	public class MouseOverRowEventArgs : DataGridRowEventArgsBase {
        public MouseOverRowEventArgs(DataController dataController, int rowHandle)
            : base(dataController, rowHandle) { }
    }
}
