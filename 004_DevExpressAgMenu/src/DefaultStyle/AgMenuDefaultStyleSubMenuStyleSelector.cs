/*
 * Builds a style for each submenu that sets only PopupOffset: submenus of a vertical root get
 * (1,-3,0,-3), and those of a horizontal root or of another popup get (-3,1,1,0). The cast throws
 * if PopupElement is not a menu item.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.AgMenu.DefaultStyle {
	public class AgMenuDefaultStyleSubMenuStyleSelector : AgMenuSubMenuStyleSelector {
		public override Style SelectStyle(AgPopupMenu subMenu) {
			var popupStyle = new Style { TargetType = typeof(AgPopupMenu) };
			var parent = ((AgMenuItemBase)subMenu.PopupElement).Menu;
			Thickness popupOffset;
			if(parent.IsRootMenu) {
				if(parent.GetOrientation() == Orientation.Vertical) {
					popupOffset = new Thickness(1, -3, 0, -3);
				}
				else {
					popupOffset = new Thickness(-3, 1, 1, 0);
				}
			}
			else {
				popupOffset = new Thickness(-3, 1, 1, 0);
			}
			popupStyle.Setters.Add(new Setter(AgPopupMenu.PopupOffsetProperty, popupOffset));
			return popupStyle;
		}
	}
}
