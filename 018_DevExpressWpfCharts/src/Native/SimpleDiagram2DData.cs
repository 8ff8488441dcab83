/*
 * Renders a single domain of a simple 2D diagram. Each domain gets a viewport-clipped
 * DrawingVisual in which its pie series data draws series and labels. Both are clipped to a
 * geometry that reveals only the unwound share of the pie. The visual is then added to the
 * diagram's visual container.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;


namespace DevExpress.Wpf.Charts.Native {
    public class SimpleDiagram2DData : Diagram2DData {
        public SimpleDiagram2DData(SimpleDiagram2D diagram) : base(diagram) {
        }

        /// <summary>
        /// At UnwindingPercentage 1, the clip is just the domain rectangle. Otherwise it is a wedge
        /// from the center, starting at angle 90 and ending 360 * UnwindingPercentage degrees
        /// lower; 0.25 gives an end angle of 0. The radius is the center-to-corner distance, so the
        /// wedge reaches the rectangle's corners. The large-arc flag is set once the sweep exceeds
        /// 180 degrees.
        /// </summary>
        Geometry GetClippingGeometry(SimpleDiagram2DDomain simpleDomain) {
            PieSeries2D pieSeries = simpleDomain.Series as PieSeries2D;
            Rect clipRect = new Rect(simpleDomain.Viewport.Size);
            RectangleGeometry rectGeometry = new RectangleGeometry(clipRect);
            if (pieSeries.UnwindingPercentage == 1)
                return rectGeometry;

            PathFigure arc = new PathFigure();
            Point center = MathUtils.CalcCenter(clipRect);
            double beginAngle = 90;
            double endAngle = beginAngle - 360 * pieSeries.UnwindingPercentage;

            double radius = MathUtils.CalcDistance(center, clipRect.Location);
            Point P1 = Pie2DCalulator.CalculatePoint(center, radius, beginAngle);
            Point P2 = Pie2DCalulator.CalculatePoint(center, radius, endAngle);

            arc.StartPoint = center;
            arc.Segments.Add(new LineSegment(P1, false));
            arc.Segments.Add(new ArcSegment(P2, new Size(radius, radius), endAngle, (beginAngle - endAngle) > 180, SweepDirection.Clockwise, false));
            // Intersecting with the rectangle keeps the wedge inside the domain's area.
            return new CombinedGeometry(GeometryCombineMode.Intersect, rectGeometry, new PathGeometry(new PathFigure[] { arc }));
        }

        /// <summary>
        /// Only a PieSeries2DData draws anything; for other data the visual stays empty. Series and
        /// labels share one clipping geometry, so labels are hidden in the same region as the
        /// slices.
        /// </summary>
        void CreateContent(Diagram2DDomain domain, DrawingVisual visualHolder) {
            SimpleDiagram2DDomain simpleDomain = (SimpleDiagram2DDomain)domain;
            PieSeries2DData pieSeriesData = FindSeriesData(simpleDomain.Series) as PieSeries2DData;
            if (pieSeriesData != null) {
                Geometry clipping = GetClippingGeometry(simpleDomain);
                DevExpress.Charts.Native.SeriesInfo seriesInfo = GetSeriesInfo(pieSeriesData);
                DevExpress.Charts.Native.SeriesInteractionData interactionData = FindSeriesInteractionData(pieSeriesData.Series);
                pieSeriesData.DrawSeries(simpleDomain, visualHolder, seriesInfo, interactionData, clipping);
                pieSeriesData.DrawLabels(simpleDomain, visualHolder, seriesInfo, interactionData, clipping);
            }
        }
        /// <summary>
        /// Domains that are not Diagram2DDomain produce no visual. The viewport clip is set before
        /// content is drawn.
        /// </summary>
        protected override void UpdateGeometry(DiagramDomain domain) {
            Diagram2DDomain domain2D = domain as Diagram2DDomain;
            if (domain2D == null)
                return;
            DrawingVisual visual = new DrawingVisual();
            visual.Clip = new RectangleGeometry(domain.Viewport);
            CreateContent(domain2D, visual);
            Diagram.VisualContainer.AddVisual(visual);
        }
    }
}
