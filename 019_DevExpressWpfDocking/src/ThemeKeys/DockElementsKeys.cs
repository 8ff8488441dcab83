/*
 * Defines enums whose values name themed resources, plus three markup extensions that turn those
 * values into theme keys. Each extension only binds ThemeKeyExtensionBase to one enum, so all key
 * behaviour comes from that base class.
 */
using DockElements = DevExpress.Wpf.Docking.ThemeKeys.DockElements;
using DXVisualizerThemeKeyExtension = DevExpress.Wpf.Docking.ThemeKeys.DockVisualizerThemeKeyExtension;
using DockVisualizerElement = DevExpress.Wpf.Docking.Platform.DockVisualizerElement;
using DXOtherResourcesThemeKeyExtension = DevExpress.Wpf.Docking.ThemeKeys.OtherResourcesThemeKeyExtension;
using OtherResoucesEnum = DevExpress.Wpf.Docking.ThemeKeys.OtherResoucesEnum;
namespace DevExpress.Wpf.Docking.ThemeKeys {
	#region OtherResoucesEnum
	/// <summary>
	/// Its only member is the key for the customization tree view template.
	/// </summary>
	public enum OtherResoucesEnum {
		CustomizationTreeViewTemplate
	}
	#endregion
	#region DockElementsEnum
	/// <summary>
	/// Names one template or part per entry for dock panes, floating panes, tabbed and document
	/// panes with their items, and splitters.
	/// </summary>
	public enum DockElements {
		DockPaneTemplate,
		DockPaneContentTemplate,
		DockPaneHeaderTemplate,
		DockPaneCloseButton,
		FloatPaneTemplate,
		TabbedPane_Template,
		TabbedPane_ItemTemplate,
		TabbedPane_ContentTemplate,
		TabbedPaneItem_Template,
		DocumentTemplate,
		DocumentContentTemplate,
		DocumentPane_Template,
		DocumentPane_ItemTemplate,
		DocumentPane_ContentTemplate,
		DocumentPaneItem_Template,
		SplitterTemplate
	}
	#endregion
	#region OtherResourcesThemeKeyExtension
	public class OtherResourcesThemeKeyExtension : DevExpress.Wpf.Utils.Themes.ThemeKeyExtensionBase<OtherResoucesEnum> {
		/// <summary>
		/// XAML needs a public parameterless constructor to create a markup extension.
		/// </summary>
		public OtherResourcesThemeKeyExtension() { }
	}
	#endregion
	#region DockElementsThemeKeyExtension
	public class DockElementsThemeKeyExtension : DevExpress.Wpf.Utils.Themes.ThemeKeyExtensionBase<DockElements> {
		public DockElementsThemeKeyExtension() { }
	}
	#endregion
	#region DockVisualizerThemeKeyExtension
	/// <summary>
	/// Keys resources by the DockVisualizerElement enum from the Platform namespace, brought in
	/// through the alias above.
	/// </summary>
	public class DockVisualizerThemeKeyExtension : DevExpress.Wpf.Utils.Themes.ThemeKeyExtensionBase<DockVisualizerElement> {
		public DockVisualizerThemeKeyExtension() { }
	}
	#endregion
}
