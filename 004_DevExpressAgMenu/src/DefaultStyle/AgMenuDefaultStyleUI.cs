/*
 * Supplies the submenu style and the item container templates for the default menu look. The
 * submenu selector returns a new AgPopupMenu Style that sets only a fixed PopupOffset. The
 * template selector builds a ranked list of keys from the item's type name, orientation, position
 * and view style, then returns the template of the best-ranked key found in the given list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgMenu.UI;
using DevExpress.AgMenu.Internal;
using System.Windows.Input;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu.DefaultStyle {
	public class AgPopupMenuDefaultStyleSubMenuStyleSelector : AgMenuSubMenuStyleSelector {
		public override Style SelectStyle(AgPopupMenu subMenu) {
			Style menuStyle = new Style() { TargetType = typeof(AgPopupMenu) };
			AgMenuBase rootMenu = ((AgMenuItemBase)subMenu.PopupElement).Menu;
			menuStyle.Setters.Add(new Setter(AgPopupMenu.PopupOffsetProperty, new Thickness(-3d, 1d, 1d, 0d)));
			return menuStyle;
		}
	}

	public class AgMenuDefaultStyleItemContainerTemplateSelector : AgMenuItemContainerTemplateSelector {
		/// <summary>
		/// An item with no menu is keyed as horizontal, First, with a popup view style chosen by
		/// IsSubItem. Because keys form the outer loop, a more specific key wins wherever it sits
		/// in the list. A null list or no match returns null.
		/// </summary>
		public override ControlTemplate GetTemplate(AgMenuItemBase item, Type itemType, AgMenuTemplateList itemContainerTemplates) {
			List<string> keys;
			if(item.Menu != null) {
				keys = GenerateItemTemplateKeys(itemType.Name, item.Menu.GetOrientation(), item.Position, item.ViewStyle);
			} else {
				keys = GenerateItemTemplateKeys(itemType.Name, Orientation.Horizontal, AgMenuItemPosition.First, item.IsSubItem ? AgMenuItemViewStyle.PopupMenuSubItem : AgMenuItemViewStyle.PopupMenuItem);
			}
			if(itemContainerTemplates != null) {
				foreach(string key in keys) {
					foreach(AgMenuTemplateListItem templateListItem in itemContainerTemplates) {
						if((string)templateListItem.Key == key) return templateListItem.Template;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Builds fallback keys from most to least specific: eight keys, with orientation, position
		/// and view style each dropped in turn. For example "AgMenuItem", Horizontal, First,
		/// MenuItem gives "AgMenuItem;Horizontal;First;MenuItem" first and plain "AgMenuItem" last.
		/// </summary>
		protected virtual List<string> GenerateItemTemplateKeys(string baseName, Orientation orientation, AgMenuItemPosition itemPosition, AgMenuItemViewStyle itemViewStyle) {
			List<string> keys = new List<string>();
			string stage0 = baseName;
			// The resulting order drops position and view style before orientation. So
			// "AgMenuItem;Horizontal" ranks above "AgMenuItem;First;MenuItem", and
			// "AgMenuItem;MenuItem" is the second-last key.
			for(int i = 0; i < 2; i++) {
				string stage1 = stage0;
				if(i == 0) stage1 += ';' + orientation.ToString();
				for(int j = 0; j < 2; j++) {
					string stage2 = stage1;
					if(j == 0) stage2 += ';' + itemPosition.ToString();
					for(int k = 0; k < 2; k++) {
						if(k == 0) keys.Add(stage2 + ';' + itemViewStyle.ToString());
						else keys.Add(stage2);
					}
				}
			}
			return keys;
		}
	}
}
