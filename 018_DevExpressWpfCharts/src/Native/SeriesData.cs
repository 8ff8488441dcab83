/*
 * Turns prepared series info into WPF drawing visuals, labels and legend items for 2-D diagrams.
 * XY series draw into a pair of first and last visuals. SeriesDrawing either hangs these under two
 * shared roots, so that every series' first layer lies beneath every series' last layer, or keeps
 * them in series order. Bar geometries are reused from the diagram cache when one exists. Pie
 * slices and pie labels both walk the same angles clockwise from 90 degrees over the same absolute
 * total, so they stay aligned. Hit-test info ties each drawn visual to its series point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	// What a series draws: its points, labels and legend items, from the prepared series info.
	public abstract class SeriesData {
		readonly Series series;
		protected SeriesData(Series series) {
			this.series = series;
		}
		public Series Series { get { return series; } }
		/// <summary>
		/// Measuring with unlimited space and arranging at the desired size gives the label its
		/// natural size. The presenter can then be rendered or used as a brush without waiting for
		/// a layout pass.
		/// </summary>
		protected static ContentPresenter CreateLabelPresenter(SeriesLabel label, string text) {
			ContentPresenter presenter = new ContentPresenter();
			presenter.ContentTemplate = label.ActualTemplate;
			presenter.Content = text;
			presenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			presenter.Arrange(new Rect(presenter.DesiredSize));
			return presenter;
		}
		/// <summary>
		/// Joins the display values in the current culture with ", ". For example, values 3 and 4.5
		/// give "3, 4.5" in an English culture.
		/// </summary>
		protected string GetLabelText(SeriesInteractionData interactionData, ISeriesPoint point) {
			object[] values = series.GetDisplayValues(interactionData, point, series.ActualLabel.PointOptions);
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				texts[i] = Convert.ToString(values[i], CultureInfo.CurrentCulture);
			return string.Join(", ", texts);
		}
		/// <summary>
		/// Does nothing by default; 3-D series data override it.
		/// </summary>
		public virtual void UpdateTransform(Diagram3DDomain domain, SeriesInfo seriesInfo, SeriesInteractionData interactionData) {
		}
		public virtual void CreateLabelsModel(DiagramDomain domain, Model3DGroup modelHolder, List<LabelModelContainer> transparentLabelContainers, SeriesInfo seriesInfo, SeriesInteractionData interactionData) {
		}
		/// <summary>
		/// Adds one 10x10 square in the series legend brush; pie data override this to add one item
		/// per point.
		/// </summary>
		public virtual void UpdateLegendItems(List<LegendItem> legendItems, SeriesInfo seriesInfo, SeriesInteractionData interactionData) {
			legendItems.Add(new LegendItem(series.DisplayName, new RectangleGeometry(new Rect(0, 0, 10, 10)), series.LegendBrush, null));
		}
	}
	public abstract class XYSeriesData : SeriesData {
		protected XYSeriesData(XYSeries series) : base(series) {
		}
		public XYSeries XYSeries { get { return (XYSeries)Series; } }
		public abstract void DrawSeries(XYDiagram2DDomain domain, SeriesInfo seriesInfo, DrawingVisual firstVisual, DrawingVisual lastVisual, bool isMirror);
		/// <summary>
		/// This and BuildLastDrawingTree are called only in automatic drawing order. By default
		/// each visual goes under its matching root, and overrides may place it elsewhere.
		/// </summary>
		public virtual void BuildFirstDrawingTree(DrawingVisual firstVisual, DrawingVisual lastVisual, DrawingVisual visual) {
			firstVisual.Children.Add(visual);
		}
		public virtual void BuildLastDrawingTree(DrawingVisual firstVisual, DrawingVisual lastVisual, DrawingVisual visual) {
			lastVisual.Children.Add(visual);
		}
		/// <summary>
		/// Nothing is drawn when the label is hidden or the series gives no 2-D label data.
		/// Otherwise each point gets a freshly measured presenter.
		/// </summary>
		public void DrawLabels(XYDiagram2DDomain domain, SeriesInfo seriesInfo, SeriesInteractionData interactionData, Rect clippingBounds, DrawingContext context) {
			SeriesLabel label = Series.ActualLabel;
			SeriesLabel2DData labelData = Series.CreateSeriesLabelData() as SeriesLabel2DData;
			if (!label.Visible || labelData == null)
				return;
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points)
				labelData.DrawLabel(domain, clippingBounds, context, pointInfo, CreateLabelPresenter(label, GetLabelText(interactionData, pointInfo.SeriesPoint)));
		}
	}
	public abstract class BarSeries2DData : XYSeriesData {
		protected BarSeries2DData(BarSeries2D series) : base(series) {
		}
		protected BarSeries2D BarSeries { get { return (BarSeries2D)Series; } }
		protected abstract double GetLowValue(SeriesPointInfo pointInfo);
		protected abstract double GetHighValue(SeriesPointInfo pointInfo);
		protected abstract double GetBarWidth(SeriesPointInfo pointInfo);
		protected abstract int GetFixedOffset(SeriesPointInfo pointInfo);
		protected abstract double GetMaxValue(SeriesPointInfo pointInfo);
		protected abstract bool IsBarStretched(SeriesPointInfo pointInfo);
		/// <summary>
		/// Rising bars use the positive stacked order and falling bars the negative one; equal
		/// values count as rising.
		/// </summary>
		protected virtual Bar2DStackedDrawingOrder GetStackedDrawingOrder(SeriesPointInfo pointInfo) {
			return GetHighValue(pointInfo) >= GetLowValue(pointInfo) ? BarSeries.PositiveStackedDrawingOrder : BarSeries.NegativeStackedDrawingOrder;
		}
		/// <summary>
		/// Returns the cached geometry for the point when the diagram has an XY 2-D cache entry.
		/// Otherwise it builds the geometry from the section's shapes and caches it. Null means
		/// there is no section, no shapes or no geometry, and the caller then skips the point.
		/// </summary>
		Bar2DGeometry GetGeometry(XYDiagram2DDomain domain, SeriesPoint point, bool negative) {
			XYDiagram2DCache cache = Series.Diagram != null ? Series.Diagram.Cache as XYDiagram2DCache : null;
			Bar2DGeometry geometry;
			if (cache != null && cache.BarCache.TryGetValue(point, out geometry))
				return geometry;
			Bar2DModel model = BarSeries.ActualModel;
			// A negative bar borrows the positive section when the model has no negative one. The
			// flag passed to CreateInstance is true exactly in that case.
			Bar2DSection section = negative && model.ActualNegativeSection != null ? model.ActualNegativeSection : model.ActualPositiveSection;
			List<Shape> shapes = section != null ? section.GetModel(model.ActualLoadFromResources) : null;
			if (shapes == null)
				return null;
			geometry = Bar2DGeometry.CreateInstance(shapes, section.ActualTopOffset, section.ActualBottomOffset, negative, negative && model.ActualNegativeSection == null, point.Brush);
			if (geometry == null)
				return null;
			// Padding is applied before caching, so a cached geometry is already calculated; only
			// Arrange is repeated on each draw.
			geometry.Calculate(section.ActualPadding);
			if (cache != null)
				cache.BarCache[point] = geometry;
			return geometry;
		}
		// Bars that come first in the model's drawing order go to the first visual, the others to the last one.
		public override void DrawSeries(XYDiagram2DDomain domain, SeriesInfo seriesInfo, DrawingVisual firstVisual, DrawingVisual lastVisual, bool isMirror) {
			// With NegativeThenPositive, negative bars (high below low) go to the first visual and
			// positive bars to the last; otherwise the roles swap.
			bool negativeFirst = BarSeries.DrawingOrder == Bar2DDrawingOrder.NegativeThenPositive;
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
				SeriesPoint point = (SeriesPoint)pointInfo.SeriesPoint;
				double low = GetLowValue(pointInfo), high = GetHighValue(pointInfo);
				// Equal low and high values count as positive.
				bool negative = high < low;
				Bar2DGeometry geometry = GetGeometry(domain, point, negative);
				if (geometry == null)
					continue;
				geometry.Arrange(domain, pointInfo.Argument, low, high, GetMaxValue(pointInfo), GetBarWidth(pointInfo), GetFixedOffset(pointInfo),
					IsBarStretched(pointInfo), GetStackedDrawingOrder(pointInfo));
				geometry.DrawContent(negative == negativeFirst ? firstVisual : lastVisual, point, !isMirror);
			}
		}
	}
	public class BarStackedSeriesLabel2DData : BarSeriesLabel2DData {
		public BarStackedSeriesLabel2DData(SeriesLabel label) : base(label) {
		}
		/// <summary>
		/// Needs at least two prepared values per point and passes the first two on as the label
		/// values.
		/// </summary>
		protected override SeriesPointValues GetValues(SeriesPointInfo pointInfo) {
			return new SeriesPointValues(pointInfo.Values[0], pointInfo.Values[1]);
		}
		/// <summary>
		/// Stacked bar labels are not shifted sideways.
		/// </summary>
		protected override double GetXoffset(SeriesPointInfo pointInfo) {
			return 0;
		}
		/// <summary>
		/// Only XY domains and points whose Value is non-zero get a label, drawn inside the bar.
		/// </summary>
		public override void DrawLabel(Diagram2DDomain domain, Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter) {
			XYDiagram2DDomain xyDomain = domain as XYDiagram2DDomain;
			SeriesPoint point = pointInfo.SeriesPoint as SeriesPoint;
			if (xyDomain != null && point != null && point.Value != 0)
				DrawInsideLabel(xyDomain, clippingBounds, context, pointInfo, labelPresenter, point);
		}
	}
	// An area from the low to the high value of each point.
	public class AreaSeries2DData : XYSeriesData {
		public AreaSeries2DData(XYSeries series) : base(series) {
		}
		/// <summary>
		/// By default the area runs from 0 up to the point's first value; the stacked subclass
		/// overrides both ends.
		/// </summary>
		protected virtual double GetLowValue(SeriesPointInfo pointInfo) {
			return 0;
		}
		protected virtual double GetHighValue(SeriesPointInfo pointInfo) {
			return pointInfo.Values[0];
		}
		/// <summary>
		/// The series must be an AreaStackedSeries2D or an AreaSeries2D; any other type throws on
		/// the cast.
		/// </summary>
		double Transparency {
			get {
				AreaStackedSeries2D stacked = Series as AreaStackedSeries2D;
				return stacked != null ? stacked.Transparency : ((AreaSeries2D)Series).Transparency;
			}
		}
		/// <summary>
		/// Returns the midpoint between a point and its neighbour, or the point itself when the
		/// neighbour index is outside the line. For example, (0,10) and (20,30) give (10,20).
		/// </summary>
		static Point GetMiddle(Point[] line, int index, int neighbour) {
			return neighbour < 0 || neighbour >= line.Length ? line[index] : new Point((line[index].X + line[neighbour].X) / 2, (line[index].Y + line[neighbour].Y) / 2);
		}
		// The area is drawn whole; over it, each point owns the part from the middle of its left segment to the middle of its right one, for the hit test.
		public override void DrawSeries(XYDiagram2DDomain domain, SeriesInfo seriesInfo, DrawingVisual firstVisual, DrawingVisual lastVisual, bool isMirror) {
			// An empty series draws nothing, which also protects the low[0] start point.
			if (seriesInfo.Points.Count == 0)
				return;
			List<SeriesPointInfo> points = seriesInfo.Points;
			Point[] high = new Point[points.Count], low = new Point[points.Count];
			for (int i = 0; i < points.Count; i++) {
				high[i] = domain.GetDiagramPoint(points[i].Argument, GetHighValue(points[i]), true);
				low[i] = domain.GetDiagramPoint(points[i].Argument, GetLowValue(points[i]), true);
			}
			PathFigure figure = new PathFigure();
			figure.IsClosed = true;
			// The outline runs from low[0] along every high point from left to right, then back
			// along the low points from right to left, and closes at low[0].
			figure.StartPoint = low[0];
			foreach (Point point in high)
				figure.Segments.Add(new LineSegment(point, true));
			for (int i = points.Count - 1; i >= 0; i--)
				figure.Segments.Add(new LineSegment(low[i], true));
			// The fill is the legend brush made transparent, and the outline is the legend brush
			// at 1 pixel.
			SolidColorBrush brush = ColorUtils.GetTransparentBrush(Series.LegendBrush, Transparency);
			DrawingVisual visual = new DrawingVisual();
			using (DrawingContext context = visual.RenderOpen())
				context.DrawGeometry(brush, new Pen(Series.LegendBrush, 1), new PathGeometry(new PathFigure[] { figure }));
			firstVisual.Children.Add(visual);
			// The mirror pass draws only the area, with no hit-test parts.
			if (isMirror)
				return;
			// Each part runs from the left midpoint on the high line through the point, the right
			// midpoints and the low point, and back to its left midpoint. End points stand in for
			// missing midpoints, so the first and last parts are half width. For example, with
			// points at x 0, 20 and 40, the middle point owns x 10 to 30.
			for (int i = 0; i < points.Count; i++) {
				PathFigure part = new PathFigure(GetMiddle(high, i, i - 1), new PathSegment[] { new PolyLineSegment(new Point[] {
					high[i], GetMiddle(high, i, i + 1), GetMiddle(low, i, i + 1), low[i], GetMiddle(low, i, i - 1) }, true) }, true);
				DrawingVisual pointVisual = new DrawingVisual();
				using (DrawingContext context = pointVisual.RenderOpen())
					context.DrawGeometry(Brushes.Transparent, null, new PathGeometry(new PathFigure[] { part }));
				firstVisual.Children.Add(pointVisual);
				ChartControl.SetHitTestInfo(pointVisual, (SeriesPoint)points[i].SeriesPoint);
			}
		}
	}
	public class AreaStackedSeries2DData : AreaSeries2DData {
		public AreaStackedSeries2DData(AreaStackedSeries2D series) : base(series) {
		}
		/// <summary>
		/// A stacked area runs from the point's first value to its second.
		/// </summary>
		protected override double GetLowValue(SeriesPointInfo pointInfo) {
			return pointInfo.Values[0];
		}
		protected override double GetHighValue(SeriesPointInfo pointInfo) {
			return pointInfo.Values[1];
		}
	}
	// Circles whose diameter follows the point's weight.
	public class BubbleSeries2DData : XYSeriesData {
		public BubbleSeries2DData(BubbleSeries2D series) : base(series) {
		}
		public override void DrawSeries(XYDiagram2DDomain domain, SeriesInfo seriesInfo, DrawingVisual firstVisual, DrawingVisual lastVisual, bool isMirror) {
			MarkerSeries2D series = (MarkerSeries2D)Series;
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
				// The size is 10 times the square root of the absolute weight, so the bubble's
				// area grows with the weight. A point without a second value uses weight 1, giving
				// size 10. For example, weight 4 gives 20 and weight 0.25 gives 5.
				double size = 10 * Math.Sqrt(Math.Abs(pointInfo.PointValues.Length > 1 ? pointInfo.PointValues[1] : 1));
				// The centre is not clamped, so bubbles near the edge rely on the visual's clip.
				Geometry geometry = series.ActualMarkerModel.CreateGeometry(domain.GetDiagramPoint(pointInfo.Argument, pointInfo.Values[0], false), size);
				DrawingVisual visual = new DrawingVisual();
				using (DrawingContext context = visual.RenderOpen())
					context.DrawGeometry(((SeriesPoint)pointInfo.SeriesPoint).Brush, null, geometry);
				firstVisual.Children.Add(visual);
				// The mirror pass adds no hit-test info.
				if (!isMirror)
					ChartControl.SetHitTestInfo(visual, (SeriesPoint)pointInfo.SeriesPoint);
			}
		}
	}
	// Slices clockwise from 12 o'clock, in the diagram cell's own coordinates.
	public class PieSeries2DData : SeriesData {
		public PieSeries2DData(PieSeries2D series) : base(series) {
		}
		/// <summary>
		/// Absolute values are summed, so a negative value still gets a slice sized by its
		/// magnitude.
		/// </summary>
		static double GetTotal(SeriesInfo seriesInfo) {
			double total = 0;
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points)
				total += Math.Abs(pointInfo.Values[0]);
			return total;
		}
		/// <summary>
		/// The radius is half the smaller side, cut to 70% when labels are shown to leave them
		/// room, otherwise 95%. For example, 400x300 with labels gives 150 * 0.7 = 105.
		/// </summary>
		double GetRadius(Rect bounds) {
			double radius = Math.Min(bounds.Width, bounds.Height) / 2;
			return Series.ActualLabel.Visible ? radius * 0.7 : radius * 0.95;
		}
		public void DrawSeries(SimpleDiagram2DDomain domain, DrawingVisual visualHolder, SeriesInfo seriesInfo, SeriesInteractionData interactionData, Geometry clipping) {
			double total = GetTotal(seriesInfo);
			// A zero total draws nothing, which avoids dividing by zero below.
			if (total == 0)
				return;
			// Slices are computed from the origin of the cell and then moved into place by the
			// visual's translation.
			Rect bounds = new Rect(domain.Viewport.Size);
			Point center = MathUtils.CalcCenter(bounds);
			double radius = GetRadius(bounds);
			// 90 degrees is 12 o'clock; each slice subtracts its sweep, which turns clockwise on
			// screen.
			double angle = 90;
			DrawingVisual visual = new DrawingVisual();
			visual.Transform = new TranslateTransform(domain.Viewport.X, domain.Viewport.Y);
			visual.Clip = clipping;
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
				// For example, values 1, 1 and 2 (total 4) sweep 90, 90 and 180 degrees; the first
				// slice runs from 90 to 0, that is from 12 to 3 o'clock.
				double sweep = 360 * Math.Abs(pointInfo.Values[0]) / total;
				PathFigure figure = new PathFigure();
				figure.StartPoint = center;
				figure.IsClosed = true;
				figure.Segments.Add(new LineSegment(Pie2DCalulator.CalculatePoint(center, radius, angle), true));
				// The arc uses the large-arc flag once a slice exceeds 180 degrees.
				figure.Segments.Add(new ArcSegment(Pie2DCalulator.CalculatePoint(center, radius, angle - sweep), new Size(radius, radius), 0, sweep > 180, SweepDirection.Clockwise, true));
				DrawingVisual sliceVisual = new DrawingVisual();
				using (DrawingContext context = sliceVisual.RenderOpen())
					context.DrawGeometry(((SeriesPoint)pointInfo.SeriesPoint).Brush, new Pen(Brushes.White, 1), new PathGeometry(new PathFigure[] { figure }));
				visual.Children.Add(sliceVisual);
				ChartControl.SetHitTestInfo(sliceVisual, (SeriesPoint)pointInfo.SeriesPoint);
				angle -= sweep;
			}
			visualHolder.Children.Add(visual);
		}
		/// <summary>
		/// Walks the angles exactly as DrawSeries does, so each label sits at the middle of its own
		/// slice.
		/// </summary>
		public void DrawLabels(SimpleDiagram2DDomain domain, DrawingVisual visualHolder, SeriesInfo seriesInfo, SeriesInteractionData interactionData, Geometry clipping) {
			PieSeriesLabel2DData labelData = Series.CreateSeriesLabelData() as PieSeriesLabel2DData;
			double total = GetTotal(seriesInfo);
			if (!Series.ActualLabel.Visible || labelData == null || total == 0)
				return;
			Rect bounds = new Rect(domain.Viewport.Size);
			Point center = MathUtils.CalcCenter(bounds);
			double radius = GetRadius(bounds);
			double angle = 90;
			DrawingVisual visual = new DrawingVisual();
			using (DrawingContext context = visual.RenderOpen()) {
				context.PushTransform(domain.ForwardTransform);
				foreach (SeriesPointInfo pointInfo in seriesInfo.Points) {
					double sweep = 360 * Math.Abs(pointInfo.Values[0]) / total;
					// The slice's mid-angle in radians places the anchor and is also handed to the
					// label.
					double middle = MathUtils.Degree2Radian(angle - sweep / 2);
					// Unlike CalculatePoint, y here is bounds.Height - center.Y + r·sin, so it
					// grows upwards. These coordinates are drawn through the pushed
					// ForwardTransform.
					Point anchor = new Point(center.X + radius * Math.Cos(middle), bounds.Height - center.Y + radius * Math.Sin(middle));
					ContentPresenter presenter = CreateLabelPresenter(Series.ActualLabel, GetLabelText(interactionData, pointInfo.SeriesPoint));
					labelData.DrawPieLabel(context, domain, presenter, ((SeriesPoint)pointInfo.SeriesPoint).Brush, anchor, middle);
					angle -= sweep;
				}
				// Pops the ForwardTransform pushed before the loop.
				context.Pop();
			}
			visualHolder.Children.Add(visual);
		}
		public override void UpdateLegendItems(List<LegendItem> legendItems, SeriesInfo seriesInfo, SeriesInteractionData interactionData) {
			// Adds one item per point: its argument as the text and a 10-pixel circle in the
			// point's brush.
			foreach (SeriesPointInfo pointInfo in seriesInfo.Points)
				legendItems.Add(new LegendItem(pointInfo.SeriesPoint.Argument, new EllipseGeometry(new Point(5, 5), 5, 5), ((SeriesPoint)pointInfo.SeriesPoint).Brush, null));
		}
	}
	public class PieSeriesLabel2DData : SeriesLabel2DData {
		public PieSeriesLabel2DData(SeriesLabel label) : base(label) {
		}
		internal void DrawPieLabel(DrawingContext context, Diagram2DDomain domain, ContentPresenter presenter, SolidColorBrush brush, Point anchor, double angle) {
			Render(context, domain, presenter, brush, anchor, Label.Indent, angle, domain.Viewport);
		}
	}
	public static class Pie2DCalulator {
		/// <summary>
		/// Circle point with y flipped for screen coordinates: 0 degrees is right and 90 is top.
		/// For example, centre (100,100), radius 50 and 90 degrees give (100, 50).
		/// </summary>
		public static Point CalculatePoint(Point center, double radius, double angleDegree) {
			double angle = MathUtils.Degree2Radian(angleDegree);
			return new Point(center.X + radius * Math.Cos(angle), center.Y - radius * Math.Sin(angle));
		}
	}
	// Collects the series visuals of an XY diagram; with automatic drawing order all first visuals come before all last ones.
	public class SeriesDrawing {
		public static SeriesDrawing CreateInstance(bool autoDrawingOrder, XYDiagram2DDomain domain) {
			return new SeriesDrawing(autoDrawingOrder, domain);
		}
		readonly bool autoDrawingOrder;
		readonly XYDiagram2DDomain domain;
		readonly DrawingVisual rootVisual = new DrawingVisual();
		readonly DrawingVisual firstRoot = new DrawingVisual();
		readonly DrawingVisual lastRoot = new DrawingVisual();
		SeriesDrawing(bool autoDrawingOrder, XYDiagram2DDomain domain) {
			this.autoDrawingOrder = autoDrawingOrder;
			this.domain = domain;
			// The two shared roots are added once, in this order, so everything under firstRoot
			// renders beneath everything under lastRoot.
			if (autoDrawingOrder) {
				rootVisual.Children.Add(firstRoot);
				rootVisual.Children.Add(lastRoot);
			}
		}
		public DrawingVisual RootVisual { get { return rootVisual; } }
		public void DrawSeries(XYSeriesData seriesData, SeriesInfo seriesInfo, Geometry clipping, bool isMirror) {
			// Each series gets its own pair of visuals, both clipped by the same geometry.
			DrawingVisual first = new DrawingVisual();
			DrawingVisual last = new DrawingVisual();
			first.Clip = clipping;
			last.Clip = clipping;
			seriesData.DrawSeries(domain, seriesInfo, first, last, isMirror);
			if (autoDrawingOrder) {
				seriesData.BuildFirstDrawingTree(firstRoot, lastRoot, first);
				seriesData.BuildLastDrawingTree(firstRoot, lastRoot, last);
			}
			else {
				rootVisual.Children.Add(first);
				rootVisual.Children.Add(last);
			}
		}
	}
}
