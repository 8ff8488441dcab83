/*
 * Sets up a NavBarControl newly placed in the designer with one group holding one item, plus the
 * control's default view.
 */
using Microsoft.Windows.Design.Model;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DevExpress.Wpf.NavBar;
using System.Windows;

namespace DevExpress.Wpf.NavBar.Design {
    class NavBarControlInitializer : DefaultInitializer {
        public override void InitializeDefaults(ModelItem item) {
            NavBarGroup group = new NavBarGroup() { Header = "Group1" };
            group.Items.Add(new NavBarItem() { Content = "Item1" });
            // The group is added through the model item's Groups collection rather than to the
            // control directly.
            item.Properties["Groups"].Collection.Add(group);
            item.Properties[NavBarControl.ViewProperty.Name].SetValue(NavBarControl.CreateDefaultView());
        }
    }
}
