namespace DevExpress.Wpf.Docking.Platform {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	/// <summary>
	/// Stacking order of the floating presenters: the container itself is 0, a presenter is its
	/// Panel.ZIndex plus one; bringing one to front gives it the highest ZIndex among its siblings.
	/// </summary>
	public static class VisualOrderHelper {
		public static void BringToFront(UIElement element, DockPaneContainer container) {
			Panel panel = VisualTreeHelper.GetParent(element) as Panel;
			if(panel == null) return;
			int max = -1;
			foreach(UIElement child in panel.Children) {
				if(child != element) max = System.Math.Max(max, Panel.GetZIndex(child));
			}
			if(Panel.GetZIndex(element) <= max) Panel.SetZIndex(element, max + 1);
		}
		public static int GetVisualOrder(UIElement element, DockPaneContainer container) {
			if(element == null || element == container) return 0;
			return Panel.GetZIndex(element) + 1;
		}
	}
}
