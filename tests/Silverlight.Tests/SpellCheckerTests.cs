/*
 * Registers NoteController for Note and checks a StickyNote, whose controller is found through its
 * base class, as well as a plain string. Checker builds a spell checker over a three-word list
 * that accepts suggestions automatically.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Native;
using Xunit;

// The Silverlight spell checker: a control's text is checked through the controller registered
// for its class (or a base class), and the chosen changes are written back.
public class SpellCheckerTests {
	class Note { public string Body; }
	class StickyNote : Note { }
	class NoteController : ISpellCheckTextController {
		readonly Note note;
		public NoteController(Note note) { this.note = note; }
		public string Text { get { return note.Body; } set { note.Body = value; } }
	}

	/// <summary>
	/// Marking every unknown word handled makes the checker replace it with its best suggestion, as
	/// the corrected Body below shows.
	/// </summary>
	static DevExpress.AgSpellChecker.AgSpellChecker Checker() {
		var checker = new DevExpress.AgSpellChecker.AgSpellChecker { Culture = new CultureInfo("en-US") };
		var words = new SpellCheckerDictionary(string.Empty, checker.Culture);
		words.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("buy\nmilk\nbread")));
		words.FillAlphabetFromStream(new MemoryStream(Encoding.UTF8.GetBytes("abcdefghijklmnopqrstuvwxyz")));
		checker.Dictionaries.Add(words);
		checker.NotInDictionaryWordFound += (s, e) => e.Handled = true;
		return checker;
	}

	[Fact]
	public void ControlTextIsCheckedAndCorrected() {
		// The registration goes to a shared default manager, so it stays in place for later tests
		// too.
		SpellCheckTextControllersManager.Default.RegisterClass(typeof(Note), typeof(NoteController));
		var checker = Checker();
		var note = new StickyNote { Body = "buy mlik and bred" };
		checker.Check(note);
		Assert.Equal("buy milk and bread", note.Body);
		Assert.Equal("buy milk", checker.Check("buy mlik"));
	}

	[Fact]
	public void ControlWithoutControllerIsRefused() {
		// A Uri has no controller registered for its class or its bases, so the checker refuses
		// it.
		Assert.Throws<NotSupportedException>(() => Checker().Check(new Uri("http://localhost/")));
	}
}
