/*
 * Defines the module that registers the system exception texts when it is created and gives the
 * framework the core model schema as XML. The schema lays out the model tree under Application:
 * business classes with their members, list views with columns, detail views with property editors
 * and layout, navigation items, and action design with actions and action containers. Elements
 * marked Multiple hold many nodes, told apart by their KeyAttribute. Attributes with RefNodeName
 * hold the key of a node at the path they give. Frame, CaptionHelper and ModelConverterHelper look
 * nodes up by these same names, such as ActionDesign\ActionContainers, Class and Member captions,
 * and view PropertyName values.
 */
using System;
using System.ComponentModel;

namespace DevExpress.ExpressApp.SystemModule {
	// The module every application loads first: the core model schema and the standard
	// controllers (navigation, new, delete, save, close, records navigation).
	[ToolboxItem(false)]
	public sealed class SystemModule : ModuleBase {
		/// <summary>
		/// Code that walks the model matches these element and attribute names as plain strings, so
		/// renaming one here (ActionID, PropertyName, ClassName) changes what those lookups find.
		/// Navigation nesting is fixed at two levels: a top Item may hold an Items list of Item
		/// nodes, and those inner Items declare no Items of their own. A Class node's
		/// DefaultListView and DefaultDetailView name views by ID, and a view's ClassName names a
		/// class by Name.
		/// </summary>
		public const string CoreSchema = @"<Element Name=""Application"">
	<Attribute Name=""Title"" IsLocalized=""True"" />
	<Element Name=""BOModel"">
		<Element Name=""Class"" KeyAttribute=""Name"" DisplayAttribute=""Name"" Multiple=""True"">
			<Attribute Name=""Name"" Required=""True"" />
			<Attribute Name=""Caption"" IsLocalized=""True"" />
			<Attribute Name=""ImageName"" />
			<Attribute Name=""DefaultProperty"" />
			<Attribute Name=""DefaultListView"" RefNodeName=""/Application/Views/ListView"" />
			<Attribute Name=""DefaultDetailView"" RefNodeName=""/Application/Views/DetailView"" />
			<Element Name=""Member"" KeyAttribute=""Name"" DisplayAttribute=""Name"" Multiple=""True"">
				<Attribute Name=""Name"" Required=""True"" />
				<Attribute Name=""Caption"" IsLocalized=""True"" />
			</Element>
		</Element>
	</Element>
	<Element Name=""Views"">
		<Element Name=""ListView"" KeyAttribute=""ID"" DisplayAttribute=""ID"" Multiple=""True"">
			<Attribute Name=""ID"" Required=""True"" />
			<Attribute Name=""ClassName"" Required=""True"" RefNodeName=""/Application/BOModel/Class"" />
			<Attribute Name=""Caption"" IsLocalized=""True"" />
			<Element Name=""Columns"">
				<Element Name=""ColumnInfo"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
					<Attribute Name=""ID"" Required=""True"" />
					<Attribute Name=""PropertyName"" Required=""True"" />
					<Attribute Name=""Caption"" IsLocalized=""True"" />
					<Attribute Name=""Index"" />
					<Attribute Name=""Width"" />
				</Element>
			</Element>
		</Element>
		<Element Name=""DetailView"" KeyAttribute=""ID"" DisplayAttribute=""ID"" Multiple=""True"">
			<Attribute Name=""ID"" Required=""True"" />
			<Attribute Name=""ClassName"" Required=""True"" RefNodeName=""/Application/BOModel/Class"" />
			<Attribute Name=""Caption"" IsLocalized=""True"" />
			<Element Name=""Items"">
				<Element Name=""PropertyEditor"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
					<Attribute Name=""ID"" Required=""True"" />
					<Attribute Name=""PropertyName"" Required=""True"" />
					<Attribute Name=""Caption"" IsLocalized=""True"" />
				</Element>
			</Element>
			<Element Name=""Layout"">
				<Element Name=""LayoutGroup"" KeyAttribute=""ID"" Multiple=""True"">
					<Attribute Name=""ID"" Required=""True"" />
					<Attribute Name=""Caption"" IsLocalized=""True"" />
					<Attribute Name=""ShowCaption"" />
					<Attribute Name=""Index"" />
				</Element>
				<Element Name=""TabbedGroup"" KeyAttribute=""ID"" Multiple=""True"">
					<Attribute Name=""ID"" Required=""True"" />
					<Attribute Name=""Index"" />
				</Element>
				<Element Name=""LayoutItem"" KeyAttribute=""ID"" Multiple=""True"">
					<Attribute Name=""ID"" Required=""True"" />
					<Attribute Name=""ShowCaption"" />
					<Attribute Name=""Index"" />
				</Element>
			</Element>
		</Element>
	</Element>
	<Element Name=""NavigationItems"">
		<Attribute Name=""StartupNavigationItem"" RefNodeName=""/Application/NavigationItems/Items/Item"" />
		<Element Name=""Items"">
			<Element Name=""Item"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
				<Attribute Name=""ID"" Required=""True"" />
				<Attribute Name=""ViewID"" Required=""True"" />
				<Attribute Name=""Caption"" IsLocalized=""True"" />
				<Attribute Name=""ImageName"" />
				<Element Name=""Items"">
					<Element Name=""Item"" KeyAttribute=""ID"" DisplayAttribute=""Caption"" Multiple=""True"">
						<Attribute Name=""ID"" Required=""True"" />
						<Attribute Name=""ViewID"" Required=""True"" />
						<Attribute Name=""Caption"" IsLocalized=""True"" />
						<Attribute Name=""ImageName"" />
					</Element>
				</Element>
			</Element>
		</Element>
	</Element>
	<Element Name=""ActionDesign"">
		<Element Name=""Actions"">
			<Element Name=""Action"" KeyAttribute=""ID"" DisplayAttribute=""ID"" Multiple=""True"">
				<Attribute Name=""ID"" Required=""True"" />
				<Attribute Name=""Caption"" IsLocalized=""True"" />
				<Attribute Name=""Category"" />
				<Attribute Name=""ImageName"" />
				<Attribute Name=""ToolTip"" IsLocalized=""True"" />
			</Element>
		</Element>
		<Element Name=""ActionContainers"">
			<Element Name=""ActionContainer"" KeyAttribute=""ID"" Multiple=""True"">
				<Attribute Name=""ID"" Required=""True"" />
				<Element Name=""ActionLink"" KeyAttribute=""ActionID"" Multiple=""True"">
					<Attribute Name=""ActionID"" Required=""True"" RefNodeName=""/Application/ActionDesign/Actions/Action"" />
				</Element>
			</Element>
		</Element>
	</Element>
</Element>";
		public SystemModule() {
			// Registration runs in the constructor, so the system exception resources are in place
			// as soon as a module instance exists, before the framework asks for its schema.
			Localization.ExceptionLocalizer.Register(typeof(Localization.SystemExceptionResourceLocalizer));
		}
		public override Schema GetSchema() {
			// Each call parses CoreSchema again and wraps the result in a new Schema object, so no
			// parsed schema is kept or shared between calls.
			return new Schema(new DictionaryXmlReader().ReadFromString(CoreSchema));
		}
	}
}
