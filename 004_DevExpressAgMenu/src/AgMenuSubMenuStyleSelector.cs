/*
 * Overridable style hook for submenus; the base SelectStyle returns null for every popup menu.
 */
using System.Windows;

namespace DevExpress.AgMenu {
    public class AgMenuSubMenuStyleSelector {
        public virtual Style SelectStyle(AgPopupMenu subMenu) {
            return null;
        }
    }
}
