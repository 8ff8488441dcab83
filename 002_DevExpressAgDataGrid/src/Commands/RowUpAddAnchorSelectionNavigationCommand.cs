/*
 * Keeps the base class's upward row move, but sets both ExtendSelection and InvertSelection to
 * true.
 */
using DevExpress.AgDataGrid;
namespace DevExpress.AgDataGrid.Commands {
    public class RowUpAddAnchorSelectionNavigationCommand : RowUpNavigationCommand {
        public RowUpAddAnchorSelectionNavigationCommand(AgDataGrid grid) : base(grid) { }
        protected override bool ExtendSelection { get { return true; } }
        protected override bool InvertSelection { get { return true; } }
    }
}
