/*
 * Sets designer toolbox visibility for the WPF element types in one assembly and publishes it as
 * design-time metadata. Register fills one builder, first with the toolbox pass over
 * TypeFromTargetAssembly's assembly, then with the subclass's RegisterCore, before creating and
 * adding the table. The editors registration targets BaseEdit's assembly and adds nothing further.
 */
using System;
using Microsoft.Windows.Design.Metadata;

namespace DevExpress.Wpf.Design {
    public static class DesignHelper {
        public static void RegisterToolboxBrowsableControls(Type typeFromTargetAssembly, AttributeTableBuilder builder) {
            foreach(Type type in typeFromTargetAssembly.Assembly.GetTypes()) {
                // IsSubclassOf is false for FrameworkElement and FrameworkContentElement
                // themselves, so only derived types get an entry.
                if(type.IsSubclassOf(typeof(System.Windows.FrameworkElement)) ||
                   type.IsSubclassOf(typeof(System.Windows.FrameworkContentElement))) {
                    DevExpress.Wpf.Core.DXToolboxBrowsableAttribute dxToolboxBrowsableAttribute =
                        System.ComponentModel.TypeDescriptor.GetAttributes(type)[typeof(DevExpress.Wpf.Core.DXToolboxBrowsableAttribute)] as
                        DevExpress.Wpf.Core.DXToolboxBrowsableAttribute;
                    // A missing attribute counts as hidden, so a control shows in the toolbox only
                    // when it opts in with Browsable true.
                    bool browsable = (dxToolboxBrowsableAttribute != null) && dxToolboxBrowsableAttribute.Browsable;
                    builder.AddCustomAttributes(type, new Microsoft.Windows.Design.ToolboxBrowsableAttribute(browsable));
                }
            }
        }
    }
    abstract class RegisterMetadataBase : IRegisterMetadata {
        protected abstract Type TypeFromTargetAssembly { get; }
        protected abstract void RegisterCore(AttributeTableBuilder builder);
        #region IRegisterMetadata Members
        public void Register() {
            AttributeTableBuilder builder = new AttributeTableBuilder();
            DesignHelper.RegisterToolboxBrowsableControls(TypeFromTargetAssembly, builder);
            // Must run before CreateTable, or its attributes would miss the published table.
            RegisterCore(builder);
            MetadataStore.AddAttributeTable(builder.CreateTable());
        }
        #endregion
    }
}
namespace DevExpress.Wpf.Editors.Design
{
    using DevExpress.Wpf.Design;
	using Microsoft.Windows.Design.Metadata;
	using System;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Markup;

    class RegisterMetadata : RegisterMetadataBase {
		protected override Type TypeFromTargetAssembly { get { return typeof(BaseEdit); } }
        protected override void RegisterCore(AttributeTableBuilder builder) {
        }
	}
}
