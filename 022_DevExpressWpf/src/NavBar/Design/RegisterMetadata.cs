/*
 * Supplies the NavBar assembly's design-time attributes. The base class first sets toolbox
 * visibility for control types. RegisterCore then limits which views and group items can be
 * created, attaches the default initializer, and gives ThemeName an inline editor.
 */
using System;
using Microsoft.Windows.Design.Metadata;
using DevExpress.Wpf.NavBar;
using DevExpress.Wpf.Design;
using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design;
using System.ComponentModel;

namespace DevExpress.Wpf.NavBar.Design {
    class RegisterMetadata : RegisterMetadataBase {
        protected override Type TypeFromTargetAssembly { get { return typeof(NavBarControl); } }
        protected override void RegisterCore(AttributeTableBuilder builder) {
            // When a new View value is created, the designer offers only these three view types.
            builder.AddCustomAttributes(typeof(NavBarControl), NavBarControl.ViewProperty, new Attribute[] { new NewItemTypesAttribute(typeof(ExplorerBarView), typeof(NavigationPaneView), typeof(SideBarView)) });
            builder.AddCustomAttributes(typeof(NavBarGroup), "Items", new Attribute[] { new NewItemTypesAttribute(typeof(NavBarItem)) });
            builder.AddCustomAttributes(typeof(NavBarControl), new Attribute[] { new FeatureAttribute(typeof(NavBarControlInitializer)) });
            // ThemeInlineEditor is passed as both the editor type and the base type.
            builder.AddCustomAttributes(typeof(NavBarControl), NavBarControl.ThemeNameProperty, new Attribute[] { new EditorAttribute(typeof(ThemeInlineEditor), typeof(ThemeInlineEditor)) });
        }
    }
}
