namespace DevExpress.AgMenu.Utils {
	using System.Windows;

	/// <summary>
	/// Defines a collection of methods which perform actions with Point objects.
	/// </summary>
	public static class PointHelper {
		/// <summary>
		/// Returns the Empty Point object.
		/// </summary>
		public static Point Empty { get { return RectHelper.TopLeft(Rect.Empty); } }
		/// <summary>
		/// Determines whether the specified Point equals the Empty Point object.
		/// </summary>
		/// <param name="p">A Point object to be checked.</param>
		/// <returns>true if the specified Point object is equal to the Empty Point object; otherwise, false.</returns>
		public static bool IsEmpty(Point p) {
			// Exact equality only, so a point near Empty does not count as empty.
			return p == Empty;
		}
		/// <summary>
		/// Returns the result of the addition of two Point objects.
		/// </summary>
		/// <param name="p1">The first Point to add.</param>
		/// <param name="p2">The second Point to add.</param>
		/// <returns>A Point object that is the result of the addition.</returns>
		public static Point Add(Point p1, Point p2) {
			// Component-wise sum. Example: (5, 7) plus (2, 3) is (7, 10).
			return new Point(p1.X + p2.X, p1.Y + p2.Y);
		}
		/// <summary>
		/// Changes a Point offset.
		/// </summary>
		/// <param name="p">The Point with point coordinates to change.</param>
		/// <param name="x">A value to be added to the X coordinate of the Point.</param>
		/// <param name="y">A value to be added to the Y coordinate of the Point.</param>
		public static void Offset(ref Point p, double x, double y) {
			// Point is a struct, so it is passed by ref; a value parameter would change only a
			// copy.
			p.X += x;
			p.Y += y;
		}
		/// <summary>
		/// Returns the result of the subtraction of one Point from another Point.
		/// </summary>
		/// <param name="p1">A Point to subtract the second Point from.</param>
		/// <param name="p2">A Point to be subtracted from the first Point.</param>
		/// <returns>A Point object that is the result of the subtraction.</returns>
		public static Point Subtract(Point p1, Point p2) {
			// Component-wise difference. Example: (5, 7) minus (2, 3) is (3, 4).
			return new Point(p1.X - p2.X, p1.Y - p2.Y);
		}
	}
}
