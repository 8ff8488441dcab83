/*
 * A WPF legend control that registers five dependency properties: item order reversal, horizontal
 * and vertical placement, the item template and the items panel. Nothing in the class reads them;
 * a style or template binds to them. The static constructor also points the default style key at
 * Legend, so the theme style for this type is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Wpf.Charts {
	public class Legend : Control {
		public static readonly DependencyProperty ReverseItemsProperty;
		public static readonly DependencyProperty HorizontalPositionProperty;
		public static readonly DependencyProperty VerticalPositionProperty;
		public static readonly DependencyProperty ItemTemplateProperty;
		public static readonly DependencyProperty ItemsPanelProperty;
		static Legend() {
			Type ownerType = typeof(Legend);
			// Without this override WPF would look up the style for Control, and the legend would
			// get no template of its own.
			DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
			ReverseItemsProperty = DependencyProperty.Register("ReverseItems", typeof(bool), ownerType,
				new FrameworkPropertyMetadata((bool)false));
			// By default the legend sits outside the plot on the right, aligned to the top, with
			// its items in their given order.
			HorizontalPositionProperty = DependencyProperty.Register("HorizontalPosition", typeof(HorizontalPosition), ownerType,
				new FrameworkPropertyMetadata(HorizontalPosition.RightOutside));
			VerticalPositionProperty = DependencyProperty.Register("VerticalPosition", typeof(VerticalPosition), ownerType,
				new FrameworkPropertyMetadata(VerticalPosition.Top));
			// Both templates default to null and have no change callback.
			ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), ownerType,
				new FrameworkPropertyMetadata((PropertyChangedCallback)null));
			ItemsPanelProperty = DependencyProperty.Register("ItemsPanel", typeof(ItemsPanelTemplate), ownerType,
				new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		}
		public bool ReverseItems {
			get { return (bool)GetValue(ReverseItemsProperty); }
			set { SetValue(ReverseItemsProperty, value); }
		}
		public HorizontalPosition HorizontalPosition {
			get { return (HorizontalPosition)GetValue(HorizontalPositionProperty); }
			set { SetValue(HorizontalPositionProperty, value); }
		}
		public VerticalPosition VerticalPosition {
			get { return (VerticalPosition)GetValue(VerticalPositionProperty); }
			set { SetValue(VerticalPositionProperty, value); }
		}
		public DataTemplate ItemTemplate {
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}
		public ItemsPanelTemplate ItemsPanel {
			get { return (ItemsPanelTemplate)GetValue(ItemsPanelProperty); }
			set { SetValue(ItemsPanelProperty, value); }
		}
	}
}
