using System;
using System.Text;

namespace DevExpress.XtraSpellChecker.Native {
	/// <summary>
	/// Words one edit away that the dictionaries hold: a letter deleted, two neighbours swapped, a
	/// letter replaced or inserted from the alphabet, or a space inserted (both parts must be words).
	/// </summary>
	public class NearMissStrategy {
		string word;
		DictionaryHelper dictionaryHelper;
		SuggestionCollection suggestions;
		int distance;
		public NearMissStrategy(string word, DictionaryHelper dictionaryHelper) {
			this.word = word;
			this.dictionaryHelper = dictionaryHelper;
		}
		/// <summary>
		/// Keeps the candidates whose distance (DictionaryHelper.CalcDistance) is at most the given
		/// one.
		/// </summary>
		public SuggestionCollection GetSuggestions(int distance) {
			this.suggestions = new SuggestionCollection();
			this.distance = distance;
			Alphabet alphabet = dictionaryHelper.Alphabet;
			for(int i = 0; i < word.Length; i++) {
				TryCandidate(word.Remove(i, 1));
				if(i + 1 < word.Length)
					TryCandidate(word.Substring(0, i) + word[i + 1] + word[i] + word.Substring(i + 2));
				for(int j = 0; j < alphabet.Count; j++)
					TryCandidate(word.Substring(0, i) + alphabet[j] + word.Substring(i + 1));
				if(i > 0)
					TryCandidate(word.Insert(i, " "));
			}
			for(int i = 0; i <= word.Length; i++)
				for(int j = 0; j < alphabet.Count; j++)
					TryCandidate(word.Insert(i, alphabet[j].ToString()));
			return suggestions;
		}
		void TryCandidate(string candidate) {
			if(candidate.Length == 0 || candidate == word || suggestions.Contains(candidate) || !dictionaryHelper.FindWord(candidate))
				return;
			int candidateDistance = dictionaryHelper.CalcDistance(word, candidate);
			if(candidateDistance <= distance)
				suggestions.Add(new SuggestionBase(candidate, candidateDistance));
		}
	}
}
