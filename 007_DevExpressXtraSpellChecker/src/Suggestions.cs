using System;
using System.Collections.Generic;
using DevExpress.XtraSpellChecker.Native;

namespace DevExpress.XtraSpellChecker {
	public class SuggestionBase {
		string suggestion;
		int distance;
		public SuggestionBase(string suggestion, int distance) {
			this.suggestion = suggestion;
			this.distance = distance;
		}
		public string Suggestion { get { return suggestion; } }
		public int Distance { get { return distance; } }
	}
	public class SuggestionCollection : List<SuggestionBase> {
		public bool Contains(string suggestion) {
			for(int i = 0; i < Count; i++)
				if(this[i].Suggestion == suggestion)
					return true;
			return false;
		}
	}
	/// <summary>
	/// Closest first; equal distances in alphabetical order, so the order does not depend on how
	/// the suggestions were found.
	/// </summary>
	public class SuggestionsComparer : IComparer<SuggestionBase> {
		public int Compare(SuggestionBase x, SuggestionBase y) {
			int result = x.Distance.CompareTo(y.Distance);
			return result != 0 ? result : string.CompareOrdinal(x.Suggestion, y.Suggestion);
		}
	}
	public static class SuggestionsCalculator {
		/// <summary>
		/// Phonetic suggestions first, then near misses not found already. No distance limit is
		/// applied here; the checker trims by its own LevenshteinDistance.
		/// </summary>
		public static void CalcSuggestions(string word, DictionaryHelper dictionaryHelper, SuggestionCollection suggestions) {
			dictionaryHelper.GetDoubleMetaphoneSuggs(word, suggestions, int.MaxValue);
			SuggestionCollection nearMisses = dictionaryHelper.GetNearMissSuggestions(word, int.MaxValue);
			for(int i = 0; i < nearMisses.Count; i++)
				if(!suggestions.Contains(nearMisses[i].Suggestion))
					suggestions.Add(nearMisses[i]);
		}
	}
}
