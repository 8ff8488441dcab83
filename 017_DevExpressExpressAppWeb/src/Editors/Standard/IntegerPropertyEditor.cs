/*
 * Edits Int32 properties in a text box, parsing the text and by default displaying values with
 * thousands separators.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Web.TestScripts;
using System.Globalization;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(Int32))]
	public class IntegerPropertyEditor : TextBoxPropertyEditor, ITestable {
		public const string IntDefaultDisplayFormat = "{0:N0}";
		protected override object GetControlValueCore() {
			if (AllowNull && string.IsNullOrEmpty(Editor.Text)) {
				return null;
			}
			// NumberStyles.Any accepts grouped "N0" text such as "1,234". Empty text throws when
			// AllowNull is false.
			return Int32.Parse(Editor.Text, NumberStyles.Any);
		}
		protected override string GetPropertyDisplayValue() {
			return GetFormattedValue();
		}
		public IntegerPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			if (string.IsNullOrEmpty(DisplayFormat)) {
				DisplayFormat = IntDefaultDisplayFormat;
			}
		}
	}
}
