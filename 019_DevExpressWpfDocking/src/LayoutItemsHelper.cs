/*
 * Offers extension helpers over the layout tree: copy a group's children, find an item's topmost
 * group, and work out an item's pixel size.
 */
using DevExpress.Wpf.Layout.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using DevExpress.Wpf.Layout.Core.Sizing;
namespace DevExpress.Wpf.Docking
{
	public static class LayoutItemsHelper
	{
		public static BaseLayoutItem[] GetItems(this LayoutGroup group)
		{
			BaseLayoutItem[] array = new BaseLayoutItem[group.Items.Count];
			group.Items.CopyTo(array, 0);
			return array;
		}

		/// <summary>
		/// Follows Parent up to the top. Returns null for a null item, or when the topmost item is
		/// not a group, for example a panel item that has no parent.
		/// </summary>
		public static LayoutGroup GetRoot(this BaseLayoutItem item)
		{
			if (item == null)
			{
				return null;
			}
			BaseLayoutItem baseLayoutItem = item;
			while (baseLayoutItem.Parent != null)
			{
				baseLayoutItem = baseLayoutItem.Parent;
			}
			return baseLayoutItem as LayoutGroup;
		}

		public static Size GetSize(this BaseLayoutItem item)
		{
			// A star or auto length has no usable pixel value, so 200 is used instead. For
			// example, the default 1* width becomes 200.
			double width = (item.Width.IsAbsolute ? item.Width.Value : 200.0);
			double height = (item.Height.IsAbsolute ? item.Height.Value : 200.0);
			// The fallback or absolute size is passed with MinSize and MaxSize to
			// MathHelper.MeasureSize, which produces the result.
			return MathHelper.MeasureSize(item.MinSize, item.MaxSize, new Size(width, height));
		}
	}
}
