namespace DevExpress.AgMenu.Utils {
	using System;
	using System.Windows;
	using System.Windows.Controls.Primitives;

	/// <summary>
	/// Defines an extension method for the Popup control.
	/// </summary>
	public static class PopupExtensions {
		/// <summary>
		/// Makes both <see cref="Popup.VerticalOffset"/> and <see cref="Popup.HorizontalOffset"/> properties
		/// prevent popup from hiding out of the Application visible area.
		/// </summary>
		/// <param name="popup">An existent popup.</param>
		public static void MakeVisible(this Popup popup) {
			// The child must be a FrameworkElement that has been measured; RenderSize is zero
			// before layout.
			Size popupSize = ((FrameworkElement)popup.Child).RenderSize;
			// Clamps into the plugin content area. Example: width 800, popup 300, offset 650 gives
			// 500. A popup wider than the area is pinned at 0.
			popup.HorizontalOffset = Math.Max(0, Math.Min(popup.HorizontalOffset, Application.Current.Host.Content.ActualWidth - popupSize.Width));
			popup.VerticalOffset = Math.Max(0, Math.Min(popup.VerticalOffset, Application.Current.Host.Content.ActualHeight - popupSize.Height));
		}
	}
}
