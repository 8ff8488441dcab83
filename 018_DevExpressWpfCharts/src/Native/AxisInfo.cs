/*
 * Turns an axis's grid and text data into WPF geometry and label visuals for one diagram domain.
 * The constructor computes GridAndTextData once, from the axis's actual range limits and a length,
 * and builds GridLinesInfo from it; later calls reuse that data. Subclasses supply the
 * orientation-specific parts: mapping values to coordinates, axis and orthogonal sizes, label
 * placement and the geometry transform. Each label is rendered by measuring a ContentPresenter for
 * a text item and painting it through a VisualBrush into the rectangle that CalcLabelRect returns.
 */
namespace DevExpress.Wpf.Charts.Native {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Charts.Native;

    public abstract class AxisInfo {
        readonly Axis axis;
        readonly DevExpress.Charts.Native.GridAndTextData gridAndTextData;
        readonly GridLinesInfo gridLinesInfo;

        protected abstract Rect CalcLabelRect(IXYDiagramDomain domain, double value, Size labelSize);
        public abstract Transform CalcGeometryTransform(IXYDiagramDomain domain);
        public abstract double GetAxisValue(IXYDiagramDomain domain, double val);
        public abstract double GetOrthAxisSize(IXYDiagramDomain domain);
        public abstract double GetAxisSize(IXYDiagramDomain domain);

        protected Axis Axis { get { return axis; } }
        protected DevExpress.Charts.Native.GridAndTextData GridAndTextData { get { return gridAndTextData; } }
        public GridLinesInfo GridLinesInfo { get { return gridLinesInfo; } }

        public AxisInfo(Axis axis, double axisLength) {
            this.axis = axis;
            // The same Limits object is passed for both range arguments.
            this.gridAndTextData = new DevExpress.Charts.Native.GridAndTextData(axis, axis.ActualRange.Limits, axis.ActualRange.Limits, axisLength);
            this.gridLinesInfo = new GridLinesInfo(this, axis.ActualGridLines, gridAndTextData.GridData);
        }


        /// <summary>
        /// Zero-width strip at the axis start, spanning the orthogonal size.
        /// </summary>
        Rect CalcStartRect(double size) { return new Rect(0, 0, 0, size); }
        /// <summary>
        /// Places a zero-width strip at the distance between the mapped ends. For example, if
        /// negative infinity maps to 10 and positive infinity to 410, the strip sits at x = 400.
        /// </summary>
        Rect CalcEndRect(double size, IXYDiagramDomain domain) {
            double axisStart = GetAxisValue(domain, double.NegativeInfinity);
            double axisEnd = GetAxisValue(domain, double.PositiveInfinity);
            return new Rect(axisEnd - axisStart, 0, 0, size);
        }
        /// <summary>
        /// Band edges are rounded with MathUtils.StrongRound. A Rect built from two points is
        /// normalized, so a band whose far edge maps below its near edge still gets a positive
        /// width.
        /// </summary>
        Rect CalcInterlacedRect(InterlacedData data, IXYDiagramDomain domain) {
            double min = MathUtils.StrongRound(GetAxisValue(domain, data.Near));
            double max = MathUtils.StrongRound(GetAxisValue(domain, data.Far));
            double orthogonalSize = GetOrthAxisSize(domain);
            Point p1 = new Point(min, 0);
            Point p2 = new Point(max, orthogonalSize);
            return new Rect(p1, p2);
        }
        ContentPresenter CreateLabelPresenter(string text) {
            ContentPresenter labelPresenter = new ContentPresenter();
            labelPresenter.ContentTemplate = Axis.ActualLabel.ActualTemplate;
            labelPresenter.Content = new AxisLabelItem(axis.ActualLabel, text);
            // Measured with unbounded space and arranged at its desired size, so ActualWidth and
            // ActualHeight are valid when CalcLabelRect reads them.
            labelPresenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            labelPresenter.Arrange(new Rect(labelPresenter.DesiredSize));
            return labelPresenter;
        }
        DrawingVisual CreateLabelVisual(ContentPresenter presenter, Rect rect) {
            VisualBrush brush = new VisualBrush(presenter);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen()) {
                // A single guideline at 0 on each axis snaps the rectangle to device pixels; Pop
                // balances the push.
                dc.PushGuidelineSet(new GuidelineSet(new double[1], new double[1]));
                dc.DrawRectangle(brush, null, rect);
                dc.Pop();
            }
            return drawingVisual;
        }
        /// <summary>
        /// Overridable hook; the default builds a new presenter on every call.
        /// </summary>
        protected virtual ContentPresenter GetLabelPresenter(string text) {
            return CreateLabelPresenter(text);
        }

        /// <summary>
        /// Returns null when there are no interlaced bands, so callers must handle null. Otherwise
        /// the group holds the two bounding strips, then one rectangle per band, all under
        /// CalcGeometryTransform.
        /// </summary>
        protected Geometry CreateInterlacedGeometry(IXYDiagramDomain domain) {
            if (gridAndTextData.GridData.InterlacedData.Count == 0)
                return null;
            GeometryGroup group = new GeometryGroup();
            group.Children.Add(CreateBoundingGeometry(domain));
            foreach (InterlacedData data in gridAndTextData.GridData.InterlacedData) {
                Rect rect = CalcInterlacedRect(data, domain);
                group.Children.Add(new RectangleGeometry(rect));
            }
            group.Transform = CalcGeometryTransform(domain);
            return group;
        }
        public Geometry CreateBoundingGeometry(IXYDiagramDomain domain) {
            GeometryGroup group = new GeometryGroup();
            double orthogonalAxisSize = GetOrthAxisSize(domain);
            group.Children.Add(new RectangleGeometry(CalcStartRect(orthogonalAxisSize)));
            group.Children.Add(new RectangleGeometry(CalcEndRect(orthogonalAxisSize, domain)));
            return group;
        }
        /// <summary>
        /// Adds one DrawingVisual per primary text item. Unlike DrawLabels, it checks only label
        /// visibility, not Axis2D.Visible.
        /// </summary>
        public void CreateLabels(IXYDiagramDomain domain, DrawingVisual visualHolder) {
            if (!Axis.ActualLabel.Visible)
                return;
            AxisTextItem[] textItems = gridAndTextData.TextData.PrimaryItems;
            foreach (AxisTextItem textItem in textItems) {
                ContentPresenter labelPresenter = GetLabelPresenter(textItem.Text);
                Rect labelRect = CalcLabelRect(domain, textItem.Value, new Size(labelPresenter.ActualWidth, labelPresenter.ActualHeight));
                DrawingVisual labelVisual = CreateLabelVisual(labelPresenter, labelRect);
                visualHolder.Children.Add(labelVisual);
            }
        }
        public void DrawLabels(IXYDiagramDomain domain, DrawingVisual visualHolder) {
            // When labels are visible, the cast requires an Axis2D; any other Axis subclass throws
            // InvalidCastException here.
            if (!Axis.ActualLabel.Visible || !((Axis2D)Axis).Visible)
                return;
            AxisTextItem[] textItems = gridAndTextData.TextData.PrimaryItems;
            DrawingVisual topVisual = new DrawingVisual();
            // All labels are drawn into one visual under a single guideline set, rather than one
            // visual each as in CreateLabels.
            using (DrawingContext dc = topVisual.RenderOpen()) {
                dc.PushGuidelineSet(new GuidelineSet(new double[1], new double[1]));
                foreach (AxisTextItem textItem in textItems) {
                    ContentPresenter labelPresenter = GetLabelPresenter(textItem.Text);
                    Rect labelRect = CalcLabelRect(domain, textItem.Value, new Size(labelPresenter.ActualWidth, labelPresenter.ActualHeight));
                    VisualBrush brush = new VisualBrush(labelPresenter);
                    dc.DrawRectangle(brush, null, labelRect);
                }
                dc.Pop();
            }
            visualHolder.Children.Add(topVisual);
        }
    }
}
