/*
 * Base for text transforms. Process stores the input and the DoProcess result, so IsModified can
 * report, by string comparison, whether the most recent call changed anything; that state reflects
 * only the last call.
 */
namespace DevExpress.ProjectUpdater {
    public abstract class FileUpdaterBase {
        protected abstract string DoProcess(string text);

        public abstract string[] ProcessedExtensions { get;}

        private string beforeProcess = string.Empty;
        private string afterProcess = string.Empty;

        public FileUpdaterBase() {
        }

        public string Process(string text) {
            this.beforeProcess = text;
            this.afterProcess = DoProcess(this.beforeProcess);
            return afterProcess;
        }

        public bool IsModified {
            get {
                return this.beforeProcess != this.afterProcess;
            }
        }
    }
}
