/*
 * Extends file processing with XAF model handling. The constructor, after the base constructor has
 * registered all updaters, sends every app.config under the path through the base ProcessFile by
 * reflection. After each project or web.config is processed, each Model*.xml beside it is copied
 * to a .xafml file, and next to a web.config the xml is then renamed to .xml.exclude.
 */
using System;
using System.IO;
using System.Reflection;

namespace DevExpress.ProjectUpgrade {
    public class XAFFileProcessor : FileProcessor {
        /// <summary>
        /// Every ".xml" in the name is replaced, e.g. Model.xml gives Model.xafml; an existing
        /// .xafml is never overwritten.
        /// </summary>
        void CreateXafmlFile(string fileName) {
            string fileNameWithoutExtension = Path.GetFileName(fileName);
            string xafmlFileName =
                fileNameWithoutExtension.Replace(".xml", ".xafml");
            string filePath = Path.Combine(Path.GetDirectoryName(fileName), xafmlFileName);

            if (File.Exists(filePath)) return;
            File.Copy(fileName, filePath, true);
        }

        void RenameToExcludeXmlFile(string modelFile) {
            string oldFileName = Path.GetFileName(modelFile);
            string newFileName = oldFileName.Replace(".xml",
                ".xml.exclude");

            string filePath = Path.Combine(Path.GetDirectoryName(modelFile), newFileName);

            // File.Move throws if the .xml.exclude target already exists.
            System.IO.File.Move(modelFile, filePath);
        }

        void PatchAppConfigs(string path, bool recursive) {
            foreach (string fileName in Directory.GetFiles(path, "app.config")) {
                // ProcessFile is private in FileProcessor, hence the lookup with NonPublic and
                // Instance flags.
                MethodInfo mi = typeof (FileProcessor).GetMethod("ProcessFile",
                    BindingFlags.NonPublic | BindingFlags.Instance);
                mi.Invoke(this, new object[] {fileName});
            }

            if (recursive) {
                foreach (string subdir in Directory.GetDirectories(path)) {
                    PatchAppConfigs(subdir, recursive);
                }
            }
        }


        public XAFFileProcessor(ConversionParameters p):base(p) {
            PatchAppConfigs(p.Path, p.Recursion);
        }

        public override bool ProcessFileText(ref string text, string fileName) {
            bool result = base.ProcessFileText(ref text, fileName);

            if (fileName.EndsWith(CSProjectExtension, StringComparison.OrdinalIgnoreCase) ||
                fileName.EndsWith(VBProjectExtension, StringComparison.OrdinalIgnoreCase) ||
                fileName.EndsWith("web.config", StringComparison.OrdinalIgnoreCase)) {
                string path = Path.GetDirectoryName(fileName);
                string[] modelFiles = Directory.GetFiles(path, "Model*.xml");
                // The copy must come before the rename, which moves the xml away; this model work
                // runs whatever the updater result was.
                foreach (string modelFile in modelFiles) {
                    CreateXafmlFile(modelFile);
                    if (fileName.EndsWith("web.config", StringComparison.OrdinalIgnoreCase)) {
                        RenameToExcludeXmlFile(modelFile);
                    }
                }
            }

            return result;
        }

    }
}
