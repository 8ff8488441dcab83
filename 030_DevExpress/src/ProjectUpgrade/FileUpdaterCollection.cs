/*
 * Groups updaters by lowercase file extension and runs them over a file's text. AddFileUpdater
 * registers an updater under each extension it reports. Process chains every updater for the
 * file's extension in registration order, and each one receives the previous one's output.
 */
using System;
using System.Collections;

namespace DevExpress.ProjectUpgrade {
	public class FileUpdaterCollection {
		public FileUpdaterCollection() {}
		public void AddFileUpdater(FileUpdaterBase fileUpdater) {
			foreach (string currentExtension in fileUpdater.ProcessedExtensions) {
				AddFileUpdater(fileUpdater, currentExtension);
			}
		}
		/// <summary>
		/// Lowercasing both here and at lookup makes extension matching case-insensitive. An
		/// updater that lists the same extension twice is stored twice and runs twice.
		/// </summary>
		protected void AddFileUpdater(FileUpdaterBase fileUpdater, string fileExtension) {
			string lowerFileExtension = fileExtension.ToLower();
			ArrayList updaters = (ArrayList)updatersByExtension[lowerFileExtension];
			if(updaters == null) {
				updaters = new ArrayList();
				updatersByExtension.Add(lowerFileExtension, updaters);
			}
			updaters.Add(fileUpdater);
		}
		public FileUpdaterBase[] GetUpdatersByFileExtension(string fileExtension) {
			fileExtension = fileExtension.ToLower();
			ArrayList updaters = (ArrayList)updatersByExtension[fileExtension];
			if(updaters == null) {
				// An unknown extension gives an empty array, so Process leaves the text unchanged
				// and returns false.
				return new FileUpdaterBase[]{};
			}
			return (FileUpdaterBase[])updaters.ToArray(typeof(FileUpdaterBase));
		}
		public bool Process(ref string text, string fileName) {
			string fileExtension = FileProcessor.GetFileExtension(fileName);
			ICollection updaters = GetUpdatersByFileExtension(fileExtension);
			bool fileIsModified = false;
			foreach (FileUpdaterBase updater in updaters) {
				text = updater.Process(text);
				// Once any updater changes the text, the flag stays true, even if a later updater
				// restores the original text.
				if(updater.IsModified)
					fileIsModified = true;
			}
			return fileIsModified;
		}
		/// <summary>
		/// HybridDictionary stays a small list dictionary and switches to a hashtable as the number
		/// of extensions grows.
		/// </summary>
		private IDictionary updatersByExtension = new System.Collections.Specialized.HybridDictionary();
	}
}
