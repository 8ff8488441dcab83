/*
 * Lists layout items, wrapping each one in a MultiTemplateControl. The control attaches the item
 * to that container through DockPaneContainer.LayoutItemProperty, so templates can read it. It
 * also exposes an Orientation property that defaults to Horizontal.
 */
using System.Windows;
using System.Windows.Controls;
namespace DevExpress.Wpf.Docking.VisualElements {
	public class LayoutItemsControl : ItemsControl {
		public static readonly DependencyProperty OrientationProperty;
		static LayoutItemsControl() {
			OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LayoutItemsControl),
				new UIPropertyMetadata(Orientation.Horizontal, OnOrientationChanged));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(LayoutItemsControl), new FrameworkPropertyMetadata(typeof(LayoutItemsControl)));
		}
		private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		}
		#region overrides
		/// <summary>
		/// Every generated item container is a MultiTemplateControl, whatever the item is.
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride() {
			return new MultiTemplateControl();
		}
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			// Items that are not BaseLayoutItem instances set the attached property to null.
			if(element is MultiTemplateControl)
				element.SetValue(DockPaneContainer.LayoutItemProperty, item as BaseLayoutItem);
		}
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			base.ClearContainerForItemOverride(element, item);
		}
		#endregion
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
	}
}
