/*
 * Builds design-time metadata for an assembly by scanning its types. Each subclass of
 * FrameworkElement or FrameworkContentElement gets a toolbox-browsable attribute copied from its
 * DXToolboxBrowsableAttribute. Register then lets a subclass add its own attributes and publishes
 * the finished table to the MetadataStore.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Microsoft.Windows.Design.Metadata;
using DevExpress.Wpf.Core;

namespace DevExpress.Wpf.Design {
    public static class DesignHelper {
        public static void RegisterToolboxBrowsableControls(Type typeFromTargetAssembly, AttributeTableBuilder builder) {
            foreach(Type controlType in typeFromTargetAssembly.Assembly.GetTypes()) {
                if(!(controlType.IsSubclassOf(typeof(FrameworkElement)) || controlType.IsSubclassOf(typeof(FrameworkContentElement)))) continue;
                DXToolboxBrowsableAttribute browsableAttr = TypeDescriptor.GetAttributes(controlType)[typeof(DXToolboxBrowsableAttribute)] as DXToolboxBrowsableAttribute;
                // A type without the attribute is hidden from the toolbox, because a missing
                // attribute yields false.
                bool browsable = browsableAttr != null && browsableAttr.Browsable;                
                builder.AddCustomAttributes(controlType, new System.Attribute[] { new Microsoft.Windows.Design.ToolboxBrowsableAttribute(browsable) });
            }
        }
    }

    abstract class RegisterMetadataBase : IRegisterMetadata {
        protected abstract Type TypeFromTargetAssembly { get; }

        public void Register() {
            AttributeTableBuilder builder = new AttributeTableBuilder();
            DesignHelper.RegisterToolboxBrowsableControls(this.TypeFromTargetAssembly, builder);
            this.RegisterCore(builder);
            // The table is created only after RegisterCore so that the subclass's attributes are
            // included in it.
            MetadataStore.AddAttributeTable(builder.CreateTable());
        }

        protected abstract void RegisterCore(AttributeTableBuilder builder);
    }
}
