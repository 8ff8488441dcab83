/*
 * Extension helpers that treat visibility as a bool, round sizes up to whole pixels with
 * Math.Ceiling, and test whether an element has an identity render transform.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.AgMenu.Utils {
	public static class UIElementExtensions {
		public static bool GetVisible(this UIElement element) {
			// Only Visible counts as visible; Collapsed returns false.
			return element.Visibility == Visibility.Visible;
		}

		public static void SetVisible(this UIElement element, bool visible) {
			element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		}
		public static Size GetDesiredSize(this UIElement element) {
			return GetVisualSize(element.DesiredSize);
		}
		public static Size GetRenderSize(this UIElement element) {
			return GetVisualSize(element.RenderSize);
		}
		/// <summary>
		/// Rounds up, so 20.1 becomes 21 while 20.0 stays 20.
		/// </summary>
		public static double GetVisualSize(double size) {
			return Math.Ceiling(size);
		}
		public static Size GetVisualSize(Size size) {
			return new Size(Math.Ceiling(size.Width), Math.Ceiling(size.Height));
		}
		/// <summary>
		/// A null transform, or a MatrixTransform with an identity matrix, counts as the default;
		/// any other transform type returns false, even one that has no effect.
		/// </summary>
		public static bool HasDefaultRenderTransform(this UIElement element) {
			if(element.RenderTransform != null) {
				if(element.RenderTransform is MatrixTransform)
					return ((MatrixTransform)element.RenderTransform).Matrix.IsIdentity;
				return false;
			}
			return true;
		}
	}
}
