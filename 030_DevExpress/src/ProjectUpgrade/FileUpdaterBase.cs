/*
 * Base for one text transformation. Process stores both the input and the result of DoProcess, so
 * IsModified can compare them afterwards.
 */
namespace DevExpress.ProjectUpgrade {
	public abstract class FileUpdaterBase {
		protected string beforeProcess = string.Empty;
		protected string afterProcess = string.Empty;
		public string Process(string text) {
			beforeProcess = text;
			afterProcess = DoProcess(beforeProcess);
			return afterProcess;
		}
		protected abstract string DoProcess(string text);
		public abstract string[] ProcessedExtensions{ get;}
		public virtual bool IsModified {
			// Compares by value, and it reflects only the most recent Process call.
			get { return beforeProcess != afterProcess; }
		}
	}
}
