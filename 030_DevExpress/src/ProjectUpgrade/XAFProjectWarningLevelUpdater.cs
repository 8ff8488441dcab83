using System;

namespace DevExpress.ProjectUpgrade {
    /// <summary>
    /// Updates 'Warning Level' project option for XAF projects from 0 to 4.
    /// </summary>
    public class XAFProjectWarningLevelUpdater : FileUpdaterBase {
        /// <summary>
        /// Only the exact text with value 0 and no inner whitespace is changed. Other levels stay
        /// as they are.
        /// </summary>
        protected override string DoProcess(string text) {
            string newText = text.Replace("<WarningLevel>0</WarningLevel>", "<WarningLevel>4</WarningLevel>");

            return newText;
        }
        public override string[] ProcessedExtensions {
            get {
                return new string[] { "csproj", "vbproj" };
            }
        }
    }
}
