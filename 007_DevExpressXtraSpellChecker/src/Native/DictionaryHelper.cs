/*
 * Builds a per-culture view over a set of dictionaries for word lookup and suggestions. The
 * constructor keeps only dictionaries whose culture equals the requested one or the invariant
 * culture. It copies the first available alphabet for near-miss suggestions. Lookups succeed if
 * any kept dictionary has the word. Phonetic suggestions use the dictionaries' metaphone indexes
 * and are ranked by an edit distance that adds penalties for differing first and last characters.
 * New words go to the first custom dictionary with the exact culture.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Localization;
using DevExpress.XtraSpellChecker.Algorithms;
using System.Globalization;
namespace DevExpress.XtraSpellChecker.Native {
	public class DictionaryHelper {
		DictionaryCollection dictionaries;
		Alphabet alphabet;
		DoubleMetaphoneAlgorithm doubleMetaphoneAlgorithm;
		CultureInfo culture = CultureInfo.CurrentCulture;
		public DictionaryHelper(DictionaryCollection dictionaries, CultureInfo culture, bool useShared) {
			this.culture = culture;
			PopulateDictionariesCollection(dictionaries, useShared);
		}
		protected bool EmptyAlphabet { get { return Alphabet == null || Alphabet.Count == 0; } }
		public Alphabet Alphabet { get { return alphabet; } }
		public CultureInfo Culture { get { return culture; } }
		public DictionaryCollection Dictionaries {
			get {
				if(dictionaries == null) dictionaries = new DictionaryCollection();
				return dictionaries;
			}
		}
		protected virtual void PopulateDictionariesCollection(DictionaryCollection items, bool useShared) {
			Dictionaries.Clear();
			PopulateDictionariesCollectionCore(items);
		}
		void PopulateDictionariesCollectionCore(DictionaryCollection items) {
			for(int i = 0; i < items.Count; i++) {
				// Invariant-culture dictionaries are accepted alongside exact matches, so
				// culture-neutral word lists apply to every language.
				if(items[i].Culture.Equals(Culture) || items[i].Culture.Equals(CultureInfo.InvariantCulture))
					AddDictionaryItem(items[i]);
			}
		}
		protected virtual void AddDictionaryItem(SpellCheckerDictionaryBase dictionary) {
				Dictionaries.Add(dictionary);
				// The alphabet comes from the first dictionary that supplies one while the current
				// copy is still empty or missing; later alphabets are ignored.
				if(CanCreateAlphabet(dictionary.Alphabet))
					CreateAlphabet(dictionary.Alphabet);
		}
		protected bool CanCreateAlphabet(Alphabet alphabet) {
			return EmptyAlphabet && alphabet != null;
		}
		protected virtual void CreateAlphabet(Alphabet fAlphabet) {
			alphabet = new Alphabet();
			// Copies the letters, so later changes to that dictionary's alphabet do not affect
			// this helper.
			alphabet.AddRange(fAlphabet);
		}
		public virtual bool FindWord(string word) {
			foreach(SpellCheckerDictionaryBase dictionary in Dictionaries) {
				if(dictionary.FindWord(word)) return true;
			}
			return false;
		}
		protected int IndexByFirstChar(string word, string suggestion) {
			char w = word[0], s = suggestion[0];
			// Chars are compared by value, returning a penalty of 1 when they differ and 0 when
			// they match; the same applies to IndexByLastChar.
			if(!object.Equals(w, s))
				return 1;
			return 0;
		}
		protected int IndexByLastChar(string word, string suggestion) {
			char w = word[word.Length - 1], s = suggestion[suggestion.Length - 1];
			if(!object.Equals(w, s))
				return 1;
			return 0;
		}
		protected internal virtual int CalcDistance(string word, string suggestion) {
			int dist = LevenshteinAlgorithm.CalcDistance(word, suggestion, Culture);
			// For example, if Levenshtein returns 2 for "teh" and "the", the first chars match
			// (+0) and the last differ (+1), giving 3.
			return dist + IndexByFirstChar(word, suggestion) + IndexByLastChar(word, suggestion);
		}
		protected DoubleMetaphoneAlgorithm DoubleMetaphoneAlgorithm {
			get {
				if(doubleMetaphoneAlgorithm == null)
					doubleMetaphoneAlgorithm = new DoubleMetaphoneAlgorithm();
				return doubleMetaphoneAlgorithm;
			}
		}
		protected internal virtual void GetDoubleMetaphoneSuggs(string word, SuggestionCollection suggestions, int maxDistance) {
			if(!CanUseDoubleMetaphone())
				return;
			Metaphone key, dummy;
			DoubleMetaphoneAlgorithm.DoubleMetaphone(word, out key, out dummy, Culture);
			foreach(SpellCheckerDictionaryBase dictionary in Dictionaries) {
				// Only exact-culture dictionaries are searched here, so invariant-culture
				// dictionaries add no phonetic suggestions.
				if(dictionary.Culture.Equals(Culture)) {
					List<int> indexesByMetaphone = null;
					if(dictionary.DoubleMetaphoneIndexes.TryGetValue(key, out indexesByMetaphone)) {
					for(int i = indexesByMetaphone.Count - 1; i >= 0; i--) {
						int index = indexesByMetaphone[i];
						string suggestion = dictionary[index];
						// Skips duplicates already collected and empty entries; empty entries
						// would break the first and last character indexing in CalcDistance.
						if(!suggestions.Contains(suggestion) && string.Compare(suggestion, string.Empty) > 0) {
							int dist = CalcDistance(word, suggestion);
							// Candidates that share a key but differ too much in spelling are
							// dropped, so a smaller maxDistance yields fewer suggestions.
							if(dist <= maxDistance)
								suggestions.Add(new SuggestionBase(suggestion, dist));
						}
					}
				}
			}
			}
		}
		protected internal virtual SuggestionCollection GetNearMissSuggestions(string word, int distance) {
			// Near-miss generation needs an alphabet; without one it returns an empty collection
			// instead of failing.
			if(!EmptyAlphabet) {
				NearMissStrategy nearMiss = new NearMissStrategy(word, this);
				return nearMiss.GetSuggestions(distance);
			}
			return new SuggestionCollection();
		}
		protected virtual bool CanUseDoubleMetaphone() {
			return culture.EnglishName.Contains("English");
		}
		#region Adding word to custom dictionary
		public virtual SpellCheckerCustomDictionary GetCustomDictionary() {
			for(int i = 0; i < Dictionaries.Count; i++) {
				SpellCheckerCustomDictionary dictionary = Dictionaries[i] as SpellCheckerCustomDictionary;
				// Requires an exact culture match, so invariant-culture custom dictionaries never
				// receive added words.
				if(dictionary != null && Culture.Equals(dictionary.Culture))
					return dictionary;
			}
			return null;
		}
		public virtual void AddWord(string word) {
			SpellCheckerCustomDictionary dictionary = GetCustomDictionary();
			// When no matching custom dictionary exists, the word is silently not stored.
			if(dictionary != null)
				dictionary.AddWord(word);
		}
		#endregion
	}
}
