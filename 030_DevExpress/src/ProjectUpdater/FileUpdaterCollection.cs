/*
 * Registers updaters under each extension they claim. For a file, it runs every updater listed for
 * that extension in registration order, each one taking the previous one's output, and reports
 * whether any of them changed the text.
 */
using System;
using System.Collections;

namespace DevExpress.ProjectUpdater {
    public class FileUpdaterCollection {
        private IDictionary updatersByExtension = new System.Collections.Specialized.HybridDictionary();
    
        public FileUpdaterCollection() {
        }

        public void AddFileUpdater(FileUpdaterBase fileUpdater) {
            foreach(string extension in fileUpdater.ProcessedExtensions) {
                AddFileUpdater(fileUpdater, extension);
            }
        }

        public FileUpdaterBase[] GetUpdatersByFileExtension(string fileExtension) {
            fileExtension = fileExtension.ToLower();
            // Extensions are compared in lowercase. An unknown extension gives an empty array, so
            // Process leaves the text untouched and returns false.
            ArrayList list = (ArrayList)updatersByExtension[fileExtension];
            if(list == null) {
                return new FileUpdaterBase[0];
            } else {
                return (FileUpdaterBase[])list.ToArray(typeof(FileUpdaterBase));
            }
        }

        public bool Process(ref string text, string fileName) {
            string fileExtension = FileProcessor.GetFileExtension(fileName);
            ICollection updaters = GetUpdatersByFileExtension(fileExtension);
            bool modifiedFlag = false;
            foreach(FileUpdaterBase updater in updaters) {
                text = updater.Process(text);
                if(updater.IsModified) {
                    modifiedFlag = true;
                }
            }
            return modifiedFlag;
        }

        protected void AddFileUpdater(FileUpdaterBase fileUpdater, string fileExtension) {
            fileExtension = fileExtension.ToLower();
            ArrayList list = (ArrayList)updatersByExtension[fileExtension];
            if(list == null) {
                list = new ArrayList();
                updatersByExtension.Add(fileExtension, list);
            }
            // Adding the same updater twice, or one that lists an extension twice, puts it in the
            // list twice, and it then runs twice.
            list.Add(fileUpdater);
        }
    }
}
