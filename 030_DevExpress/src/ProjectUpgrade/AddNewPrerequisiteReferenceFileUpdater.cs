/*
 * Supplies the requisite and prerequisite patterns and the replace flag, all given to the
 * constructor, to the project-file updater. FileProcessor creates one instance per pair, e.g.
 * ("DevExpress.Utils.{0}", "DevExpress.Data.{0}", false).
 */
namespace DevExpress.ProjectUpgrade {
	public class AddNewPrerequisiteReferenceFileUpdater : AddNewPrerequisiteReferenceFileUpdaterProjects {
		private readonly string req;
		private readonly string pre;
		private readonly bool replace;

		public AddNewPrerequisiteReferenceFileUpdater(string req, string pre, bool replace) {
			this.req = req;
			this.pre = pre;
			this.replace = replace;
		}
		protected override string PrerequisiteFormatString { get { return pre; } }
		protected override string RequisiteFormatString { get { return req; } }
		protected override bool ReplaceOldReference { get { return replace; } }
	}
}
