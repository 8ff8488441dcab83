/*
 * Both dictionaries are added to one SpellCheckerBase. A DictionaryHelper over the checker's
 * dictionary collection answers the look-ups and feeds SuggestionsCalculator. Its results are
 * sorted and cut to the checker's SuggestionCount. A final Check reports each unknown word through
 * the NotInDictionaryWordFound handler.
 */
using System;
using System.Globalization;
using System.IO;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Native;

// Loads a plain word list and an ISpell dictionary (word list with affix flags, affix file,
// alphabet) from dictionaries/, then looks words up, asks for suggestions and checks a sentence.
class Program {
	static Stream Open(string name) {
		// Paths are resolved against the executable's folder rather than the current directory,
		// and File.OpenRead throws if a file is missing.
		return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "dictionaries", name));
	}
	static void Main(string[] args) {
		CultureInfo english = new CultureInfo("en-US");
		SpellCheckerDictionary names = new SpellCheckerDictionary(string.Empty, english);
		names.LoadFromStream(Open("names.txt"));
		SpellCheckerISpellDictionary words = new SpellCheckerISpellDictionary();
		words.Culture = english;
		// The streams go in this order: word list with flags, affix rules, alphabet.
		words.LoadFromStream(Open("english.dic"), Open("english.aff"), Open("englishalphabet.txt"));
		Console.WriteLine("word list: {0} words; ISpell dictionary: {1} words after affix expansion", names.WordCount, words.WordCount);

		SpellCheckerBase checker = new SpellCheckerBase();
		checker.Culture = english;
		checker.Dictionaries.Add(words);
		checker.Dictionaries.Add(names);
		// Look-ups search every dictionary in the checker's collection, so a name from the plain
		// list is found as well as an ISpell word.
		DictionaryHelper helper = new DictionaryHelper(checker.Dictionaries, english, true);
		foreach(string word in new string[] { "lovelace", "rewriting", "unknown", "correction", "correctly", "tried", "writting" })
			Console.WriteLine("look-up {0,-12} {1}", word, helper.FindWord(word) ? "found" : "not found");

		foreach(string word in new string[] { "recieve", "programm", "beleive", "anlytical" }) {
			SuggestionCollection suggestions = new SuggestionCollection();
			SuggestionsCalculator.CalcSuggestions(word, helper, suggestions);
			suggestions.Sort(new SuggestionsComparer());
			Console.Write("suggest {0,-10}", word);
			// Stops at whichever is smaller, the suggestions found or the checker's
			// SuggestionCount.
			for(int i = 0; i < suggestions.Count && i < checker.SuggestionCount; i++)
				Console.Write(" {0} ({1})", suggestions[i].Suggestion, suggestions[i].Distance);
			Console.WriteLine();
		}

		string text = "Ada Lovelace wrote the frist program for the analytical engin";
		checker.NotInDictionaryWordFound += delegate(object sender, NotInDictionaryWordFoundEventArgs e) {
			Console.WriteLine("not in dictionary: {0} -> {1}", e.Word, e.Suggestion);
			e.Handled = true;
		};
		Console.WriteLine("check:   " + text);
		Console.WriteLine("result:  " + checker.Check(text));
	}
}
