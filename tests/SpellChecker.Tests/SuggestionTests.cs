/*
 * Tests suggestion finding over an affix-aware dictionary and the double metaphone keys behind
 * sound matches. Suggestions for a misspelling come from words that sound the same and from near
 * edits, including splitting a run-together word, and each carries a distance.
 */
using System.Collections.Generic;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Algorithms;
using DevExpress.XtraSpellChecker.Native;
using Xunit;
using static SpellChecker.Tests.DictionaryTests;

namespace SpellChecker.Tests {
	public class SuggestionTests {
		/// <summary>
		/// Builds the dictionary from the given words joined by newlines, the shared affix rules
		/// and a lowercase alphabet.
		/// </summary>
		static SpellCheckerISpellDictionary EnglishWords(params string[] words) {
			SpellCheckerISpellDictionary dictionary = new SpellCheckerISpellDictionary();
			dictionary.Culture = English;
			dictionary.LoadFromStream(Text(string.Join("\n", words)), Text(Affixes), Text("abcdefghijklmnopqrstuvwxyz"));
			return dictionary;
		}

		[Fact]
		public void SuggestionsComeFromSoundAndNearMisses() {
			DictionaryCollection dictionaries = new DictionaryCollection();
			dictionaries.Add(EnglishWords("phone", "hello", "help", "a", "lot"));
			DictionaryHelper helper = new DictionaryHelper(dictionaries, English, true);
			SuggestionCollection suggestions = new SuggestionCollection();
			SuggestionsCalculator.CalcSuggestions("fone", helper, suggestions);
			// Same sound (FN), two edits and a differing first letter.
			Assert.Equal(3, Assert.Single(suggestions).Distance);
			suggestions.Clear();
			SuggestionsCalculator.CalcSuggestions("helo", helper, suggestions);
			// SuggestionsComparer orders by ascending distance, so hello (1) comes before help
			// (2).
			suggestions.Sort(new SuggestionsComparer());
			Assert.Equal("hello 1|help 2", Join(suggestions));
			suggestions.Clear();
			SuggestionsCalculator.CalcSuggestions("alot", helper, suggestions);
			// A run-together input can be suggested as two dictionary words separated by a space.
			Assert.True(suggestions.Contains("a lot"));
		}

		[Fact]
		public void DoubleMetaphoneGivesPrimaryAndAlternateKeys() {
			DoubleMetaphoneAlgorithm algorithm = new DoubleMetaphoneAlgorithm();
			// Each case is the word, its primary key and its alternate key; a word with one
			// pronunciation gets the same key twice.
			string[][] cases = {
				new[] { "Smith", "SM0", "XMT" }, new[] { "Schmidt", "XMT", "SMT" }, new[] { "knight", "NT", "NT" },
				new[] { "phone", "FN", "FN" }, new[] { "Thomas", "TMS", "TMS" }, new[] { "edge", "AJ", "AJ" },
				new[] { "laugh", "LF", "LF" }, new[] { "Xavier", "SF", "SFR" }, new[] { "caesar", "SSR", "SSR" } };
			foreach(string[] c in cases) {
				Metaphone primary, secondary;
				algorithm.DoubleMetaphone(c[0], out primary, out secondary, English);
				Assert.Equal(c[1] + "/" + c[2], primary.Key + "/" + secondary.Key);
			}
		}

		/// <summary>
		/// Formats suggestions as "word distance" pairs joined by "|", the form the checker tests
		/// compare against.
		/// </summary>
		internal static string Join(IList<SuggestionBase> suggestions) {
			List<string> items = new List<string>();
			foreach(SuggestionBase s in suggestions)
				items.Add(s.Suggestion + " " + s.Distance);
			return string.Join("|", items);
		}
	}
}
