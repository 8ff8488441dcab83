/*
 * Creates ribbon bar items for actions and gives each one a large glyph for ribbon display.
 * Entries with an item builder get a CustomRibbonActionItem, and the others get the base factory's
 * item. The large image is looked up by the action's image name, and when none is found the small
 * glyph is reused.
 */
using DevExpress.ExpressApp.Win.Templates;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Win.Templates.ActionContainers.Items;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class RibbonBarActionItemsFactory : BarActionItemsFactory<ItemInfoNodeWrapper> {
        private IBarObject barObject;
        /// <summary>
        /// The manager comes from the bar object passed to the constructor; the registrator passes
        /// its ribbon.
        /// </summary>
        protected override BarManager Manager {
            get { return barObject.Manager; }
        }
        protected override ItemBase CreateActionItem(ActionBase action, ItemInfoNodeWrapper itemInfo) {
            ItemBase item;
            if (itemInfo.HasItemBuilder) {
                item = new Items.CustomRibbonActionItem(action, Manager, itemInfo);
            } else {
                item = base.CreateActionItem(action, itemInfo);
            }
            DevExpress.ExpressApp.Utils.ImageInfo imageInfo = DevExpress.ExpressApp.Utils.ImageLoader.Instance.GetLargeImageInfo(action.ImageName);
            if (!imageInfo.IsEmpty) {
                item.Control.LargeGlyph = imageInfo.Image;
            } else {
                item.Control.LargeGlyph = item.Control.Glyph;
            }
            return item;
        }
        public RibbonBarActionItemsFactory(IBarObject barObject) {
            this.barObject = barObject;
        }
    }
}
