/*
 * Rewrites web markup so that a wrapping tag's <Controls> block becomes a ContentCollection
 * holding a named content control. For "dxtc:TabPage", the pattern matches <dxtc:TabPage ...>
 * followed by a <Controls>...</Controls> block and ending at </dxtc:TabPage>, ignoring case and
 * spanning lines. MatchPatcher swaps the first <Controls> and the last </Controls> in that match.
 * DoProcess repeats the base pass until the text stops changing.
 */
using System;
using System.Text.RegularExpressions;



namespace DevExpress.ProjectUpgrade {
	public class WebControlsTagEliminator : RegExFileUpdater {
		protected readonly string SurrowndingTag;
		protected readonly string ContentControlName;

		public WebControlsTagEliminator(string surrowndingTag, string contentControlName) {
			SurrowndingTag = surrowndingTag;
			ContentControlName = contentControlName;
		}
		protected override RegexOptions RegexOptions {
			get {
				return RegexOptions.IgnoreCase | RegexOptions.Singleline;	
			}
		}
		protected override string[] GetRegExStrings() {
			// Format expands to "<T[^>]*>\s*<Controls>.*?</Controls>.*?</T>" with T the wrapping
			// tag; the tag is inserted without regex escaping.
			return new string[] { string.Format("<{0}{1}{0}>", SurrowndingTag, "[^>]*>\\s*<Controls>.*?</Controls>.*?</") };
		}
		/// <summary>
		/// &lt;Controls&gt; becomes &lt;ContentCollection&gt;&lt;X runat="server"&gt; and
		/// &lt;/Controls&gt; becomes &lt;/X&gt;&lt;/ContentCollection&gt;, where X is the content
		/// control name. Both tag searches ignore case, and a missing tag leaves that side
		/// unchanged.
		/// </summary>
		protected override string MatchPatcher(Match match) {
			string startTag = "<Controls>";
			string endTag = "</Controls>";
			string originalMatch = match.ToString();
			int start = originalMatch.IndexOf(startTag, StringComparison.InvariantCultureIgnoreCase);
			if (start >= 0) {
				originalMatch = originalMatch.Remove(start, startTag.Length);
				originalMatch = originalMatch.Insert(start, "<ContentCollection><" + ContentControlName + " runat=\"server\">");
			}
			int end = originalMatch.LastIndexOf(endTag, StringComparison.InvariantCultureIgnoreCase);
			if (end >= 0) {
				originalMatch = originalMatch.Remove(end, endTag.Length);
				originalMatch = originalMatch.Insert(end, "</" + ContentControlName + "></ContentCollection>");
			}
			return originalMatch;
		}
		public override string[] ProcessedExtensions {
			get {
				return new string[] { "aspx", "ascx", "master", "skin" };
			}
		}
		/// <summary>
		/// Runs the base pass again on its own output until the text comes back unchanged, so
		/// matches one pass left behind are also rewritten.
		/// </summary>
		protected override string DoProcess(string text) {
			string process = text;
			while(true) {
				string newProcess = base.DoProcess(process);
				if(newProcess == process) return process;
				process = newProcess;
			}
		}
	}
}
