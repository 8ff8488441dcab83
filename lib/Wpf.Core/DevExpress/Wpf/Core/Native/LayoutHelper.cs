/*
 * Walks WPF element trees: GetParent takes the visual parent and falls back to the logical Parent,
 * FindParentObject and GetTopLevelVisual climb through it, FindElement searches down, and
 * GetRelativeElementRect maps bounds into an ancestor.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Wpf.Core.Native {
	public static class LayoutHelper {
		public static DependencyObject GetParent(DependencyObject element) {
			// VisualTreeHelper.GetParent accepts only Visual and Visual3D, so other objects, such
			// as content elements, go straight to the logical Parent checks.
			DependencyObject parent = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : null;
			if(parent == null && element is FrameworkElement)
				parent = ((FrameworkElement)element).Parent;
			if(parent == null && element is FrameworkContentElement)
				parent = ((FrameworkContentElement)element).Parent;
			return parent;
		}
		public static T FindParentObject<T>(DependencyObject child) where T : class {
			for(DependencyObject element = child; element != null; element = GetParent(element)) {
				T result = element as T;
				if(result != null)
					return result;
			}
			return null;
		}
		public static FrameworkElement FindElement(FrameworkElement root, Predicate<FrameworkElement> predicate) {
			if(root == null)
				return null;
			if(predicate(root))
				return root;
			int count = VisualTreeHelper.GetChildrenCount(root);
			for(int i = 0; i < count; i++) {
				// The search is depth-first with the root before its children; a child that is not
				// a FrameworkElement arrives as null, so its whole subtree is skipped.
				FrameworkElement result = FindElement(VisualTreeHelper.GetChild(root, i) as FrameworkElement, predicate);
				if(result != null)
					return result;
			}
			return null;
		}
		public static UIElement GetTopLevelVisual(DependencyObject element) {
			UIElement top = element as UIElement;
			for(DependencyObject current = element; current != null; current = GetParent(current)) {
				if(current is UIElement)
					top = (UIElement)current;
			}
			return top;
		}
		public static Rect GetRelativeElementRect(UIElement element, UIElement parent) {
			Rect bounds = new Rect(element.RenderSize);
			// For a null or identical parent, or one not above the element, the element's local
			// bounds are returned, because TransformToAncestor would throw; otherwise a 50x20
			// element placed at 10,5 inside parent gives Rect(10,5,50,20).
			if(parent == null || ReferenceEquals(element, parent) || !parent.IsAncestorOf(element))
				return bounds;
			return element.TransformToAncestor(parent).TransformBounds(bounds);
		}
	}
}
