/*
 * Holds a checker's settings, its dictionary list and two events, and checks a string. Check hands
 * the checker and the text to a new SearchStrategy, which walks the words, applies the operations
 * handlers choose and returns the edited text. The event args carry a word and its suggestions out
 * to handlers; NotInDictionaryWordFoundEventArgs also carries back the operation and replacement
 * they pick.
 */
using System;
using System.Globalization;
using DevExpress.XtraSpellChecker.Parser;
using DevExpress.XtraSpellChecker.Strategies;

namespace DevExpress.XtraSpellChecker {
	/// <summary>
	/// SearchStrategy.DoSpellCheckOperation has no case for Ignore, so the text stays as it is and
	/// the walk goes on after the word.
	/// </summary>
	public enum SpellCheckOperation {
		Change,
		Delete,
		Ignore,
		AddToDictionary,
		Cancel
	}
	public delegate void PrepareSuggestionsEventHandler(object sender, PrepareSuggestionsEventArgs e);
	public delegate void NotInDictionaryWordFoundEventHandler(object sender, NotInDictionaryWordFoundEventArgs e);
	/// <summary>
	/// Suggestions returns the very collection given to the constructor, so a handler can add to it
	/// or remove from it.
	/// </summary>
	public class PrepareSuggestionsEventArgs : EventArgs {
		string word;
		SuggestionCollection suggestions;
		public PrepareSuggestionsEventArgs(string word, SuggestionCollection suggestions) {
			this.word = word;
			this.suggestions = suggestions;
		}
		public string Word { get { return word; } }
		public SuggestionCollection Suggestions { get { return suggestions; } }
	}
	/// <summary>
	/// A handler that sets Handled has its Result applied with its Suggestion at once.
	/// </summary>
	public class NotInDictionaryWordFoundEventArgs : EventArgs {
		string word;
		SuggestionCollection suggestions;
		SpellCheckOperation result;
		string suggestion;
		Position startPosition;
		Position length;
		bool handled;
		public NotInDictionaryWordFoundEventArgs(string word, SuggestionCollection suggestions, SpellCheckOperation result, string suggestion, Position startPosition, Position length, bool handled) {
			this.word = word;
			this.suggestions = suggestions;
			this.result = result;
			this.suggestion = suggestion;
			this.startPosition = startPosition;
			this.length = length;
			this.handled = handled;
		}
		public string Word { get { return word; } }
		public SuggestionCollection Suggestions { get { return suggestions; } }
		public Position StartPosition { get { return startPosition; } }
		public Position Length { get { return length; } }
		public SpellCheckOperation Result {
			get { return result; }
			set { result = value; }
		}
		public string Suggestion {
			get { return suggestion; }
			set { suggestion = value; }
		}
		public bool Handled {
			get { return handled; }
			set { handled = value; }
		}
	}
	/// <summary>
	/// Checks text against the dictionaries of its Culture and the culture-invariant ones.
	/// </summary>
	public class SpellCheckerBase {
		/// <summary>
		/// CurrentCulture is read once, when the checker is created; later changes to the thread's
		/// culture do not reach it.
		/// </summary>
		CultureInfo culture = CultureInfo.CurrentCulture;
		DictionaryCollection dictionaries = new DictionaryCollection();
		int levenshteinDistance = 4;
		int suggestionCount = 5;
		PrepareSuggestionsEventHandler prepareSuggestions;
		NotInDictionaryWordFoundEventHandler notInDictionaryWordFound;
		public CultureInfo Culture {
			get { return culture; }
			set { culture = value; }
		}
		public DictionaryCollection Dictionaries { get { return dictionaries; } }
		/// <summary>
		/// Suggestions farther than this are dropped.
		/// </summary>
		public int LevenshteinDistance {
			get { return levenshteinDistance; }
			set { levenshteinDistance = value; }
		}
		/// <summary>
		/// Neither setter checks its value, so zero or negative numbers are stored as given.
		/// </summary>
		public int SuggestionCount {
			get { return suggestionCount; }
			set { suggestionCount = value; }
		}
		public event PrepareSuggestionsEventHandler PrepareSuggestions { add { prepareSuggestions += value; } remove { prepareSuggestions -= value; } }
		public event NotInDictionaryWordFoundEventHandler NotInDictionaryWordFound { add { notInDictionaryWordFound += value; } remove { notInDictionaryWordFound -= value; } }
		protected internal virtual void OnPrepareSuggestions(PrepareSuggestionsEventArgs e) {
			if(prepareSuggestions != null)
				prepareSuggestions(this, e);
		}
		/// <summary>
		/// Handlers run in the order they were attached, all on the same args, so a later one sees,
		/// and may overwrite, the Result, Suggestion and Handled set by an earlier one.
		/// </summary>
		protected internal virtual void OnNotInDictionaryWordFound(NotInDictionaryWordFoundEventArgs e) {
			if(notInDictionaryWordFound != null)
				notInDictionaryWordFound(this, e);
		}
		/// <summary>
		/// Returns the text with the operations the handlers chose applied.
		/// </summary>
		public virtual string Check(string text) {
			// Each call copies the text into a fresh strategy, and the returned string holds every
			// edit made to that copy.
			SearchStrategy strategy = new SearchStrategy(this, text);
			strategy.Check();
			return strategy.Text;
		}
	}
}
