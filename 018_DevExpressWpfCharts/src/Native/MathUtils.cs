/*
 * Geometry helpers for WPF 2D and 3D chart code: they normalize angles into one turn, measure
 * distances, round values, and intersect a line or segment with another segment, a rectangle, a
 * circle, an arc and a rounded rectangle. The intersection routines build on each other.
 * CalcLinesIntersection tests each straight edge, CalcLineWithCircleIntersection feeds
 * CalcLineWithArcIntersection, and the rounded-rectangle test combines both. The rectangle, circle
 * and rounded-rectangle routines put the hit nearest startPoint first. ProjectionCameraUtils
 * composes view, projection and viewport matrices from a camera so 3D points can be mapped to
 * screen pixels. GeometryModel3DList flattens a model tree, and ImageProcessingUtils walks a line
 * over a pixel buffer to find where an image stops being transparent.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using DevExpress.Charts.Native;
namespace DevExpress.Wpf.Charts.Native {
	public sealed class MathUtils { 
		/// <summary>
		/// Point3D is a struct passed by value, so the offset changes a local copy and the caller's
		/// point is left unchanged; the shifted copy is returned.
		/// </summary>
		public static Point3D Offset(Point3D point, double dx, double dy, double dz) {
			point.Offset(dx, dy, dz);
			return point;
		}
		/// <summary>
		/// Round-trips through radians so degrees share NormalizeRadian's wrap, e.g. -90 becomes
		/// 270 and 450 becomes 90.
		/// </summary>
		public static double NormalizeDegree(double angleDegree) {
			return Radian2Degree(NormalizeRadian(Degree2Radian(angleDegree)));
		}
		public static double NormalizeRadian(double angleRadian) {
			// Counts whole turns, truncated toward zero: 5π/2 gives 1, so the result is π/2, while
			// -π/2 gives 0 and the else branch returns 3π/2.
			int roundPart = (int)((0.5 * angleRadian) / Math.PI);
			if (angleRadian >= 0)
				return angleRadian - roundPart * Math.PI * 2;
			else
				return 2 * Math.PI + angleRadian - roundPart * Math.PI * 2;
		}
		public static double Degree2Radian(double angleDegree) {
			return angleDegree * Math.PI / 180;
		}
		public static double Radian2Degree(double angleRadian) {
			return angleRadian * 180 / Math.PI;
		}
		public static double CalcDistance(Point3D p1, Point3D p2) {
			double z1 = Math.Pow(p1.X - p2.X, 2);
			double z2 = Math.Pow(p1.Y - p2.Y, 2);
			double z3 = Math.Pow(p1.Z - p2.Z, 2);
			return Math.Sqrt(z1 + z2 + z3);
		}
		public static double CalcDistance(Point p1, Point p2) {
			return Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
		}
		/// <summary>
		/// Swaps rows and columns of the full 4x4 matrix, so the translation row (OffsetX..OffsetZ)
		/// trades places with the fourth column (M14..M34).
		/// </summary>
		public static Matrix3D Transpose(Matrix3D matrix) {
			return new Matrix3D {
				M11 = matrix.M11, M12 = matrix.M21, M13 = matrix.M31, M14 = matrix.OffsetX,
				M21 = matrix.M12, M22 = matrix.M22, M23 = matrix.M32, M24 = matrix.OffsetY,
				M31 = matrix.M13, M32 = matrix.M23, M33 = matrix.M33, M34 = matrix.OffsetZ,
				OffsetX = matrix.M14, OffsetY = matrix.M24, OffsetZ = matrix.M34, M44 = matrix.M44
			};
		}
		public static Point3D CalcCenter(Rect3D rect) {
			Point3D point = rect.Location;
			return new Point3D((point.X + rect.SizeX / 2), (rect.Location.Y + rect.SizeY / 2), (rect.Location.Z + rect.SizeZ / 2));  
		}
		public static Point CalcCenter(Rect rect) {
			Point point = rect.Location;
			return new Point((point.X + rect.Size.Width / 2), (rect.Location.Y + rect.Size.Height / 2));
		}
		/// <summary>
		/// Because of the else, one call moves at most one bound, so min and max must start from a
		/// value already in the range, such as the first sample.
		/// </summary>
		public static void UpdateRange(ref double min, ref double max, double value) {
			if (value < min) 
				min = value;
			else 
				if (value > max)
					max = value; 
		}
		/// <summary>
		/// The normal is (p2 - p1) × (p3 - p1), so its direction follows the winding p1→p2→p3.
		/// Collinear or repeated points give a zero vector, which Normalize leaves as it is.
		/// </summary>
		public static Vector3D CalcNormal(Point3D p1, Point3D p2, Point3D p3) {
			Vector3D v1 = Point3D.Subtract(p2, p1);
			Vector3D v2 = Point3D.Subtract(p3, p1);
			Vector3D normal = Vector3D.CrossProduct(v1, v2);
			Normalize(ref normal);
			return normal;
		}
		public static Matrix3D CalcRotationMatrix(Vector3D axisOfRotation, double angle) {
			Matrix3D matrix = new Matrix3D();
			// The WPF Quaternion constructor takes the angle in degrees, so callers of
			// CalcRotationMatrix and Rotate pass degrees.
			Quaternion quaternion = new Quaternion(axisOfRotation, angle);
			matrix.Rotate(quaternion);
			return matrix;
		}
		public static Vector3D Rotate(Vector3D v, Vector3D axisOfRotation, double angle) {
			Matrix3D matrix = CalcRotationMatrix(axisOfRotation, angle);
			return matrix.Transform(v);
		}
		
		public static void Normalize(ref Vector3D n) {
			if (n.Length > 0)
				n.Normalize();
		}
		/// <summary>
		/// Rebuilds the rotation part of matrix as at most two axis-angle rotations. The first
		/// turns the X axis onto its image n1 and carries Y along with it. The second turns that
		/// carried Y onto its image n2. At exactly 180 degrees the cross product is zero, so Y
		/// (first step) or n1 (second step) serves as the axis; rotating about n1 keeps the already
		/// placed X axis fixed. AngleBetween gives degrees, matching AxisAngleRotation3D.
		/// </summary>
		public static Transform3D CreateRotationTransform(Matrix3D matrix) {
			Transform3DGroup group = new Transform3DGroup();
			Vector3D v1 = new Vector3D(1, 0, 0);
			Vector3D v2 = new Vector3D(0, 1, 0);
			Vector3D n1 = matrix.Transform(v1);
			Vector3D n2 = matrix.Transform(v2);
			double angle = Vector3D.AngleBetween(v1, n1);
			if (angle > 0) {
				Vector3D axis = angle < 180 ? Vector3D.CrossProduct(v1, n1) : v2;
				AxisAngleRotation3D rotation = new AxisAngleRotation3D(axis, angle);
				RotateTransform3D transform = new RotateTransform3D(rotation);
				v2 = transform.Transform(v2);
				group.Children.Add(transform);
			}
			angle = Vector3D.AngleBetween(v2, n2);
			if (angle > 0) {
				Vector3D axis = angle < 180 ? Vector3D.CrossProduct(v2, n2) : n1;
				AxisAngleRotation3D rotation = new AxisAngleRotation3D(axis, angle);
				RotateTransform3D transform = new RotateTransform3D(rotation);
				group.Children.Add(transform);
			}
			return group;
		}
		/// <summary>
		/// Rounds half away from zero by truncating |value| + 0.5: 2.5 gives 3, -2.5 gives -3 and
		/// 2.4 gives 2.
		/// </summary>
		public static double StrongRound(double value) {
			return Math.Sign(value) * (int)(Math.Abs(value) + 0.5);
		}
		public static Point StrongRound(Point point) {
			return new Point(StrongRound(point.X), StrongRound(point.Y));
		}
		/// <summary>
		/// Angle of the vector p1→p2 from Atan2, wrapped by NormalizeRadian to a non-negative
		/// value. With WPF's downward Y, a point below p1 gives an angle between 0 and π.
		/// </summary>
		public static double CalcBetweenPointsAngle(Point p1, Point p2) {
			Point delta = new Point(p2.X - p1.X, p2.Y - p1.Y);
			double angle = Math.Atan2(delta.Y, delta.X);
			return NormalizeRadian(angle);
		}
		/// <summary>
		/// Returns false with an empty list when the discriminant is negative. Otherwise it returns
		/// one root for an exactly zero discriminant, or two roots with the minus-root added first.
		/// E.g. a=1, b=-3, c=2 gives D=1 and roots 1 and 2.
		/// </summary>
		public static bool CalcQuadraticEquation(double a, double b, double c, out List<double> roots) {
			roots = new List<double>();
			double D = b * b - 4 * a * c;
			if (D < 0) 
				return false;
			else 
				if (D == 0)
					roots.Add(-b / (2 * a));
				else {
					roots.Add((-b - Math.Sqrt(D)) / (2 * a));
					roots.Add((-b + Math.Sqrt(D)) / (2 * a));
				}
			return true;
		}
		/// <summary>
		/// Solves p1 + ua(p2 - p1) = p3 + ub(p4 - p3) by Cramer's rule, where divD is the shared
		/// denominator, ua = divA / divD and ub = divB / divD. E.g. p1(0,0), p2(2,2), p3(0,2),
		/// p4(2,0) gives divD = -8 and divA = divB = -4, so ua = ub = 0.5 and the point is (1,1).
		/// </summary>
		public static Intersection CalcLinesIntersection(Point p1, Point p2, Point p3, Point p4, bool intervalMode, out Point intersectionPoint) {
			intersectionPoint = new Point();
			double divD = (p4.Y - p3.Y) * (p2.X - p1.X) - (p4.X - p3.X) * (p2.Y - p1.Y);
			double divA = (p4.X - p3.X) * (p1.Y - p3.Y) - (p4.Y - p3.Y) * (p1.X - p3.X);
			double divB = (p2.X - p1.X) * (p1.Y - p3.Y) - (p2.Y - p1.Y) * (p1.X - p3.X);
			bool divDZero = divD == 0;
			bool divAZero = divA == 0;
			bool divBZero = divB == 0;
			// A zero denominator means the lines are parallel. If a numerator is also zero they
			// are collinear, and Match is returned with intersectionPoint left at (0,0). The
			// comparisons are exact, with no tolerance.
			if (divDZero)
				if (divAZero || divBZero) 
					return Intersection.Match;
			if (divDZero) 
				return Intersection.No;
			double offsetA = divA / divD;
			double x = p1.X + offsetA * (p2.X - p1.X);
			double y = p1.Y + offsetA * (p2.Y - p1.Y);
			intersectionPoint = new Point(x, y);
			// In interval mode both parameters must lie in [0,1], so the point is on both
			// segments, endpoints included. intersectionPoint is filled in even when No is
			// returned.
			if (intervalMode) {
				double offsetB = divB / divD;
				if ((offsetA >= 0 && offsetA <= 1) && (offsetB >= 0 && offsetB <= 1))
					return Intersection.Yes;
				else
					return Intersection.No;
			}
			return Intersection.Yes;
		}
		/// <summary>
		/// Edges are tested in the order left, top, right, bottom, with BottomLeft repeated to
		/// close the loop. A hit nearer startPoint than all earlier hits goes to the front and
		/// later ones are appended, so only the first entry is known to be the nearest. A line
		/// through a corner hits both edges that share it, adding the same point twice.
		/// </summary>
		public static Intersection CalcLineWithRectIntersection(Point startPoint, Point endPoint, Rect rect, out List<Point> intersectionPoints) {
			intersectionPoints = new List<Point>();
			Point[] rectPoints = new Point[] { 
				rect.BottomLeft, 
				rect.TopLeft, 
				rect.TopRight, 
				rect.BottomRight, 
				rect.BottomLeft 
			};
			double minDistance = double.MaxValue;
			for (int i = 0; i < rectPoints.Length - 1; i++) {
				Point pInt;
				if (CalcLinesIntersection(startPoint, endPoint, rectPoints[i], rectPoints[i + 1], true, out pInt) == Intersection.Yes) {
					double distance = CalcDistance(startPoint, pInt);
					if (distance < minDistance) {
						intersectionPoints.Insert(0, pInt);
						minDistance = distance;
					}
					else 
						intersectionPoints.Add(pInt);
				}
			}
			if (intersectionPoints.Count > 0)
				return Intersection.Yes;
			return Intersection.No;
		}
		public static Intersection CalcLineWithCircleIntersection(Point startPoint, Point endPoint, Point center, double radius, bool intervalMode, out List<Point> intersectionPoints) {
			intersectionPoints = new List<Point>();
			List<Point> pointsInt = new List<Point>();
			double dY = endPoint.Y - startPoint.Y;
			double dX = startPoint.X - endPoint.X;
			// DC2 is the line's constant term once startPoint is moved into coordinates relative
			// to center; the line is then dY·x + dX·y + DC2 = 0.
			double DC2 = -dY * (startPoint.X - center.X) - dX * (startPoint.Y - center.Y);
			double dX2 = dX * dX;
			double dY2 = dY * dY;
			// Substituting the line into x² + y² = r² gives a quadratic in y when |dY| > |dX|, or
			// in x otherwise, so the division is always by the larger delta. The roots are
			// relative to center and are shifted back below.
			bool yMore = (Math.Abs(dX) < Math.Abs(dY));
			if (yMore) {
				double A = 1 + dX2 / dY2;
				double B = (2 * dX * DC2) / dY2;
				double C = (DC2 * DC2) / dY2 - (radius * radius);
				List<double> roots = null;
				if (!CalcQuadraticEquation(A, B, C, out roots))
					return Intersection.No;
				foreach (double y in roots) {
					double x = (-DC2 - dX * y) / dY;
					Point pointInt = new Point(x, y);
					pointsInt.Add(pointInt);
				}
			}
			else {
				double A = 1 + dY2 / dX2;
				double B = (2 * dY * DC2) / dX2;
				double C = (DC2 * DC2) / dX2 - (radius * radius);
				List<double> roots = null;
				if (!CalcQuadraticEquation(A, B, C, out roots))
					return Intersection.No;
				foreach (double x in roots) {
					double y = (-DC2 - dY * x) / dX;
					Point pointInt = new Point(x, y);
					pointsInt.Add(pointInt);
				}
			}
			double minDistance = double.MaxValue;
			// Holds the segment length. In interval mode, a hit farther from startPoint than this
			// is dropped. E.g. start (0,0), end (4,0) and a circle at (3,0) with radius 2 give
			// roots x = ±2, hence (1,0) and (5,0); (5,0) is 5 away, more than 4, so only (1,0) is
			// kept.
			double distanceToCenter = CalcDistance(startPoint, endPoint);
			foreach (Point relativePoint in pointsInt) {
				Point point = relativePoint;
				point.Offset(center.X, center.Y);
				double distance = CalcDistance(startPoint, point);
				if (intervalMode &&  (distance > distanceToCenter))
					continue;
				if (distance < minDistance) {
					intersectionPoints.Insert(0, point);
					minDistance = distance;
				}
				else 
					intersectionPoints.Add(point);
			}
			if (intersectionPoints.Count > 0)
				return Intersection.Yes;
			return Intersection.No;
		}
		public static Intersection CalcLineWithArcIntersection(Point startPoint, Point endPoint, Point center, double radius, double startAngle, double sweepAngle, bool intervalMode, out List<Point> intersectionPoints) {
			if (CalcLineWithCircleIntersection(startPoint, endPoint, center, radius, intervalMode, out intersectionPoints) != Intersection.Yes)
				return Intersection.No;
			// Angles from CalcBetweenPointsAngle are non-negative within one turn. A hit is kept
			// if it falls in [start, start + sweep] or in [end - sweep, end], where the second
			// range covers arcs that wrap past 2π. E.g. start 3π/2 with sweep π gives end π/2, and
			// a hit at π/4 passes through the second range.
			startAngle = NormalizeRadian(startAngle);
			double endAngle = NormalizeRadian(startAngle + sweepAngle);
			// Iterates a copy from GetRange, so removing from intersectionPoints inside the loop
			// does not break the enumeration.
			foreach (Point pInt in intersectionPoints.GetRange(0, intersectionPoints.Count)) {
				double pIntAngle = CalcBetweenPointsAngle(center, pInt);
				if (pIntAngle < startAngle || pIntAngle > startAngle + sweepAngle)
					if (pIntAngle < endAngle - sweepAngle || pIntAngle > endAngle)
						intersectionPoints.Remove(pInt);
			}
			if (intersectionPoints.Count > 0)
				return Intersection.Yes;
			return Intersection.No;
		}
		public static Intersection CalcLineWithRoundedRectIntersection(Point startPoint, Point endPoint, Rect rect, CornerRadius cornerRadius, out List<Point> intersectionPoints) {
			// Endpoints of the four straight edges, each shortened by the corner radii as named
			// here: pairs (0,1) left, (2,3) top, (4,5) right and (6,7) bottom, hence the step of 2
			// below.
			Point[] rectPoints = new Point[8] { 
				new Point(rect.Left, rect.Bottom - cornerRadius.TopLeft), 
				new Point(rect.Left, rect.Top + cornerRadius.BottomLeft), 
				new Point(rect.Left + cornerRadius.BottomLeft, rect.Top),
				new Point(rect.Right - cornerRadius.BottomRight, rect.Top),
				new Point(rect.Right, rect.Top + cornerRadius.BottomRight),
				new Point(rect.Right, rect.Bottom - cornerRadius.TopRight),
				new Point(rect.Right - cornerRadius.TopRight, rect.Bottom),
				new Point(rect.Left + cornerRadius.TopLeft, rect.Bottom) 
			};
			List<Point> pointsInt = new List<Point>();
			for (int i = 0; i < rectPoints.Length - 1; i += 2) {
				Point pInt;
				if (CalcLinesIntersection(startPoint, endPoint, rectPoints[i], rectPoints[i + 1], true, out pInt) == Intersection.Yes) 
					pointsInt.Add(pInt);
			}
			// Each arc's center is inset from its rectangle corner by the radius, and its quarter
			// range of Atan2 angles faces that corner. With Y pointing down, the Left/Bottom
			// corner lies at 3π/4 from its center, inside π/2..π.
			Point center = new Point(rect.Left, rect.Bottom);
			center.Offset(cornerRadius.TopLeft, -cornerRadius.TopLeft);
			List<Point> ptsInt;
			if (CalcLineWithArcIntersection(startPoint, endPoint, center, cornerRadius.TopLeft, Math.PI / 2, Math.PI / 2, true, out ptsInt) == Intersection.Yes) {
				foreach (Point p in ptsInt) 
					pointsInt.Add(p);
			}
			center = new Point(rect.Left, rect.Top);
			center.Offset(cornerRadius.BottomLeft, cornerRadius.BottomLeft);
			if (CalcLineWithArcIntersection(startPoint, endPoint, center, cornerRadius.BottomLeft, Math.PI, Math.PI / 2, true, out ptsInt) == Intersection.Yes) {
				foreach (Point p in ptsInt) 
					pointsInt.Add(p);
			}
			center = new Point(rect.Right, rect.Bottom);
			center.Offset(-cornerRadius.TopRight, -cornerRadius.TopRight);
			if (CalcLineWithArcIntersection(startPoint, endPoint, center, cornerRadius.TopRight, 0, Math.PI / 2, true, out ptsInt) == Intersection.Yes) {
				foreach (Point p in ptsInt) 
					pointsInt.Add(p);
			}
			center = new Point(rect.Right, rect.Top);
			center.Offset(-cornerRadius.BottomRight, cornerRadius.BottomRight);
			if (CalcLineWithArcIntersection(startPoint, endPoint, center, cornerRadius.BottomRight, Math.PI * 1.5, Math.PI / 2.0, true, out ptsInt) == Intersection.Yes) {
				foreach (Point p in ptsInt) 
					pointsInt.Add(p);
			}
			// Uses the same nearest-first ordering as the other routines. A point shared by an
			// edge end and an arc end can appear twice.
			intersectionPoints = new List<Point>();
			double minDist = double.MaxValue;
			foreach (Point p in pointsInt) {
				double dist = CalcDistance(startPoint, p);
				if (dist < minDist) {
					minDist = dist;
					intersectionPoints.Insert(0, p);
				}
				else 
					intersectionPoints.Add(p);
			}
			if (intersectionPoints.Count > 0)
				return Intersection.Yes;
			return Intersection.No;
		}
		public static AngleDisposition GetAngleDisposition(double angle, double deadAngle) {
			angle = NormalizeRadian(angle);
			angle = angle < 0 ? Math.PI * 2 + angle : angle;
			// The four axis directions are tested before the quadrants, with deadAngle passed to
			// each comparison, so an angle the comparison matches to an axis never reports a
			// quadrant. Anything not strictly inside quadrants 1 to 3 falls through to Quadrant4.
			if (CompareUtils.FastCompareDoubles(angle, 0, deadAngle) == 0) return AngleDisposition.Angle0;
			if (CompareUtils.FastCompareDoubles(angle, Math.PI / 2, deadAngle) == 0) return AngleDisposition.Angle90;
			if (CompareUtils.FastCompareDoubles(angle, Math.PI, deadAngle) == 0) return AngleDisposition.Angle180;
			if (CompareUtils.FastCompareDoubles(angle, (Math.PI * 3) / 2, deadAngle) == 0) return AngleDisposition.Angle270;
			if (angle > 0 && angle < Math.PI / 2) return AngleDisposition.Quadrant1;
			if (angle > Math.PI / 2 && angle < Math.PI) return AngleDisposition.Quadrant2;
			if (angle > Math.PI && angle < (Math.PI * 3) / 2) return AngleDisposition.Quadrant3;
			return AngleDisposition.Quadrant4;
		}
		public static double CalcArea(IList<Point> points) {
			if (points.Count < 3)
				return 0;
			// Shoelace formula, so the result is signed with the sign following vertex order. E.g.
			// (0,0), (1,0), (1,1), (0,1) sums 0+1+1+0 = 2 and returns 1.
			double s = 0;
			for (int i = 0; i < points.Count; i++) {
				int j = (i + 1) % points.Count;
				s += points[i].X * points[j].Y - points[j].X * points[i].Y;
			}
			return s / 2;
		}
	}
	public sealed class GraphicsUtils {
		/// <summary>
		/// Marks the brush for cached rendering, with WPF invalidation thresholds at 0.1 and 10
		/// times the cached scale.
		/// </summary>
		public static void CacheBrush(System.Windows.Media.Brush brush) {
			System.Windows.Media.RenderOptions.SetCacheInvalidationThresholdMinimum(brush, 0.1);
			System.Windows.Media.RenderOptions.SetCacheInvalidationThresholdMaximum(brush, 10);
			System.Windows.Media.RenderOptions.SetCachingHint(brush, System.Windows.Media.CachingHint.Cache);
		}
		/// <summary>
		/// IsEmpty alone would let zero-sized values through, so width and height must also be
		/// strictly positive.
		/// </summary>
		public static bool CheckSize(Size size) {
			return !size.IsEmpty && size.Width > 0 && size.Height > 0;
		}
		public static bool CheckBounds(Rect rect) {
			return !rect.IsEmpty && rect.Width > 0 && rect.Height > 0;
		}
		/// <summary>
		/// Left and right strips span the full height, and top and bottom fill the gap between
		/// them, with their width clamped at 0. E.g. width 10 and thickness 3 give sides at Left
		/// and Right-3, with top and bottom strips 4 wide starting at Left+3. A rect narrower than
		/// twice the thickness makes the side strips overlap.
		/// </summary>
		public static System.Windows.Media.Geometry GetBorderGeometry(Rect rect, int thickness) {
			Rect left = new Rect(rect.Left, rect.Top, thickness, rect.Height);
			Rect right = new Rect(rect.Right - thickness, rect.Top, thickness, rect.Height);
			double width = rect.Width - thickness * 2;
			width = width < 0 ? 0 : width;
			Rect top = new Rect(left.Right, left.Top, width, thickness);
			Rect bottom = new Rect(left.Right, left.Bottom - thickness, width, thickness);
			System.Windows.Media.GeometryGroup gg = new System.Windows.Media.GeometryGroup();
			gg.Children.Add(new System.Windows.Media.RectangleGeometry(left));
			gg.Children.Add(new System.Windows.Media.RectangleGeometry(right));
			gg.Children.Add(new System.Windows.Media.RectangleGeometry(top));
			gg.Children.Add(new System.Windows.Media.RectangleGeometry(bottom));
			return gg;
		}
		/// <summary>
		/// Far and near offsets split an odd thickness unevenly and sum to it: 5 gives 3 and 2,
		/// while 4 gives 2 and 2.
		/// </summary>
		public static double GetFarOffset(int thickness) {
			return Math.Ceiling((double)thickness / 2);
		}
		public static double GetNearOffset(int thickness) {
			return Math.Floor((double)thickness / 2);
		}
	}
	public sealed class ProjectionCameraUtils {
		/// <summary>
		/// Builds a right-handed look-at matrix in WPF's row-vector form. The camera axes form the
		/// first three columns, and the last row holds each axis's negated dot product with the
		/// position, so the position maps to the origin and the look direction to -Z. yAxis is
		/// rebuilt from the other two axes, so upDirection need not be perpendicular to the look
		/// direction.
		/// </summary>
		static Matrix3D CreateViewMatrix(Point3D position, Vector3D lookDirection, Vector3D upDirection) {
			Vector3D zAxis = -lookDirection;
			zAxis.Normalize();
			Vector3D xAxis = Vector3D.CrossProduct(upDirection, zAxis);
			xAxis.Normalize();
			Vector3D yAxis = Vector3D.CrossProduct(zAxis, xAxis);
			Vector3D vectorPosition = (Vector3D)position;
			double offsetX = -Vector3D.DotProduct(xAxis, vectorPosition);
			double offsetY = -Vector3D.DotProduct(yAxis, vectorPosition);
			double offsetZ = -Vector3D.DotProduct(zAxis, vectorPosition);
			return new Matrix3D(xAxis.X, yAxis.X, zAxis.X, 0, xAxis.Y, yAxis.Y, zAxis.Y, 0, xAxis.Z, yAxis.Z, zAxis.Z, 0, offsetX, offsetY, offsetZ, 1);
		 }
		/// <summary>
		/// Maps normalized -1..1 coordinates to pixels with Y flipped: for a viewport at (0,0)
		/// sized 200 by 100, x = -1 goes to 0, x = 1 to 200, and y = 1 to the top edge 0.
		/// </summary>
		static Matrix3D CreateViewportMatrix(Rect viewport) {
			double hw = viewport.Width / 2;
			double hh = viewport.Height / 2;
			double vpX = viewport.X + hw;
			return new Matrix3D(hw, 0, 0, 0, 0, -hh, 0, 0, 0, 0, 1, 0, vpX, viewport.Y + hh, 0, 1);
		}
		/// <summary>
		/// Scales X and Y so ±width/2 and ±height/2 reach ±1, and maps depth linearly as z' = (z +
		/// zn)/(zn - zf), so -zn gives 0 and -zf gives 1.
		/// </summary>
		static Matrix3D CreateOrthographicProjectionMatrix(double width, double aspectRatio, double zn, double zf) {
			double height = width / aspectRatio;
			double temp = 1.0 / (zn - zf);
			return new Matrix3D(2 / width, 0, 0, 0, 0, 2 / height, 0, 0, 0, 0, temp, 0, 0, 0, zn * temp, 1);
		}
		/// <summary>
		/// halfFOVRadians is the tangent of half the field of view, applied to X through m11. The
		/// -1 in the fourth column sets w = -z for the later divide. m44 is zf/(zn - zf), or -1 for
		/// an infinite far plane, which is that ratio's limit; after the divide, depth -zn gives 0
		/// and -zf gives 1.
		/// </summary>
		static Matrix3D CreatePerspectiveProjectionMatrix(double fieldOfView, double aspectRatio, double zn, double zf) {
			var halfFOVRadians = Math.Tan(MathUtils.Degree2Radian(fieldOfView) / 2);
			double m33 = aspectRatio / halfFOVRadians;
			double m11 = 1.0 / halfFOVRadians;
			double m44 = (double.IsPositiveInfinity(zf)) ? -1 : zf / (zn - zf);
			return new Matrix3D(m11, 0, 0, 0, 0, m33, 0, 0, 0, 0, m44, -1, 0, 0, zn * m44, 0);
		}
		static Matrix3D CreateProjectionMatrix(ProjectionCamera camera, Rect viewport) {
			// Aspect ratio comes from the viewport; any camera that is neither orthographic nor
			// perspective ends in ArgumentException.
			double aspectRatio = viewport.Width / viewport.Height;
			if (camera is OrthographicCamera) {
				OrthographicCamera orthographicCamera = (OrthographicCamera)camera;
				return CreateOrthographicProjectionMatrix(orthographicCamera.Width, aspectRatio, orthographicCamera.NearPlaneDistance, orthographicCamera.FarPlaneDistance);
			}
			if (camera is PerspectiveCamera) {
				PerspectiveCamera perspectiveCamera = (PerspectiveCamera)camera;
				return CreatePerspectiveProjectionMatrix(perspectiveCamera.FieldOfView, aspectRatio, perspectiveCamera.NearPlaneDistance, perspectiveCamera.FarPlaneDistance);
			}
			throw new ArgumentException("camera");
		}
		public static Matrix3D CreateCameraMatrix(ProjectionCamera camera, Rect viewport) {
			Matrix3D viewMatrix = CreateViewMatrix(camera.Position, camera.LookDirection, camera.UpDirection);
			Matrix3D projectionMatrix = CreateProjectionMatrix(camera, viewport);
			Matrix3D viewportMatrix = CreateViewportMatrix(viewport);
			// Row-vector matrices compose left to right: camera.Transform.Value, then view,
			// projection and viewport.
			return camera.Transform.Value * viewMatrix * projectionMatrix * viewportMatrix;
		}
	}
	public class GeometryModel3DList : List<GeometryModel3D> {
		public GeometryModel3DList(Model3D model) {
			FillList(model);
		}
		/// <summary>
		/// Depth-first walk in child order that collects GeometryModel3D leaves and skips any other
		/// kind of Model3D.
		/// </summary>
		void FillList(Model3D model) {
			if (model is GeometryModel3D)
				Add((GeometryModel3D)model);
			else if (model is Model3DGroup)
				foreach (Model3D childModel in ((Model3DGroup)model).Children)
					FillList(childModel);
		}
	}
	public class ImageProcessingUtils {
		public static Intersection FindLineWithShapeIntersection(Point startPoint, Point endPoint, Rect rect, byte[] pixels, int stride, out Point intersectionPoint) {
			intersectionPoint = new Point();
			if (pixels == null || stride == 0)
				return Intersection.No;
			// This is the value returned on a hit, so an opaque pixel at the first step returns
			// startPoint.
			Point lastTransparentPoint = startPoint;
			DDAAlgorithm line = new DDAAlgorithm(lastTransparentPoint, endPoint);
			bool backDirection = endPoint.X < startPoint.X;
			while (line.NextPoint()) {
				// Points are rounded half away from zero before the containment test and the
				// conversion to rect-local coordinates.
				Point curPoint = MathUtils.StrongRound(line.CurrentPoint);
				if (rect.Contains(curPoint)) {
					curPoint.Y -= rect.Top;
					// When the walk runs right to left, the column is moved one to the left,
					// except at rect.Left.
					if (backDirection && curPoint.X > rect.Left)
						curPoint.X -= 1;
					curPoint.X -= rect.Left;
					// Rows are counted from the bottom of the buffer (rect.Height - y), with 4
					// bytes per pixel and the fourth byte read as alpha. E.g. height 10, stride 40
					// and local (2,3) give 7·40 + 2·4 + 3 = 291. Indices past the buffer's end are
					// skipped rather than read.
					int index = (int)(rect.Height - curPoint.Y) * stride + (int)curPoint.X * 4 + 3;
					if (index < pixels.Length) {
						byte alpha = pixels[index];
						if (alpha > 0) {
							intersectionPoint = lastTransparentPoint;
							return Intersection.Yes;
						}
					}
				}
				lastTransparentPoint = line.CurrentPoint;
			}
			return Intersection.No;
		}
	}
}
