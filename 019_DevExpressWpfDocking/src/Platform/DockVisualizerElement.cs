/*
 * Lists the dock visualizer parts: four sides, a centre, a drop zone and a dock zone, with None
 * for no part.
 */
using DockVisualizerElement = DevExpress.Wpf.Docking.Platform.DockVisualizerElement;
using DXVisualizerThemeKeyExtension = DevExpress.Wpf.Docking.ThemeKeys.DockVisualizerThemeKeyExtension;
namespace DevExpress.Wpf.Docking.Platform {
	#region DockVisualizerElement
	public enum DockVisualizerElement {
		None,
		Left,
		Right,
		Top,
		Bottom,
		Center,
		DropZone,
		DockZone
	}
	#endregion
}
