/*
 * Handles a word that no dictionary contains. When the base class's HandleError calls
 * ProcessErrorUsingEvent, suggestions are computed if the strategy asks for them. They are then
 * sorted, filtered by distance and trimmed to a count, and the checker's not-in-dictionary event
 * is raised. The Result and Suggestion left in the event args become this error's values. The
 * strategy applies them only when the event reports Handled.
 */
using System;
using DevExpress.XtraSpellChecker.Strategies;
using DevExpress.XtraSpellChecker.Parser;


namespace DevExpress.XtraSpellChecker.Rules {
	public class NotInDictionaryWordError : SpellCheckErrorBase {
		public NotInDictionaryWordError(SearchStrategy strategy)
			: base(strategy) {
			Result = SpellCheckOperation.Change;
		}
		protected override bool ProcessErrorUsingEvent() {
			return NotInDictionaryWordFound();
		}
		protected virtual bool NotInDictionaryWordFound() {
			if(SearchStrategy.NeedSuggestions)
				PopulateSuggestionsList();
			return OnNotInDictionaryWordFound();
		}
		protected virtual void PopulateSuggestionsList() {
			SuggestionsCalculator.CalcSuggestions(WrongWord, SearchStrategy.DictionaryHelper, Suggestions);
			Suggestions.Sort(new SuggestionsComparer());
			// The loop runs backwards so that RemoveAt does not shift entries it has not yet
			// visited. Any suggestion farther away than the checker's Levenshtein limit is
			// dropped.
			for(int i = Suggestions.Count - 1; i >= 0; i--) {
				if(Suggestions[i].Distance > SpellChecker.LevenshteinDistance)
					Suggestions.RemoveAt(i);
			}
			// Entries are removed from the end, so the first SuggestionCount in sorted order
			// survive. For example, 7 entries with a limit of 5 keep the first 5.
			while(Suggestions.Count > SpellChecker.SuggestionCount)
				Suggestions.RemoveAt(Suggestions.Count - 1);
			SpellChecker.OnPrepareSuggestions(new PrepareSuggestionsEventArgs(WrongWord, Suggestions));
		}
		protected virtual bool OnNotInDictionaryWordFound() {
			SpellCheckOperation result = SpellCheckOperation.Change;
			// The first suggestion is the default replacement. With no suggestions, the wrong word
			// itself is offered.
			string suggestion = (Suggestions.Count > 0) ? Suggestions[0].Suggestion : this.WrongWord;
			bool handled = false;
			NotInDictionaryWordFoundEventArgs e = new NotInDictionaryWordFoundEventArgs(WrongWord, Suggestions, result, suggestion, StartPosition, new IntPosition(WrongWord.Length), handled);
			SpellChecker.OnNotInDictionaryWordFound(e);
			Result = e.Result;
			Suggestion = e.Suggestion;
			return e.Handled;
		}
	}
}
