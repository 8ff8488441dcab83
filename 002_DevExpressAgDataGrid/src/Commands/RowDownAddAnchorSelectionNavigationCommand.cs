/*
 * Keeps the base class's downward row move, but sets both ExtendSelection and InvertSelection to
 * true.
 */
using DevExpress.AgDataGrid;
namespace DevExpress.AgDataGrid.Commands {
    public class RowDownAddAnchorSelectionNavigationCommand : RowDownNavigationCommand {
        public RowDownAddAnchorSelectionNavigationCommand(AgDataGrid grid) : base(grid) { }
        protected override bool ExtendSelection { get { return true; } }
        protected override bool InvertSelection { get { return true; } }
    }
}
