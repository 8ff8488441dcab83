using System.Globalization;
using System.Reflection;
using DevExpress.AgCore;
using DevExpress.AgRichEdit.Extensions;
using DevExpress.XtraSpellChecker;
using Xunit;

// SpellCheckCommand checks the document with the en-US dictionary it reads from the files embedded
// in 005's assembly (word list, affix rules, alphabet). The command itself, and the window in which
// the user answers each misspelling, need WPF (see the README); its dictionary is built here the way
// it builds it.
public class SpellCheckDictionaryTests {
	static readonly Assembly extensions = typeof(AgColumnCountPickerAcceptEventArgs).Assembly;

	static DevExpress.AgSpellChecker.AgSpellChecker Checker() {
		var checker = new DevExpress.AgSpellChecker.AgSpellChecker { Culture = new CultureInfo("en-US") };
		var dic = new SpellCheckerISpellDictionary();
		dic.LoadFromStream(extensions.GetEmbeddedResource("dictionaries/american.xlg"), extensions.GetEmbeddedResource("dictionaries/english.aff"), extensions.GetEmbeddedResource("dictionaries/englishalphabet.txt"));
		dic.Culture = checker.Culture;
		checker.Dictionaries.Add(dic);
		return checker;
	}

	[Fact]
	public void EmbeddedDictionaryLoadsAndFindsAffixedWords() {
		var checker = Checker();
		var dic = (SpellCheckerISpellDictionary)checker.Dictionaries[0];
		Assert.True(dic.Loaded);
		// Affixed forms come from the rules: plural, past, -ing, -er, -ly, un-, re-.
		foreach(string word in new[] { "copies", "boxes", "saved", "printing", "user", "quickly", "unable", "redo", "days" })
			Assert.True(dic.FindWord(word), word);
		Assert.False(dic.FindWord("saveing"));
	}
}
