/*
 * Enumerates the keys for localized command texts, one pair per command: the caption key followed
 * by its Description key. No explicit values are given, so members number from 0 in declaration
 * order, each caption key gets an even value and its description the next odd one. Scrolling,
 * selection, focus and expand commands come first, followed by navigation and edit commands.
 */
namespace DevExpress.AgDataGrid.Localization {
    /// <summary>
    /// There are 86 members in 43 pairs; for example MenuCmd_SelectAll is 10 and
    /// MenuCmd_SelectAllDescription is 11. Inserting or reordering members shifts every later
    /// value, which matters wherever these ids are stored or compared as numbers.
    /// </summary>
    public enum AgDataGridStringId {
        MenuCmd_MakeColumnVisible,
        MenuCmd_MakeColumnVisibleDescription,
        MenuCmd_MakeRowVisible,
        MenuCmd_MakeRowVisibleDescription,
        MenuCmd_ScrollHorizontallyByPhisicalOffset,
        MenuCmd_ScrollHorizontallyByPhisicalOffsetDescription,
        MenuCmd_ScrollVerticallyByPhisicalOffset,
        MenuCmd_ScrollVerticallyByPhisicalOffsetDescription,
        MenuCmd_ScrollVerticallyByTopRow,
        MenuCmd_ScrollVerticallyByTopRowDescription,
        MenuCmd_SelectAll,
        MenuCmd_SelectAllDescription,
        MenuCmd_SelectRow,
        MenuCmd_SelectRowDescription,
        MenuCmd_UnselectRow,
        MenuCmd_UnselectRowDescription,
        MenuCmd_SelectRangeRow,
        MenuCmd_SelectRangeRowDescription,
        MenuCmd_ClearSelection,
        MenuCmd_ClearSelectionDescription,
        MenuCmd_SelectCell,
        MenuCmd_SelectCellDescription,
        MenuCmd_UnselectCell,
        MenuCmd_UnselectCellDescription,
        MenuCmd_SelectCells,
        MenuCmd_SelectCellsDescription,
        MenuCmd_UnselectCells,
        MenuCmd_UnselectCellsDescription,
        MenuCmd_BeginSelection,
        MenuCmd_BeginSelectionDescription,
        MenuCmd_EndSelection,
        MenuCmd_EndSelectionDescription,
        /// <summary>
        /// Scroll keys come in direction pairs: up and down for rows and pages, left and right for
        /// columns, each with a first or last variant.
        /// </summary>
        MenuCmd_ScrollUpOneRow,
        MenuCmd_ScrollUpOneRowDescription,
        MenuCmd_ScrollDownOneRow,
        MenuCmd_ScrollDownOneRowDescription,
        MenuCmd_ScrollUpFirstRow,
        MenuCmd_ScrollUpFirstRowDescription,
        MenuCmd_ScrollDownLastRow,
        MenuCmd_ScrollDownLastRowDescription,
        MenuCmd_ScrollUpOnePage,
        MenuCmd_ScrollUpOnePageDescription,
        MenuCmd_ScrollDownOnePage,
        MenuCmd_ScrollDownOnePageDescription,
        MenuCmd_ScrollLeftOneColumn,
        MenuCmd_ScrollLeftOneColumnDescription,
        MenuCmd_ScrollLeftFirstColumn,
        MenuCmd_ScrollLeftFirstColumnDescription,
        MenuCmd_ScrollRightOneColumn,
        MenuCmd_ScrollRightOneColumnDescription,
        MenuCmd_ScrollRightLastColumn,
        MenuCmd_ScrollRightLastColumnDescription,
        MenuCmd_FocusMove,
        MenuCmd_FocusMoveDescription,
        MenuCmd_ExpandCollapseFocusedRow,
        MenuCmd_ExpandCollapseFocusedRowDescription,
        MenuCmd_ExpandFocusedRow,
        MenuCmd_ExpandFocusedRowDescription,
        MenuCmd_CollapseFocusedRow,
        MenuCmd_CollapseFocusedRowDescription,


        /// <summary>
        /// Numbering runs on across the blank lines: MenuCmd_CollapseFocusedRowDescription is 59,
        /// so MenuCmd_FirstRowNavigation is 60.
        /// </summary>
        MenuCmd_FirstRowNavigation,
        MenuCmd_FirstRowNavigationDescription,
        MenuCmd_PageUpNavigation,
        MenuCmd_PageUpNavigationDescription,
        MenuCmd_RowUpNavigation,
        MenuCmd_RowUpNavigationDescription,
        MenuCmd_RowDownNavigation,
        MenuCmd_RowDownNavigationDescription,
        MenuCmd_PageDownNavigation,
        MenuCmd_PageDownNavigationDescription,
        MenuCmd_LastRowNavigation,
        MenuCmd_LastRowNavigationDescription,
        MenuCmd_LeftNavigation,
        MenuCmd_LeftNavigationDescription,
        MenuCmd_RightNavigation,
        MenuCmd_RightNavigationDescription,
        MenuCmd_FirstColumnNavigation,
        MenuCmd_FirstColumnNavigationDescription,
        MenuCmd_LastColumnNavigation,
        MenuCmd_LastColumnNavigationDescription,
        MenuCmd_InvertCellRowSelectionNavigation,
        MenuCmd_InvertCellRowSelectionNavigationDescription,
        MenuCmd_BeginEdit,
        MenuCmd_BeginEditDescription,
        /// <summary>
        /// MenuCmd_CancelEditDescription closes the list at 85; a new pair appended after it takes
        /// 86 and 87 without moving any existing id.
        /// </summary>
        MenuCmd_CancelEdit,
        MenuCmd_CancelEditDescription
    }
}
