// Stand-in for the Silverlight rich-text editor's spell-check text controller: the spell checker
// reads the document's plain text and writes the corrected text back.
using System.Windows.Documents;
using DevExpress.XtraSpellChecker.Native;

namespace DevExpress.XtraRichEdit.SpellChecker {
	public class RichEditSpellCheckController : ISpellCheckTextController {
		readonly RichEditControl control;
		public RichEditSpellCheckController(RichEditControl control) {
			this.control = control;
		}
		public string Text {
			get { return control.PlainText; }
			// The plain text ends with the last paragraph's break, which the range makes again.
			set { control.DocumentRange.Text = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value; }
		}
	}
}
