/*
 * Edits string properties in a text box capped at the model's MaxLength. A nonzero RowCount
 * switches it to a multi-line box with that many rows, and empty input is stored as null.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.TestScripts;

 namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(String))]
	public class StringPropertyEditor : TextBoxPropertyEditor, ITestable {
		private int rowCount;
		protected override WebControl CreateEditModeControlCore() {
			TextBox result = (TextBox)base.CreateEditModeControlCore();
			result.MaxLength = MaxLength;
			if(rowCount != 0) {
				result.TextMode = TextBoxMode.MultiLine;
				result.Rows = rowCount;
			}
			return result;
		}
		protected override object GetControlValueCore() {
			if(string.IsNullOrEmpty(Editor.Text)) {
				return null;
			}
			else {
				return Editor.Text;
			}
		}
		public StringPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			rowCount = InfoWrapper.RowCount;
		}
		/// <summary>
		/// Seeded from the model in the constructor; a change only affects controls created
		/// afterwards.
		/// </summary>
		public int RowCount {
			get { return rowCount; }
			set { rowCount = value; }
		}
	}
}
