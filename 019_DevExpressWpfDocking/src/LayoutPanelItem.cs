/*
 * Defines a leaf item that hosts one UI element as its content, with an option to show a caption,
 * and can tell whether it is floating on its own.
 */
using System.Windows;
using System.Windows.Markup;
using DevExpress.Wpf.Layout.Core.Sizing;
namespace DevExpress.Wpf.Docking
{
	[ContentProperty("Panel")]
	public class LayoutPanelItem : BaseLayoutItem
	{
		public static readonly DependencyProperty PanelProperty = DependencyProperty.Register("Panel", typeof(UIElement), typeof(LayoutPanelItem), new UIPropertyMetadata());

		/// <summary>
		/// Defaults to true.
		/// </summary>
		public static readonly DependencyProperty ShowCaptionProperty = DependencyProperty.Register("ShowCaption", typeof(bool), typeof(LayoutPanelItem), new UIPropertyMetadata(true));

		public UIElement Panel
		{
			get
			{
				return (UIElement)base.GetValue(LayoutPanelItem.PanelProperty);
			}
			set
			{
				base.SetValue(LayoutPanelItem.PanelProperty, value);
			}
		}

		public bool ShowCaption
		{
			get
			{
				return (bool)base.GetValue(LayoutPanelItem.ShowCaptionProperty);
			}
			set
			{
				base.SetValue(LayoutPanelItem.ShowCaptionProperty, value);
			}
		}

		protected override DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore()
		{
			return DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType.Panel;
		}

		/// <summary>
		/// True only when the parent is a float group and this is its single child. A panel that
		/// shares a float group with others reports false.
		/// </summary>
		public bool IsFloating
		{
			get
			{
				return base.Parent is LayoutFloatGroup && base.Parent.Items.Count == 1;
			}
		}
	}
}
