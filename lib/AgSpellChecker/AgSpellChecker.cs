using System;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Native;

namespace DevExpress.AgSpellChecker {
	/// <summary>
	/// Spell checker of the Silverlight controls: holds the dictionaries of its Culture and checks
	/// the text of a control whose class has a text controller registered with
	/// SpellCheckTextControllersManager; the checked text, with the chosen changes, is written back.
	/// </summary>
	public class AgSpellChecker : SpellCheckerBase {
		/// <summary>
		/// Declared here too, so that a string is checked as text and not taken for a control.
		/// </summary>
		public new string Check(string text) {
			return base.Check(text);
		}
		public void Check(object control) {
			if(control == null)
				throw new ArgumentNullException("control");
			ISpellCheckTextController controller = SpellCheckTextControllersManager.Default.CreateController(control);
			if(controller == null)
				throw new NotSupportedException("No spell check text controller is registered for " + control.GetType().FullName);
			string text = controller.Text;
			string checkedText = base.Check(text);
			if(checkedText != text)
				controller.Text = checkedText;
		}
	}
}
