/*
 * Overridable hook that picks a ControlTemplate for a menu item from its type and a template list;
 * the base version returns null for every item.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.AgMenu {
    public class AgMenuItemContainerTemplateSelector {
        public virtual ControlTemplate GetTemplate(AgMenuItemBase item, Type itemType, AgMenuTemplateList itemContainerTemplates) {
            return null;
        }
    }
}
