/*
 * Supplies the grid assembly's designer metadata. GridControl's type locates the assembly for the
 * base class's toolbox pass. RegisterCore then adds grid-specific attributes before the base class
 * publishes the table.
 */
using System;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Features;
using DevExpress.Wpf.Editors.Settings;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design;
using DevExpress.Wpf.Design;
namespace DevExpress.Wpf.Grid.Design {
	class RegisterMetadata : RegisterMetadataBase {
		#region IRegisterMetadata Members
		protected override Type TypeFromTargetAssembly { get { return typeof(GridControl); } }
		protected override void RegisterCore(AttributeTableBuilder builder) {
			// Limits the types the designer offers when creating a new View value to
			// GridColumnView and CardView.
			builder.AddCustomAttributes(typeof(GridControl), GridControl.ViewProperty, new NewItemTypesAttribute(typeof(GridColumnView), typeof(CardView)));
			builder.AddCustomAttributes(typeof(GridColumn), GridColumn.EditSettingsProperty, new NewItemTypesAttribute(
				typeof(TextEditSettings),
				typeof(CheckEditSettings),
				typeof(ComboBoxEditSettings),
				typeof(DateEditSettings)));
			// Attaches GridControlInitializer so a newly created GridControl gets default columns
			// and a view.
			builder.AddCustomAttributes(typeof(GridControl), new FeatureAttribute(typeof(GridControlInitializer)));
			// ThemeName is edited inline with ThemeInlineEditor.
			builder.AddCustomAttributes(typeof(GridControl), GridControl.ThemeNameProperty, new System.ComponentModel.EditorAttribute(typeof(ThemeInlineEditor), typeof(ThemeInlineEditor)));
		}
		#endregion
	}
}
