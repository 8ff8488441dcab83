/*
 * Pairs an arbitrary key object with a ControlTemplate, gathered in a plain List subclass that the
 * container template selector receives.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace DevExpress.AgMenu {
    public class AgMenuTemplateListItem {
        public object Key {
            get;
            set;
        }
        public ControlTemplate Template {
            get;
            set;
        }
    }
    public class AgMenuTemplateList : List<AgMenuTemplateListItem> {
    }
}
