/*
 * A menu item whose vertical alignment is always Stretch, so it fills the full height of its slot.
 */
using System.Windows;

namespace DevExpress.AgMenu {

	public class AgMenuSeparator : AgMenuItemBase {
		protected override VerticalAlignment GetVerticalAlignment() {
			return VerticalAlignment.Stretch;
		}
	}
}
