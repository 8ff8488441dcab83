/*
 * Gallery items, in captioned groups, belong to the InRibbonGallery of a RibbonGalleryBarItem.
 * Each time the item's drop-down button is created or opened, a new InDropDownGallery copies the
 * gallery's settings, groups and items. InitDropDownGallery lets handlers change that copy, and
 * the drop-down is then refilled with one menu item per copied item. A click raises
 * GalleryItemClick with the copied item, not the one in the gallery.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon.Gallery;

namespace DevExpress.XtraBars.Ribbon {
	public class GalleryItem {
		public GalleryItem() { }
		public string Caption { get; set; }
		public string Hint { get; set; }
		public Image Image { get; set; }
		public Image HoverImage { get; set; }
		/// <summary>
		/// A shallow copy: the clone is a new object, but it shares the Image and HoverImage
		/// instances, so changing the copy's Caption leaves the original alone.
		/// </summary>
		internal GalleryItem Copy() {
			return (GalleryItem)MemberwiseClone();
		}
	}
	public class GalleryItemCollection : Collection<GalleryItem> { }
	public class GalleryItemGroup {
		private readonly GalleryItemCollection items = new GalleryItemCollection();
		public GalleryItemGroup() { }
		public string Caption { get; set; }
		public GalleryItemCollection Items {
			get { return items; }
		}
	}
	public class GalleryItemGroupCollection : Collection<GalleryItemGroup> { }
	public class GalleryItemClickEventArgs : EventArgs {
		private readonly GalleryItem item;
		public GalleryItemClickEventArgs(GalleryItem item) {
			this.item = item;
		}
		public GalleryItem Item {
			get { return item; }
		}
	}
	public delegate void GalleryItemClickEventHandler(object sender, GalleryItemClickEventArgs e);
	// A gallery on a ribbon group: a drop-down button whose drop-down shows the popup gallery,
	// prepared by InitDropDownGallery from copies of the gallery's items.
	public class RibbonGalleryBarItem : BarItem {
		/// <summary>
		/// One gallery per item, shared by every tool strip item made for its links.
		/// </summary>
		private readonly InRibbonGallery gallery = new InRibbonGallery();
		public RibbonGalleryBarItem(BarManager manager) {
			Manager = manager;
		}
		public event GalleryItemClickEventHandler GalleryItemClick;
		public InRibbonGallery Gallery {
			get { return gallery; }
		}
		protected internal override ToolStripItem CreateToolStripItem(BarItemLink link) {
			ToolStripDropDownButton result = new ToolStripDropDownButton();
			FillDropDown(result);
			// Filled once at creation so the drop-down is not empty, and again on every opening so
			// it shows the gallery as it is at that moment.
			result.DropDownOpening += delegate { FillDropDown(result); };
			return result;
		}
		protected internal override void UpdateToolStripItem(ToolStripItem toolStripItem) {
			base.UpdateToolStripItem(toolStripItem);
			// Without its own glyph, the button shows the first image of the first group. If there
			// are no groups, or the first group is empty, it stays without an image.
			if(toolStripItem.Image == null && gallery.Groups.Count > 0 && gallery.Groups[0].Items.Count > 0) {
				toolStripItem.Image = gallery.Groups[0].Items[0].Image;
			}
		}
		private void FillDropDown(ToolStripDropDownButton button) {
			InDropDownGallery popup = new InDropDownGallery(gallery);
			// Handlers may change the popup's settings and groups; because groups and items are
			// copies, this does not reach the source gallery.
			gallery.RaiseInitDropDownGallery(new InplaceGalleryEventArgs(popup));
			button.DropDownItems.Clear();
			foreach(GalleryItemGroup group in popup.Groups) {
				// A caption is shown only when the popup allows it and the group has text. It is a
				// label with no click handler.
				if(popup.ShowGroupCaption && !string.IsNullOrEmpty(group.Caption)) {
					button.DropDownItems.Add(new ToolStripLabel(group.Caption));
				}
				foreach(GalleryItem item in group.Items) {
					// With ShowItemText off, only the image shows; ImageScaling None keeps the
					// image at its own size.
					ToolStripMenuItem menuItem = new ToolStripMenuItem(popup.ShowItemText ? item.Caption : string.Empty, item.Image);
					menuItem.ToolTipText = item.Hint;
					menuItem.ImageScaling = ToolStripItemImageScaling.None;
					// This local is captured by the click handler, so each menu item reports its
					// own gallery item.
					GalleryItem clicked = item;
					menuItem.Click += delegate {
						if(GalleryItemClick != null) {
							GalleryItemClick(this, new GalleryItemClickEventArgs(clicked));
						}
					};
					button.DropDownItems.Add(menuItem);
				}
			}
		}
	}
}
namespace DevExpress.XtraBars.Ribbon.Gallery {
	public class BaseGallery {
		private readonly GalleryItemGroupCollection groups = new GalleryItemGroupCollection();
		public BaseGallery() {
			// Group captions start shown and there is one column; ShowItemText starts false, so
			// menu items show images only unless it is set.
			ShowGroupCaption = true;
			ColumnCount = 1;
		}
		public GalleryItemGroupCollection Groups {
			get { return groups; }
		}
		public Locations ItemImageLocation { get; set; }
		public Size ImageSize { get; set; }
		public bool AllowHoverImages { get; set; }
		public bool FixedHoverImageSize { get; set; }
		public bool ShowGroupCaption { get; set; }
		public bool ShowItemText { get; set; }
		public int ColumnCount { get; set; }
	}
	public class InRibbonGallery : BaseGallery {
		public event InplaceGalleryEventHandler InitDropDownGallery;
		/// <summary>
		/// RibbonGalleryBarItem raises this each time it fills its drop-down.
		/// </summary>
		internal void RaiseInitDropDownGallery(InplaceGalleryEventArgs e) {
			if(InitDropDownGallery != null) {
				InitDropDownGallery(this, e);
			}
		}
	}
	// The drop-down of an in-ribbon gallery: its settings and copies of its items.
	public class InDropDownGallery : BaseGallery {
		public InDropDownGallery(BaseGallery source) {
			// Filtering is allowed by default on the popup; the source gallery has no such
			// setting.
			AllowFilter = true;
			ItemImageLocation = source.ItemImageLocation;
			ImageSize = source.ImageSize;
			AllowHoverImages = source.AllowHoverImages;
			FixedHoverImageSize = source.FixedHoverImageSize;
			ShowGroupCaption = source.ShowGroupCaption;
			ShowItemText = source.ShowItemText;
			ColumnCount = source.ColumnCount;
			// New groups with copied items let InitDropDownGallery handlers edit the popup without
			// changing the gallery.
			foreach(GalleryItemGroup sourceGroup in source.Groups) {
				GalleryItemGroup group = new GalleryItemGroup();
				group.Caption = sourceGroup.Caption;
				foreach(GalleryItem item in sourceGroup.Items) {
					group.Items.Add(item.Copy());
				}
				Groups.Add(group);
			}
		}
		public bool AllowFilter { get; set; }
	}
	public class InplaceGalleryEventArgs : EventArgs {
		private readonly InDropDownGallery popupGallery;
		public InplaceGalleryEventArgs(InDropDownGallery popupGallery) {
			this.popupGallery = popupGallery;
		}
		public InDropDownGallery PopupGallery {
			get { return popupGallery; }
		}
	}
	public delegate void InplaceGalleryEventHandler(object sender, InplaceGalleryEventArgs e);
}
