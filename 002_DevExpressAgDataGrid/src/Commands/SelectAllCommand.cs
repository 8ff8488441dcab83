/*
 * Selection commands for the grid, each a thin wrapper that forwards to the grid's Selection
 * object. Most of them check IsMultiSelect first and do nothing in a grid that is not in
 * multi-select mode. The begin and end commands skip that check; they call BeginUpdate and
 * EndUpdate on Selection.Notificator to bracket a batch of changes, so callers pair them. The row
 * and cell select/unselect commands check the current state before calling InvertSelect.
 * ProcessSelectionCommand routes a key-driven selection according to MultiSelectMode, and
 * SetAnchorSelectionCommand sets a start row and an anchor cell.
 */
using System.Windows.Input;
using DevExpress.Utils.Commands;
using DevExpress.AgDataGrid.Internal;
using DevExpress.AgDataGrid.Localization;
namespace DevExpress.AgDataGrid.Commands {
    public abstract class SelectionCommandBase : AgDataGridCommand {
        /// <summary>
        /// Read through Control on every access, so it always reflects the grid's current Selection
        /// object.
        /// </summary>
        protected Selection Selection { get { return Control.Selection; } }
        public SelectionCommandBase(AgDataGrid control) : base(control) {
        }
    }
    public class SelectAllCommand : SelectionCommandBase {
        public SelectAllCommand(AgDataGrid control) : base(control) {
        }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectAll; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectAllDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // In a grid without multi-select, every command in this group that has this guard does
            // nothing.
            if(!Control.IsMultiSelect) {
                return;
            }
            Selection.SelectAllRows();
        }
    }
    public class SelectRowCommand : SelectionCommandBase {
        /// <summary>
        /// This must be set before execution; a new instance holds 0.
        /// </summary>
        public int RowHandle { get; set; }
        public SelectRowCommand(AgDataGrid control) : base(control) {
        }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectRow; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            // Skipping an already selected row means InvertSelect here can only select; running
            // the command twice leaves the row selected instead of toggling it off.
            if(Selection.IsSelected(RowHandle)) {
                return;
            }
            Selection.InvertSelect(RowHandle);
        }
    }
    public class UnselectRowCommand : SelectionCommandBase {
        public int RowHandle { get; set; }
        public UnselectRowCommand(AgDataGrid control) : base(control) {
        }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_UnselectRow; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_UnselectRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            // The mirror of SelectRowCommand: InvertSelect runs only on a selected row, so it can
            // only deselect.
            if(!Selection.IsSelected(RowHandle)) {
                return;
            }
            Selection.InvertSelect(RowHandle);
        }
    }
    public class SelectRangeRowCommand : SelectionCommandBase {
        public int StartRowHandle { get; set; }
        public int EndRowHandle { get; set; }
        public SelectRangeRowCommand(AgDataGrid control) : base(control) {
        }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectRangeRow; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectRangeRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            // Both handles are passed on unchanged; their order and validity are left to
            // Selection.SelectRange.
            Selection.SelectRange(StartRowHandle, EndRowHandle);
        }
    }
    public class ClearSelectionCommand : SelectionCommandBase {
        public ClearSelectionCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_ClearSelection; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_ClearSelectionDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            Selection.ClearSelected();
        }
    }
    /// <summary>
    /// The target cell is set either through RowHandle and Column, or through Cell, which copies
    /// both from a GridCell.
    /// </summary>
    public class SelectCellCommand : SelectionCommandBase {
        int rowHandle;
        AgDataGridColumn column;
        public int RowHandle {
            get { return rowHandle; }
            set {
                rowHandle = value;
            }
        }
        public AgDataGridColumn Column {
            get { return column; }
            set {
                column = value;
            }
        }
        public GridCell Cell {
            set {
                // A null cell leaves the previous RowHandle and Column in place rather than
                // clearing them.
                if(value == null) {
                    return;
                }
                RowHandle = value.RowHandle;
                Column = value.Column;
            }
        }
        public SelectCellCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectCell; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectCellDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            // Without a column a cell cannot be addressed, so a row handle on its own does
            // nothing.
            if(Column == null) {
                return;
            }
            if(Selection.IsSelected(Column, RowHandle)) {
                return;
            }
            // Runs only on an unselected cell, so the invert here can only select it.
            Selection.InvertSelect(Column, RowHandle);
        }
    }
    public class UnselectCellCommand : SelectionCommandBase {
        int rowHandle;
        AgDataGridColumn column;
        public int RowHandle {
            get { return rowHandle; }
            set {
                rowHandle = value;
            }
        }
        public AgDataGridColumn Column {
            get { return column; }
            set {
                column = value;
            }
        }
        public GridCell Cell {
            set {
                if(value == null) {
                    return;
                }
                RowHandle = value.RowHandle;
                Column = value.Column;
            }
        }
        public UnselectCellCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_UnselectCell; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_UnselectCellDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            if(Column == null) {
                return;
            }
            if(!Selection.IsSelected(Column, RowHandle)) {
                return;
            }
            // Runs only on a selected cell, so the invert here can only deselect it.
            Selection.InvertSelect(Column, RowHandle);
        }
    }
    public class SelectCellsCommand : SelectionCommandBase {
        public GridCell Start { get; set; }
        public GridCell End { get; set; }
        public SelectCellsCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectCells; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_SelectCellsDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            // Both corners must be present, have valid row handles and carry a column before
            // Selection.GetArea builds the rectangle; any failed check skips the command.
            if(Start == null || End == null) {
                return;
            }
            if(!Control.IsValidRowHandle(Start.RowHandle) || !Control.IsValidRowHandle(End.RowHandle)) {
                return;
            }
            if(Start.Column == null || End.Column == null) {
                return;
            }
            var selectionView = Selection.GetArea(Start, End);
            // The area between the two corners is marked selected; UnSelectCellsCommand builds the
            // same area and passes false.
            Selection.SetVisualSelected(selectionView, true);
        }
    }
    public class UnSelectCellsCommand : SelectionCommandBase {
        public GridCell Start { get; set; }
        public GridCell End { get; set; }
        public UnSelectCellsCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_UnselectCells; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_UnselectCellsDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            if(!Control.IsMultiSelect) {
                return;
            }
            if(Start == null || End == null) {
                return;
            }
            if(!Control.IsValidRowHandle(Start.RowHandle) || !Control.IsValidRowHandle(End.RowHandle)) {
                return;
            }
            if(Start.Column == null || End.Column == null) {
                return;
            }
            var selectionView = Selection.GetArea(Start, End);
            Selection.SetVisualSelected(selectionView, false);
        }
    }
    public class BeginSelectionCommand : SelectionCommandBase {
        public BeginSelectionCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_BeginSelection; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_BeginSelectionDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Runs without the IsMultiSelect guard, so the batch bracket also opens in
            // single-select mode.
            Selection.Notificator.BeginUpdate();
        }
    }
    public class EndSelectionCommand : SelectionCommandBase {
        public EndSelectionCommand(AgDataGrid control) : base(control) { }
        
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_EndSelection; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_EndSelectionDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Closes the batch that BeginSelectionCommand opened.
            Selection.Notificator.EndUpdate();
        }
    }
    class ProcessSelectionCommand : SelectionCommandBase {
        /// <summary>
        /// This value serves as an unset marker: row mode does nothing while RowHandle still holds
        /// it.
        /// </summary>
        int rowHandle = -2147483647;
        AgDataGridColumn column;
        bool extendSelection, invertSelection;
        public int RowHandle {
            get { return rowHandle; }
            set {
                rowHandle = value;
            }
        }
        public AgDataGridColumn Column {
            get { return column; }
            set {
                column = value;
            }
        }
        public bool InvertSelection {
            get { return invertSelection; }
            set {
                invertSelection = value;
            }
        }
        public bool ExtendSelection {
            get { return extendSelection; }
            set {
                extendSelection = value;
            }
        }
        public ProcessSelectionCommand(AgDataGrid control) : base(control) { }
        public override void ForceExecute(ICommandUIState state) {
            ProcessSelectionByKey(Column, RowHandle, InvertSelection, ExtendSelection);
        }
        /// <summary>
        /// ctrl carries InvertSelection and shift carries ExtendSelection. The row-mode guard reads
        /// the RowHandle property; ForceExecute passes that same value as rowHandle.
        /// </summary>
        protected void ProcessSelectionByKey(AgDataGridColumn column, int rowHandle, bool ctrl, bool shift) {
            if(Control.MultiSelectMode == SelectMode.RowSelect) {
                if(RowHandle == -2147483647) {
                    return;
                }
                Selection.SelectRange(rowHandle, ctrl, shift);
            }
            if(Control.MultiSelectMode == SelectMode.CellSelect) {
                if(column == null) {
                    return;
                }
                // Shift takes priority: with both flags set, the modifier passed on is Key.Shift,
                // and with neither it is Key.None.
                var m = shift ? Key.Shift : ctrl ? Key.Ctrl : Key.None;
                Selection.ProcessSelection(column, rowHandle, m);
            }
        }
        protected internal override AgDataGridStringId MenuCaptionStringId {
            get { return AgDataGridStringId.MenuCmd_BeginEdit; }
        }
        protected internal override AgDataGridStringId DescriptionStringId {
            get { return AgDataGridStringId.MenuCmd_BeginEditDescription; }
        }
    }
    class SetAnchorSelectionCommand : ProcessSelectionCommand {
        /// <summary>
        /// Column and row are fixed at construction; the invert and extend flags inherited from the
        /// base are not used by this command.
        /// </summary>
        public SetAnchorSelectionCommand(AgDataGrid control, AgDataGridColumn column, int rowHandle) : base(control) {
            Column = column;
            RowHandle = rowHandle;
        }
        public override void ForceExecute(ICommandUIState state) {
            // StartRow is set before the anchor cell. Neither step checks IsMultiSelect or
            // MultiSelectMode.
            Selection.StartRow = RowHandle;
            Selection.Anchor.Set(new GridCell(RowHandle, Column), Selection, true);
        }
    }
}
