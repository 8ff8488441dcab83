namespace DevExpress.ProjectUpgrade {
	public abstract class AddNewPrerequisiteReferenceFileUpdaterProjects : AddNewPrerequisiteReferenceFileUpdaterBase {
		/// <summary>
		/// Three forms of Reference element are matched: one with an AssemblyName attribute, one
		/// with a self-closing Include, and one with an Include and a body up to
		/// &lt;/Reference&gt;. The optional ",..." group lets version or culture text follow the
		/// name inside the quotes.
		/// </summary>
		protected override string[] ReferencesRegExesPatterns {
			get {
				return new string[] {
				"\\s*<Reference\\s[^>]*AssemblyName\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*/>",
				"\\s*<Reference\\s[^>]*Include\\s*=\\s*\"{0}(,[^\"]+)?\"[^>]*/>",
				"\\s*<Reference\\s[^>]*Include\\s*=\\s*\"{0}(,[^\"]+)?\"\\s*>.*?</Reference>"
				};
			}
		}
		public override string[] ProcessedExtensions {
			get {
				return new string[] { FileProcessor.CSProjectExtension, FileProcessor.VBProjectExtension };
			}
		}
	}
}
