/*
 * Builds the element for one guide type from the DataTemplate found in the container's resources
 * under a DockVisualizerThemeKeyExtension for that type. It falls back to VisualizerElement.Empty,
 * so the result is never null.
 */
namespace DevExpress.Wpf.Docking.Platform {
	using System.Windows;
	using System.Windows.Controls;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core.Sizing;
	using DevExpress.Wpf.Docking.ThemeKeys;
	using DevExpress.Wpf.Layout.Core.Base;
	public static class VisualizerElementFactory {
		public static UIElement Make(DockPaneContainer container, DockVisualizerElement type) {
			DataTemplate template = container.TryFindResource(new DockVisualizerThemeKeyExtension() { ResourceKey = type }) as DataTemplate;
			if(template != null) return new VisualizerElement(template);
			return new VisualizerElement.Empty();
		}
	}
}
