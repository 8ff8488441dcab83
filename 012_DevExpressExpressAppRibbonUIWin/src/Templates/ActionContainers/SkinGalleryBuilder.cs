/*
 * Builds a ribbon gallery for picking a skin through a SingleChoiceAction whose choice items hold
 * skin names in Data. CreateRibbonItem configures a four-column in-ribbon gallery, hooks the click
 * and drop-down events, and fills a single group with one preview per choice. Previews are painted
 * by switching one scratch SimpleButton to each skin and drawing its panel, border and button into
 * bitmaps. A click executes the action with the clicked item's choice, and opening the drop-down
 * turns the gallery into two columns of larger captioned previews.
 */
using DevExpress.XtraEditors;
using DevExpress.ExpressApp.Actions;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraBars.Ribbon;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class SkinGalleryBuilder : IRibbonItemBuilder {
        private RibbonGalleryBarItem skinGalleryBarItem;
        /// <summary>
        /// Set by CreateRibbonItem and read by the click handler; both fields hold the most
        /// recently created gallery and its action.
        /// </summary>
        private SingleChoiceAction action;
        #region IRibbonItemBuilder Members

        public BarItem CreateRibbonItem(ActionBase action, ItemInfoNodeWrapper itemInfo, BarManager barManager) {
            // Throws InvalidCastException unless the action is a SingleChoiceAction.
            this.action = (SingleChoiceAction)action;
            skinGalleryBarItem = new RibbonGalleryBarItem(barManager);
            skinGalleryBarItem.Gallery.ImageSize = new Size(32, 17);
            skinGalleryBarItem.Gallery.ItemImageLocation = Locations.Top;
            skinGalleryBarItem.Gallery.AllowHoverImages = true;
            skinGalleryBarItem.Gallery.FixedHoverImageSize = false;
            skinGalleryBarItem.Gallery.ColumnCount = 4;
            // FillGallery and the drop-down handler both work on group 0, which this line creates.
            skinGalleryBarItem.Gallery.Groups.Add(new GalleryItemGroup());
            skinGalleryBarItem.GalleryItemClick += new GalleryItemClickEventHandler(skinGalleryBarItem_GalleryItemClick);
            skinGalleryBarItem.Gallery.InitDropDownGallery += new InplaceGalleryEventHandler(Gallery_InitDropDownGallery);
            FillGallery(skinGalleryBarItem.Gallery);
            return skinGalleryBarItem;
        }

        #endregion
        void FillGallery(BaseGallery gallery) {
            SimpleButton button = new SimpleButton();
            // One button serves every preview. Its skin is switched before each pair of images, so
            // both images show that item's skin, and a Data value that is not a string makes the
            // cast throw.
            foreach (ChoiceActionItem item in ((ChoiceActionBase)action).Items) {
                string skinName = (string)item.Data;
                button.LookAndFeel.SetSkinStyle(skinName);
                ChoiceActionGalleryItem galleryItem = new ChoiceActionGalleryItem(item);
                gallery.Groups[0].Items.Add(galleryItem);
                galleryItem.Caption = item.Caption;
                // The small image matches the gallery's 32x17 ImageSize, and the 70x36 hover image
                // is what the drop-down later shows.
                galleryItem.Image = GetSkinImage(button, 32, 17, 3);
                galleryItem.HoverImage = GetSkinImage(button, 70, 36, 5);
                galleryItem.Caption = item.Caption;
                galleryItem.Hint = item.Caption;
            }
        }
        /// <summary>
        /// Paints the panel and border over the whole bitmap, then a button inset by indent on
        /// every side. For example, 32x17 with indent 3 gives a button at (3,3) sized 26x11. The
        /// caller owns the returned bitmap.
        /// </summary>
        Bitmap GetSkinImage(SimpleButton button, int width, int height, int indent) {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp)) {
                StyleObjectInfoArgs skin = new StyleObjectInfoArgs(new GraphicsCache(g));
                skin.Bounds = new Rectangle(0, 0, width, height);
                button.LookAndFeel.Painter.GroupPanel.DrawObject(skin);
                button.LookAndFeel.Painter.Border.DrawObject(skin);
                skin.Bounds = new Rectangle(indent, indent, width - indent * 2, height - indent * 2);
                button.LookAndFeel.Painter.Button.DrawObject(skin);
            }
            return bmp;
        }

        void skinGalleryBarItem_GalleryItemClick(object sender, GalleryItemClickEventArgs e) {
            // The cast relies on every item in the gallery being a ChoiceActionGalleryItem, as
            // FillGallery adds them.
            ChoiceActionGalleryItem galleryItem = (ChoiceActionGalleryItem)e.Item;
            action.DoExecute(galleryItem.ActionItem);
        }
        void Gallery_InitDropDownGallery(object sender, InplaceGalleryEventArgs e) {
            e.PopupGallery.AllowFilter = false;
            e.PopupGallery.ShowItemText = true;
            e.PopupGallery.ShowGroupCaption = false;
            e.PopupGallery.AllowHoverImages = false;
            // Replaces each popup item's small image with its hover image so the drop-down shows
            // the 70x36 previews set below.
            foreach (ChoiceActionGalleryItem item in e.PopupGallery.Groups[0].Items) {
                item.Image = item.HoverImage;
            }
            e.PopupGallery.ColumnCount = 2;
            e.PopupGallery.ImageSize = new Size(70, 36);
            e.PopupGallery.ItemImageLocation = Locations.Top;
        }
    }
}
