/*
 * Records one spell-check finding: the strategy it came from, the checked word, its start and
 * finish positions, a suggestion list and the operation to apply. The word and both positions are
 * read from the strategy in the constructor. An error must therefore be created while the strategy
 * still points at that word. HandleError lets the subclass raise its event. If that reports the
 * error handled, the chosen Result and Suggestion go back to the strategy; otherwise
 * ClientHandingError subscribers are notified.
 */
using System;
using DevExpress.XtraSpellChecker.Strategies;
using DevExpress.XtraSpellChecker.Parser;

namespace DevExpress.XtraSpellChecker.Rules {
	public abstract class SpellCheckErrorBase {
		SearchStrategy searchStrategy;
		SpellCheckOperation result;
		string suggestion;
		EventHandler clientHandingError;
		Position startPosition;
		Position finishPosition;
		SuggestionCollection suggestions = new SuggestionCollection();
		string wrongWord = string.Empty;
		public event EventHandler ClientHandingError {
			add { clientHandingError += value; }
			remove { clientHandingError -= value; }
		}
		public SpellCheckErrorBase(SearchStrategy strategy) {
			searchStrategy = strategy;
			this.FinishPosition = searchStrategy.CurrentPosition;
			this.StartPosition = SearchStrategy.WordStartPosition;
			wrongWord = strategy.CheckedWord;
		}
		public string WrongWord { get { return wrongWord; } }
		public SuggestionCollection Suggestions { get { return suggestions; } }
		protected internal SpellCheckerBase SpellChecker { get { return SearchStrategy.SpellChecker; } }
		protected internal SearchStrategy SearchStrategy { get { return searchStrategy; } }
		public string Suggestion {
			get { return suggestion; }
			set { suggestion = value; }
		}
		public Position StartPosition {
			get { return startPosition; }
			set { startPosition = value; }
		}
		public Position FinishPosition {
			get { return finishPosition; }
			set { finishPosition = value; }
		}
		public SpellCheckOperation Result {
			get { return result; }
			set { result = value; }
		}
		public SpellCheckerRulesController RulesController { get { return SearchStrategy.RulesController; } }
		public virtual void HandleError() {
			// An empty word is ignored: neither the operation nor the client event runs.
			if(this.WrongWord != string.Empty) {
				if(this.ProcessErrorUsingEvent()) {
					this.SearchStrategy.DoSpellCheckOperation(Result, Suggestion);
				}
				else RaiseClientHandlingEvent();
			}
		}
		protected virtual void RaiseClientHandlingEvent() {
			if(clientHandingError != null)
				clientHandingError(this, EventArgs.Empty);
		}
		protected abstract bool ProcessErrorUsingEvent();
		public override bool Equals(object obj) {
			// Two errors with equal start and finish positions compare equal whatever their word
			// or subclass. Otherwise object.Equals, which is reference equality, decides.
			if(obj == null || obj != null && !(obj is SpellCheckErrorBase)) return false;
			SpellCheckErrorBase spellCheckErrorBase = (SpellCheckErrorBase)obj;
			if(Position.Equals(spellCheckErrorBase.StartPosition, StartPosition) &&
				Position.Equals(spellCheckErrorBase.FinishPosition, FinishPosition))
				return true;
			return base.Equals(obj);
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
