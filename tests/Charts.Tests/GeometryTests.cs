/*
 * Checks MathUtils, DDAAlgorithm and ImageProcessingUtils on small figures whose answers can be
 * worked out by hand. These cover line, rectangle, circle and rounded-corner intersections, angle
 * classes, rounding and signed areas. They also cover stepped lines and the search along a line
 * for the first marked pixel of a shape.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;
using Xunit;

namespace Charts.Tests {
	// The 2-D geometry behind point-label connectors.
	public class GeometryTests {
		[Fact]
		public void LineIntersections() {
			Point p;
			Assert.Equal(Intersection.Yes, MathUtils.CalcLinesIntersection(new Point(0, 0), new Point(4, 4), new Point(0, 4), new Point(4, 0), true, out p));
			Assert.Equal(new Point(2, 2), p);
			Assert.Equal(Intersection.No, MathUtils.CalcLinesIntersection(new Point(0, 0), new Point(1, 0), new Point(0, 1), new Point(1, 1), true, out p));
			Assert.Equal(Intersection.Match, MathUtils.CalcLinesIntersection(new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(3, 0), true, out p));
			// The lines would meet at (2, 2), beyond the end of the first segment. The bounded
			// check therefore says No, and the unbounded one below says Yes.
			Assert.Equal(Intersection.No, MathUtils.CalcLinesIntersection(new Point(0, 0), new Point(1, 1), new Point(0, 4), new Point(4, 0), true, out p));
			Assert.Equal(Intersection.Yes, MathUtils.CalcLinesIntersection(new Point(0, 0), new Point(1, 1), new Point(0, 4), new Point(4, 0), false, out p));

			List<Point> points;
			// The segment ends inside the square, so only the left edge is crossed.
			Assert.Equal(Intersection.Yes, MathUtils.CalcLineWithRectIntersection(new Point(-5, 5), new Point(5, 5), new Rect(0, 0, 10, 10), out points));
			Assert.Equal(new[] { new Point(0, 5) }, points);
			Assert.Equal(Intersection.Yes, MathUtils.CalcLineWithCircleIntersection(new Point(-10, 0), new Point(10, 0), new Point(0, 0), 5, true, out points));
			Assert.Equal(new Point(-5, 0), points[0]);
		}

		[Fact]
		public void ConnectorEndsOnRoundedCorner() {
			List<Point> points;
			Rect rect = new Rect(0, 0, 10, 10);
			Assert.Equal(Intersection.Yes, MathUtils.CalcLineWithRoundedRectIntersection(new Point(-10, 5), new Point(5, 5), rect, new CornerRadius(2), out points));
			Assert.Equal(new Point(0, 5), points[0]);
			Assert.Equal(Intersection.Yes, MathUtils.CalcLineWithRoundedRectIntersection(new Point(-10, -10), new Point(5, 5), rect, new CornerRadius(2), out points));
			Assert.Single(points);
			// The diagonal hits the corner arc of radius 2 centred at (2, 2), at distance 2 from
			// that centre, so each coordinate is 2 - sqrt(2).
			Assert.Equal(2 - Math.Sqrt(2), points[0].X, 6);
			Assert.Equal(2 - Math.Sqrt(2), points[0].Y, 6);
		}

		[Fact]
		public void AnglesAndAreas() {
			// 0.005 off a right angle is within the 0.01 tolerance.
			Assert.Equal(AngleDisposition.Angle90, MathUtils.GetAngleDisposition(Math.PI / 2 + 0.005, 0.01));
			Assert.Equal(AngleDisposition.Quadrant2, MathUtils.GetAngleDisposition(Math.PI * 3 / 4, 0.01));
			Assert.Equal(AngleDisposition.Quadrant4, MathUtils.GetAngleDisposition(-Math.PI / 4, 0.01));
			Assert.Equal(270.0, MathUtils.NormalizeDegree(-90), 6);
			// Halves round away from zero, so -2.5 gives -3.
			Assert.Equal(-3.0, MathUtils.StrongRound(-2.5));
			Point[] square = { new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 1) };
			Assert.Equal(1.0, MathUtils.CalcArea(square));
			Array.Reverse(square);
			// The area is signed: reversing the vertex order turns 1 into -1.
			Assert.Equal(-1.0, MathUtils.CalcArea(square));
		}

		[Fact]
		public void LineStepsStopAtTheFinishPoint() {
			// Steps along x, the longer side, by 1, with y rising 2 / 4.5 = 4/9 per step. Points
			// run x = 1..4 and the partial step to 4.5 is not returned, so the last point is (4,
			// 16/9).
			DDAAlgorithm line = new DDAAlgorithm(new Point(0, 0), new Point(4.5, 2));
			List<Point> points = new List<Point>();
			// The count guard stops the loop if NextPoint never returns false.
			while (line.NextPoint() && points.Count < 100)
				points.Add(line.CurrentPoint);
			Assert.Equal(4, points.Count);
			Assert.Equal(4.0, points[3].X);
			Assert.Equal(16.0 / 9, points[3].Y, 6);
			// Here y is the longer side, so x moves 1/3 per unit step in y, and the finish point
			// itself is not returned.
			line = new DDAAlgorithm(new Point(0, 0), new Point(1, -3));
			points.Clear();
			while (line.NextPoint() && points.Count < 100)
				points.Add(line.CurrentPoint);
			Assert.Equal(new[] { new Point(1.0 / 3, -1), new Point(2.0 / 3, -2) }, points);
		}

		[Fact]
		public void ConnectorEndsAtOpaquePixelOfCustomShape() {
			const int size = 10, stride = size * 4;
			// One row beyond size lets the bottom-edge case at y = 10 index real bytes. Each pixel
			// takes four bytes, and the fourth is set to 255 in columns 5 to 9.
			byte[] pixels = new byte[(size + 1) * stride];
			for (int y = 0; y <= size; y++)
				for (int x = 5; x < size; x++)
					pixels[y * stride + x * 4 + 3] = 255;
			Point point;
			Rect rect = new Rect(0, 0, size, size);
			Assert.Equal(Intersection.Yes, ImageProcessingUtils.FindLineWithShapeIntersection(new Point(-3, 5), new Point(9, 5), rect, pixels, stride, out point));
			// Walking right from x = -3, the reported point is (4, 5), just before the first
			// marked column.
			Assert.Equal(new Point(4, 5), point);
			// Stopping at x = 4 never reaches a marked column.
			Assert.Equal(Intersection.No, ImageProcessingUtils.FindLineWithShapeIntersection(new Point(-3, 5), new Point(4, 5), rect, pixels, stride, out point));
			// leftward along the bottom edge to the left edge
			Assert.Equal(Intersection.No, ImageProcessingUtils.FindLineWithShapeIntersection(new Point(4, 10), new Point(-3, 10), rect, pixels, stride, out point));
		}
	}
}
