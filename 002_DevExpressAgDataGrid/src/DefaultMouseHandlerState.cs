/*
 * Handles mouse input in the grid's default state. A left press focuses the grid, finds the row
 * and column under the pointer by walking up from the event source, and then either starts editing
 * or applies selection and moves focus. Mouse movement keeps track of which row is hovered. In
 * this state auto-scroll is off, tooltips are allowed, and the click timer is not stopped at
 * start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;
using DevExpress.AgDataGrid.Commands;
using DevExpress.AgDataGrid.Utils;
using DevExpress.Data;
namespace DevExpress.AgDataGrid
{
    public class DefaultMouseHandlerState : AgDataGridMouseHandlerState
    {
        public DefaultMouseHandlerState(AgDataGridMouseHandler mouseHandler)
            : base(mouseHandler)
        {
        }
        public override bool AutoScrollEnabled { get { return false; } }
        public override bool CanShowToolTip { get { return true; } }
        public override bool StopClickTimerOnStart { get { return false; } }
        public override void OnMouseDown(MouseEventArgs e)
        {
            // Presses without the left button are ignored, so they neither focus nor select
            // anything.
            if ((e.Button & MouseButtons.Left) == 0)
                return;
            Control.Focus();
            OnMouseClick(FindRowFromSource(e.Source as FrameworkElement), FindColumnFromSource(e.Source as FrameworkElement));
        }
        void OnMouseClick(AgDataGridRowBase row, AgDataGridColumn column)
        {
            // A plain click on the cell that already has focus opens its editor instead of
            // changing the selection; a click with Ctrl or Shift always goes through selection.
            if (row != null && column != null && Control.FocusedColumn == column && Control.FocusedRowHandle == row.Handle &&
                !Control.IsEditorShown && !KeyboardHelper.IsControlPressed && !KeyboardHelper.IsShiftPressed)
            {
                Control.BeginEdit();
                return;
            }
            // Selection runs before focus moves. Ctrl inverts and Shift extends the selection, and
            // a click outside any row passes the invalid handle.
            new ProcessSelectionCommand(Control)
            {
                Column = column,
                RowHandle = row != null ? row.Handle : DataControlBase.InvalidRowHandle,
                InvertSelection = KeyboardHelper.IsControlPressed,
                ExtendSelection = KeyboardHelper.IsShiftPressed
            }.Execute();
            if (column != null)
                Control.FocusedColumnIndex = Control.VisibleColumns.IndexOf(column);
            if (row != null)
                Control.FocusedRowHandle = row.Handle;
        }
        public override void OnMouseMove(MouseEventArgs e)
        {
            AgDataGridRowBase row = FindRowFromSource(e.Source as FrameworkElement);
            // A row owned by a different grid clears the hover state, the same as empty space
            // does.
            if (row == null || row.Owner != Control)
            {
                Control.MouseOverRowHandle = DataControlBase.InvalidRowHandle;
                return;
            }
            Control.MouseOverRowHandle = row.Handle;
        }
        AgDataGridRowBase FindRowFromSource(FrameworkElement element)
        {
            return element.FindElementByTypeInParents<AgDataGridRowBase>(Control);
        }
        AgDataGridCell FindCellFromSource(FrameworkElement element)
        {
            return element.FindElementByTypeInParents<AgDataGridCell>(Control);
        }
        AgDataGridColumn FindColumnFromSource(FrameworkElement element)
        {
            // A column is found only inside a data row. Group rows and areas outside cells give
            // null, so such a click selects by row alone.
            AgDataGridRow row = element.FindElementByTypeInParents<AgDataGridRow>(Control);
            if (row == null)
                return null;
            AgDataGridCell cell = FindCellFromSource(element);
            if (cell == null)
                return null;
            return row.GetColumnByCell(cell);
        }
    }
}
