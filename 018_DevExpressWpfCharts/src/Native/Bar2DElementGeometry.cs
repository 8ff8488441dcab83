/*
 * Cuts one shape of a bar model into nine pieces along a rectangle's edges, so each piece can be
 * transformed separately and the pieces redrawn as one filled drawing. CreateInstance takes the
 * shape's geometry and fill, normalizing the fill's gradients and mixing it with a target brush.
 * Split must be called before DrawContent: it reads the points of the initial geometry, cuts them
 * at the rectangle's top and bottom, cuts each band at its left and right, and builds a closed
 * polygon per region. DrawContent then applies the matching transforms from a Bar2DGeometry and
 * adds a single GeometryDrawing.
 */
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows;

namespace DevExpress.Wpf.Charts.Native {
	public class Bar2DElementGeometry {
		/// <summary>
		/// Returns null when the shape yields no geometry; the brush work still runs first.
		/// </summary>
		public static Bar2DElementGeometry CreateInstance(Shape shape, SolidColorBrush targetBrush) {
			Geometry geometry = ShapeExtractor.ExtractGeometry(shape);
			Brush brush = ColorUtils.NormalizeGradients(shape.Fill);
			brush = ColorUtils.MixBrush(brush, targetBrush);
			return geometry != null ? new Bar2DElementGeometry(geometry, brush) : null;
		}
		/// <summary>
		/// The nine region fields stay null until Split assigns them; initial keeps the unsplit
		/// geometry.
		/// </summary>
		Geometry initial;
		Geometry top;
		Geometry topLeft;
		Geometry topRight;
		Geometry middle;
		Geometry middleLeft;
		Geometry middleRight;
		Geometry bottom;
		Geometry bottomLeft;
		Geometry bottomRight;
		readonly Brush brush;
		public Geometry Initial { get { return initial; } }
		public Geometry TopLeft { get { return topLeft; } }
		public Geometry Top { get { return top; } }
		public Geometry TopRight { get { return topRight; } }
		public Geometry MiddleLeft { get { return middleLeft; } }
		public Geometry Middle { get { return middle; } }
		public Geometry MiddleRight { get { return middleRight; } }
		public Geometry BottomLeft { get { return bottomLeft; } }
		public Geometry Bottom { get { return bottom; } }
		public Geometry BottomRight { get { return bottomRight; } }
		Bar2DElementGeometry(Geometry initial, Brush brush) {
			this.initial = initial;
			this.brush = brush;
		}
		Geometry GetWholeGeometry() {
			PathGeometry result = new PathGeometry();
			result.AddGeometry(topLeft);
			result.AddGeometry(top);
			result.AddGeometry(topRight);
			result.AddGeometry(middleLeft);
			result.AddGeometry(middle);
			result.AddGeometry(middleRight);
			result.AddGeometry(bottomLeft);
			result.AddGeometry(bottom);
			result.AddGeometry(bottomRight);
			return result;
		}
		/// <summary>
		/// An empty point list gives Geometry.Empty; otherwise the result is a closed, unstroked
		/// polygon through all points, starting at the first.
		/// </summary>
		Geometry MakeGeometry(List<Point> points) {
			if(points.Count == 0)
				return Geometry.Empty;
			PolyLineSegment segment = new PolyLineSegment(points, false);
			PathFigure figure = new PathFigure();
			figure.StartPoint = points[0];
			figure.Segments.Add(segment);
			figure.IsClosed = true;
			PathGeometry result = new PathGeometry();
			result.Figures.Add(figure);
			return result;
		}
		/// <summary>
		/// Walks the polygon edges, wrapping from the last point to the first. Each point goes to
		/// the side it lies on, or to both when exactly on y, and each edge strictly crossing y
		/// adds the crossing point to both lists. The square (0,0),(10,0),(10,10),(0,10) cut at y=4
		/// gives top (0,0),(10,0),(10,4),(0,4) and bottom (10,4),(10,10),(0,10),(0,4).
		/// </summary>
		void SplitPointsVertical(double y, List<Point> points, out List<Point> topPoints, out List<Point> bottomPoints) {
			topPoints = new List<Point>();
			bottomPoints = new List<Point>();
			if(points.Count == 0)
				return;
			for(int i = 0; i < points.Count; i++) {
				Point p1 = points[i];
				Point p2 = points[i == points.Count - 1 ? 0 : i + 1];
				if(p1.Y < y)
					topPoints.Add(p1);
				else if(p1.Y > y)
					bottomPoints.Add(p1);
				else {
					topPoints.Add(p1);
					bottomPoints.Add(p1);
				}
				if(p1.Y < y && p2.Y > y || p1.Y > y && p2.Y < y) {
					Point intersection;
					MathUtils.CalcLinesIntersection(p1, p2, new Point(0, y), new Point(1, y), false, out intersection);
					topPoints.Add(intersection);
					bottomPoints.Add(intersection);
				}
			}
		}
		/// <summary>
		/// Same walk as SplitPointsVertical but on X, cutting at the vertical line through x.
		/// </summary>
		void SplitPointsHorizontal(double x, List<Point> points, out List<Point> leftPoints, out List<Point> rightPoints) {
			leftPoints = new List<Point>();
			rightPoints = new List<Point>();
			if(points.Count == 0)
				return;
			for(int i = 0; i < points.Count; i++) {
				Point p1 = points[i];
				Point p2 = points[i == points.Count - 1 ? 0 : i + 1];
				if(p1.X < x)
					leftPoints.Add(p1);
				else if(p1.X > x)
					rightPoints.Add(p1);
				else {
					leftPoints.Add(p1);
					rightPoints.Add(p1);
				}
				if(p1.X < x && p2.X > x || p1.X > x && p2.X < x) {
					Point intersection;
					MathUtils.CalcLinesIntersection(p1, p2, new Point(x, 0), new Point(x, 1), false, out intersection);
					leftPoints.Add(intersection);
					rightPoints.Add(intersection);
				}
			}
		}
		public void Split(Rect bounds) {
			List<Point> points = ShapeExtractor.ExtractPoints(initial);
			// Split vertical
			List<Point> topPoints, bottomPoints;
			SplitPointsVertical(bounds.Top, points, out topPoints, out bottomPoints);
			List<Point> middlePoints;
			// Reuses bottomPoints as output: afterwards it holds the band between Top and Bottom,
			// and middlePoints the part below Bottom, which the middle and bottom rows below read
			// accordingly.
			SplitPointsVertical(bounds.Bottom, bottomPoints, out bottomPoints, out middlePoints);
			// Split horizontal
			List<Point> topLeftPoints, topMiddlePoints;
			SplitPointsHorizontal(bounds.Left, topPoints, out topLeftPoints, out topMiddlePoints);
			List<Point> topRightPoints;
			SplitPointsHorizontal(bounds.Right, topMiddlePoints, out topMiddlePoints, out topRightPoints);
			List<Point> middleLeftPoints, middleMiddlePoints;
			SplitPointsHorizontal(bounds.Left, bottomPoints, out middleLeftPoints, out middleMiddlePoints);
			List<Point> middleRightPoints;
			SplitPointsHorizontal(bounds.Right, middleMiddlePoints, out middleMiddlePoints, out middleRightPoints);
			List<Point> bottomLeftPoints, bottomMiddlePoints;
			SplitPointsHorizontal(bounds.Left, middlePoints, out bottomLeftPoints, out bottomMiddlePoints);
			List<Point> bottomRightPoints;
			SplitPointsHorizontal(bounds.Right, bottomMiddlePoints, out bottomMiddlePoints, out bottomRightPoints);
			// Make geometry
			topLeft = MakeGeometry(topLeftPoints);
			top = MakeGeometry(topMiddlePoints);
			topRight = MakeGeometry(topRightPoints);
			middleLeft = MakeGeometry(middleLeftPoints);
			middle = MakeGeometry(middleMiddlePoints);
			middleRight = MakeGeometry(middleRightPoints);
			bottomLeft = MakeGeometry(bottomLeftPoints);
			bottom = MakeGeometry(bottomMiddlePoints);
			bottomRight = MakeGeometry(bottomRightPoints);
		}
		/// <summary>
		/// Split must have run first, since the nine pieces are null before it. Empty pieces are
		/// left without a transform.
		/// </summary>
		public void DrawContent(DrawingGroup drawingGroup, Bar2DGeometry barGeometry, bool invertedModel) {
			// Geometry transformation
			if(!topLeft.IsEmpty())
				topLeft.Transform = barGeometry.TopLeft;
			if(!top.IsEmpty())
				top.Transform = barGeometry.Top;
			if(!topRight.IsEmpty())
				topRight.Transform = barGeometry.TopRight;
			if(!middleLeft.IsEmpty())
				middleLeft.Transform = barGeometry.MiddleLeft;
			if(!middle.IsEmpty())
				middle.Transform = barGeometry.Middle;
			if(!middleRight.IsEmpty())
				middleRight.Transform = barGeometry.MiddleRight;
			if(!bottomLeft.IsEmpty())
				bottomLeft.Transform = barGeometry.BottomLeft;
			if(!bottom.IsEmpty())
				bottom.Transform = barGeometry.Bottom;
			if(!bottomRight.IsEmpty())
				bottomRight.Transform = barGeometry.BottomRight;
			// Brush transformation
			Geometry wholeGeometry = GetWholeGeometry();
			// Unless the model is inverted, the brush is flipped vertically about the centre of
			// the combined bounds; the same brush object serves every call, so its transform is
			// replaced on each non-inverted draw. The result is added as one drawing filled with
			// that brush and drawn without a pen.
			if(!invertedModel) {
				Point center = MathUtils.CalcCenter(wholeGeometry.Bounds);
				brush.Transform = new ScaleTransform(1, -1, center.X, center.Y);
			}
			// Drawing
			drawingGroup.Children.Add(new GeometryDrawing(brush, null, wholeGeometry));
		}
	}
}
