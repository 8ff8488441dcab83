/*
 * Rewrites old web type names stored in an application model to the current types.
 * UpdateClassNames fills four maps from old name to type, for property editors, detail items, list
 * editors and controllers. Right after each map is filled, it passes that map with the same root
 * node to the matching ModelConverterHelper call, in that order. Most keys are full names carrying
 * a Web prefix that map to a type without it; for example, WebIntPropertyEditor maps to
 * IntegerPropertyEditor.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Localization;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Security;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.Editors;
using DevExpress.ExpressApp.Web.Editors.Standard;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.Xpo;
namespace DevExpress.ExpressApp.Web.SystemModule {
	public class ModelConverter {
		public static void UpdateClassNames(DictionaryNode rootNode) {
			// Dictionary.Add throws ArgumentException on a repeated key, so each old name may
			// appear only once in a map.
			Dictionary<string, Type> propertyEditorTypeNames = new Dictionary<string, Type>();
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebBooleanPropertyEditor", typeof(BooleanPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebByteArrayPropertyEditor", typeof(ByteArrayPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebDateTimePropertyEditor", typeof(DateTimePropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebDecimalPropertyEditor", typeof(DecimalPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebDefaultPropertyEditor", typeof(DefaultPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebEnumPropertyEditor", typeof(EnumPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebFloatPropertyEditor", typeof(FloatPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebIntPropertyEditor", typeof(IntegerPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebLookupPropertyEditor", typeof(LookupPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebObjectPropertyEditor", typeof(ObjectPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebProtectedContentPropertyEditor", typeof(ProtectedContentPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebStringPropertyEditor", typeof(StringPropertyEditor));
			propertyEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebTimeSpanPropertyEditor", typeof(TimeSpanPropertyEditor));
			ModelConverterHelper.UpdatePropertyEditorTypeNames(rootNode, propertyEditorTypeNames);
			Dictionary<string, Type> detailItemTypeNames = new Dictionary<string, Type>();
			detailItemTypeNames.Add("DevExpress.ExpressApp.Web.Editors.WebStaticImageDetailItem", typeof(StaticImageDetailItem));
			detailItemTypeNames.Add("DevExpress.ExpressApp.Web.Editors.WebStaticTextDetailItem", typeof(StaticTextDetailItem));
			// Along with the map, the detail item call gets the kind names StaticText and
			// StaticImage, which match the two entries above.
			ModelConverterHelper.UpdateDetailItemTypeNames(rootNode, new string[] { "StaticText", "StaticImage" }, detailItemTypeNames);
			Dictionary<string, Type> listEditorTypeNames = new Dictionary<string, Type>();
			// This is the only list editor mapping: WebListEditor becomes GridListEditor.
			listEditorTypeNames.Add("DevExpress.ExpressApp.Web.Editors.Standard.WebListEditor", typeof(GridListEditor));
			ModelConverterHelper.UpdateListEditorTypeNames(rootNode, listEditorTypeNames);
			Dictionary<string, Type> controllerTypeNames = new Dictionary<string, Type>();
			// WebListViewController maps to ListViewController. The next two keys are the full
			// names of the very types they map to, so those entries resolve to the same name.
			controllerTypeNames.Add("DevExpress.ExpressApp.Web.SystemModule.WebListViewController", typeof(ListViewController));
			controllerTypeNames.Add("DevExpress.ExpressApp.Web.WebDeleteObjectsViewController", typeof(DevExpress.ExpressApp.Web.WebDeleteObjectsViewController));
			controllerTypeNames.Add("DevExpress.ExpressApp.Web.WebLinkUnlinkController", typeof(DevExpress.ExpressApp.Web.WebLinkUnlinkController));
			ModelConverterHelper.UpdateControllerNames(rootNode, controllerTypeNames);
		}
	}
}
