namespace DevExpress.Wpf.Docking.VisualElements {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using DevExpress.Wpf.Docking.ThemeKeys;
	/// <summary>
	/// Item container of the layout: shows the element that presents its LayoutItem, chosen by the
	/// item's kind: a DockPane for a panel (with the document template for a document), a
	/// TabbedPane or DocumentPane for a tabbed or document group, a LayoutItemsControl for a group.
	/// The element is made once per item and moves with it from container to container.
	/// </summary>
	public class MultiTemplateControl : ContentControl {
		static readonly DependencyProperty ElementProperty = DependencyProperty.RegisterAttached("Element", typeof(UIElement), typeof(MultiTemplateControl), new PropertyMetadata(null));
		static MultiTemplateControl() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiTemplateControl), new FrameworkPropertyMetadata(typeof(MultiTemplateControl)));
			FocusableProperty.OverrideMetadata(typeof(MultiTemplateControl), new FrameworkPropertyMetadata(false));
		}
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			if(e.Property == DockPaneContainer.LayoutItemProperty)
				UpdateContent(e.NewValue as BaseLayoutItem);
		}
		void UpdateContent(BaseLayoutItem item) {
			UIElement element = item != null ? GetElement(item) : null;
			if(Content == element) return;
			ContentControl owner = element is FrameworkElement ? ((FrameworkElement)element).Parent as ContentControl : null;
			if(owner != null && owner != this) owner.Content = null;
			Content = element;
		}
		static UIElement GetElement(BaseLayoutItem item) {
			UIElement element = (UIElement)item.GetValue(ElementProperty);
			if(element == null) {
				element = CreateElement(item);
				element.SetValue(DockPaneContainer.LayoutItemProperty, item);
				item.SetValue(ElementProperty, element);
			}
			return element;
		}
		static UIElement CreateElement(BaseLayoutItem item) {
			if(item is DocumentGroup) return CreateTabbedPane(new DocumentPane(), (TabbedGroup)item);
			if(item is TabbedGroup) return CreateTabbedPane(new TabbedPane(), (TabbedGroup)item);
			if(item is LayoutGroup) {
				LayoutItemsControl control = new LayoutItemsControl();
				control.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ItemsInternal") { Source = item });
				control.SetBinding(LayoutItemsControl.OrientationProperty, new Binding("Orientation") { Source = item });
				return control;
			}
			DockPane pane = new DockPane();
			if(item is DocumentPanelItem)
				pane.SetResourceReference(Control.TemplateProperty, new DockElementsThemeKeyExtension() { ResourceKey = DockElements.DocumentTemplate });
			pane.Header = item;
			pane.Content = item;
			return pane;
		}
		static UIElement CreateTabbedPane(TabbedPane pane, TabbedGroup group) {
			pane.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items") { Source = group });
			pane.SetBinding(Selector.SelectedIndexProperty, new Binding("SelectedTabIndex") { Source = group, Mode = BindingMode.TwoWay });
			return pane;
		}
	}
}
