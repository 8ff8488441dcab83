/*
 * Handles the web.config counterpart of the project-reference update, for files with the "config"
 * extension. A reference is any <add> element whose assembly attribute starts with the formatted
 * name, optionally followed by ",..." text. An extra list of condition patterns can be passed in
 * and is exposed through ConditionsFormatStrings.
 */
namespace DevExpress.ProjectUpgrade {
	public class AddNewPrerequisiteToWebConfig : AddNewPrerequisiteReferenceFileUpdaterBase {
		private readonly string req;
		private readonly string pre;
		private readonly bool replace;
		private readonly string[] conditionReferences;

		/// <summary>
		/// Leaves the condition list null. FileProcessor uses the four-argument form only once, to
		/// tie the PivotGrid Export prerequisite to the Web.ASPxPivotGrid pattern.
		/// </summary>
		public AddNewPrerequisiteToWebConfig(string req, string pre, bool replace) : this(req, pre, replace, null) { }
		public AddNewPrerequisiteToWebConfig(string req, string pre, bool replace, string[] conditionReferences) {
			this.req = req;
			this.pre = pre;
			this.replace = replace;
			this.conditionReferences = conditionReferences;
		}
		protected override string PrerequisiteFormatString { get { return pre; } }
		protected override string RequisiteFormatString { get { return req; } }
		protected override string[] ReferencesRegExesPatterns { get { return new string[] { "\\s*<add[^>]+assembly\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*>" }; } }
		protected override string[] ConditionsFormatStrings { get { return conditionReferences; } }
		protected override bool ReplaceOldReference { get { return replace; } }
		public override string[] ProcessedExtensions {
			get {
				return new string[] { "config" };
			}
		}
	}
}
