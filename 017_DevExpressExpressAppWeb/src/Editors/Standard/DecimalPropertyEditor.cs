/*
 * Edits decimal properties in a text box and displays them as currency, unless the model supplies
 * another format.
 */
using System;
using System.Globalization;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(decimal))]
	public class DecimalPropertyEditor : TextBoxPropertyEditor, ITestable {
		public const string DecimalDefaultDisplayFormat = "{0:C}";
		protected override object GetControlValueCore() {
			// NumberStyles.Any accepts currency symbols, group separators and parentheses, so
			// "$1,234.50" parses back to 1234.50 under en-US culture.
			return decimal.Parse(Editor.Text, NumberStyles.Any);
		}
		protected override string GetPropertyDisplayValue() {
			return GetFormattedValue();
		}
		public DecimalPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			if(string.IsNullOrEmpty(DisplayFormat)) {
				DisplayFormat = DecimalDefaultDisplayFormat;
			}
		}
	}
}
