/*
 * Shows a byte-array property as read-only text: the constructor locks editing, and both the
 * edit-mode control and the display value decode the bytes as UTF-8. A null value gives a null
 * control value or an empty string.
 */
using System;
using System.Text;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[PropertyEditor(typeof(Byte[]))]
	public class ASPxByteArrayPropertyEditor : ASPxStringPropertyEditor {
		public ASPxByteArrayPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) {
			ReadOnly.SetItemValue("ASPxByteArrayPropertyEditor", true);
		}
		protected override void ReadEditModeValueCore() {
			if(this.ASPxEditor != null) {
				Byte[] bytes = PropertyValue as Byte[];
				if(bytes != null) {
					ASPxEditor.Value = GetPropertyDisplayValue();
				}
				else {
					ASPxEditor.Value = null;
				}
			}
		}
		protected override string GetPropertyDisplayValue() {
			Byte[] bytes = PropertyValue as Byte[];
			if(bytes != null) {
				// Invalid UTF-8 sequences are replaced rather than thrown, so any byte content
				// yields some string.
				return Encoding.UTF8.GetString(bytes);
			}
			return "";
		}
	}
}
