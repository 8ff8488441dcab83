/*
 * Edits TimeSpan properties as text: a bare integer is read as minutes, other text as TimeSpan
 * text, and empty or unparseable text as zero.
 */
using System;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[PropertyEditor(typeof(TimeSpan))]
	public class ASPxTimeSpanPropertyEditor: ASPxStringPropertyEditor {
		protected override object GetControlValueCore() {
			try {
				if(Editor.Text == EmptyValue) {
					return new TimeSpan(0);
				}
				try {
					// For example, "90" becomes 1:30:00, while "01:30" fails int.Parse and falls
					// through to TimeSpan.Parse.
					return TimeSpan.FromMinutes(int.Parse(Editor.Text));
				}
				catch(FormatException) {
					return TimeSpan.Parse(Editor.Text);
				}
			}
			catch {
				return new TimeSpan(0);
			}
		}
		public ASPxTimeSpanPropertyEditor(Type objectType, DictionaryNode info) : base(objectType, info) { }

	}
}
