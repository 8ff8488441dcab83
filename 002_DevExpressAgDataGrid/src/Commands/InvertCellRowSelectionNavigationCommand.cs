/*
 * Moves neither scroll nor focus, because both ScrollCommand and FocusCommand return null. It only
 * tells the base NavigationCommand to invert the current selection without extending it, and it
 * has its own menu caption and description strings.
 */
using DevExpress.AgDataGrid;
using DevExpress.AgDataGrid.Localization;

namespace DevExpress.AgDataGrid.Commands {
    public class InvertCellRowSelectionNavigationCommand : NavigationCommand {
        public InvertCellRowSelectionNavigationCommand(AgDataGrid grid) : base(grid) { }
        protected override AgDataGridCommand ScrollCommand { get { return null; } }
        protected override AgDataGridCommand FocusCommand { get { return null; } }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_InvertCellRowSelectionNavigation; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_InvertCellRowSelectionNavigationDescription; } }
        protected override bool InvertSelection { get { return true; } }
        protected override bool ExtendSelection { get { return false; } }
    }
}
