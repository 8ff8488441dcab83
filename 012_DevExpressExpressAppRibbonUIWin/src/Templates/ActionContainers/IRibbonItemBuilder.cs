using DevExpress.ExpressApp.Actions;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
	// Makes the ribbon item of an action for a model item that names the builder's type.
	public interface IRibbonItemBuilder {
		BarItem CreateRibbonItem(ActionBase action, ItemInfoNodeWrapper itemInfo, BarManager barManager);
	}
	public interface IRibbonBarActionItemsFactoryProvider {
		RibbonBarActionItemsFactory CreateRibbonBarActionItemsFactory(IBarObject barObject);
	}
}
