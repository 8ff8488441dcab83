/*
 * Reuses the string editor unchanged, except that the constructor sets a read-only entry keyed by
 * its class name, so values are shown but not edited.
 */
using System;
using DevExpress.Web.ASPxEditors;
using System.Web.UI.WebControls;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[PropertyEditor]
	public class ASPxDefaultPropertyEditor : ASPxStringPropertyEditor {
		public ASPxDefaultPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			ReadOnly.SetItemValue("ASPxDefaultPropertyEditor", true);
		}
	}
}
