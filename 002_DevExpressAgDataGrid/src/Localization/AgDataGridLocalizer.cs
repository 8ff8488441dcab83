/*
 * Supplies the grid's user-visible command captions and descriptions through the DevExpress
 * localizer framework. The static constructor installs an active provider whose default localizer
 * reads resources named DevExpress.AgDataGrid.LocalizationRes from this assembly. That resource
 * localizer is built with an inner AgDataGridLocalizer, whose string table PopulateStringTable
 * fills in code. GetString looks an id up on whichever localizer is active at the time of the
 * call, and CreateDefaultLocalizer and CreateResXLocalizer each return a new resource-based
 * localizer.
 */
using System.Resources;
using System.Reflection;
using DevExpress.Utils.Commands;
using DevExpress.Utils.Localization;
using DevExpress.Utils.Localization.Internal;
namespace DevExpress.AgDataGrid.Localization {
    public class AgDataGridLocalizer : XtraLocalizer<AgDataGridStringId> {
        /// <summary>
        /// Runs once, before the first static member access or instance creation, so the provider
        /// is set at least once by the time GetString's body runs.
        /// </summary>
        static AgDataGridLocalizer() {
            // Construction nests: CreateDefaultLocalizer makes an AgDataGridResLocalizer, whose
            // constructor creates a new AgDataGridLocalizer. Type initialization is already under
            // way for that inner instance, so the static constructor does not run again and there
            // is no endless recursion.
            SetActiveLocalizerProvider(new DefaultActiveLocalizerProvider<AgDataGridStringId>(CreateDefaultLocalizer()));
        }
        /// <summary>
        /// Fills the in-code table keyed by AgDataGridStringId. Each command id is added together
        /// with its matching Description id.
        /// </summary>
        protected override void PopulateStringTable() {
            // MakeColumnVisibleCommand and MakeRowVisibleCommand return these ids as
            // MenuCaptionStringId and DescriptionStringId. The caption and description texts are
            // the same.
            AddString(AgDataGridStringId.MenuCmd_MakeColumnVisible, "Make column visible");
            AddString(AgDataGridStringId.MenuCmd_MakeColumnVisibleDescription, "Make column visible");
            AddString(AgDataGridStringId.MenuCmd_MakeRowVisible, "Make row visible");
            AddString(AgDataGridStringId.MenuCmd_MakeRowVisibleDescription, "Make row visible");
            // Ids for the horizontal physical-offset, vertical physical-offset and top-row scroll
            // commands, each as a caption and description pair.
            AddString(AgDataGridStringId.MenuCmd_ScrollHorizontallyByPhisicalOffset, "Scroll Horizontally By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollHorizontallyByPhisicalOffsetDescription, "Scroll Horizontally By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollVerticallyByPhisicalOffset, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollVerticallyByPhisicalOffsetDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollVerticallyByTopRow, "Scroll Vertically By Top Row");
            AddString(AgDataGridStringId.MenuCmd_ScrollVerticallyByTopRowDescription, "Scroll Vertically By TopRow");
            // Selection ids: select all, single rows, row ranges, cells, clearing, and the start
            // and end of a selection.
            AddString(AgDataGridStringId.MenuCmd_SelectAll, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectAllDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_UnselectRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_UnselectRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectRangeRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectRangeRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ClearSelection, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ClearSelectionDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectCell, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectCellDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_UnselectCell, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_UnselectCellDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectCells, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_SelectCellsDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_UnselectCells, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_UnselectCellsDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_BeginSelection, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_BeginSelectionDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_EndSelection, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_EndSelectionDescription, "Scroll Vertically By Phisical Offset");
            // Scrolling ids for one row, the first or last row, one page, and one column or the
            // first or last column.
            AddString(AgDataGridStringId.MenuCmd_ScrollUpOneRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollUpOneRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollDownOneRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollDownOneRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollUpFirstRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollUpFirstRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollDownLastRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollDownLastRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollUpOnePage, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollUpOnePageDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollDownOnePage, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollDownOnePageDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollLeftOneColumn, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollLeftOneColumnDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollLeftFirstColumn, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollLeftFirstColumnDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollRightOneColumn, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollRightOneColumnDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollRightLastColumn, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ScrollRightLastColumnDescription, "Scroll Vertically By Phisical Offset");
            // Ids for focus movement and for expanding or collapsing the focused row.
            AddString(AgDataGridStringId.MenuCmd_FocusMove, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_FocusMoveDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ExpandCollapseFocusedRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ExpandCollapseFocusedRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ExpandFocusedRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_ExpandFocusedRowDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_CollapseFocusedRow, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_CollapseFocusedRowDescription, "Scroll Vertically By Phisical Offset");
            // Keyboard navigation ids across rows, pages and columns, plus inverting the cell or
            // row selection.
            AddString(AgDataGridStringId.MenuCmd_FirstRowNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_FirstRowNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_PageUpNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_PageUpNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_RowUpNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_RowUpNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_RowDownNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_RowDownNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_PageDownNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_PageDownNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_LastRowNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_LastRowNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_LeftNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_LeftNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_RightNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_RightNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_FirstColumnNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_FirstColumnNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_LastColumnNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_LastColumnNavigationDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_InvertCellRowSelectionNavigation, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_InvertCellRowSelectionNavigationDescription, "Scroll Vertically By Phisical Offset");
            // Editing ids for starting and cancelling an edit close the table.
            AddString(AgDataGridStringId.MenuCmd_BeginEdit, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_BeginEditDescription, "Scroll Vertically By Phisical Offset");
            AddString(AgDataGridStringId.MenuCmd_CancelEdit, "Cancel Edit");
            AddString(AgDataGridStringId.MenuCmd_CancelEditDescription, "Cancel Edit");
        }
        /// <summary>
        /// Returns a resource-backed localizer; the static constructor installs this one as the
        /// default.
        /// </summary>
        public static XtraLocalizer<AgDataGridStringId> CreateDefaultLocalizer() {
            return new AgDataGridResLocalizer();
        }
        /// <summary>
        /// Calling this static method triggers the static constructor first, so Active is read only
        /// after the provider has been installed.
        /// </summary>
        public static string GetString(AgDataGridStringId id) { return XtraLocalizer<AgDataGridStringId>.Active.GetLocalizedString(id); }
        /// <summary>
        /// Creates a new AgDataGridResLocalizer on every call.
        /// </summary>
        public override XtraLocalizer<AgDataGridStringId> CreateResXLocalizer() {
            return new AgDataGridResLocalizer();
        }
    }

    /// <summary>
    /// Localizer that reads strings from the LocalizationRes resources. The new AgDataGridLocalizer
    /// passed to the base constructor carries the in-code string table.
    /// </summary>
    public class AgDataGridResLocalizer : XtraResXLocalizer<AgDataGridStringId> {
        public AgDataGridResLocalizer() : base(new AgDataGridLocalizer()) { }
        protected override ResourceManager CreateResourceManagerCore() {
            // The base name must match the embedded resource's name, which the LocalizationRes
            // class also uses, and the resources are looked up in the assembly that contains this
            // class. That class reads keys of the form
            // AgDataGridStringId.MenuCmd_MakeColumnVisible.
            return new ResourceManager("DevExpress.AgDataGrid.LocalizationRes", typeof(AgDataGridResLocalizer).Assembly);
        }
    }
}
