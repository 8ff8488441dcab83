using System;
using DevExpress.XtraSpellChecker.Strategies;

namespace DevExpress.XtraSpellChecker.Rules {
	/// <summary>
	/// Applies the rules to the word the strategy stands on.
	/// </summary>
	public class SpellCheckerRulesController {
		SearchStrategy strategy;
		public SpellCheckerRulesController(SearchStrategy strategy) {
			this.strategy = strategy;
		}
		/// <summary>
		/// Null when no rule is broken.
		/// </summary>
		public virtual SpellCheckErrorBase CheckWord() {
			if(strategy.DictionaryHelper.FindWord(strategy.CheckedWord))
				return null;
			return new NotInDictionaryWordError(strategy);
		}
	}
}
