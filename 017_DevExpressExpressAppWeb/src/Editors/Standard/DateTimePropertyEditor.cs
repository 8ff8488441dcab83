/*
 * Edits DateTime properties in a text box, with DateTime.MinValue serving as the empty value both
 * ways. Blank or unparseable text reads as MinValue, and MinValue or null displays as an empty
 * string. Parsing follows the current culture.
 */
using System;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(DateTime))]
	public class DateTimePropertyEditor : TextBoxPropertyEditor, ITestable {
		protected override object GetControlValueCore() {
			if(string.IsNullOrEmpty(Editor.Text)) {
				return DateTime.MinValue;
			}
			try {
				return DateTime.Parse(Editor.Text);
			}
			catch(FormatException) {
				return DateTime.MinValue;
			}
		}
		protected override string GetPropertyDisplayValue() {
			if(PropertyValue == null || Object.Equals(PropertyValue, DateTime.MinValue)) {
				return "";
			}
			else {
				return GetFormattedValue();
			}
		}
		public DateTimePropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
		}
	}
}
