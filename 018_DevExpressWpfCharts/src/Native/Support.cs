/*
 * Supports 2-D and 3-D diagrams with four helpers. A host element finds its parent Diagram and
 * registers itself with it. A scrolling range exposes an axis's scrolling limits. Axis2DInfo draws
 * 2-D axes and grid lines, and its X and Y subclasses differ only in the rectangles they place
 * around the domain's MappingBounds. Helpers pull shapes, geometries and outline points from a bar
 * skin's element tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Core.Native;

namespace DevExpress.Charts.Native {
	/// <summary>
	/// Gives the axis code the rectangle that axis values map into.
	/// </summary>
	public interface IXYDiagramDomain {
		Rect MappingBounds { get; }
	}
}
namespace DevExpress.Wpf.Charts.Native {
	// Hosts the visuals a diagram draws; placed in the diagram's template, it hands itself to the diagram.
	public class VisualContainer : FrameworkElement {
		/// <summary>
		/// visuals owns every child, and visual2D sits at index 0, including after Clear.
		/// </summary>
		readonly VisualCollection visuals;
		DrawingVisual visual2D = new DrawingVisual();
		public VisualContainer() {
			visuals = new VisualCollection(this);
			visuals.Add(visual2D);
			// Attaches both on Loaded and on each parent change, because the Diagram ancestor can
			// only be found once the element is in the tree.
			Loaded += delegate { AttachToDiagram(); };
		}
		public DrawingVisual Visual2D { get { return visual2D; } }
		protected override int VisualChildrenCount { get { return visuals.Count; } }
		// Takes all the room it is offered, so the diagram fills its place in the chart.
		protected override Size MeasureOverride(Size availableSize) {
			// An infinite available size becomes 0, because a measured size must be finite. An
			// inside a horizontal StackPanel, for example, gets a width of 0.
			return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
		}
		protected override Visual GetVisualChild(int index) {
			return visuals[index];
		}
		protected override void OnVisualParentChanged(DependencyObject oldParent) {
			base.OnVisualParentChanged(oldParent);
			AttachToDiagram();
		}
		/// <summary>
		/// Finds the nearest Diagram ancestor and, if there is one, hands it this container and
		/// invalidates it so it redraws; with no ancestor nothing happens.
		/// </summary>
		void AttachToDiagram() {
			Diagram diagram = LayoutHelper.FindParentObject<Diagram>(this);
			if (diagram != null) {
				diagram.VisualContainer = this;
				diagram.InvalidateVisual();
			}
		}
		/// <summary>
		/// A fresh visual2D replaces the old one, so callers must read Visual2D again after Clear.
		/// </summary>
		public void Clear() {
			visuals.Clear();
			visual2D = new DrawingVisual();
			visuals.Add(visual2D);
		}
		public void AddVisual(Visual visual) {
			visuals.Add(visual);
		}
	}
	// The whole range of an axis, for scrolling: it has no values of its own.
	public class ScrollingRange : IRangeData {
		readonly AxisRange range;
		public ScrollingRange(AxisRange range) {
			this.range = range;
		}
		/// <summary>
		/// Null values and NaN internals mean no explicit minimum or maximum. The limits are the
		/// axis range's scrolling limits, and the two flags pass through unchanged.
		/// </summary>
		object IRangeData.MinValue { get { return null; } }
		object IRangeData.MaxValue { get { return null; } }
		double IRangeData.MinValueInternal { get { return double.NaN; } }
		double IRangeData.MaxValueInternal { get { return double.NaN; } }
		bool IRangeData.AlwaysShowZeroLevel { get { return ((IRangeData)range).AlwaysShowZeroLevel; } }
		bool IRangeData.SideMarginsEnabled { get { return range.SideMarginsEnabled; } }
		AxisRangeLimits IRangeData.Limits { get { return range.ScrollingLimits; } }
	}
	public abstract class Axis2DInfo : AxisInfo {
		protected Axis2DInfo(Axis2D axis, double axisLength) : base(axis, axisLength) {
		}
		protected Axis2D Axis2D { get { return (Axis2D)Axis; } }
		/// <summary>
		/// Tickmarks take room only when both the axis and its tickmarks are visible; labels are
		/// pushed out by this length.
		/// </summary>
		protected int TickmarksLength { get { return Axis2D.Visible && Axis2D.ActualTickmarks.Visible ? Axis2D.ActualTickmarks.Length : 0; } }
		/// <summary>
		/// Uses the axis size minus one as the length, so a 500-pixel mapping gives coordinates up
		/// to 499.
		/// </summary>
		public override double GetAxisValue(IXYDiagramDomain domain, double val) {
			return Axis.GetClampedCoord(val, GetAxisSize(domain) - 1);
		}
		protected abstract Rect CalcAxisRect(IXYDiagramDomain domain, double position, double thickness, double length);
		/// <summary>
		/// Draws the axis bar, then major and then minor tickmarks, all in the axis brush (black
		/// when unset).
		/// </summary>
		public void DrawAxis(XYDiagram2DDomain domain, DrawingContext context) {
			if (!Axis2D.Visible)
				return;
			Brush brush = Axis2D.Brush ?? Brushes.Black;
			context.DrawRectangle(brush, null, CalcAxisRect(domain, 0, Axis2D.Thickness, GetAxisSize(domain)));
			Tickmarks tickmarks = Axis2D.ActualTickmarks;
			if (tickmarks.Visible)
				foreach (double value in GridAndTextData.GridData.Values)
					context.DrawRectangle(brush, null, CalcTickmarkRect(domain, GetAxisValue(domain, value), tickmarks.Length));
			if (tickmarks.MinorVisible)
				foreach (double value in GridAndTextData.GridData.MinorValues)
					context.DrawRectangle(brush, null, CalcTickmarkRect(domain, GetAxisValue(domain, value), tickmarks.MinorLength));
		}
		protected abstract Rect CalcTickmarkRect(IXYDiagramDomain domain, double position, double length);
		protected abstract Dictionary<string, ContentPresenter> GetLabelCache(XYDiagramCache cache);
		// Label presenters are kept in the diagram cache until it is cleared.
		protected override ContentPresenter GetLabelPresenter(string text) {
			XYDiagramCache cache = Axis.Diagram != null ? Axis.Diagram.Cache as XYDiagramCache : null;
			if (cache == null)
				return base.GetLabelPresenter(text);
			ContentPresenter presenter;
			if (!GetLabelCache(cache).TryGetValue(text, out presenter))
				GetLabelCache(cache)[text] = presenter = base.GetLabelPresenter(text);
			return presenter;
		}
		/// <summary>
		/// Minor lines are drawn first so the major lines lie on top.
		/// </summary>
		public void DrawGridLines(XYDiagram2DDomain domain, DrawingContext context) {
			GridLinesInfo.DrawMinorGridLines(domain, context);
			GridLinesInfo.DrawGridLines(domain, context);
		}
		public void DrawInterlacing(XYDiagram2DDomain domain, DrawingContext context) {
			if (!Axis.Interlaced)
				return;
			Geometry geometry = CreateInterlacedGeometry(domain);
			if (geometry != null)
				context.DrawGeometry(Axis.InterlacedBrush, null, geometry);
		}
	}
	// Along the bottom edge of the plot area, labels below it.
	public class AxisX2DInfo : Axis2DInfo {
		public AxisX2DInfo(AxisX2D axis, double axisLength) : base(axis, axisLength) {
		}
		protected override Dictionary<string, ContentPresenter> GetLabelCache(XYDiagramCache cache) { return cache.AxisXLabels; }
		public override double GetAxisSize(IXYDiagramDomain domain) { return domain.MappingBounds.Width; }
		public override double GetOrthAxisSize(IXYDiagramDomain domain) { return domain.MappingBounds.Height; }
		/// <summary>
		/// Geometries are placed from the top-left corner of the mapping bounds.
		/// </summary>
		public override Transform CalcGeometryTransform(IXYDiagramDomain domain) {
			return new TranslateTransform(domain.MappingBounds.Left, domain.MappingBounds.Top);
		}
		protected override Rect CalcAxisRect(IXYDiagramDomain domain, double position, double thickness, double length) {
			Rect bounds = domain.MappingBounds;
			// The bar starts at the left end just below the bottom edge and is thickness tall.
			return new Rect(bounds.Left, bounds.Bottom, length, thickness);
		}
		protected override Rect CalcTickmarkRect(IXYDiagramDomain domain, double position, double length) {
			Rect bounds = domain.MappingBounds;
			// A 1-pixel-wide tick at the rounded position, reaching down from the bottom edge
			// through the axis thickness plus the tick length. For example, Left 50, position 100,
			// thickness 2 and length 5 give x 150 and height 7.
			return new Rect(bounds.Left + MathUtils.StrongRound(position), bounds.Bottom, 1, length + Axis2D.Thickness);
		}
		protected override Rect CalcLabelRect(IXYDiagramDomain domain, double value, Size labelSize) {
			Rect bounds = domain.MappingBounds;
			double x = bounds.Left + GetAxisValue(domain, value) - labelSize.Width / 2;
			// The label is centred on the value and placed below the axis bar and tickmarks with a
			// 2-pixel gap.
			return new Rect(MathUtils.StrongRound(x), bounds.Bottom + Axis2D.Thickness + TickmarksLength + 2, labelSize.Width, labelSize.Height);
		}
	}
	// Along the left edge of the plot area, values growing upwards, labels to the left.
	public class AxisY2DInfo : Axis2DInfo {
		public AxisY2DInfo(AxisY2D axis, double axisLength) : base(axis, axisLength) {
		}
		protected override Dictionary<string, ContentPresenter> GetLabelCache(XYDiagramCache cache) { return cache.AxisYLabels; }
		public override double GetAxisSize(IXYDiagramDomain domain) { return domain.MappingBounds.Height; }
		public override double GetOrthAxisSize(IXYDiagramDomain domain) { return domain.MappingBounds.Width; }
		public override Transform CalcGeometryTransform(IXYDiagramDomain domain) {
			Rect bounds = domain.MappingBounds;
			// The matrix maps (x, y) to (Left + y, Bottom - x), so a geometry laid out along x
			// runs upwards from the bottom-left corner. For example, (10, 0) goes to (Left, Bottom
			// - 10).
			return new MatrixTransform(new Matrix(0, -1, 1, 0, bounds.Left, bounds.Bottom));
		}
		protected override Rect CalcAxisRect(IXYDiagramDomain domain, double position, double thickness, double length) {
			Rect bounds = domain.MappingBounds;
			// The bar lies just left of the left edge and spans the axis length downwards from
			// Top.
			return new Rect(bounds.Left - thickness, bounds.Top, thickness, length);
		}
		protected override Rect CalcTickmarkRect(IXYDiagramDomain domain, double position, double length) {
			Rect bounds = domain.MappingBounds;
			// The tick is 1 pixel tall, ending at the rounded coordinate measured up from the
			// bottom, so coordinate 0 lands on the row just above Bottom.
			return new Rect(bounds.Left - Axis2D.Thickness - length, bounds.Bottom - MathUtils.StrongRound(position) - 1, length + Axis2D.Thickness, 1);
		}
		protected override Rect CalcLabelRect(IXYDiagramDomain domain, double value, Size labelSize) {
			Rect bounds = domain.MappingBounds;
			double y = bounds.Bottom - GetAxisValue(domain, value) - labelSize.Height / 2;
			// The label is right-aligned left of the axis bar and tickmarks with a 2-pixel gap and
			// centred vertically on the value.
			return new Rect(bounds.Left - Axis2D.Thickness - TickmarksLength - 2 - labelSize.Width, MathUtils.StrongRound(y), labelSize.Width, labelSize.Height);
		}
	}
	// Reads the shapes of a bar skin and their outlines.
	public static class ShapeExtractor {
		/// <summary>
		/// Collects shapes depth-first in child order.
		/// </summary>
		public static List<Shape> ExtractShapes(object element) {
			List<Shape> shapes = new List<Shape>();
			Collect(element, shapes);
			return shapes;
		}
		/// <summary>
		/// Shapes are leaves, and panels, decorators and content controls are walked into. Anything
		/// else, null included, adds nothing.
		/// </summary>
		static void Collect(object element, List<Shape> shapes) {
			Shape shape = element as Shape;
			if (shape != null) {
				shapes.Add(shape);
				return;
			}
			Panel panel = element as Panel;
			if (panel != null) {
				foreach (UIElement child in panel.Children)
					Collect(child, shapes);
				return;
			}
			Decorator decorator = element as Decorator;
			if (decorator != null) {
				Collect(decorator.Child, shapes);
				return;
			}
			ContentControl content = element as ContentControl;
			if (content != null)
				Collect(content.Content, shapes);
		}
		/// <summary>
		/// Returns a geometry in the shape's own coordinates, moved by Canvas.Left and Top when
		/// they are set. Returns null for other shape types, for a Path without Data, for a polygon
		/// without points, and for empty bounds.
		/// </summary>
		public static Geometry ExtractGeometry(Shape shape) {
			Geometry geometry;
			Path path = shape as Path;
			// The Data is cloned so that setting its Transform below leaves the shape's own
			// geometry unchanged.
			if (path != null)
				geometry = path.Data != null ? path.Data.Clone() : null;
			else if (shape is Rectangle) {
				Rectangle rectangle = (Rectangle)shape;
				geometry = new RectangleGeometry(new Rect(0, 0, rectangle.Width, rectangle.Height), rectangle.RadiusX, rectangle.RadiusY);
			}
			else if (shape is Ellipse)
				geometry = new EllipseGeometry(new Rect(0, 0, shape.Width, shape.Height));
			else if (shape is Polygon) {
				PathFigure figure = new PathFigure();
				figure.IsClosed = true;
				PointCollection points = ((Polygon)shape).Points;
				if (points.Count == 0)
					return null;
				figure.StartPoint = points[0];
				for (int i = 1; i < points.Count; i++)
					figure.Segments.Add(new LineSegment(points[i], true));
				geometry = new PathGeometry(new PathFigure[] { figure });
			}
			else
				return null;
			if (geometry == null || geometry.Bounds.IsEmpty)
				return null;
			double left = Canvas.GetLeft(shape), top = Canvas.GetTop(shape);
			// The offset is added only when Left or Top is set, with an unset one counting as 0;
			// an existing geometry transform is applied before it.
			if (!double.IsNaN(left) || !double.IsNaN(top))
				geometry.Transform = Graphics3DUtils.UnionTransforms(geometry.Transform, new TranslateTransform(double.IsNaN(left) ? 0 : left, double.IsNaN(top) ? 0 : top));
			return geometry;
		}
		/// <summary>
		/// Flattens curves into line segments and returns the start point and segment end points of
		/// the first figure.
		/// </summary>
		public static List<Point> ExtractPoints(Geometry geometry) {
			List<Point> points = new List<Point>();
			PathGeometry flattened = geometry.GetFlattenedPathGeometry();
			foreach (PathFigure figure in flattened.Figures) {
				points.Add(figure.StartPoint);
				foreach (PathSegment segment in figure.Segments) {
					PolyLineSegment polyLine = segment as PolyLineSegment;
					if (polyLine != null)
						points.AddRange(polyLine.Points);
					LineSegment line = segment as LineSegment;
					if (line != null)
						points.Add(line.Point);
				}
				// Only the first figure is read.
				break;
			}
			return points;
		}
	}
}
