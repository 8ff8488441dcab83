/*
 * Arrow part of an item template that, once loaded, stays visible only when an enclosing menu item
 * is found and is a sub item; otherwise it hides itself.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgMenu.Utils;

namespace DevExpress.AgMenu.DefaultStyle {
	public class AgMenuSubItemArrowDefaultStyleHelper : Control {
		public AgMenuSubItemArrowDefaultStyleHelper() {
			DefaultStyleKey = typeof(AgMenuSubItemArrowDefaultStyleHelper);
			Loaded += OnLoaded;
		}
		protected virtual void OnLoaded(object sender, RoutedEventArgs e) {
			var parentItem = FindItem();
			this.SetVisible(parentItem != null && parentItem.IsSubItem);
		}
		AgMenuItemBase FindItem() {
			return VisualTreeUtils.FindRoot<AgMenuItemBase>(this);
		}
	}
}
