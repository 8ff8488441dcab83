/*
 * Shows a property whose real value is withheld: the edit control is a read-only text box holding
 * ProtectedContentText, the display value is that same text, and the read, write and read-only
 * hooks are empty, so nothing is written back.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.TestScripts;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(object), false)]
	public class ProtectedContentPropertyEditor : TextBoxPropertyEditor, IProtectedContentEditor, ITestable {
		string protectedContentText;
		protected override System.Web.UI.WebControls.WebControl CreateEditModeControlCore() {
			TextBox result = (TextBox)base.CreateEditModeControlCore();
			result.ReadOnly = true;
			// The text is copied once, when the control is created, so ProtectedContentText has to
			// be set before this runs.
			result.Text = protectedContentText;
			return result;
		}
		protected override void ReadEditModeValueCore() {
		}
		protected override void WriteValueCore() {
		}
		protected override void ApplyReadOnly() {
		}
		protected override object GetControlValueCore() {
			throw new InvalidOperationException();
		}
		protected override string GetPropertyDisplayValue() {
			return protectedContentText;
		}
		public ProtectedContentPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			// Set in the constructor so it is already in effect when CreateEditModeControlCore
			// builds the control.
			skipEditModeDataBind = true;
		}
		public string ProtectedContentText {
			get { return protectedContentText; }
			set { protectedContentText = value; }
		}
	}
}
