/*
 * Finds the words of a copy of the text, has the rules controller check each one, and lets each
 * error's handler edit the text through DoSpellCheckOperation before the search goes on.
 * MoveToNextWord and DoSpellCheckOperation share position: an operation sets where the next word
 * search starts in the edited text.
 */
using System;
using System.Text;
using DevExpress.XtraSpellChecker.Native;
using DevExpress.XtraSpellChecker.Parser;
using DevExpress.XtraSpellChecker.Rules;

namespace DevExpress.XtraSpellChecker.Strategies {
	/// <summary>
	/// Walks a text word by word (letters, and apostrophes between letters); each error the rules
	/// find is handled at once, and the chosen operation changes the text.
	/// </summary>
	public class SearchStrategy {
		SpellCheckerBase spellChecker;
		StringBuilder text;
		DictionaryHelper dictionaryHelper;
		SpellCheckerRulesController rulesController;
		Position wordStartPosition;
		Position currentPosition;
		string checkedWord = string.Empty;
		/// <summary>
		/// The index in text where the next word search begins.
		/// </summary>
		int position;
		bool cancelled;
		public SearchStrategy(SpellCheckerBase spellChecker, string text) {
			this.spellChecker = spellChecker;
			this.text = new StringBuilder(text);
			// The culture is read here, so later changes to SpellChecker.Culture do not reach this
			// strategy.
			this.dictionaryHelper = new DictionaryHelper(spellChecker.Dictionaries, spellChecker.Culture, true);
			this.rulesController = new SpellCheckerRulesController(this);
		}
		public SpellCheckerBase SpellChecker { get { return spellChecker; } }
		public SpellCheckerRulesController RulesController { get { return rulesController; } }
		public DictionaryHelper DictionaryHelper { get { return dictionaryHelper; } }
		public virtual bool NeedSuggestions { get { return true; } }
		public string Text { get { return text.ToString(); } }
		public string CheckedWord { get { return checkedWord; } }
		public Position WordStartPosition { get { return wordStartPosition; } }
		/// <summary>
		/// Just after the checked word.
		/// </summary>
		public Position CurrentPosition { get { return currentPosition; } }
		/// <summary>
		/// Resetting position and cancelled lets a second call walk the text again from the start,
		/// earlier edits included.
		/// </summary>
		public virtual void Check() {
			position = 0;
			cancelled = false;
			while(!cancelled && MoveToNextWord()) {
				SpellCheckErrorBase error = RulesController.CheckWord();
				if(error != null)
					error.HandleError();
			}
		}
		bool MoveToNextWord() {
			while(position < text.Length && !char.IsLetter(text[position]))
				position++;
			if(position == text.Length)
				return false;
			int start = position;
			// An apostrophe stays only with a letter after it: "don't." gives "don't", "dogs'"
			// gives "dogs".
			while(position < text.Length && (char.IsLetter(text[position]) || (text[position] == '\'' && position + 1 < text.Length && char.IsLetter(text[position + 1]))))
				position++;
			checkedWord = text.ToString(start, position - start);
			wordStartPosition = new IntPosition(start);
			currentPosition = new IntPosition(position);
			return true;
		}
		/// <summary>
		/// Call only after a word is found; before that WordStartPosition is null.
		/// </summary>
		public virtual void DoSpellCheckOperation(SpellCheckOperation operation, string suggestion) {
			int start = ((IntPosition)WordStartPosition).Value;
			switch(operation) {
				case SpellCheckOperation.Change:
					text.Remove(start, CheckedWord.Length).Insert(start, suggestion);
					// Resumes after the replacement, so it isn't checked again: "teh cat" changed
					// to "the" resumes at 3.
					position = start + suggestion.Length;
					break;
				case SpellCheckOperation.Delete:
					text.Remove(start, CheckedWord.Length);
					// Resumes where the word was, so what now follows is read next.
					position = start;
					break;
				case SpellCheckOperation.AddToDictionary:
					DictionaryHelper.AddWord(CheckedWord);
					break;
				case SpellCheckOperation.Cancel:
					cancelled = true;
					break;
			}
		}
	}
}
