namespace DevExpress.AgMenu.Utils {
	using System.Windows;

	/// <summary>
	/// Rect helpers used by the geometry extensions and the layout calculators.
	/// </summary>
	public static class RectHelper {
		public static Rect New(Point location, Size size) {
			return new Rect(location, size);
		}
		public static Rect New(Size size) {
			return new Rect(new Point(0, 0), size);
		}
		/// <summary>
		/// Shrinks the rectangle by the padding on each side; a side that would go negative gives
		/// a zero size.
		/// </summary>
		public static void Deflate(ref Rect rect, Thickness padding) {
			double width = System.Math.Max(0, rect.Width - padding.Left - padding.Right);
			double height = System.Math.Max(0, rect.Height - padding.Top - padding.Bottom);
			rect = new Rect(rect.X + padding.Left, rect.Y + padding.Top, width, height);
		}
		public static Point Location(Rect rect) {
			return new Point(rect.X, rect.Y);
		}
		public static void SetLocation(ref Rect rect, Point location) {
			rect.X = location.X;
			rect.Y = location.Y;
		}
		/// <summary>
		/// The empty rect's corner is (+infinity, +infinity), which PointHelper uses as its empty point.
		/// </summary>
		public static Point TopLeft(Rect rect) {
			return new Point(rect.Left, rect.Top);
		}
		public static void Offset(ref Rect rect, double x, double y) {
			rect.X += x;
			rect.Y += y;
		}
	}
}
