/*
 * Adds an ASPxClasses Register directive beside each ASPxTabControl one in .aspx, .ascx, .master
 * and .skin files. The reference pattern accepts a Register directive for any DevExpress.Web
 * assembly. The two match regexes single out the ASPxClasses namespace with prefix dxw and the
 * ASPxTabControl namespace with prefix dxtc.
 */
using System;
using System.Text.RegularExpressions;



namespace DevExpress.ProjectUpgrade {
	public class AddASPxClassesAsPrerequisiteToASPxTabControl : AddNewPrerequisiteReferenceFileUpdaterBase {
		public override string[] ProcessedExtensions {
			get {
				return new string[] { "aspx", "ascx", "master", "skin" };
			}
		}
		protected override string PrerequisiteFormatString { get { throw new NotSupportedException(); } }
		protected override string RequisiteFormatString { get { throw new NotSupportedException(); } }
		protected override string[] ReferencesRegExesPatterns { get { return new string[] { "<%@\\s*Register\\s+assembly\\s*=\\s*\"DevExpress\\.Web\\.[^\"]*\"[^>]*{0}[^>]*>" }; } }
		protected override string PrerequisiteMatchRegEx { get { return "namespace=\"DevExpress\\.Web\\.ASPxClasses\"\\s*tagprefix=\"dxw\""; } }
		protected override string RequisiteFileRegEx { get { return "namespace=\"DevExpress\\.Web\\.ASPxTabControl\"\\s*tagprefix=\"dxtc\""; } }
		/// <summary>
		/// Returns the matched directive, then CRLF, then a copy with namespace
		/// "DevExpress.Web.ASPxClasses" and tagprefix="dxw". The namespace swap is case-sensitive;
		/// the dxtc prefix search is not. If no dxtc prefix is found, the copy keeps its prefix.
		/// </summary>
		protected override string MatchPatcher(Match match) {
			string tabControl = "tagprefix=\"dxtc\"";
			string originalMatch = match.ToString();
			string classes = originalMatch.Replace("\"DevExpress.Web.ASPxTabControl\"", "\"DevExpress.Web.ASPxClasses\"");
			int pos = classes.IndexOf(tabControl, StringComparison.InvariantCultureIgnoreCase);
			if (pos > -1) {
				classes = classes.Remove(pos, tabControl.Length);
				classes = classes.Insert(pos, "tagprefix=\"dxw\"");
			}			
			return originalMatch + "\r\n" + classes;
		}
	}
}
