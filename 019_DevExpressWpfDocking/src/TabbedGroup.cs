/*
 * Defines a group whose children are tabs. It keeps no splitter list and resolves the selected tab
 * from a plain index.
 */
using DevExpress.Wpf.Layout.Core.Sizing;
using System;
using System.Windows;
namespace DevExpress.Wpf.Docking
{
	public class TabbedGroup : LayoutGroup
	{
		/// <summary>
		/// Defaults to 0. Nothing here keeps the value within range when Items changes.
		/// </summary>
		public static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(TabbedGroup), new UIPropertyMetadata(0));

		protected override DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore()
		{
			return DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType.TabbedGroup;
		}

		/// <summary>
		/// Tabs have no splitters between them, so ItemsInternal stays null and only Items is kept.
		/// </summary>
		protected override bool CanCreateItemsInternal()
		{
			return false;
		}

		public int SelectedTabIndex
		{
			get
			{
				return (int)base.GetValue(TabbedGroup.SelectedTabIndexProperty);
			}
			set
			{
				base.SetValue(TabbedGroup.SelectedTabIndexProperty, value);
			}
		}

		/// <summary>
		/// Returns null for an index outside Items. For example, the default index 0 on an empty
		/// group gives null, and index 3 with two tabs also gives null.
		/// </summary>
		public BaseLayoutItem SelectedItem
		{
			get
			{
				if (this.SelectedTabIndex < 0 || this.SelectedTabIndex >= base.Items.Count)
				{
					return null;
				}
				return base.Items[this.SelectedTabIndex];
			}
		}
	}
}
