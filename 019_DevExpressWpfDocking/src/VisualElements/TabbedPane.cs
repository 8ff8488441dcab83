namespace DevExpress.Wpf.Docking.VisualElements {
	using System.Windows;
	using System.Windows.Controls;
	/// <summary>
	/// Presents a tabbed group: one TabbedPaneItem header per item, each bound to its item
	/// through the LayoutItem property, and the selected item's content.
	/// </summary>
	public class TabbedPane : TabControl {
		static TabbedPane() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TabbedPane), new FrameworkPropertyMetadata(typeof(TabbedPane)));
		}
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is TabbedPaneItem;
		}
		protected override DependencyObject GetContainerForItemOverride() {
			return new TabbedPaneItem();
		}
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			element.SetValue(DockPaneContainer.LayoutItemProperty, item as BaseLayoutItem);
		}
	}
	/// <summary>
	/// Presents a document group, with DocumentPaneItem headers.
	/// </summary>
	public class DocumentPane : TabbedPane {
		static DocumentPane() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DocumentPane), new FrameworkPropertyMetadata(typeof(DocumentPane)));
		}
		protected override DependencyObject GetContainerForItemOverride() {
			return new DocumentPaneItem();
		}
	}
}
