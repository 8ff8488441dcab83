/*
 * A layout group for floating content, with an open flag, a screen location and a restore flag.
 */
using DevExpress.Wpf.Layout.Core.Sizing;
using System.Windows;
namespace DevExpress.Wpf.Docking
{
	public class LayoutFloatGroup : LayoutGroup
	{
		/// <summary>
		/// Defaults to true, so a new float group counts as open until this is set to false.
		/// </summary>
		public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(LayoutFloatGroup), new UIPropertyMetadata(true));

		/// <summary>
		/// Defaults to the point (0, 0).
		/// </summary>
		public static readonly DependencyProperty FloatLocationProperty = DependencyProperty.Register("FloatLocation", typeof(Point), typeof(LayoutFloatGroup), new UIPropertyMetadata(default(Point)));

		public bool IsOpened
		{
			get
			{
				return (bool)base.GetValue(LayoutFloatGroup.IsOpenedProperty);
			}
			set
			{
				base.SetValue(LayoutFloatGroup.IsOpenedProperty, value);
			}
		}

		public Point FloatLocation
		{
			get
			{
				return (Point)base.GetValue(LayoutFloatGroup.FloatLocationProperty);
			}
			set
			{
				base.SetValue(LayoutFloatGroup.FloatLocationProperty, value);
			}
		}

		protected override DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore()
		{
			return DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType.FloatGroup;
		}

		/// <summary>
		/// A plain flag with no dependency property and no change notification. Nothing in this
		/// class reads it.
		/// </summary>
		protected internal bool ShouldRestoreOnActivate
		{
			get;
			set;
		}
	}
}
