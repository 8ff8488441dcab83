/*
 * Lays out a chart's diagram and legend, two ContentControl children picked out by the names
 * "Diagram" and "Legend". Measuring sizes the legend first and gives the diagram whatever room an
 * outside legend leaves. Arranging places the diagram, shifted clear of a left or top outside
 * legend, and then positions the legend either inside the diagram's viewport or against the panel
 * edges. HorizontalPosition and VerticalPosition choose the legend placement.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Wpf.Charts {
    public class ChartPanel : Panel {
        public static readonly DependencyProperty HorizontalPositionProperty;
        public static readonly DependencyProperty VerticalPositionProperty;

        static ChartPanel() {
            // Both positions default to Center and are flagged AffectsMeasure, because outside
            // placements change how much space the diagram is measured with.
            HorizontalPositionProperty = DependencyProperty.Register("HorizontalPosition", typeof(HorizontalPosition), 
                typeof(ChartPanel),
                new FrameworkPropertyMetadata(HorizontalPosition.Center, FrameworkPropertyMetadataOptions.AffectsMeasure));
            VerticalPositionProperty = DependencyProperty.Register("VerticalPosition", typeof(VerticalPosition), 
                typeof(ChartPanel),
                new FrameworkPropertyMetadata(VerticalPosition.Center, FrameworkPropertyMetadataOptions.AffectsMeasure));
        }

        public HorizontalPosition HorizontalPosition {
            get { return (HorizontalPosition)GetValue(HorizontalPositionProperty); }
            set { SetValue(HorizontalPositionProperty, value); }
        }

        public VerticalPosition VerticalPosition {
            get { return (VerticalPosition)GetValue(VerticalPositionProperty); }
            set { SetValue(VerticalPositionProperty, value); }
        }

        ContentControl diagramControl;
        public ContentControl DiagramControl {
            get {
                // The result is cached only when a child is found; while the child is missing,
                // every access scans the children again.
                if (diagramControl == null)
                    diagramControl = FindControlByName("Diagram");
                return diagramControl;
            }
        }
        ContentControl legendControl;
        public ContentControl LegendControl {
            get {
               if(legendControl == null)
                   legendControl = FindControlByName("Legend");
               return legendControl;
            }
        }
        ContentControl FindControlByName(string name) {
            // Each child is cast to ContentControl as it is enumerated, and the first one whose
            // Name matches is returned.
            foreach (ContentControl control in InternalChildren) {
                if (control.Name == name)
                    return control;
            }
            return null;
        }

        void ArrangeLegend(Size finalSize) {
            if (LegendControl == null) return;
            // Inside positions align to the diagram viewport; outside positions align to the
            // panel's final size.
            Rect viewport = CalculateViewport(finalSize);
            double x = CalculateLegendX(viewport, finalSize);
            double y = CalculateLegendY(viewport, finalSize);
            LegendControl.Arrange(new Rect(new Point(x, y), LegendControl.DesiredSize));
        }

        /// <summary>
        /// Example: viewport Left 50 and Width 300, legend width 100: Center gives 50 + 150 - 50 =
        /// 150, Right gives 350 - 100 = 250, and RightOutside in a 500-wide panel gives 400.
        /// Unlisted values fall back to 0.
        /// </summary>
        double CalculateLegendX(Rect viewport, Size finalSize) {
            switch (HorizontalPosition) {
                case HorizontalPosition.LeftOutside: return 0;
                case HorizontalPosition.Left: return viewport.Left;
                case HorizontalPosition.Center: return viewport.Left + viewport.Width / 2 - LegendControl.DesiredSize.Width / 2;
                case HorizontalPosition.Right: return viewport.Right - LegendControl.DesiredSize.Width;
                case HorizontalPosition.RightOutside: return finalSize.Width - LegendControl.DesiredSize.Width;
                default: return 0;
            }
        }
        /// <summary>
        /// Mirrors CalculateLegendX vertically: Top and Bottom sit against the viewport edges,
        /// while TopOutside and BottomOutside sit against the panel's top and bottom edges.
        /// </summary>
        double CalculateLegendY(Rect viewport, Size finalSize) {
            switch (VerticalPosition) {
                case VerticalPosition.TopOutside: return 0;                 
                case VerticalPosition.Top: return viewport.Top;
                case VerticalPosition.Center: return viewport.Top + viewport.Height / 2 - LegendControl.DesiredSize.Height / 2;
                case VerticalPosition.Bottom: return viewport.Bottom - LegendControl.DesiredSize.Height;
                case VerticalPosition.BottomOutside: return finalSize.Height - LegendControl.DesiredSize.Height;
                default: return 0;
            }
        }

        /// <summary>
        /// Uses the diagram's Viewport when the diagram child holds a Diagram whose viewport is not
        /// null; otherwise the whole panel rectangle, starting at the origin, serves as the
        /// viewport.
        /// </summary>
        Rect CalculateViewport(Size finalSize) {
            if (DiagramControl != null) {
                Diagram d = DiagramControl.Content as Diagram;
                if (d != null && d.Viewport != null)
                    return d.Viewport.Value;
            }
            return new Rect(new Point(0, 0), finalSize);
        }

        void ArrangeDiagram(Size finalSize) {
            if (DiagramControl == null) return;
            Point p = new Point(0, 0);
            // Only LeftOutside and TopOutside push the diagram right or down by the legend's size;
            // with RightOutside or BottomOutside the diagram stays at the origin and the legend
            // takes the far edge.
            if (LegendControl != null) {
                switch (HorizontalPosition) {
                    case HorizontalPosition.LeftOutside:
                        p.X = LegendControl.DesiredSize.Width;
                        break;
                }
                switch (VerticalPosition) {
                    case VerticalPosition.TopOutside:
                        p.Y = LegendControl.DesiredSize.Height;
                        break;
                }
            }
            // The diagram is arranged at its measured size, not at the panel's final size.
            DiagramControl.Arrange(new Rect(p, DiagramControl.DesiredSize));
        }

        protected override Size MeasureOverride(Size availableSize) {
            // Infinite space is treated as zero, so under an unconstrained parent the children are
            // measured with no room and the panel reports a finite size.
            double width = double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width;
            double height = double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height;
            Size s = new Size(width, height);
            if (LegendControl != null) {
                // The legend is measured with the full space first because its desired size is
                // what the diagram's space is reduced by. Example: 400 by 300 available, legend
                // 100 by 50, RightOutside and Center: the diagram is measured with 300 by 300.
                LegendControl.Measure(s);
                if (HorizontalPosition == HorizontalPosition.LeftOutside || 
                    HorizontalPosition == HorizontalPosition.RightOutside) 
                    s.Width -= LegendControl.DesiredSize.Width;
                if (VerticalPosition == VerticalPosition.TopOutside ||
                    VerticalPosition == VerticalPosition.BottomOutside)
                    s.Height -= LegendControl.DesiredSize.Height;
            }          
            if (DiagramControl != null)
                DiagramControl.Measure(s);
            // The panel asks for all of the available size, not for its children's desired sizes.
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            // The diagram is arranged before the legend, whose position is computed from the
            // diagram's Viewport.
            ArrangeDiagram(finalSize);
            ArrangeLegend(finalSize);
            return finalSize;
        }
    }
}
