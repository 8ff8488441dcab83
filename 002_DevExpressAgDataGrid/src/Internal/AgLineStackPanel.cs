/*
 * Lays out a grid's rows or cells in one line, ordered by an attached index rather than by their
 * place in Children, with a separator gap after each shown child. OrderPanelBase filters and sorts
 * the children. Measure, arrange and render each call GetOrderedChildren again and walk the result
 * with the same running offset, so the three passes agree while child sizes and indexes stay
 * unchanged. Each step adds a child's desired length plus ActualLinesWidth, and OnRender draws a
 * separator in that gap unless a ShowLine handler declines it. A change of VisibleIndex or of a
 * layout property invalidates measure, so layout runs again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.AgDataGrid.Internal {
    /// <summary>
    /// A panel that shows its children in the order of their attached VisibleIndex; a child with
    /// a negative index is not shown. Children keep their place in Children, so rows can be
    /// reused without moving them in the tree.
    /// </summary>
    public abstract class OrderPanelBase : Panel {
        /// <summary>
        /// Changing the index only re-measures the element's visual parent. An element not yet in
        /// the visual tree has no parent, so nothing is invalidated.
        /// </summary>
        public static readonly DependencyProperty VisibleIndexProperty = DependencyProperty.RegisterAttached("VisibleIndex", typeof(int), typeof(OrderPanelBase),
            new PropertyMetadata(0, (d, e) => {
                UIElement parent = VisualTreeHelper.GetParent(d) as UIElement;
                if(parent != null) parent.InvalidateMeasure();
            }));
        public static int GetVisibleIndex(DependencyObject element) {
            return (int)element.GetValue(VisibleIndexProperty);
        }
        public static void SetVisibleIndex(DependencyObject element, int value) {
            element.SetValue(VisibleIndexProperty, value);
        }
        /// <summary>
        /// The shown children in order (equal indexes keep the order of Children).
        /// </summary>
        protected List<UIElement> GetOrderedChildren() {
            // Keeps only children that have a non-negative index and are not Collapsed. A Hidden
            // child stays in the list and still takes its slot.
            var result = new List<UIElement>();
            foreach(UIElement child in InternalChildren)
                if(child != null && GetVisibleIndex(child) >= 0 && child.Visibility != Visibility.Collapsed) result.Add(child);
            // List.Sort is not stable, so each child's place in the filtered list is recorded and
            // used to break ties. With indexes 1, 0 and 1 on A, B and C, the result is B, A, C.
            var positions = new Dictionary<UIElement, int>();
            for(int i = 0; i < result.Count; i++) positions[result[i]] = i;
            result.Sort((a, b) => {
                int res = GetVisibleIndex(a).CompareTo(GetVisibleIndex(b));
                return res != 0 ? res : positions[a].CompareTo(positions[b]);
            });
            return result;
        }
    }
    /// <summary>
    /// Stacks its children and draws a line of LinesWidth after each of them. A handler of
    /// ShowLine may leave out the line between two children.
    /// </summary>
    public class AgLineStackPanel : OrderPanelBase, IFrameworkElement {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(AgLineStackPanel),
            new PropertyMetadata(Orientation.Vertical, OnLayoutPropertyChanged));
        public static readonly DependencyProperty ShowLinesProperty = DependencyProperty.Register("ShowLines", typeof(bool), typeof(AgLineStackPanel),
            new PropertyMetadata(true, OnLayoutPropertyChanged));
        public static readonly DependencyProperty LinesWidthProperty = DependencyProperty.Register("LinesWidth", typeof(double), typeof(AgLineStackPanel),
            new PropertyMetadata(1d, OnLayoutPropertyChanged));
        public static readonly DependencyProperty LinesBrushProperty = DependencyProperty.Register("LinesBrush", typeof(Brush), typeof(AgLineStackPanel),
            new PropertyMetadata(Brushes.LightGray, OnLayoutPropertyChanged));
        /// <summary>
        /// The brush and ShowLines change what OnRender draws, while orientation and widths change
        /// sizes, so both measure and visual are invalidated.
        /// </summary>
        static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((UIElement)d).InvalidateMeasure();
            ((UIElement)d).InvalidateVisual();
        }
        public event ShowLineEventHandler ShowLine;
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public bool ShowLines { get { return (bool)GetValue(ShowLinesProperty); } set { SetValue(ShowLinesProperty, value); } }
        public double LinesWidth { get { return (double)GetValue(LinesWidthProperty); } set { SetValue(LinesWidthProperty, value); } }
        public Brush LinesBrush { get { return (Brush)GetValue(LinesBrushProperty); } set { SetValue(LinesBrushProperty, value); } }
        /// <summary>
        /// With ShowLines off, the gap after each child drops out of layout, and LinesWidth keeps
        /// its value for when lines return.
        /// </summary>
        double ActualLinesWidth { get { return ShowLines ? LinesWidth : 0; } }
        bool IsVertical { get { return Orientation == Orientation.Vertical; } }
        protected override Size MeasureOverride(Size availableSize) {
            // Children get unlimited space along the stacking direction and the panel's full
            // available breadth across it.
            Size childAvailable = IsVertical ? new Size(availableSize.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, availableSize.Height);
            double length = 0, breadth = 0;
            List<UIElement> ordered = GetOrderedChildren();
            // Children left out of the order are still measured, but with a zero size.
            foreach(UIElement child in InternalChildren)
                if(!ordered.Contains(child)) child.Measure(new Size(0, 0));
            foreach(UIElement child in ordered) {
                child.Measure(childAvailable);
                // A gap is added after every child, the last one included. Vertical children with
                // heights 20 and 30 and LinesWidth 1 give a length of 52.
                length += (IsVertical ? child.DesiredSize.Height : child.DesiredSize.Width) + ActualLinesWidth;
                breadth = Math.Max(breadth, IsVertical ? child.DesiredSize.Width : child.DesiredSize.Height);
            }
            // The breadth is the largest child breadth, not the available one.
            return IsVertical ? new Size(breadth, length) : new Size(length, breadth);
        }
        protected override Size ArrangeOverride(Size finalSize) {
            List<UIElement> ordered = GetOrderedChildren();
            foreach(UIElement child in InternalChildren)
                if(!ordered.Contains(child)) child.Arrange(new Rect());
            double offset = 0;
            foreach(UIElement child in ordered) {
                double size = IsVertical ? child.DesiredSize.Height : child.DesiredSize.Width;
                // Each child is stretched to the panel's full breadth and given exactly its
                // desired length. In the example above, the second child starts at offset 21.
                child.Arrange(IsVertical ? new Rect(0, offset, finalSize.Width, size) : new Rect(offset, 0, size, finalSize.Height));
                offset += size + ActualLinesWidth;
            }
            return finalSize;
        }
        protected override void OnRender(DrawingContext dc) {
            base.OnRender(dc);
            // Nothing is drawn when lines are off or have no width. ShowLines true with LinesWidth
            // 0 already reserves no space.
            if(!ShowLines || LinesWidth <= 0) return;
            List<UIElement> ordered = GetOrderedChildren();
            double offset = 0;
            for(int i = 0; i < ordered.Count; i++) {
                // The offsets repeat ArrangeOverride's arithmetic, so each line lands in the gap
                // reserved after its child.
                offset += IsVertical ? ordered[i].DesiredSize.Height : ordered[i].DesiredSize.Width;
                // The last child's line is asked about with a null next child. When a handler
                // hides a line, its gap stays empty, because the offset still advances by
                // LinesWidth.
                if(IsLineShown(ordered[i], i + 1 < ordered.Count ? ordered[i + 1] : null))
                    dc.DrawRectangle(LinesBrush, null, IsVertical ? new Rect(0, offset, ActualWidth, LinesWidth) : new Rect(offset, 0, LinesWidth, ActualHeight));
                offset += LinesWidth;
            }
        }
        /// <summary>
        /// Lets callers measure through the interface and get the resulting desired size back in
        /// one call.
        /// </summary>
        Size IFrameworkElement.Measure(Size availableSize) {
            Measure(availableSize);
            return DesiredSize;
        }
        /// <summary>
        /// Passes the check on to the children, which measure again when their column's width changed.
        /// </summary>
        void IFrameworkElement.InvalidateMeasureEx() {
            // Only children that implement the interface are reached, and the panel itself is not
            // invalidated here.
            foreach(UIElement child in InternalChildren) {
                IFrameworkElement element = child as IFrameworkElement;
                if(element != null) element.InvalidateMeasureEx();
            }
        }
        bool IsLineShown(UIElement prev, UIElement next) {
            // With no handler, every line is drawn. Otherwise all handlers share one args object,
            // and the value left after the last of them counts.
            if(ShowLine == null) return true;
            var e = new ShowLineEventArgs(prev, next);
            ShowLine(this, e);
            return e.ShowLine;
        }
    }
}
