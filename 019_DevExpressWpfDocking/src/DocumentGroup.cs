/*
 * Marks a tabbed group as a document group by reporting the Document item type.
 */
using DevExpress.Wpf.Layout.Core.Sizing;
namespace DevExpress.Wpf.Docking
{
	public class DocumentGroup : TabbedGroup
	{
		protected override DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore()
		{
			return DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType.Document;
		}
	}
}
