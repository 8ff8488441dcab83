/*
 * Keyboard and menu commands of the grid. Each command holds the grid it acts on and takes its
 * caption and description from the localizer through string ids that its subclass supplies. A
 * navigation step ends editing, runs the subclass's focus command and scroll command, then either
 * moves the selection anchor or processes the selection at the newly focused cell with the
 * subclass's extend and invert flags. Row and column commands differ only in the FocusMoveCommand
 * and scroll command they build; the ExtendSelection, AddAnchor and WithoutSelection variants
 * override only the flags. The editing and expand commands act on the focused row.
 */
using DevExpress.AgDataGrid.Localization;
using DevExpress.Utils.Commands;

namespace DevExpress.AgDataGrid.Commands {
    /// <summary>
    /// A command of the grid; its caption and description come from the grid's localizer.
    /// </summary>
    public abstract class AgDataGridCommand : Command {
        /// <summary>
        /// The grid every call of the command acts on, set once in the constructor.
        /// </summary>
        readonly AgDataGrid control;
        protected AgDataGridCommand(AgDataGrid control) {
            this.control = control;
        }
        public AgDataGrid Control { get { return control; } }
        protected internal abstract AgDataGridStringId MenuCaptionStringId { get; }
        protected internal abstract AgDataGridStringId DescriptionStringId { get; }
        /// <summary>
        /// Both texts are fetched from the localizer on every read rather than stored, so each read
        /// gets whatever the localizer returns at that moment.
        /// </summary>
        public override string MenuCaption { get { return AgDataGridLocalizer.GetString(MenuCaptionStringId); } }
        public override string Description { get { return AgDataGridLocalizer.GetString(DescriptionStringId); } }
    }
    /// <summary>
    /// Moves the focus to a row (by visible index) and a column (by visible index); -1 leaves it.
    /// </summary>
    public class FocusMoveCommand : AgDataGridCommand {
        public FocusMoveCommand(AgDataGrid control) : base(control) {
            // -1 means leave that axis as it is; with both left at -1 the command does nothing.
            RowVisibleIndex = -1;
            ColumnIndex = -1;
        }
        public int RowVisibleIndex { get; set; }
        public int ColumnIndex { get; set; }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_FocusMove; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_FocusMoveDescription; } }
        public override void ForceExecute(ICommandUIState state) {
            // The column index is passed on as given; only negative values are skipped.
            if(ColumnIndex >= 0) Control.FocusedColumnIndex = ColumnIndex;
            // The row index is clamped to the last row, and with no rows the row focus is left
            // alone. For example, with 10 rows, a RowVisibleIndex of 25 focuses visible index 9.
            if(RowVisibleIndex >= 0 && Control.RowCount > 0)
                Control.FocusedRowVisibleIndex = System.Math.Min(RowVisibleIndex, Control.RowCount - 1);
        }
    }
    /// <summary>
    /// A keyboard step: moves the focus (FocusCommand), scrolls (ScrollCommand), then selects at
    /// the new place: plainly, extending from the anchor (Shift), toggling (Ctrl) or both; a step
    /// that keeps the selection only moves the anchor.
    /// </summary>
    public abstract class NavigationCommand : AgDataGridCommand {
        protected NavigationCommand(AgDataGrid control) : base(control) { }
        protected abstract AgDataGridCommand ScrollCommand { get; }
        protected abstract AgDataGridCommand FocusCommand { get; }
        protected virtual bool ExtendSelection { get { return false; } }
        protected virtual bool InvertSelection { get { return false; } }
        protected virtual bool KeepSelection { get { return false; } }
        public override void ForceExecute(ICommandUIState state) {
            // Editing is ended before the focus moves, so the editor does not stay open on the
            // cell being left.
            Control.EndEdit();
            // FocusCommand and ScrollCommand build a new command on each read, so each is read
            // once into a local.
            AgDataGridCommand focus = FocusCommand;
            if(focus != null) focus.ForceExecute(state);
            AgDataGridCommand scroll = ScrollCommand;
            if(scroll != null) scroll.ForceExecute(state);
            // The focused column and row handle are read only after focus and scroll ran, so the
            // selection acts on the new place rather than the old one.
            if(KeepSelection)
                new SetAnchorSelectionCommand(Control, Control.FocusedColumn, Control.FocusedRowHandle).ForceExecute(state);
            else
                new ProcessSelectionCommand(Control) { Column = Control.FocusedColumn, RowHandle = Control.FocusedRowHandle, ExtendSelection = ExtendSelection, InvertSelection = InvertSelection }.ForceExecute(state);
        }
        /// <summary>
        /// Clamps only the low end at 0; FocusMoveCommand clamps the high end to the last row. For
        /// example, Up from index 0 asks for -1 and gets 0.
        /// </summary>
        protected FocusMoveCommand MoveToRow(int visibleIndex) {
            return new FocusMoveCommand(Control) { RowVisibleIndex = System.Math.Max(0, visibleIndex) };
        }
        protected FocusMoveCommand MoveToColumn(int columnIndex) {
            // Clamps only the low end at 0, so moving left from the first column stays there.
            return new FocusMoveCommand(Control) { ColumnIndex = System.Math.Max(0, columnIndex) };
        }
        /// <summary>
        /// No focused row (a negative index) counts as row 0, so the page steps start from the top.
        /// </summary>
        protected int FocusedVisibleIndex { get { return System.Math.Max(0, Control.FocusedRowVisibleIndex); } }
        /// <summary>
        /// A page is at least one row, so Page Up and Page Down still move when the grid reports no
        /// visible rows.
        /// </summary>
        protected int PageRowCount { get { return System.Math.Max(1, Control.VisibleRowCount); } }
    }
    #region Rows
    public class RowUpNavigationCommand : NavigationCommand {
        public RowUpNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_RowUpNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_RowUpNavigationDescription; } }
        /// <summary>
        /// For example, focus at visible index 3 moves to 2.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToRow(FocusedVisibleIndex - 1); } }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
    }
    public class RowDownNavigationCommand : NavigationCommand {
        public RowDownNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_RowDownNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_RowDownNavigationDescription; } }
        /// <summary>
        /// Reads the index unclamped, so with no focused row (-1) it goes to row 0. For example, at
        /// index 9 of 10 rows it asks for 10 and FocusMoveCommand caps it at 9.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToRow(Control.FocusedRowVisibleIndex + 1); } }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
    }
    public class PageUpNavigationCommand : NavigationCommand {
        public PageUpNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_PageUpNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_PageUpNavigationDescription; } }
        /// <summary>
        /// For example, with focus at 12 and 10 rows per page it moves to 2; from 4 it asks for -6
        /// and gets 0.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToRow(FocusedVisibleIndex - PageRowCount); } }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
    }
    public class PageDownNavigationCommand : NavigationCommand {
        public PageDownNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_PageDownNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_PageDownNavigationDescription; } }
        /// <summary>
        /// For example, at 95 of 100 rows with 10 rows per page it asks for 105 and
        /// FocusMoveCommand caps it at 99.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToRow(FocusedVisibleIndex + PageRowCount); } }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
    }
    public class FirstRowNavigationCommand : NavigationCommand {
        public FirstRowNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_FirstRowNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_FirstRowNavigationDescription; } }
        protected override AgDataGridCommand FocusCommand { get { return MoveToRow(0); } }
        /// <summary>
        /// Besides focusing row 0, the grid is scrolled up to the first row.
        /// </summary>
        protected override AgDataGridCommand ScrollCommand { get { return new ScrollUpFirstRowCommand(Control); } }
    }
    public class LastRowNavigationCommand : NavigationCommand {
        public LastRowNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_LastRowNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_LastRowNavigationDescription; } }
        /// <summary>
        /// With no rows this asks for -1, which becomes 0, and FocusMoveCommand then leaves the
        /// focus alone because RowCount is 0.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToRow(Control.RowCount - 1); } }
        protected override AgDataGridCommand ScrollCommand { get { return new ScrollDownLastRowCommand(Control); } }
    }
    /// <summary>
    /// The ExtendSelection variants inherit the focus and scroll steps and only turn on extending
    /// from the anchor.
    /// </summary>
    public class RowUpExtendSelectionNavigationCommand : RowUpNavigationCommand {
        public RowUpExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class RowDownExtendSelectionNavigationCommand : RowDownNavigationCommand {
        public RowDownExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class PageUpExtendSelectionNavigationCommand : PageUpNavigationCommand {
        public PageUpExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class PageDownExtendSelectionNavigationCommand : PageDownNavigationCommand {
        public PageDownExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class FirstRowExtendSelectionNavigationCommand : FirstRowNavigationCommand {
        public FirstRowExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class LastRowExtendSelectionNavigationCommand : LastRowNavigationCommand {
        public LastRowExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    /// <summary>
    /// The WithoutSelection variants move the focus and only reset the anchor, leaving the selected
    /// rows and cells as they were.
    /// </summary>
    public class UpWithoutSelectionNavigationCommand : RowUpNavigationCommand {
        public UpWithoutSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool KeepSelection { get { return true; } }
    }
    public class DownWithoutSelectionNavigationCommand : RowDownNavigationCommand {
        public DownWithoutSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool KeepSelection { get { return true; } }
    }
    #endregion
    #region Columns
    public class LeftNavigationCommand : NavigationCommand {
        public LeftNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_LeftNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_LeftNavigationDescription; } }
        /// <summary>
        /// For example, from column 2 it moves to 1; from column 0 it asks for -1 and stays at 0.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToColumn(Control.FocusedColumnIndex - 1); } }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
    }
    public class RightNavigationCommand : NavigationCommand {
        public RightNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_RightNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_RightNavigationDescription; } }
        protected override AgDataGridCommand FocusCommand { get { return MoveToColumn(Control.FocusedColumnIndex + 1); } }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
    }
    public class FirstColumnNavigationCommand : NavigationCommand {
        public FirstColumnNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_FirstColumnNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_FirstColumnNavigationDescription; } }
        protected override AgDataGridCommand FocusCommand { get { return MoveToColumn(0); } }
        /// <summary>
        /// Besides focusing column 0, the grid is scrolled left to the first column.
        /// </summary>
        protected override AgDataGridCommand ScrollCommand { get { return new ScrollLeftFirstColumnCommand(Control); } }
    }
    public class LastColumnNavigationCommand : NavigationCommand {
        public LastColumnNavigationCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_LastColumnNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_LastColumnNavigationDescription; } }
        /// <summary>
        /// The last visible column; with no visible columns this asks for -1 and gets 0.
        /// </summary>
        protected override AgDataGridCommand FocusCommand { get { return MoveToColumn(Control.VisibleColumns.Count - 1); } }
        protected override AgDataGridCommand ScrollCommand { get { return new ScrollRightLastColumnCommand(Control); } }
    }
    public class LeftExtendSelectionNavigationCommand : LeftNavigationCommand {
        public LeftExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class RightExtendSelectionNavigationCommand : RightNavigationCommand {
        public RightExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class FirstColumnExtendSelectionNavigationCommand : FirstColumnNavigationCommand {
        public FirstColumnExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    public class LastColumnExtendSelectionNavigationCommand : LastColumnNavigationCommand {
        public LastColumnExtendSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
    }
    /// <summary>
    /// The AddAnchor variants set both flags, so the selection is extended and toggled at once.
    /// </summary>
    public class LeftAddAnchorSelectionNavigationCommand : LeftNavigationCommand {
        public LeftAddAnchorSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
        protected override bool InvertSelection { get { return true; } }
    }
    public class RightAddAnchorSelectionNavigationCommand : RightNavigationCommand {
        public RightAddAnchorSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool ExtendSelection { get { return true; } }
        protected override bool InvertSelection { get { return true; } }
    }
    public class LeftWithoutSelectionNavigationCommand : LeftNavigationCommand {
        public LeftWithoutSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool KeepSelection { get { return true; } }
    }
    public class RightWithoutSelectionNavigationCommand : RightNavigationCommand {
        public RightWithoutSelectionNavigationCommand(AgDataGrid control) : base(control) { }
        protected override bool KeepSelection { get { return true; } }
    }
    #endregion
    #region Editing and expanding
    public class BeginEditCommand : AgDataGridCommand {
        public BeginEditCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_BeginEdit; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_BeginEditDescription; } }
        public override void ForceExecute(ICommandUIState state) {
            // Only begins editing when no editor is open, so running it twice does not restart the
            // edit.
            if(!Control.IsEditorShown) Control.BeginEdit();
        }
    }
    public class CancelEditCommand : AgDataGridCommand {
        public CancelEditCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_CancelEdit; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_CancelEditDescription; } }
        public override void ForceExecute(ICommandUIState state) {
            // Only cancels when an editor is open; otherwise nothing happens.
            if(Control.IsEditorShown) Control.CancelEdit();
        }
    }
    /// <summary>
    /// Enter: on a group row expands or collapses it; on a data row opens the editor, or closes
    /// it keeping the value.
    /// </summary>
    public class EditCommand : AgDataGridCommand {
        public EditCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_BeginEdit; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_BeginEditDescription; } }
        public override void ForceExecute(ICommandUIState state) {
            // The group-row check comes first, so Enter on a group row never opens an editor, even
            // if one is already shown.
            if(Control.IsGroupRowHandle(Control.FocusedRowHandle))
                Control.ChangeRowExpanding(Control.FocusedRowHandle);
            else if(Control.IsEditorShown)
                Control.EndEdit();
            else
                Control.BeginEdit();
        }
    }
    public class ExpandFocusedRowCommand : AgDataGridCommand {
        public ExpandFocusedRowCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_ExpandFocusedRow; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_ExpandFocusedRowDescription; } }
        public override void ForceExecute(ICommandUIState state) {
            // Does nothing when the focused row is a data row.
            if(Control.IsGroupRowHandle(Control.FocusedRowHandle)) Control.ExpandGroupRow(Control.FocusedRowHandle);
        }
    }
    public class CollapseFocusedRowCommand : AgDataGridCommand {
        public CollapseFocusedRowCommand(AgDataGrid control) : base(control) { }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_CollapseFocusedRow; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_CollapseFocusedRowDescription; } }
        public override void ForceExecute(ICommandUIState state) {
            // Does nothing when the focused row is a data row.
            if(Control.IsGroupRowHandle(Control.FocusedRowHandle)) Control.CollapseGroupRow(Control.FocusedRowHandle);
        }
    }
    #endregion
}
