/*
 * Builds WPF designer metadata for a control assembly. Every FrameworkElement or
 * FrameworkContentElement subclass found in the assembly gets a toolbox-visibility attribute. A
 * subclass of RegisterMetadataBase then adds its own attributes to the same builder, and the
 * finished table is registered with MetadataStore.
 */
using System;
using System.ComponentModel;
using DevExpress.Wpf.Core;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using System.Windows;
using System.Windows.Controls;
namespace DevExpress.Wpf.Design {
	public static class DesignHelper {
		public static void RegisterToolboxBrowsableControls(Type typeFromTargetAssembly, AttributeTableBuilder builder) {
			var assembly = typeFromTargetAssembly.Assembly;
			var types = assembly.GetTypes();
			foreach(var type in types) {
				if (type.IsSubclassOf(typeof(FrameworkElement)) || type.IsSubclassOf(typeof(FrameworkContentElement))) {
					// Reading the attribute through TypeDescriptor also counts attributes supplied
					// by type description providers; a type without the attribute is hidden from
					// the toolbox.
					var attr = TypeDescriptor.GetAttributes(type)[typeof(DXToolboxBrowsableAttribute)] as DXToolboxBrowsableAttribute;
					bool browsable = attr != null && attr.Browsable;
					builder.AddCustomAttributes(type, new ToolboxBrowsableAttribute(browsable));
				}
			}
		}
	}
	abstract class RegisterMetadataBase : IRegisterMetadata {
		#region IRegisterMetadata Members
		public void Register() {
			var builder = new AttributeTableBuilder();
			DesignHelper.RegisterToolboxBrowsableControls(TypeFromTargetAssembly, builder);
			// Runs after the toolbox pass so the subclass's attributes go into the same builder
			// before the table is created and added.
			RegisterCore(builder);
			MetadataStore.AddAttributeTable(builder.CreateTable());
		}
		#endregion
		protected abstract Type TypeFromTargetAssembly { get; }
		protected abstract void RegisterCore(AttributeTableBuilder builder);
	}
} 
