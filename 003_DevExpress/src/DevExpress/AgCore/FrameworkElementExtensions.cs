using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore.Native;

namespace DevExpress.AgCore {
	public static class FrameworkElementExtensions {
		/// <summary>
		/// The element itself or its nearest parent of type T, looked for up to (not beyond) stopElement.
		/// </summary>
		public static T FindElementByTypeInParents<T>(this FrameworkElement element, FrameworkElement stopElement) where T : class {
			for(DependencyObject current = element; current != null && current != stopElement; current = LayoutHelper.GetParent(current)) {
				T result = current as T;
				if(result != null) return result;
			}
			return null;
		}
		/// <summary>
		/// True when parent is the element or one of its parents.
		/// </summary>
		public static bool FindIsInParents(DependencyObject element, DependencyObject parent) {
			for(DependencyObject current = element; current != null; current = LayoutHelper.GetParent(current))
				if(current == parent) return true;
			return false;
		}
		/// <summary>
		/// Takes the element out of the panel, content control or border that holds it.
		/// </summary>
		public static void RemoveFromVisualTree(this FrameworkElement element) {
			DependencyObject parent = LayoutHelper.GetParent(element);
			Panel panel = parent as Panel;
			if(panel != null) {
				panel.Children.Remove(element);
				return;
			}
			ContentControl contentControl = parent as ContentControl;
			if(contentControl != null && contentControl.Content == element) {
				contentControl.Content = null;
				return;
			}
			ContentPresenter presenter = parent as ContentPresenter;
			if(presenter != null && presenter.Content == element) {
				presenter.Content = null;
				return;
			}
			Border border = parent as Border;
			if(border != null && border.Child == element)
				border.Child = null;
		}
	}
	public static class UIElementVisibilityExtensions {
		public static bool GetVisible(this UIElement element) {
			return element.Visibility == Visibility.Visible;
		}
		public static void SetVisible(this UIElement element, bool visible) {
			element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
