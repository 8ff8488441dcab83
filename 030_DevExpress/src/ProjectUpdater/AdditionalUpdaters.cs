using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater {
	#region additional updaters for version 6.3:

	/// <summary>
	/// Adds a reference to the prerequisite assembly before each reference to the requisite one.
	/// Does nothing if the prerequisite is already referenced in any form listed in
	/// ReferencesRegExesPatterns.
	/// </summary>
	public abstract class AddNewPrerequisiteReferenceFileUpdaterBase : RegExFileUpdater {
		protected abstract string PrerequisiteFormatString { get; }
		protected abstract string RequisiteFormatString { get; }
		protected abstract string[] ReferencesRegExesPatterns { get; }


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
			// The requisite name with "v8.2" in its {0} is used as a pattern and replaced by the
			// prerequisite name, so the copy keeps the element's other attributes. E.g.
			// "DevExpress.Utils.v8.2" becomes "DevExpress.Data.v8.2".
			string prerequisireText = Regex.Replace(match.ToString(), String.Format(RequisiteFormatString, "v8.2"),
				new MatchEvaluator(AssemblyMatchPatcher), RegexOptions);
			// The new prerequisite element goes in front of the original element, and the original
			// stays unchanged.
			return prerequisireText + "\r\n" + match.ToString();
		}
		private string AssemblyMatchPatcher(Match match) {
			return String.Format(PrerequisiteFormatString, "v8.2");
		}

	}
	/// <summary>
	/// Three project-file forms are covered: an AssemblyName attribute, a self-closing Include
	/// element, and an Include element with a body up to its closing tag.
	/// </summary>
	public abstract class AddNewPrerequisiteReferenceFileUpdaterProjects : AddNewPrerequisiteReferenceFileUpdaterBase {
		protected override string[] ReferencesRegExesPatterns {
			get {
				return new string[] {
					"<Reference\\s[^>]*AssemblyName\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*/>",
					"<Reference\\s[^>]*Include\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*/>",
					"<Reference\\s[^>]*Include\\s*=\\s*\"{0}(,[^\"]+)?\"\\s*>.*?</Reference>" 
				};
			}
		}
		public override string[] ProcessedExtensions {
			get { return new string[] { "csproj", "vbproj" }; }
		}
	}
	public class AddNewPrerequisiteReferenceFileUpdater : AddNewPrerequisiteReferenceFileUpdaterProjects {
		private readonly string req;
		private readonly string pre;

		public AddNewPrerequisiteReferenceFileUpdater(string req, string pre) {
			this.req = req;
			this.pre = pre;
		}

		protected override string PrerequisiteFormatString {
			get { return pre; }
		}
		protected override string RequisiteFormatString {
			get { return req; }
		}
	}
	public class AddNewPrerequisiteToWebConfig : AddNewPrerequisiteReferenceFileUpdaterBase {
		private readonly string req;
		private readonly string pre;

		public AddNewPrerequisiteToWebConfig(string req, string pre) {
			this.req = req;
			this.pre = pre;
		}

		protected override string PrerequisiteFormatString {
			get { return pre; }
		}
		protected override string RequisiteFormatString {
			get { return req; }
		}
		
		protected override string[] ReferencesRegExesPatterns {
			get { return new string[] { "<add[^>]+assembly=\"{0}(,[^\"]+)?\"[^>]*>" }; }
		}
		
		public override string[] ProcessedExtensions {
			get { return new string[] { "config" }; }
		}
	}

	/// <summary>
	/// The regex properties are overridden directly, so the base class never reads the
	/// format-string getters here. That is why those getters can throw.
	/// </summary>
	public class AddASPxClassesAsPrerequisiteToASPxTabControl : AddNewPrerequisiteReferenceFileUpdaterBase {
		public override string[] ProcessedExtensions {
			get { return new string[] { "aspx", "ascx", "master", "skin" }; }
		}
		protected override string PrerequisiteFormatString {
			get { throw new NotSupportedException(); }
		}
		protected override string RequisiteFormatString {
			get { throw new NotSupportedException(); }
		}
		protected override string[] ReferencesRegExesPatterns {
			get {
				return new string[] { 
					"<%@\\s*Register\\s+assembly\\s*=\\s*\"DevExpress\\.Web\\.[^\"]*\"[^>]*{0}[^>]*>"
				};
			}
		}
		protected override string PrerequisiteMatchRegEx {
			get {
				return "namespace=\"DevExpress\\.Web\\.ASPxClasses\"\\s*tagprefix=\"dxw\"";
			}
		}
		protected override string RequisiteFileRegEx {
			get {
				return "namespace=\"DevExpress\\.Web\\.ASPxTabControl\"\\s*tagprefix=\"dxtc\"";
			}
		}

		/// <summary>
		/// Keeps the tab control directive and appends a copy that registers the ASPxClasses
		/// namespace under prefix dxw. The tagprefix search ignores case, but the namespace
		/// replacement does not.
		/// </summary>
		protected override string MatchPatcher(Match match) {
			string originalString = "tagprefix=\"dxtc\"";
			string matchString = match.ToString();
			string prerequisRegisterStatement = matchString.Replace("\"DevExpress.Web.ASPxTabControl\"", "\"DevExpress.Web.ASPxClasses\"");
			int eliminationTextStart = prerequisRegisterStatement.IndexOf(originalString, StringComparison.InvariantCultureIgnoreCase);
			if (eliminationTextStart > -1) {
				prerequisRegisterStatement = prerequisRegisterStatement.Remove(eliminationTextStart, originalString.Length);
				prerequisRegisterStatement = prerequisRegisterStatement.Insert(eliminationTextStart, "tagprefix=\"dxw\"");
			}
			return matchString + "\r\n" + prerequisRegisterStatement;
		}

	}
	/// <summary>
	/// Replaces a &lt;Controls&gt; wrapper inside the surrounding tag with
	/// &lt;ContentCollection&gt; and a content control element, and closes both at the end.
	/// </summary>
	public class WebControlsTagEliminator : RegExFileUpdater {
		protected readonly string SurrowndingTag;
		protected readonly string ContentControlName;

		public WebControlsTagEliminator(string surrowndingTag, string contentControlName) {
			this.SurrowndingTag = surrowndingTag;
			this.ContentControlName = contentControlName;
		}

		protected override RegexOptions RegexOptions {
			get {
				return RegexOptions.IgnoreCase | RegexOptions.Singleline;
			}
		}
		protected override string[] GetRegExStrings() {
			return new string[] { 
				"<" + SurrowndingTag + "[^>]*>\\s*<Controls>.*?</Controls>\\s*</" + SurrowndingTag + ">" 
			};
		}
		protected override string MatchPatcher(Match match) {
			string text = match.ToString();
			int tagStart = text.IndexOf("<Controls>", StringComparison.InvariantCultureIgnoreCase);
			if (tagStart >= 0) {
				text = text.Remove(tagStart, "<Controls>".Length);
				text = text.Insert(tagStart, "<ContentCollection><" + ContentControlName + " runat=\"server\">");
			}
			// The last closing tag is used, so it pairs with the first opening tag found above,
			// even when the body contains other Controls elements.
			int tagEnd = text.LastIndexOf("</Controls>", StringComparison.InvariantCultureIgnoreCase);
			if (tagEnd >= 0) {
				text = text.Remove(tagEnd, "</Controls>".Length);
				text = text.Insert(tagEnd, "</" + ContentControlName + "></ContentCollection>");
			}
			return text;
		}
		public override string[] ProcessedExtensions {
			get { return new string[] { "aspx", "ascx", "master", "skin" }; }
		}
		protected override string DoProcess(string text) {
			string result = text;
			// Do while there exists some text to change:
			while(true) {
				string tmp = base.DoProcess(result); 
				if(tmp == result) {
					return result;
				}
				result = tmp;
			}
		}
	}
	#endregion
}
