using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
	/// <summary>
	/// Adds a reference to the prerequisite assembly before each reference to the requisite one.
	/// Does nothing if the prerequisite is already referenced in any form listed in
	/// ReferencesRegExesPatterns.
	/// </summary>
	public abstract class AddNewPrerequisiteReferenceFileUpdaterBase : RegExFileUpdater {
		protected abstract string PrerequisiteFormatString { get; }
		protected abstract string RequisiteFormatString { get; }
		protected abstract string[] ReferencesRegExesPatterns { get; }


		protected virtual bool ReplaceOldReference {
			get { return false; }
		}
		protected virtual string[] ConditionsFormatStrings {
			get { return null; }
		}

		protected virtual string PrerequisiteMatchRegEx {
			get { return FileUpdaterHelper.ConvertFormatToRegEx(PrerequisiteFormatString); }
		}
		protected virtual string RequisiteFileRegEx {
			get { return FileUpdaterHelper.ConvertFormatToRegEx(RequisiteFormatString); }
		}
		protected override string DoProcess(string text) {
			foreach(string regExPattern in ReferencesRegExesPatterns) {
				// A single existing prerequisite reference anywhere in the text blocks every
				// insertion, so running the updater again on its own output adds nothing.
				if(Regex.IsMatch(text, String.Format(regExPattern, PrerequisiteMatchRegEx), RegexOptions)) {
					return text;
				}
			}		
			// Where conditions are given, the prerequisite is added only if each of those
			// references is present too.
			if(ConditionsFormatStrings != null) {
				foreach(string condition in ConditionsFormatStrings) {
					bool found = false;
					foreach(string regExPattern in ReferencesRegExesPatterns)
						found |= Regex.IsMatch(text, String.Format(regExPattern, FileUpdaterHelper.ConvertFormatToRegEx(condition)), RegexOptions);
					if(!found)
						return text;
				}
			}
			return base.DoProcess(text);
		}
		protected override string[] GetRegExStrings() {
			ArrayList list = new ArrayList();
			foreach(string regExPattern in ReferencesRegExesPatterns) {
				// {0} in each pattern receives the requisite regex, so each match is one complete
				// requisite reference element.
				list.Add(string.Format(regExPattern, RequisiteFileRegEx));
			}
			return (string[])list.ToArray(typeof(string));
		}
		protected override RegexOptions RegexOptions {
			get { return RegexOptions.IgnoreCase | RegexOptions.Singleline; }
		}
		protected override string MatchPatcher(Match match) {
			// The requisite name with the target version in its {0} is used as a pattern and
			// replaced by the prerequisite name, so the copy keeps the element's other attributes.
			// E.g. "DevExpress.Utils.v9.1" becomes "DevExpress.Data.v9.1".
			string prerequisireText = Regex.Replace(match.ToString(), String.Format(RequisiteFormatString, FileUpdaterHelper.Version),
				new MatchEvaluator(AssemblyMatchPatcher), RegexOptions);
			// The new prerequisite element goes in front of the original element, and the original
			// stays unchanged unless it is to be replaced.
			if(ReplaceOldReference)
				return prerequisireText;
			return prerequisireText + "\r\n" + match.ToString();
		}
		private string AssemblyMatchPatcher(Match match) {
			return String.Format(PrerequisiteFormatString, FileUpdaterHelper.Version);
		}

	}
}
