/*
 * Builds a clip for a Border's child that follows the border's inner edge, rounded corners
 * included. The border's actual size is shrunk by BorderThickness. The rectangle's top-left corner
 * is then mapped into the child's coordinates. Each corner radius is reduced by half of the
 * adjoining border widths, and a closed clockwise path of four arcs and four lines is traced.
 */
namespace DevExpress.AgMenu.Utils {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// Defines an extension method for the Border control.
	/// </summary>
	public static class BorderExtensions {
		/// <summary>
		/// Gets the geometry defining the clipping region applied to the current Border's child content.
		/// </summary>
		/// <param name="border">An existing Border.</param>
		/// <returns>A Geometry object defining the clipping region.</returns>
		public static Geometry GetChildClip(this Border border) {
			// With no child there is nothing to clip, so null is returned.
			if(border.Child == null) return null;
			Rect bounds = RectHelper.New(border.GetSize());
			RectHelper.Deflate(ref bounds, border.BorderThickness);
			// Clip geometry is read in the child's own coordinate space, so the inner rectangle's
			// origin is mapped from the border to the child.
			RectHelper.SetLocation(ref bounds, border.MapPoint(RectHelper.Location(bounds), (FrameworkElement)border.Child));
			CornerRadius radius = border.CornerRadius;
			Thickness thickness = border.BorderThickness;
			// Corners run top-left, top-right, bottom-right, bottom-left. Example: TopLeft radius
			// 10 with Left 4 and Top 2 gives width 10-2=8 and height 10-1=9; values below zero
			// clamp to 0.
			Size[] sizes = new Size[]{
				new Size(Math.Max(0, radius.TopLeft - thickness.Left / 2), Math.Max(0, radius.TopLeft - thickness.Top / 2)),
				new Size(Math.Max(0, radius.TopRight - thickness.Right / 2), Math.Max(0, radius.TopRight - thickness.Top / 2)),
				new Size(Math.Max(0, radius.BottomRight - thickness.Right / 2), Math.Max(0, radius.BottomRight - thickness.Bottom / 2)),
				new Size(Math.Max(0, radius.BottomLeft - thickness.Left / 2), Math.Max(0, radius.BottomLeft - thickness.Bottom / 2)), 
			};
			// The path starts on the left edge just below the top-left arc and closes after the
			// bottom-left arc. Zero-size corners collapse the arcs into a plain rectangle.
			PathFigure figure = new PathFigure() { IsClosed = true };
			figure.StartPoint = new Point(bounds.Left, bounds.Top + sizes[0].Height);
			figure.Segments.Add(new ArcSegment() { Point = new Point(bounds.Left + sizes[0].Width, bounds.Top), Size = sizes[0], SweepDirection = SweepDirection.Clockwise });
			figure.Segments.Add(new LineSegment() { Point = new Point(bounds.Right - sizes[1].Width, bounds.Top) });
			figure.Segments.Add(new ArcSegment() { Point = new Point(bounds.Right, bounds.Top + sizes[1].Height), Size = sizes[1], SweepDirection = SweepDirection.Clockwise });
			figure.Segments.Add(new LineSegment() { Point = new Point(bounds.Right, bounds.Bottom - sizes[2].Height) });
			figure.Segments.Add(new ArcSegment() { Point = new Point(bounds.Right - sizes[2].Width, bounds.Bottom), Size = sizes[2], SweepDirection = SweepDirection.Clockwise });
			figure.Segments.Add(new LineSegment() { Point = new Point(bounds.Left + sizes[3].Width, bounds.Bottom) });
			figure.Segments.Add(new ArcSegment() { Point = new Point(bounds.Left, bounds.Bottom - sizes[3].Height), Size = sizes[3], SweepDirection = SweepDirection.Clockwise });
			PathGeometry pathGeometry = new PathGeometry();
			pathGeometry.Figures.Add(figure);
			return pathGeometry;
		}
	}
}
