/*
 * Supplies updaters that add a companion reference next to an existing one, or rewrite markup, in
 * project, config and web page files. The prerequisite classes mainly describe what to look for:
 * the patterns, extensions and format strings they return are used by
 * AddNewPrerequisiteReferenceFileUpdaterBase, and the tab-control class also rewrites each match
 * itself. WebControlsTagEliminator instead swaps a <Controls> block inside a given tag for a
 * ContentCollection wrapper, rerunning its base pass until the text stops changing.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater {
	#region additional updaters for version 6.3:

	/// <summary>
	/// Each pattern has a {0} slot for the assembly name; the optional comma group lets a quoted
	/// value with extra parts after a comma, such as version or culture, still match. The three
	/// cover self-closing AssemblyName= and Include= elements and an Include= element with a body.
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
	/// <summary>
	/// Takes the requisite and prerequisite format strings from the caller, e.g. FileProcessor
	/// passes "DevExpress.Utils.{0}" and "DevExpress.Data.{0}".
	/// </summary>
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
	/// <summary>
	/// Same pair as the project updater, but matched against &lt;add assembly="..."&gt; entries in
	/// .config files.
	/// </summary>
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

	public class AddASPxClassesAsPrerequisiteToASPxTabControl : AddNewPrerequisiteReferenceFileUpdaterBase {
		public override string[] ProcessedExtensions {
			get { return new string[] { "aspx", "ascx", "master", "skin" }; }
		}
		/// <summary>
		/// Both format strings throw on any read; this class states its matches through
		/// PrerequisiteMatchRegEx and RequisiteFileRegEx instead.
		/// </summary>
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
		/// Keeps the matched Register directive and appends a second one for ASPxClasses. For
		/// namespace="DevExpress.Web.ASPxTabControl" tagprefix="dxtc" the copy gets
		/// namespace="DevExpress.Web.ASPxClasses" tagprefix="dxw"; the Replace needs both quotes,
		/// so an assembly value with a suffix after the name stays as it was.
		/// </summary>
		protected override string MatchPatcher(Match match) {
			string originalString = "tagprefix=\"dxtc\"";
			string matchString = match.ToString();
			string prerequisRegisterStatement = matchString.Replace("\"DevExpress.Web.ASPxTabControl\"", "\"DevExpress.Web.ASPxClasses\"");
			// This search ignores case while the Replace above does not; only the first tagprefix
			// occurrence is swapped.
			int eliminationTextStart = prerequisRegisterStatement.IndexOf(originalString, StringComparison.InvariantCultureIgnoreCase);
			if (eliminationTextStart > -1) {
				prerequisRegisterStatement = prerequisRegisterStatement.Remove(eliminationTextStart, originalString.Length);
				prerequisRegisterStatement = prerequisRegisterStatement.Insert(eliminationTextStart, "tagprefix=\"dxw\"");
			}
			return matchString + "\r\n" + prerequisRegisterStatement;
		}

	}
	public class WebControlsTagEliminator : RegExFileUpdater {
		protected readonly string SurrowndingTag;
		protected readonly string ContentControlName;

		public WebControlsTagEliminator(string surrowndingTag, string contentControlName) {
			this.SurrowndingTag = surrowndingTag;
			this.ContentControlName = contentControlName;
		}

		/// <summary>
		/// Singleline lets .*? run across line breaks between &lt;Controls&gt; and
		/// &lt;/Controls&gt;.
		/// </summary>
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
		/// <summary>
		/// Example: &lt;dxtc:TabPage&gt;&lt;Controls&gt;X&lt;/Controls&gt;&lt;/dxtc:TabPage&gt;
		/// with content control dxw:ContentControl becomes
		/// &lt;dxtc:TabPage&gt;&lt;ContentCollection&gt;&lt;dxw:ContentControl
		/// runat="server"&gt;X&lt;/dxw:ContentControl&gt;&lt;/ContentCollection&gt;&lt;/dxtc:TabPage&gt;.
		/// The first opening and the last closing Controls tag in the match are the ones replaced.
		/// </summary>
		protected override string MatchPatcher(Match match) {
			string text = match.ToString();
			int tagStart = text.IndexOf("<Controls>", StringComparison.InvariantCultureIgnoreCase);
			if (tagStart >= 0) {
				text = text.Remove(tagStart, "<Controls>".Length);
				text = text.Insert(tagStart, "<ContentCollection><" + ContentControlName + " runat=\"server\">");
			}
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
		/// <summary>
		/// Runs the base regex pass repeatedly and stops at the first pass that changes nothing, so
		/// markup produced or exposed by one pass is matched again by the next.
		/// </summary>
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
