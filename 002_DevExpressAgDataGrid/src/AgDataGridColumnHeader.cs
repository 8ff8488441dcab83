/*
 * Renders a column header whose template has sort arrows, a filter button and a resize grip, each
 * looked up by name. A left press decides the gesture once: over the grip it starts a
 * ResizingController, otherwise a DragController if the grid allows moving or grouping. Mouse
 * capture makes later moves and the release come to this header. On release a resize ends, a drag
 * that started is stopped, and a plain click changes the sorting. In the grid's headers panel the
 * width comes from the owner, and the style follows the pressed and hover state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.AgCore;
using DevExpress.AgData;
using DevExpress.AgDataGrid.Internal;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// A column's header: a click sorts by the column, dragging the right edge resizes it,
    /// dragging the header moves it (to another place or onto the group panel), and the filter
    /// button opens the list of the column's values to filter by.
    /// </summary>
    [TemplatePart(Name = SortAscendingName, Type = typeof(UIElement))]
    [TemplatePart(Name = SortDescendingName, Type = typeof(UIElement))]
    [TemplatePart(Name = FilterButtonName, Type = typeof(ButtonBase))]
    [TemplatePart(Name = ResizeGripName, Type = typeof(FrameworkElement))]
    public class AgDataGridColumnHeader : ContentControl, IDragableObject, IResizableObject, IFrameworkElement {
        const string SortAscendingName = "SortAscendingElement";
        const string SortDescendingName = "SortDescendingElement";
        const string FilterButtonName = "FilterButton";
        const string ResizeGripName = "ResizeGrip";
        readonly AgDataGridColumn column;
        ResizingController resizingController;
        DragController dragController;
        Popup filterPopup;
        /// <summary>
        /// True between a press handled here and the release; it selects the Pressed style and lets
        /// the release count as a click.
        /// </summary>
        bool isPressed;
        public AgDataGridColumnHeader(AgDataGridColumn column) {
            this.column = column;
            DefaultStyleKey = typeof(AgDataGridColumnHeader);
            Content = column.ToString();
            // Hover changes pick the style again; the template parts are refreshed in
            // OnApplyTemplate.
            MouseEnter += (d, e) => UpdateHeaderStyle();
            MouseLeave += (d, e) => UpdateHeaderStyle();
        }
        public AgDataGridColumn Column { get { return column; } }
        IAgDataGridColumnOwner Owner { get { return column.Owner; } }
        AgDataGrid Grid { get { return column.Grid; } }
        public bool AllowResizing { get; set; }
        public bool AllowFiltering { get; set; }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            ButtonBase filterButton = GetTemplateChild(FilterButtonName) as ButtonBase;
            // The click handler is attached each time a template is applied. A press on this
            // button is kept out of the drag and sort handling in OnMouseLeftButtonDown.
            if(filterButton != null) filterButton.Click += (d, e) => ShowFilterPopup();
            UpdateSortState();
            UpdateFilterState();
            UpdateHeaderStyle();
        }
        protected override Size MeasureOverride(Size constraint) {
            Size size = base.MeasureOverride(constraint);
            // Only inside the grid's HeadersPanel is the width forced to the owner's column header
            // width, and that width is stored in measuredWidth; elsewhere the content's own
            // measured width stands.
            if(Grid != null && Parent != null && Parent == Grid.HeadersPanel)
                size.Width = measuredWidth = Owner.GetColumnHeaderWidth(column);
            return size;
        }
        /// <summary>
        /// NaN until the first measure in the headers panel; since NaN never equals a width, the
        /// first InvalidateMeasureEx always remeasures.
        /// </summary>
        double measuredWidth = double.NaN;
        Size IFrameworkElement.Measure(Size availableSize) {
            Measure(availableSize);
            return DesiredSize;
        }
        /// <summary>
        /// Measures again when the column's width (or auto width) changed since the last measure.
        /// </summary>
        void IFrameworkElement.InvalidateMeasureEx() {
            // Skips InvalidateMeasure when the width is unchanged, for example when it was
            // measured at 100 and is still 100.
            if(Owner != null && Owner.GetColumnHeaderWidth(column) != measuredWidth)
                InvalidateMeasure();
        }
        public void SetZIndexProperties(int zIndex) {
            Panel.SetZIndex(this, zIndex);
        }
        protected internal void UpdateSortState() {
            SetPartVisible(SortAscendingName, column.SortOrder == ColumnSortOrder.Ascending);
            SetPartVisible(SortDescendingName, column.SortOrder == ColumnSortOrder.Descending);
        }
        /// <summary>
        /// The filter button shows when the column may be filtered, and stays lit while the
        /// grid's filter has a part for the column.
        /// </summary>
        public void UpdateFilterState() {
            UIElement button = GetTemplateChild(FilterButtonName) as UIElement;
            if(button == null) return;
            // Hidden when filtering is off for the column or the grid, as set through
            // UpdateAllowFiltering.
            button.SetVisible(AllowFiltering);
            // ReferenceEquals tests only whether a criterion exists, without going through any ==
            // operator the criteria type may define.
            bool filtered = Owner != null && !ReferenceEquals(Owner.FilterHelper.GetColumnFilterCriteria(column), null);
            button.Opacity = filtered ? 1.0 : 0.5;
        }
        void SetPartVisible(string name, bool visible) {
            UIElement part = GetTemplateChild(name) as UIElement;
            if(part != null) part.SetVisible(visible);
        }
        void UpdateHeaderStyle() {
            if(Owner == null) return;
            // Pressed takes priority over hover, and hover over normal.
            AgDataGridColumnHeaderState state = isPressed ? AgDataGridColumnHeaderState.Pressed : IsMouseOver ? AgDataGridColumnHeaderState.MouseOver : AgDataGridColumnHeaderState.Normal;
            // A state without its own style falls back to the Normal style, and Style is assigned
            // only when it differs.
            Style style = Owner.GetColumnHeaderStyle(state) ?? Owner.GetColumnHeaderStyle(AgDataGridColumnHeaderState.Normal);
            if(style != null && Style != style) Style = style;
        }
        #region Mouse
        bool IsOverResizeGrip(MouseEventArgs e) {
            FrameworkElement grip = GetTemplateChild(ResizeGripName) as FrameworkElement;
            if(grip == null) return false;
            return e.GetPosition(grip).IsIn(grip);
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            // Presses on any button, or anywhere inside the filter button, are left to that
            // button, so they neither drag nor sort.
            if(Owner == null || e.OriginalSource is ButtonBase || FrameworkElementExtensions.FindIsInParents(e.OriginalSource as DependencyObject, GetTemplateChild(FilterButtonName))) return;
            // Ends any cell edit before the header takes the mouse.
            Owner.EndEdit();
            Point position = e.GetPosition(this);
            // The grip takes priority over dragging. The resize works in root coordinates
            // (GetPosition(null)), so it keeps tracking the pointer outside the header.
            if(AllowResizing && IsOverResizeGrip(e))
                resizingController = new ResizingController(this, e.GetPosition(null).X);
            else if(Owner.AllowColumnMoving || Owner.AllowColumnGrouping) {
                dragController = new DragController(this, Grid, position, new Point());
                // The grid is handed to the drag controller as its scroll target while dragging.
                dragController.ScrollOnDragging = Grid;
            }
            isPressed = true;
            UpdateHeaderStyle();
            // Capture makes later moves and the release arrive here even when the pointer is off
            // the header.
            CaptureMouse();
            e.Handled = true;
        }
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            // The resize cursor shows during a resize, and while hovering the grip when resizing
            // is allowed.
            Cursor = resizingController != null || (AllowResizing && IsOverResizeGrip(e)) ? Cursors.SizeWE : null;
            if(resizingController != null)
                resizingController.MouseMove(e.GetPosition(null).X);
            else if(dragController != null)
                dragController.Move(e.GetPosition(null));
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            bool wasPressed = isPressed;
            isPressed = false;
            ReleaseMouseCapture();
            // Only one branch acts: a resize just ends, a drag that actually started is dropped,
            // and otherwise a press that began here counts as a click and changes the sorting if
            // the grid and column allow it. A drag controller that never started dragging falls
            // through to the click branch.
            if(resizingController != null) {
                resizingController = null;
            } else if(dragController != null && dragController.IsDragging) {
                DragController controller = dragController;
                dragController = null;
                controller.StopDrag();
            } else if(wasPressed && Owner != null && Owner.AllowColumnSorting && Owner.IsSortingAllowed(column)) {
                Owner.ChangeSortOnClick(column);
            }
            // Clears a drag controller that never started, so the next press begins fresh.
            dragController = null;
            UpdateHeaderStyle();
            e.Handled = true;
        }
        #endregion
        #region Filter popup
        /// <summary>
        /// The popup lists the values of the column among the rows the other columns' filters let
        /// through; choosing one puts the column's condition into the grid's filter.
        /// </summary>
        protected virtual void ShowFilterPopup() {
            if(Owner == null || !AllowFiltering) return;
            FilterBox box = column.FilterPopupMode == FilterPopupMode.CheckedList ? (FilterBox)new FilterCheckedListBox() : new FilterRegularListBox();
            box.Owner = column;
            box.FilterCriteriaOperand = column.FieldName;
            // The items come from the owner for the column's field, and the current column
            // criterion marks which of them are selected.
            box.FilterItems = Owner.GetFilterItems(column.FieldName);
            box.FilterCriteria = Owner.FilterHelper.GetColumnFilterCriteria(column);
            ((IFilterBox)box).MaxHeight = 300;
            // Any selection closes the popup first. Applying merges the column's criterion into
            // the grid's filter; otherwise the column's part of the filter is cleared.
            box.SelectedItemsChanged += (d, e) => {
                HideFilterPopup();
                if(e.IsApplyFilter) Owner.FilterHelper.MergeColumnFilters(e.FilterCriteria);
                else Owner.FilterHelper.ClearColumnFilter(column);
            };
            box.CancelClick += (d, e) => HideFilterPopup();
            // The popup opens below the header, and StaysOpen false lets a click outside close it.
            filterPopup = new Popup { Child = box, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            filterPopup.IsOpen = true;
        }
        void HideFilterPopup() {
            if(filterPopup != null) filterPopup.IsOpen = false;
            filterPopup = null;
        }
        #endregion
        FrameworkElement IDragableObject.CreateDragShape() {
            // The drag shape is a semi-transparent bordered box with the header text, as wide as
            // the column.
            return new Border {
                Child = new TextBlock { Text = column.ToString(), Margin = new Thickness(6, 3, 6, 3) },
                Background = System.Windows.Media.Brushes.White,
                BorderBrush = System.Windows.Media.Brushes.Gray,
                BorderThickness = new Thickness(1),
                Opacity = 0.8,
                Width = column.ActualWidth
            };
        }
        double IResizableObject.Size {
            get { return column.ActualWidth; }
            // Resizing asks the owner to change the column's width instead of setting Width
            // directly; the current size is read back from ActualWidth.
            set { if(Owner != null) Owner.ChangeColumnWidthOnResize(column, value); }
        }
        /// <summary>
        /// The column's MinWidth bounds the resize from below.
        /// </summary>
        double IResizableObject.MinSize { get { return column.MinWidth; } }
        double IResizableObject.MaxSize { get { return 0; } }
    }
}
