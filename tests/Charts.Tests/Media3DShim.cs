/*
 * Declares, under the System.Windows namespaces, the few WPF types that the geometry code names,
 * so that code builds and runs in the 2-D tests. CornerRadius stores its four radii and the 3-D
 * structs store their coordinates, while most other types are empty or do nothing. The 3-D
 * operators and calculations, and the constructors of Matrix3D, Quaternion, AxisAngleRotation3D
 * and RotateTransform3D, throw NotSupportedException through Shim.NotSupported, so a path that
 * reaches 3-D math fails with that exception.
 */
using System;
using System.Collections.Generic;

// Compile shim: the PresentationCore / PresentationFramework types that MathUtils.cs names, which Mono lacks.
// Only CornerRadius carries values; the 3-D and brush members are never reached by the 2-D tests.
namespace System.Windows {
	public struct CornerRadius {
		/// <summary>
		/// Chaining to this() lets the struct's auto-properties be assigned in the constructor; the
		/// uniform radius goes to all four corners.
		/// </summary>
		public CornerRadius(double uniformRadius) : this() { TopLeft = TopRight = BottomRight = BottomLeft = uniformRadius; }
		public double TopLeft { get; set; }
		public double TopRight { get; set; }
		public double BottomRight { get; set; }
		public double BottomLeft { get; set; }
	}
}
namespace System.Windows.Media {
	public enum CachingHint { Unspecified, Cache }
	/// <summary>
	/// Brush and Geometry carry no members.
	/// </summary>
	public abstract class Brush : DependencyObject { }
	public abstract class Geometry { }
	/// <summary>
	/// Children is a live list, so code can add geometries to a group; RectangleGeometry ignores
	/// its rectangle.
	/// </summary>
	public class GeometryGroup : Geometry { public List<Geometry> Children { get; } = new List<Geometry>(); }
	public class RectangleGeometry : Geometry { public RectangleGeometry(Rect rect) { } }
	public static class RenderOptions {
		/// <summary>
		/// The RenderOptions setters accept their arguments and do nothing.
		/// </summary>
		public static void SetCachingHint(DependencyObject target, CachingHint hint) { }
		public static void SetCacheInvalidationThresholdMinimum(DependencyObject target, double value) { }
		public static void SetCacheInvalidationThresholdMaximum(DependencyObject target, double value) { }
	}
}
namespace System.Windows.Media.Media3D {
	static class Shim {
		/// <summary>
		/// One factory builds the exception thrown by every unsupported member, so the message
		/// stays in one place.
		/// </summary>
		public static Exception NotSupported() { return new NotSupportedException("3-D math is not part of the Mono tests."); }
	}
	public struct Point3D {
		/// <summary>
		/// Coordinates are stored; Offset, subtraction and conversion to Vector3D throw.
		/// </summary>
		public Point3D(double x, double y, double z) : this() { X = x; Y = y; Z = z; }
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		public void Offset(double dx, double dy, double dz) { throw Shim.NotSupported(); }
		public static Vector3D Subtract(Point3D p1, Point3D p2) { throw Shim.NotSupported(); }
		public static Vector3D operator -(Point3D p1, Point3D p2) { throw Shim.NotSupported(); }
		public static explicit operator Vector3D(Point3D point) { throw Shim.NotSupported(); }
	}
	public struct Vector3D {
		public Vector3D(double x, double y, double z) : this() { X = x; Y = y; Z = z; }
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
		/// <summary>
		/// Length, Normalize, the products, AngleBetween and negation all throw, so only
		/// construction and the X, Y and Z properties work.
		/// </summary>
		public double Length { get { throw Shim.NotSupported(); } }
		public void Normalize() { throw Shim.NotSupported(); }
		public static Vector3D CrossProduct(Vector3D v1, Vector3D v2) { throw Shim.NotSupported(); }
		public static double DotProduct(Vector3D v1, Vector3D v2) { throw Shim.NotSupported(); }
		public static double AngleBetween(Vector3D v1, Vector3D v2) { throw Shim.NotSupported(); }
		public static Vector3D operator -(Vector3D v) { throw Shim.NotSupported(); }
	}
	/// <summary>
	/// Size3D and Rect3D hold data only; Rect3D's properties can be set and read without throwing.
	/// </summary>
	public struct Size3D { }
	public struct Rect3D {
		public Point3D Location { get; set; }
		public double SizeX { get; set; }
		public double SizeY { get; set; }
		public double SizeZ { get; set; }
	}
	public struct Quaternion {
		/// <summary>
		/// Constructing a Quaternion from an axis and an angle throws.
		/// </summary>
		public Quaternion(Vector3D axisOfRotation, double angleInDegrees) { throw Shim.NotSupported(); }
	}
	public struct Matrix3D {
		/// <summary>
		/// The sixteen-value constructor throws, yet the element properties of a default Matrix3D
		/// can still be set and read; Rotate, Transform and multiplication throw.
		/// </summary>
		public Matrix3D(double m11, double m12, double m13, double m14, double m21, double m22, double m23, double m24,
			double m31, double m32, double m33, double m34, double offsetX, double offsetY, double offsetZ, double m44) { throw Shim.NotSupported(); }
		public double M11 { get; set; }
		public double M12 { get; set; }
		public double M13 { get; set; }
		public double M14 { get; set; }
		public double M21 { get; set; }
		public double M22 { get; set; }
		public double M23 { get; set; }
		public double M24 { get; set; }
		public double M31 { get; set; }
		public double M32 { get; set; }
		public double M33 { get; set; }
		public double M34 { get; set; }
		public double OffsetX { get; set; }
		public double OffsetY { get; set; }
		public double OffsetZ { get; set; }
		public double M44 { get; set; }
		public void Rotate(Quaternion quaternion) { throw Shim.NotSupported(); }
		public Vector3D Transform(Vector3D vector) { throw Shim.NotSupported(); }
		public static Matrix3D operator *(Matrix3D m1, Matrix3D m2) { throw Shim.NotSupported(); }
	}
	public abstract class Transform3D {
		/// <summary>
		/// Value and Transform throw for every transform, including groups, whose Children list
		/// still works.
		/// </summary>
		public Matrix3D Value { get { throw Shim.NotSupported(); } }
		public Vector3D Transform(Vector3D vector) { throw Shim.NotSupported(); }
	}
	public class Transform3DGroup : Transform3D { public List<Transform3D> Children { get; } = new List<Transform3D>(); }
	public abstract class Rotation3D { }
	public class AxisAngleRotation3D : Rotation3D { public AxisAngleRotation3D(Vector3D axis, double angle) { throw Shim.NotSupported(); } }
	/// <summary>
	/// Constructing an axis-angle rotation or a rotate transform throws.
	/// </summary>
	public class RotateTransform3D : Transform3D { public RotateTransform3D(Rotation3D rotation) { throw Shim.NotSupported(); } }
	public abstract class Model3D { }
	public class GeometryModel3D : Model3D { }
	public class Model3DGroup : Model3D { public List<Model3D> Children { get; } = new List<Model3D>(); }
	/// <summary>
	/// The camera classes only hold settable properties and never throw.
	/// </summary>
	public abstract class ProjectionCamera {
		public Transform3D Transform { get; set; }
		public Point3D Position { get; set; }
		public Vector3D LookDirection { get; set; }
		public Vector3D UpDirection { get; set; }
		public double NearPlaneDistance { get; set; }
		public double FarPlaneDistance { get; set; }
	}
	public class PerspectiveCamera : ProjectionCamera { public double FieldOfView { get; set; } }
	public class OrthographicCamera : ProjectionCamera { public double Width { get; set; } }
}
