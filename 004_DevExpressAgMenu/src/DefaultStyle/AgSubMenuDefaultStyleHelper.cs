/*
 * Template part of a submenu. On a layout pass it binds to the menu item that owns the enclosing
 * popup, provided that item belongs to a non-popup menu. On each show animation it becomes a 3px
 * strip sized to the item. The event handlers are removed when the submenu closes, but Item stays
 * set, so later layouts never bind again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.AgMenu.Utils;
namespace DevExpress.AgMenu.DefaultStyle {
	public class AgSubMenuDefaultStyleHelper : Control {
		protected AgMenuItem Item { get; set; }
		public AgSubMenuDefaultStyleHelper() {
			DefaultStyleKey = typeof(AgSubMenuDefaultStyleHelper);
			LayoutUpdated += OnLayoutUpdated;
		}
		protected virtual void AdjustBounds() {
			var itemPosition = Item.GetPositionNew(null);
			var itemRect = new Rect(itemPosition.X, itemPosition.Y, Item.ActualWidth, Item.ActualHeight);
			var parentMenuPosition = ((FrameworkElement)VisualTreeHelper.GetParent(this)).GetPositionNew(null);
			var popup = Item.SubMenu;
			// Adjusts only under a vertical root menu, when the helper's parent starts below the
			// item's top.
			if(popup.RootMenu.GetOrientation() == Orientation.Vertical && parentMenuPosition.Y > itemRect.Top) {
				Width = itemRect.Width;
				if(Item.Position != AgMenuItemPosition.Last && Item.Position != AgMenuItemPosition.Single)
					Width -= 1;
				Height = 3;
				// The left margin lines the strip up with the item, in coordinates relative to the
				// parent.
				Margin = new Thickness(itemRect.X - parentMenuPosition.X, 0, 1, 0);
				if(parentMenuPosition.Y > itemRect.Top) {
					VerticalAlignment = VerticalAlignment.Top;
				}
				else {
					VerticalAlignment = VerticalAlignment.Bottom;
				}
			}
		}
		protected virtual void OnLayoutUpdated(object sender, EventArgs e) {
			// Binds once; every later layout pass returns here.
			if(Item != null)
				return;
			var popup = FindPopupMenu();
			if(!(popup.PopupElement is AgMenuItemBase)) return;
			var item = (AgMenuItem)popup.PopupElement;
			if(item.Menu != null && !item.Menu.IsPopupMenu) {
				Item = item;
				Item.PopupAnimate += OnItemPopupAnimate;
				Item.SubMenuClosed += OnItemSubMenuClosed;
			}
		}
		protected virtual void OnItemPopupAnimate(object sender, AgMenuItemPopupAnimateEventArgs e) {
			if(e.IsShowing) {
				AdjustBounds();
			}
		}
		protected virtual void OnItemSubMenuClosed(object sender, EventArgs e) {
			Item.PopupAnimate -= OnItemPopupAnimate;
			Item.SubMenuClosed -= OnItemSubMenuClosed;
		}
		AgPopupMenu FindPopupMenu() {
			return VisualTreeUtils.FindRoot<AgPopupMenu>(this);
		}
	}
}
