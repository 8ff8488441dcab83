/*
 * Shows byte array properties through the string text-box editor, which the constructor forces
 * read-only by setting a named ReadOnly item to true.
 */
using System;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(Byte[]))]
	public class ByteArrayPropertyEditor : StringPropertyEditor {
		public ByteArrayPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			ReadOnly.SetItemValue("WebByteArrayPropertyEditor", true);
		}
	}
}
