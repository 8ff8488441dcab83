/*
 * Defines a headered docking pane control and a presenter for its header. The pane registers two
 * inheritable attached properties, a close-button-pressed flag and a hit-test type, so a value set
 * on a pane is also seen by the elements below it in the element tree. The header presenter copies
 * a layout item's caption background onto a named border in its template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Wpf.Docking.Base;
using DevExpress.Wpf.Docking.Platform;

namespace DevExpress.Wpf.Docking.VisualElements {
	#region DockPane
	[TemplatePart(Name = "PART_Header", Type = typeof(DockPaneHeaderPresenter))]
	[TemplatePart(Name = "PART_Content", Type = typeof(ContentPresenter))]
	public class DockPane : HeaderedContentControl {
		#region static
		public static readonly DependencyProperty IsCloseButtonPressedProperty;
		public static readonly DependencyProperty HitTestTypeProperty;
		static DockPane() {
			// Because of FrameworkPropertyMetadataOptions.Inherits, GetIsCloseButtonPressed on a
			// descendant returns the nearest ancestor's value when the descendant sets none; the
			// default is false.
			IsCloseButtonPressedProperty = DependencyProperty.RegisterAttached("IsCloseButtonPressed", typeof(bool), typeof(DockPane),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
			HitTestTypeProperty = DependencyProperty.RegisterAttached("HitTestType", typeof(HitTestType), typeof(DockPane),
				new FrameworkPropertyMetadata(HitTestType.Undefined, FrameworkPropertyMetadataOptions.Inherits));
			// The default style is looked up under the DockPane type key instead of the
			// HeaderedContentControl one.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DockPane), new FrameworkPropertyMetadata(typeof(DockPane)));
		}
		public static bool GetIsCloseButtonPressed(DependencyObject obj) {
			return (bool)obj.GetValue(DockPane.IsCloseButtonPressedProperty);
		}
		public static void SetIsCloseButtonPressed(DependencyObject obj, bool value) {
			obj.SetValue(DockPane.IsCloseButtonPressedProperty, value);
		}
		public static HitTestType GetHitTestType(DependencyObject obj) {
			return (HitTestType)obj.GetValue(DockPane.HitTestTypeProperty);
		}
		public static void SetHitTestType(DependencyObject obj, HitTestType value) {
			obj.SetValue(DockPane.HitTestTypeProperty, value);
		}
		#endregion
	}
	#endregion
	#region DockPaneHeaderPresenter
	public class DockPaneHeaderPresenter : ContentPresenter {
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			// FindName resolves the name inside the ContentTemplate with this presenter as
			// templated parent. The result is null when there is no template, no element of that
			// name, or the element is not a Border.
			Border captionBackground = ContentTemplate != null ? ContentTemplate.FindName("PART_CaptionBackground", this) as Border : null;
			if(captionBackground != null) {
				BaseLayoutItem layoutItem = GetValue(DockPaneContainer.LayoutItemProperty) as BaseLayoutItem;
				// A Transparent caption background counts as "not set", so the template's own
				// background is kept. The comparison is by reference to Brushes.Transparent, so
				// another transparent brush instance is still applied.
				if(layoutItem != null && layoutItem.CaptionBackground != Brushes.Transparent) {
					captionBackground.Background = layoutItem.CaptionBackground;
				}
			}
		}
	}
	#endregion
}
