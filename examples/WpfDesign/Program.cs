/*
 * Writes its findings to the console in this order: the count returned by registering the
 * library's metadata, then for each exported type whether it is browsable in the toolbox. Next
 * come the attributes that the metadata tables hold for four member names. After that it prints
 * the initial columns, groups and views of a newly created grid and nav bar, and finally the
 * ThemeName editor of each.
 */
using System;
using System.Linq;
using System.Reflection;
using DevExpress.Wpf.Grid;
using DevExpress.Wpf.NavBar;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using WindowsDesignStandIn;

namespace WpfDesignHost {
	// Does what the WPF designer does with the suite's WPF library: loads its design metadata, shows the
	// toolbox and the registered attributes, drops a grid and a nav bar, opens the ThemeName editors.
	static class Program {
		[STAThread]
		static void Main() {
			Assembly library = typeof(GridControl).Assembly;
			// Prints the number that LoadMetadata returns.
			Console.WriteLine("Register called on {0} classes", DesignerHost.LoadMetadata(library));
			foreach(Type type in library.GetExportedTypes())
				Console.WriteLine("toolbox {0}: {1}", type.Name, DesignerHost.IsToolboxBrowsable(type));
			// Only attributes on the members View, EditSettings, Items and ThemeName are printed;
			// attributes on any other member are skipped.
			foreach(AttributeTable table in MetadataStore.Tables)
				foreach(Type type in table.AttributedTypes)
					foreach(string member in new[] { "View", "EditSettings", "Items", "ThemeName" })
						foreach(Attribute attribute in table.GetCustomAttributes(type, member))
							Console.WriteLine("{0}.{1}: {2}", type.Name, member, Describe(attribute));
			// The created item's current value is the control instance, cast here to inspect what
			// the designer would drop.
			GridControl grid = (GridControl)DesignerHost.CreateItem(typeof(GridControl)).GetCurrentValue();
			Console.WriteLine("dropped grid: columns {0}, view {1}", string.Join(", ", grid.Columns.Select(c => c.FieldName)), grid.View);
			NavBarControl navBar = (NavBarControl)DesignerHost.CreateItem(typeof(NavBarControl)).GetCurrentValue();
			foreach(NavBarGroup group in navBar.Groups)
				Console.WriteLine("dropped nav bar: group {0}, items {1}, view {2}", group.Header, string.Join(", ", group.Items.Cast<NavBarItem>().Select(i => i.Content)), navBar.View);
			foreach(Type type in new[] { typeof(GridControl), typeof(NavBarControl) }) {
				PropertyValueEditor editor = DesignerHost.CreatePropertyValueEditor(type, "ThemeName");
				// Prints "none" when there is no editor or no inline template; otherwise the
				// template is instantiated and the type name of its root is shown.
				Console.WriteLine("{0}.ThemeName editor: {1}, inline template {2}", type.Name, editor, editor == null || editor.InlineEditorTemplate == null ? "none" : editor.InlineEditorTemplate.LoadContent().GetType().Name);
			}
		}
		static string Describe(Attribute attribute) {
			NewItemTypesAttribute newItemTypes = attribute as NewItemTypesAttribute;
			// A NewItemTypesAttribute is shown as the names of its types; any other attribute
			// falls back to its ToString.
			return newItemTypes != null ? "new items " + string.Join(", ", newItemTypes.Types.Select(t => t.Name)) : attribute.ToString();
		}
	}
}
