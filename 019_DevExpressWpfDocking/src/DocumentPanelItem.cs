/*
 * Marks a panel item as a document panel by reporting the DocumentPanel item type.
 */
namespace DevExpress.Wpf.Docking
{
	public class DocumentPanelItem : LayoutPanelItem
	{
		protected override DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType GetLayoutItemTypeCore()
		{
			return DevExpress.Wpf.Layout.Core.Sizing.LayoutItemType.DocumentPanel;
		}
	}
}
