/*
 * Loads an ISpell-style dictionary from a word file and a grammar file. Expanding the compressed
 * entries is left to a decompressor created through a virtual factory, so a subclass can plug in
 * another format. Load works from DictionaryPath and GrammarPath, and LoadFromStream works from
 * caller streams. Each clears the words first. Only when decompression succeeds does it sort them,
 * fill the alphabet and set fLoaded.
 */
using System.IO;
using DevExpress.Data.Utils;
using DevExpress.XtraSpellChecker.Native;
using System.ComponentModel;

namespace DevExpress.XtraSpellChecker {
	public class SpellCheckerISpellDictionary : SpellCheckerDictionaryBase {
		AffixISpellDecompressor decompressor;
		string grammarPath = string.Empty;
		bool explicitLoad = true;
		public SpellCheckerISpellDictionary()
			: base() {
			// The decompressor is built here through a virtual call. An override therefore runs
			// before any subclass constructor body.
			this.decompressor = this.CreateAffixDecompressor();
		}
		public SpellCheckerISpellDictionary(string dictionaryPath, string grammarPath, System.Globalization.CultureInfo culture)
			: base(dictionaryPath, culture) {
			this.grammarPath = grammarPath;
			this.decompressor = this.CreateAffixDecompressor();
		}


		[
		DXDescription("DevExpress.XtraSpellChecker.SpellCheckerISpellDictionary,ExplicitLoad"),
		DefaultValue(true)
		]
		internal bool ExplicitLoad {
			get { return explicitLoad; }
			set {
				explicitLoad = value;  
			}
		}
		protected virtual AffixISpellDecompressor CreateAffixDecompressor() {
			return new AffixISpellDecompressor();
		}
		public virtual string GrammarPath {
			get { return grammarPath; }
			set {
				if(grammarPath != value) {
					grammarPath = value;
					OnGrammarPathChanged();
				}
			}
		}
		protected virtual void OnGrammarPathChanged() {
		}
		protected AffixISpellDecompressor Decompressor { get { return decompressor; } }
		public override void Load() {
			this.Clear();
			// Both files must be openable. Otherwise the dictionary stays cleared and is not
			// marked loaded here.
			if(CanOpenFile(DictionaryPath) && CanOpenFile(GrammarPath)) {
				bool isLoaded = Decompressor.DecompressDictionary(this);
				if(isLoaded) {
					SortDictionary();
					FillAlphabet();
					this.fLoaded = true;
				}
			}
		}
		public virtual void LoadFromStream(Stream dictionaryStream, Stream grammarStream, Stream alphabethStream) {
			this.Clear();
			// If decompression fails, the words stay cleared and the alphabet stream is not read.
			bool isLoaded = Decompressor.DecompressDictionary(this, dictionaryStream, grammarStream);
			if(isLoaded) {
				SortDictionary();
				FillAlphabetFromStream(alphabethStream);
				this.fLoaded = true;
			}
		}
		protected internal virtual void FillAlphabetFromLine(string line) {
		}
		/// <summary>
		/// For this format, FindWord is simply HasWord.
		/// </summary>
		public override bool FindWord(string word) {
			return HasWord(word);
		}
	}

}
