/*
 * Checks how SpellCheckerBase treats unknown words: which suggestions it prepares, how
 * LevenshteinDistance and SuggestionCount trim them, and what the NotInDictionaryWordFound
 * handler's Handled and Result decide. Checker wires a four-word English dictionary and records
 * every PrepareSuggestions call as "word: suggestion distance|...".
 */
using System.Collections.Generic;
using DevExpress.XtraSpellChecker;
using Xunit;
using static SpellChecker.Tests.DictionaryTests;

namespace SpellChecker.Tests {
	public class CheckTests {
		static SpellCheckerBase Checker(List<string> prepared) {
			SpellCheckerBase checker = new SpellCheckerBase();
			checker.Culture = English;
			SpellCheckerDictionary words = WordList(English, "i", "receive", "relieve", "mail");
			words.FillAlphabetFromStream(Text("abcdefghijklmnopqrstuvwxyz"));
			checker.Dictionaries.Add(words);
			checker.PrepareSuggestions += (s, e) => prepared.Add(e.Word + ": " + SuggestionTests.Join(e.Suggestions));
			return checker;
		}

		[Fact]
		public void NotInDictionaryWordIsChangedToTheBestSuggestion() {
			List<string> prepared = new List<string>();
			SpellCheckerBase checker = Checker(prepared);
			checker.NotInDictionaryWordFound += (s, e) => e.Handled = true;
			// recieve is one substitution from relieve but two from receive, so relieve wins; mial
			// reaches mail only by swapping two letters, scored 2; "I" produces no entry.
			Assert.Equal("I relieve mail.", checker.Check("I recieve mial."));
			Assert.Equal(new[] { "recieve: relieve 1|receive 2", "mial: mail 2" }, prepared);
		}

		[Fact]
		public void SuggestionsAreTrimmedByDistanceAndCount() {
			List<string> prepared = new List<string>();
			SpellCheckerBase checker = Checker(prepared);
			// A limit of 1 drops receive at distance 2; the later wider limit with SuggestionCount
			// 1 keeps only the best one. With no handler the text is left as is, yet suggestions
			// are still prepared.
			checker.LevenshteinDistance = 1;
			checker.Check("recieve");
			checker.LevenshteinDistance = 4;
			checker.SuggestionCount = 1;
			checker.Check("recieve");
			Assert.Equal(new[] { "recieve: relieve 1", "recieve: relieve 1" }, prepared);
		}

		[Fact]
		public void UnhandledErrorLeavesTheTextAndAddedWordIsNotReportedAgain() {
			List<string> prepared = new List<string>();
			SpellCheckerBase checker = Checker(prepared);
			SpellCheckerCustomDictionary custom = new SpellCheckerCustomDictionary(string.Empty, English);
			checker.Dictionaries.Add(custom);
			List<string> found = new List<string>();
			// Only zorp is handled; its AddToDictionary result puts it in the custom dictionary,
			// so the second zorp is not reported. mial is unhandled, so its Result has no effect
			// and the word stays.
			checker.NotInDictionaryWordFound += (s, e) => {
				found.Add(e.Word);
				e.Handled = e.Word == "zorp";
				e.Result = SpellCheckOperation.AddToDictionary;
			};
			Assert.Equal("zorp mial zorp", checker.Check("zorp mial zorp"));
			Assert.Equal(new[] { "zorp", "mial" }, found);
			Assert.True(custom.FindWord("zorp"));
		}
	}
}
