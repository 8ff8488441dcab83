/*
 * Edits TimeSpan properties in a text box and parses the entered text back into a TimeSpan.
 */
using System;
using System.ComponentModel;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Xpo;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	[PropertyEditor(typeof(TimeSpan))]
	public class TimeSpanPropertyEditor : TextBoxPropertyEditor, ITestable {
		protected override object GetControlValueCore() {
			try {
				if(Editor.Text == EmptyValue) {
					return new TimeSpan();
				}
				try {
					// A whole number means minutes, so "90" gives 01:30:00. Other text such as
					// "01:30:00" goes to TimeSpan.Parse. Any failure, including int overflow, ends
					// in a zero TimeSpan.
					return TimeSpan.FromMinutes(int.Parse(Editor.Text));
				}
				catch(FormatException) {
					return TimeSpan.Parse(Editor.Text);
				}
			}
			catch {
				return new TimeSpan();
			}
		}
		public TimeSpanPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
		}
	}
}
