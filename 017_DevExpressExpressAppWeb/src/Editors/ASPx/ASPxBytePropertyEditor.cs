/*
 * Registers an editor for Byte properties that reuses the integer editor from
 * ASPxIntPropertyEditor unchanged.
 */
using System;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[PropertyEditor(typeof(Byte))]
	public class ASPxBytePropertyEditor : ASPxIntPropertyEditor {
		public ASPxBytePropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }
	}
}
