/*
 * Two drop targets for dragged column headers. The one near the group panel turns a drop into
 * grouping by the owner. The one near the header row turns it into a move or an ungroup, at a
 * position computed from column widths. CanAccept() tells whether a target takes part at all,
 * CanAccept(drag, position) checks the dragged header, GetThumbRect and GetThumbObject place the
 * grid's drag arrows, and AcceptDrag carries out the drop.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid.Internal {
    /// <summary>
    /// The area of the grid's template around the group panel: a column header dropped here
    /// groups the grid by its column.
    /// </summary>
    public class AgDataGridGroupPanelDropElement : Border, IDropableObject {
        /// <summary>
        /// The grid is looked up through the parents each time the property is read, so it follows
        /// the element's current place in the tree.
        /// </summary>
        AgDataGrid Grid { get { return this.FindElementByTypeInParents<AgDataGrid>(null); } }
        IGroupPanelDropElementOwner Owner { get { return Grid; } }
        bool IDropableObject.CanAccept() {
            return Grid != null && Grid.AllowColumnGrouping;
        }
        bool IDropableObject.CanAccept(IDragableObject dragObject, Point position) {
            AgDataGridColumnHeader header = dragObject as AgDataGridColumnHeader;
            // Only a header whose column is not grouped yet, and whose column the grid allows to
            // be sorted, can be dropped here.
            return header != null && header.Column.GroupIndex < 0 && ((IAgDataGridColumnOwner)Grid).IsSortingAllowed(header.Column);
        }
        Rect IDropableObject.GetThumbRect(Point position) {
            // The arrows go at the left edge with no width, whatever the mouse position.
            return new Rect(0, 0, 0, ActualHeight);
        }
        void IDropableObject.AcceptDrag(IDragableObject dragObject, Point position) {
            Owner.AcceptDragHeader(dragObject);
        }
        FrameworkElement IDropableObject.GetThumbObject() {
            return Owner.DragArrows;
        }
    }
    /// <summary>
    /// The area around the column headers: a header dropped here moves its column to the drop
    /// place (a grouped column is ungrouped there).
    /// </summary>
    public class AgDataGridHeadersDropElement : Border, IDropableObject {
        AgDataGrid Grid { get { return this.FindElementByTypeInParents<AgDataGrid>(null); } }
        bool IDropableObject.CanAccept() {
            return Grid != null && (Grid.AllowColumnMoving || Grid.AllowColumnGrouping);
        }
        bool IDropableObject.CanAccept(IDragableObject dragObject, Point position) {
            AgDataGridColumnHeader header = dragObject as AgDataGridColumnHeader;
            // A grouped column can always be dropped here, since the drop ungroups it. An
            // ungrouped column needs column moving to be allowed.
            return header != null && (header.Column.GroupIndex >= 0 || Grid.AllowColumnMoving);
        }
        /// <summary>
        /// The visible index before which a drop at x (in this element) lands.
        /// </summary>
        int GetDropIndex(double x) {
            // The scroll offset is added to turn element coordinates into header coordinates. Each
            // column spans its width plus one line, and the drop goes before the first column
            // whose midpoint lies right of x. With widths of 100, LinesWidth 1 and no scroll, x =
            // 40 gives 0 and x = 60 gives 1. Past the last midpoint, the result is the column
            // count.
            x += Grid.HorizontalScrollController.Value;
            double left = 0;
            for(int i = 0; i < Grid.VisibleColumns.Count; i++) {
                double width = Grid.VisibleColumns[i].ActualWidth + Grid.LinesWidth;
                if(x < left + width / 2) return i;
                left += width;
            }
            return Grid.VisibleColumns.Count;
        }
        double GetDropX(int index) {
            // Returns the left edge of the column at index, shifted back by the scroll offset, so
            // GetThumbRect marks the gap where the drop lands.
            double left = -Grid.HorizontalScrollController.Value;
            for(int i = 0; i < index; i++)
                left += Grid.VisibleColumns[i].ActualWidth + Grid.LinesWidth;
            return left;
        }
        Rect IDropableObject.GetThumbRect(Point position) {
            return new Rect(GetDropX(GetDropIndex(position.X)), 0, 0, ActualHeight);
        }
        void IDropableObject.AcceptDrag(IDragableObject dragObject, Point position) {
            AgDataGridColumn column = ((AgDataGridColumnHeader)dragObject).Column;
            int index = GetDropIndex(position.X);
            if(column.GroupIndex >= 0) {
                ((IAgDataGridColumnOwner)Grid).Ungroup(column, index);
                return;
            }
            // Moving a visible column to the right frees its old place first, so the target shifts
            // down by one. A column at 1 dropped before column 3 gets index 2.
            if(column.VisibleIndex >= 0 && column.VisibleIndex < index) index--;
            column.VisibleIndex = index;
        }
        FrameworkElement IDropableObject.GetThumbObject() {
            return ((IGroupPanelDropElementOwner)Grid).DragArrows;
        }
    }
}
