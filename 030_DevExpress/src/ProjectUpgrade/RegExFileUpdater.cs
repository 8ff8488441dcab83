/*
 * Template for regex-based updaters. DoProcess applies each pattern from GetRegExStrings, in
 * order, to the whole text and replaces every match with what MatchPatcher returns, so later
 * patterns see earlier replacements.
 */
using System;
using System.Text.RegularExpressions;


namespace DevExpress.ProjectUpgrade {
    public abstract class RegExFileUpdater : FileUpdaterBase {
        protected abstract string[] GetRegExStrings();
        protected abstract string MatchPatcher(Match match);
        protected override string DoProcess(string text) {
            foreach(string pattern in this.GetRegExStrings()) {
                text = System.Text.RegularExpressions.Regex.Replace(text, pattern, new MatchEvaluator(MatchPatcher), 
                    RegexOptions);
            }
            return text;
        }
        protected virtual RegexOptions RegexOptions {
            get { return RegexOptions.IgnoreCase; }
        }
    }
}
