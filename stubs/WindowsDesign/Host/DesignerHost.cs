// Stand-in for the WPF designer host itself (the Visual Studio 2008 XAML designer): the part of it that
// loads a control library's design metadata, builds its toolbox, creates a control dropped from the
// toolbox and finds a property's editor, all from what MetadataStore has recorded.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

namespace WindowsDesignStandIn {
	public static class DesignerHost {
		// As the designer does: <library>.Design.dll beside the library, Register on each IRegisterMetadata in it.
		public static int LoadMetadata(Assembly library) {
			string path = Path.Combine(Path.GetDirectoryName(library.Location), library.GetName().Name + ".Design.dll");
			if(!File.Exists(path))
				return 0;
			int count = 0;
			foreach(Type type in Assembly.LoadFrom(path).GetTypes()) {
				if(type.IsAbstract || !typeof(IRegisterMetadata).IsAssignableFrom(type))
					continue;
				((IRegisterMetadata)Activator.CreateInstance(type, true)).Register();
				count++;
			}
			return count;
		}
		// The toolbox lists the library's public controls (framework elements and content elements) unless the
		// metadata says otherwise; the last word counts.
		public static bool IsToolboxBrowsable(Type type) {
			if(!typeof(FrameworkElement).IsAssignableFrom(type) && !typeof(FrameworkContentElement).IsAssignableFrom(type))
				return false;
			ToolboxBrowsableAttribute attribute = MetadataStore.GetAttributes(type).OfType<ToolboxBrowsableAttribute>().LastOrDefault();
			return attribute == null || attribute.Browsable;
		}
		// A control dropped from the toolbox: a new instance whose DefaultInitializer features run on its model item.
		public static ModelItem CreateItem(Type type) {
			ModelItem item = new ModelItem(Activator.CreateInstance(type));
			foreach(FeatureAttribute feature in MetadataStore.GetAttributes(type).OfType<FeatureAttribute>()) {
				if(typeof(DefaultInitializer).IsAssignableFrom(feature.FeatureProviderType))
					((DefaultInitializer)Activator.CreateInstance(feature.FeatureProviderType, true)).InitializeDefaults(item);
			}
			return item;
		}
		// The property grid's editor for a property: the PropertyValueEditor named by its EditorAttribute, if any
		// (its assembly may have come in through LoadFrom, so loaded assemblies are asked first).
		public static PropertyValueEditor CreatePropertyValueEditor(Type ownerType, string propertyName) {
			foreach(EditorAttribute editor in MetadataStore.GetAttributes(ownerType, propertyName).OfType<EditorAttribute>()) {
				Type editorType = Type.GetType(editor.EditorTypeName, name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == name.FullName) ?? Assembly.Load(name), null);
				if(editorType != null && typeof(PropertyValueEditor).IsAssignableFrom(editorType))
					return (PropertyValueEditor)Activator.CreateInstance(editorType, true);
			}
			return null;
		}
	}
}
