/*
 * Keeps a spell-check word list that is sorted by a culture-aware comparer and searched by binary
 * search. When the culture's English name contains "English", it also keeps a double metaphone
 * index that maps each phonetic key to positions in that sorted list. Case, culture and encoding
 * changes re-sort, lowercase or reload the words so lookups stay valid. The custom subclass adds
 * words, and batches of words, and writes them back to isolated storage. It defers sorting while
 * an update count is above zero.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.IO;
using DevExpress.XtraSpellChecker.Native;
using DevExpress.XtraSpellChecker.Algorithms;
namespace DevExpress.XtraSpellChecker {
	public abstract class SpellCheckerDictionaryBase {
		/// <summary>
		/// Set by subclasses when loading finishes; Save and the change handlers check it before
		/// touching files or re-sorting.
		/// </summary>
		protected bool fLoaded;
		string dictionaryPath = string.Empty;
		string alphabetPath = string.Empty;
		bool caseSensitive;
		CultureInfo culture = CultureInfo.CurrentCulture;
		Alphabet alphabet = new Alphabet();
		List<string> wordList = new List<string>();
		IComparer<string> wordComparer;
		DoubleMetaphoneAlgorithm doubleMetaphoneAlgorithm;
		/// <summary>
		/// Values are positions in WordList, so every re-sort must rebuild this map, which
		/// DoAfterSort does.
		/// </summary>
		Dictionary<Metaphone, List<int>> doubleMetaphoneIndexes = new Dictionary<Metaphone, List<int>>(new MetaphoneComparer());
		Encoding encoding = Encoding.UTF8;
		EventHandler changed;
		string cacheKey = null;
		public SpellCheckerDictionaryBase() {
		}
		public SpellCheckerDictionaryBase(string dictionaryPath, CultureInfo culture) {
			this.dictionaryPath = dictionaryPath;
			this.culture = culture;
		}
		internal event EventHandler Changed { add { changed += value; } remove { changed -= value; } }
		protected virtual void RaiseDictionaryChanged() {
			if(changed != null)
				changed(this, EventArgs.Empty);
		}
		#region Public properties
		[Browsable(false)]
		public virtual bool Loaded { get { return fLoaded; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract void Load();
		protected internal Alphabet Alphabet { get { return alphabet; } }
		protected internal List<string> WordList { get { return wordList; } }
		protected internal virtual Dictionary<Metaphone, List<int>> DoubleMetaphoneIndexes { get { return doubleMetaphoneIndexes; } }
		[Browsable(false)]
		public virtual int WordCount { get { return WordList.Count; } }
		public string this[int index] {
			get { return WordList[index]; }
			// Writes in place without re-sorting, so a caller that changes order must call
			// SortDictionary afterwards, as ConvertToLower does.
			set { WordList[index] = value; }
		}
		[DefaultValue(false), DXDescription("DevExpress.XtraSpellChecker.SpellCheckerDictionaryBase,CaseSensitive")]
		public bool CaseSensitive {
			get { return caseSensitive; }
			set {
				// Setting the same value does nothing; a real change resets the comparer and may
				// reload or lowercase the words.
				if(caseSensitive == value) return;
				caseSensitive = value;
				OnCaseSensitiveChanged();
			}
		}
		public virtual string DictionaryPath {
			get { return dictionaryPath; }
			set {
				if(dictionaryPath == value) return;
				SetDictionaryPathInternal(value);
				// Drops the old words and metaphone keys but leaves fLoaded unchanged.
				Clear();
			}
		}
		public virtual string AlphabetPath {
			get { return alphabetPath; }
			set { alphabetPath = value; }
		}
		[DXDescription("DevExpress.XtraSpellChecker.SpellCheckerDictionaryBase,Culture")]
		public CultureInfo Culture {
			get { return culture; }
			set {
				// The comparer depends on the culture, so a change forces a re-sort and raises
				// Changed even when nothing is loaded yet.
				if(!culture.Equals(value)) {
					culture = value;
					OnCultureChanged();
				}
			}
		}
		public Encoding Encoding {
			get { return encoding; }
			set {
				if(encoding != value) {
					encoding = value;
					OnEncodingChanged();
				}
			}
		}
		#endregion
		/// <summary>
		/// Sorts first, then rebuilds the metaphone indexes, because those indexes store list
		/// positions that the sort invalidates.
		/// </summary>
		protected internal virtual void SortDictionary() {
			SortDictionaryCore();
			DoAfterSort();
		}
		protected virtual void DoAfterSort() {
			if(NeedFillDoubleMetaphoneIndexes())
				FillDoubleMetaphoneIndexes();
		}
		protected virtual void SortDictionaryCore() {
			WordList.Sort(this.WordComparer);
		}
		protected virtual void OnEncodingChanged() {
			if(fLoaded)
				Load();
		}
		protected virtual void OnCaseSensitiveChanged() {
			// The cached comparer was built with the old case setting, so it is dropped and
			// rebuilt lazily on next use.
			this.wordComparer = null;
			if(!fLoaded)
				return;
			// Lowercased words cannot be restored, so turning case sensitivity on reloads from the
			// source, while turning it off lowercases in memory.
			if(CaseSensitive)
				Load();
			else
				ConvertToLower();
		}
		protected void ConvertToLower() {
			for(int i = 0; i < WordCount; i++)
				this[i] = this[i].ToLower(Culture);
			SortDictionary();
		}
		protected virtual bool NeedFillDoubleMetaphoneIndexes() {
			// Phonetic indexing is limited to cultures whose English name contains "English", such
			// as en-US.
			return Culture.EnglishName.Contains("English");
		}
		protected virtual void FillDoubleMetaphoneIndexes() {
			DoubleMetaphoneIndexes.Clear();
			for(int i = 0; i < WordCount; i++)
				AddWordToDoubleMetaphoneIndexes(WordList[i], i);
		}
		protected virtual void OnCultureChanged() {
			this.wordComparer = null;
			if(fLoaded)
				SortDictionary();
			RaiseDictionaryChanged();
		}
		public virtual void Clear() {
			WordList.Clear();
			doubleMetaphoneIndexes.Clear();
		}
		protected internal virtual void AddWordCore(string word) {
			// Words are stored lowercased when matching ignores case, which matches the
			// lowercasing done in HasWord before searching.
			if(!CaseSensitive)
				word = word.ToLower(Culture);
			WordList.Add(word);
		}
		protected virtual IComparer<string> CreateWordComparer() {
			// Ignores case when CaseSensitive is false; sorting and BinarySearch must use this
			// same comparer or lookups fail.
			return StringComparer.Create(Culture, !CaseSensitive);
		}
		protected IComparer<string> WordComparer {
			get {
				if(wordComparer == null)
					wordComparer = CreateWordComparer();
				return wordComparer;
			}
			set {
				wordComparer = value;
			}
		}
		#region File processing
		protected virtual bool CanOpenFile(string path) {
			// A null or empty path counts as not openable, so no storage access is attempted.
			if(path == null || path == string.Empty) return false;
			using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
				return isoStore.FileExists(path);
			}
		}
		protected virtual char[] ReadAlphabetFile() {
			char[] fileChars = null;
			// Returns null when the file is absent; FillAlphabetCore treats null as no characters.
			if(!CanOpenFile(AlphabetPath)) return fileChars;
			using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
				using(IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(AlphabetPath, FileMode.Open, isoStore)) {
					using(StreamReader reader = new StreamReader(isoStream, Encoding)) {
						fileChars = reader.ReadToEnd().ToCharArray();
					}
				}
			}
			return fileChars;
		}
		protected virtual char[] ReadAlphabetFromStream(Stream stream) {
			char[] fileChars = null;
			using(StreamReader reader = new StreamReader(stream, Encoding)) {
				fileChars = reader.ReadToEnd().ToCharArray();
			}
			return fileChars;
		}
		protected virtual void FillAlphabetCore(char[] chars) {
			if(chars != null) {
				for(int i = 0; i < chars.Length; i++)
					if(Char.IsLetter(chars[i]))
						Alphabet.Add(chars[i]);
			}
		}
		protected virtual void FillAlphabet() {
			// If the alphabet file is absent, the alphabet is left as it was rather than cleared.
			if(!CanOpenFile(AlphabetPath))
				return;
			Alphabet.Clear();
			char[] fileChars = ReadAlphabetFile();
			FillAlphabetCore(fileChars);
		}
		public virtual void FillAlphabetFromStream(Stream stream) {
			Alphabet.Clear();
			char[] fileChars = ReadAlphabetFromStream(stream);
			FillAlphabetCore(fileChars);
		}
		#endregion
		#region find
		public virtual bool FindWord(string word) { return HasWord(word); }
		public virtual bool HasWord(string word) {
			word = CaseSensitive ? word : word.ToLower(Culture);
			// Splits on spaces and requires every part to be found, so "good mornin" fails if
			// "mornin" is missing; the loop stops at the first miss.
			string[] words = word.Split(' ');
			bool res = true;
			for(int i = 0; i < words.Length; i++) {
				res = res && HasWordCore(words[i]);
				if(!res) break;
			}
			return res;
		}
		protected virtual bool HasWordCore(string word) {
			// Relies on WordList being sorted with this same comparer; a non-negative result means
			// an exact match.
			return WordList.BinarySearch(word, this.WordComparer) >= 0;
		}
		#endregion
		#region double metaphone search support
		protected DoubleMetaphoneAlgorithm DoubleMetaphoneAlgorithm {
			get {
				if(doubleMetaphoneAlgorithm == null)
					doubleMetaphoneAlgorithm = new DoubleMetaphoneAlgorithm();
				return doubleMetaphoneAlgorithm;
			}
		}
		protected Metaphone GetDoubleMetaphoneKey(string word) {
			Metaphone key; Metaphone dummy;
			// Only the primary key is indexed; the alternate key is discarded.
			DoubleMetaphoneAlgorithm.DoubleMetaphone(word, out key, out dummy, Culture);
			return key;
		}
		protected void AddWordToDoubleMetaphoneIndexes(string word, int index) {
			Metaphone metaphone = GetDoubleMetaphoneKey(word);
			List<int> indexesByMetaphone;
			if(!doubleMetaphoneIndexes.TryGetValue(metaphone, out indexesByMetaphone)) {
				indexesByMetaphone = new List<int>();
				// The first word with a new key creates its list, so each key maps to every
				// position that shares it.
				doubleMetaphoneIndexes.Add(metaphone, indexesByMetaphone);
			}
			indexesByMetaphone.Add(index);
		}
		#endregion
		protected virtual void SetDictionaryPathInternal(string value) {
			dictionaryPath = value;
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public string CacheKey {
			get { return cacheKey; }
			set { cacheKey = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public virtual bool CanCacheDictionary { get { return true; } }
	}
	public class SpellCheckerCustomDictionary : SpellCheckerDictionary {
		/// <summary>
		/// A nesting counter: each BeginUpdate needs a matching EndUpdate, and sorting is deferred
		/// until the count returns to zero.
		/// </summary>
		int lockUpdate;
		#region .ctor
		public SpellCheckerCustomDictionary() { }
		public SpellCheckerCustomDictionary(string dictionaryPath, CultureInfo culture)
			: base(dictionaryPath, culture) { }
		#endregion
		#region public methods
		public void BeginUpdate() {
			lockUpdate++;
		}
		public void EndUpdate() {
			lockUpdate--;
			// Only the outermost EndUpdate sorts; with two nested BeginUpdate calls, the first
			// EndUpdate leaves the count at 1.
			if(lockUpdate == 0)
				SortDictionary();
		}
		public bool IsLocked() {
			return lockUpdate != 0;
		}
		public virtual void AddWord(string word) {
			AddWordCore(word);
			// Inside a batch the word is only appended, so the list stays unsorted until the final
			// EndUpdate.
			if(!IsLocked()) {
				SortDictionary();
				Save();
				FillAlphabet();
			}
		}
		public virtual void AddWords(ICollection words) {
			BeginUpdate();
			try {
				// Each element is cast to string, so a non-string element throws, and the finally
				// block still saves and unlocks.
				for(IEnumerator enumerator = words.GetEnumerator(); enumerator.MoveNext(); )
					AddWord((string)enumerator.Current);
			}
			finally {
				// The finally block keeps the counter balanced even if adding fails partway
				// through.
				Save();
				FillAlphabet();
				EndUpdate();
			}
		}
		#endregion
		#region file processing
		public override void Load() {
			// A missing file is not an error: the dictionary becomes an empty, loaded one, which
			// later Save calls can write to.
			if(!CanOpenFile(DictionaryPath)) {
				fLoaded = true;
				return;
			}
			base.Load();
		}
		public virtual void Save() {
			// Nothing is written until the dictionary has loaded, which also blocks SaveAs on an
			// unloaded dictionary.
			if(!Loaded)
				return;
			if(CanSaveToFile())
				SaveToFile();
		}
		bool CanSaveToFile() { return DictionaryPath != string.Empty && DictionaryPath != null; }
		protected virtual void SaveToFile() {
			using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
				// Deletes any existing file first, then writes one word per line in WordList
				// order.
				if(isoStore.FileExists(DictionaryPath))
					isoStore.DeleteFile(DictionaryPath);
				using(IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(DictionaryPath, FileMode.Create, isoStore)) {
					using(StreamWriter writer = new StreamWriter(isoStream, Encoding)) {
						for(int i = 0, count = WordCount; i < count; i++)
							writer.WriteLine(WordList[i]);
					}
				}
			}
		}
		protected override void LoadFromFile() {
			using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
				using(IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(DictionaryPath, FileMode.Open, isoStore)) {
					using(StreamReader reader = new StreamReader(isoStream, Encoding)) {
						// Clears existing words and marks the dictionary not loaded while reading;
						// each line is added through AddWordCore, so it is lowercased when case is
						// ignored.
						Clear();
						fLoaded = false;
						string line = string.Empty;
						while((line = reader.ReadLine()) != null) {
							AddWordCore(line);
						}
						reader.Close();
					}
				}
			}
		}
		public virtual void SaveAs(string fileName) {
			// Sets the path directly rather than through the DictionaryPath setter, so the loaded
			// words are kept and then saved under the new name.
			SetDictionaryPathInternal(fileName);
			Save();
		}
		#endregion
		protected override void OnCaseSensitiveChanged() {
			// Lowercases or clears before the base handler runs; the base then resets the comparer
			// and, if loaded, reloads or lowercases again.
			if(!CaseSensitive)
				ConvertToLower();
			else
				Clear();
			base.OnCaseSensitiveChanged();
		}
	}
}
