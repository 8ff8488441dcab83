using System.Windows;
using System.Windows.Media;

namespace DevExpress.AgCore {
	/// <summary>
	/// Converts points between an element's own coordinates and the root visual's (the plug-in's
	/// content, here the element's window).
	/// </summary>
	public static class PointExtensions {
		static Visual GetRoot(UIElement element) {
			Visual root = element;
			for(DependencyObject current = element; current != null; current = VisualTreeHelper.GetParent(current))
				if(current is Visual) root = (Visual)current;
			return root;
		}
		public static Point ToRootVisual(this Point point, object element) {
			UIElement uiElement = element as UIElement;
			if(uiElement == null) return point;
			return uiElement.TransformToAncestor(GetRoot(uiElement)).Transform(point);
		}
		public static Point ToLocal(this Point point, object element) {
			UIElement uiElement = element as UIElement;
			if(uiElement == null) return point;
			return GetRoot(uiElement).TransformToDescendant(uiElement).Transform(point);
		}
		/// <summary>
		/// True when a point of the element's own coordinates lies inside it.
		/// </summary>
		public static bool IsIn(this Point point, FrameworkElement element) {
			return point.X >= 0 && point.Y >= 0 && point.X < element.ActualWidth && point.Y < element.ActualHeight;
		}
		public static bool IsInRootVisualCoordinates(this Point point, FrameworkElement element) {
			return point.ToLocal(element).IsIn(element);
		}
	}
}
