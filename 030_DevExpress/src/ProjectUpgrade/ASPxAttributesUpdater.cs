using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
	/// <summary>
	/// Renames one attribute of one control tag in pages, e.g. Name to ID of PivotGridField,
	/// whatever the tag prefix.
	/// </summary>
	public class ASPxAttributesUpdater : RegExFileUpdater {
		readonly string tagName;
		readonly string oldAttributeName;
		readonly string newAttributeName;

		public ASPxAttributesUpdater(string tagName, string oldAttributeName, string newAttributeName) {
			this.tagName = tagName;
			this.oldAttributeName = oldAttributeName;
			this.newAttributeName = newAttributeName;
		}
		protected override string[] GetRegExStrings() {
			return new string[] { "<(\\w+:)?" + Regex.Escape(tagName) + "\\s[^>]*>" };
		}
		protected override string MatchPatcher(Match match) {
			return Regex.Replace(match.Value, "(\\s)" + Regex.Escape(oldAttributeName) + "(\\s*=)", "$1" + newAttributeName + "$2", RegexOptions.IgnoreCase);
		}
		public override string[] ProcessedExtensions {
			get { return new string[] { "aspx", "ascx", "master", "skin" }; }
		}
	}
}
