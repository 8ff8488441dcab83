/*
 * Declares navigation enums: an internal scroll operation kind defaulting to None, and the public
 * row, cell or scroll navigation style.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgDataGrid;
using DevExpress.AgData;

namespace DevExpress.AgDataGrid.Commands {
    internal enum OperationType {
        None,
        ScrollUp,
        ScrollDown,
        LastLine
    }

    public enum NavigationStyle {
        RowNavigation,
        CellNavigation,
        Scroll
    }
}
