using System;
using System.Globalization;
using System.Windows;
using DevExpress.AgSpellChecker.Forms;
using DevExpress.XtraSpellChecker;

// What the spell checker's options dialog does with the page: shows the custom dictionary's
// words for editing and asks on closing whether they need saving.
static class Program {
	[STAThread]
	static void Main() {
		var spellChecker = new DevExpress.AgSpellChecker.AgSpellChecker { Culture = new CultureInfo("en-US") };
		var dictionary = new SpellCheckerCustomDictionary(string.Empty, spellChecker.Culture);
		dictionary.AddWords(new[] { "Silverlight", "dropdown", "toolbar" });
		spellChecker.Dictionaries.Add(dictionary);
		var page = new CustomDictionaryControl(spellChecker, dictionary);
		var window = new Window { Title = "Custom dictionary", Width = 300, Height = 300, Content = page };
		window.Closed += delegate { Console.WriteLine(page.NeedSave() ? "Words edited" : "No change"); };
		new Application().Run(window);
	}
}
