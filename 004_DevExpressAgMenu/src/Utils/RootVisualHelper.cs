/*
 * Relays left-button presses on any element of the application's root visual tree to the static
 * OnClick event by attaching a handler to every UIElement, recursively. Elements added to the tree
 * after subscribing get no handler until SubscribeOnClick runs again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.AgMenu.Utils {
	public static class RootVisualHelper {

		public static UIElement RootVisual { get { return Application.Current.RootVisual; } }

        public static event MouseButtonEventHandler OnClick;

		public static void SubscribeOnClick() {
			// Removing the handlers first keeps repeated calls from attaching them twice.
			UnsubscribeOnClick();
			SubscribeOnClick(RootVisual);
		}

		public static void UnsubscribeOnClick() {
			UnsubscribeOnClick(RootVisual);
		}

		public static void SubscribeOnClick(DependencyObject o) {
			if(o == null) return;

			UIElement ui = o as UIElement;
			if(ui != null)
				ui.MouseLeftButtonDown += new MouseButtonEventHandler(MouseLeftButtonDownHandler);

			for(int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++) {
				DependencyObject child = VisualTreeHelper.GetChild(o, i);
				if(child != null) SubscribeOnClick(child);
			}
		}

		public static void UnsubscribeOnClick(DependencyObject o) {
			if(o == null) return;

			UIElement ui = o as UIElement;
			// A new delegate to the same static method equals the one attached, so the removal
			// matches it.
			if(ui != null)
				ui.MouseLeftButtonDown -= new MouseButtonEventHandler(MouseLeftButtonDownHandler);

			for(int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++) {
				DependencyObject child = VisualTreeHelper.GetChild(o, i);
				if(child != null) UnsubscribeOnClick(child);
			}
		}

		static void MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e) {
			if(OnClick != null)
				OnClick(sender, e);
		}
	}
}
