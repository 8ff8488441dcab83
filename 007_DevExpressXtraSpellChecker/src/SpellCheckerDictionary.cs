/*
 * Loads a plain word-list dictionary, one word per line, read with the dictionary's Encoding. The
 * words come either from a file in the application's isolated storage or from a stream the caller
 * supplies. fLoaded is cleared while words are read. It is set only after the list is sorted and
 * the alphabet filled. An alphabet can also be read from a separate stream as raw characters.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using DevExpress.Data.Utils;

namespace DevExpress.XtraSpellChecker {
	public class SpellCheckerDictionary : SpellCheckerDictionaryBase {
		static object DictionaryChangedEvent = new object();
		public SpellCheckerDictionary()
			: base() {
		}
		public SpellCheckerDictionary(string dictionaryPath, System.Globalization.CultureInfo culture)
			: base(dictionaryPath, culture) {
		}
		protected void InitAfterLoad() {
			SortDictionary();
			FillAlphabet();
		}
		public override void Load() {
			LoadFromFile();
			InitAfterLoad();
			this.fLoaded = true;
		}
		protected virtual void LoadFromFile() {
			// If the file cannot be opened, nothing is cleared. Load still sorts the existing
			// words, refills the alphabet and marks the dictionary loaded.
			if(CanOpenFile(DictionaryPath)) {
				using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
				using(StreamReader reader = new StreamReader(new IsolatedStorageFileStream(DictionaryPath, FileMode.Open, isoStore), Encoding)) {
					this.Clear();
					this.fLoaded = false;
					string word = string.Empty;
					while((word = reader.ReadLine()) != null) {
						this.AddWordCore(word);
					}
					reader.Close();
				}
			}
		}
		public void LoadFromStream(Stream stream) {
			// Disposing the reader also closes the caller's stream.
			using(StreamReader reader = new StreamReader(stream, Encoding)) {
				this.Clear();
				this.fLoaded = false;
				string word = string.Empty;
				while((word = reader.ReadLine()) != null) {
					this.AddWordCore(word);
				}
				reader.Close();
			}
			InitAfterLoad();
			this.fLoaded = true;
		}
		/// <summary>
		/// Reads the alphabet from the stream; null is returned when there is no stream.
		/// </summary>
		public char[] LoadAlphabetFromStream(Stream stream) {
			char[] result = null;
			if(stream != null) {
				using(StreamReader reader = new StreamReader(stream, Encoding)) {
					// Every character in the stream, line breaks included, becomes an alphabet
					// entry.
					result = reader.ReadToEnd().ToCharArray();
				}
			}
			return result;
		}
	}
}
