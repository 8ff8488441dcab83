/*
 * A ribbon item whose bar control is made by a builder named in the model item's
 * ItemBuilderTypeName, such as the check item or skin gallery builders in the default layout. The
 * builder receives the action, item info and bar manager and returns the control.
 */
using System;

using DevExpress.ExpressApp.Actions;
using DevExpress.XtraBars;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Win;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Win.Templates.ActionContainers;
using DevExpress.ExpressApp.Win.Templates.ActionContainers.Items;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers.Items {
    public class CustomRibbonActionItem : ItemBase {
        private ItemInfoNodeWrapper itemInfo;
        public CustomRibbonActionItem(ActionBase action, BarManager barManager, ItemInfoNodeWrapper itemInfo)
            : base(action, barManager) {
                this.itemInfo = itemInfo;
        }
        protected override BarItem CreateControlCore() {
            // A new builder instance is created each time a control is made; a type that does not
            // implement IRibbonItemBuilder yields null through the as cast.
            IRibbonItemBuilder itemBuilder = ReflectionHelper.CreateObject(itemInfo.ItemBuilderTypeName) as IRibbonItemBuilder;
            if(itemBuilder == null) {
                throw new Exception(string.Format("'{0}' type doesn't implement IRibbonItemBuilder interface", itemInfo.ItemBuilderTypeName));
            }
            return itemBuilder.CreateRibbonItem(Action, itemInfo, Manager);
        }
    }
}
