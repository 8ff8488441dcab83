/*
 * Adapts the ISpell loader to OpenOffice-style dictionaries by plugging in a different
 * decompressor. It takes the text encoding from the grammar file. It builds the alphabet from the
 * grammar file's characters, and the separate alphabet path is hidden from designers. Constructing
 * with paths or changing GrammarPath re-reads the encoding, so later loads decode with it.
 */
using System.ComponentModel;
using System.IO;
using System.Text;
using DevExpress.Data.Utils;
using DevExpress.XtraSpellChecker.Native;

namespace DevExpress.XtraSpellChecker {
	public class SpellCheckerOpenOfficeDictionary : SpellCheckerISpellDictionary {
		public SpellCheckerOpenOfficeDictionary()
			: base() {
		}
		public SpellCheckerOpenOfficeDictionary(string dictionaryPath, string grammarPath, System.Globalization.CultureInfo culture)
			: base(dictionaryPath, grammarPath, culture) {
			// With the parameterless constructor, the encoding is picked only when GrammarPath is
			// later changed.
			SetEncoding();
		}
		[
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public virtual new string AlphabetPath {
			get { return base.AlphabetPath; }
			set { base.AlphabetPath = value; }
		}
		protected override AffixISpellDecompressor CreateAffixDecompressor() {
			return new AffixOpenOfficeDecompressor();
		}
		protected override void OnGrammarPathChanged() {
			base.OnGrammarPathChanged();
			SetEncoding();
		}
		protected virtual void SetEncoding() {
			Encoding encoding = AffixOpenOfficeFileReader.GetEncoding(GrammarPath);
			// A null encoding leaves the current Encoding unchanged.
			if(encoding != null)
				this.Encoding = encoding;
		}
		protected virtual void SetEncodingFromStream(Stream grammarStream) {
			Encoding encoding = AffixOpenOfficeFileReader.GetEncodingFromStream(grammarStream);
			if(encoding != null)
				this.Encoding = encoding;
		}
		protected override void FillAlphabet() {
			Alphabet.Clear();
			char[] chars = AffixOpenOfficeFileReader.GetAlphabetChars(GrammarPath, Encoding);
			FillAlphabetCore(chars);
		}
		public override void FillAlphabetFromStream(Stream stream) {
			Alphabet.Clear();
			char[] chars = AffixOpenOfficeFileReader.GetAlphabetChars(stream, Encoding);
			FillAlphabetCore(chars);
		}
		protected override void FillAlphabetCore(char[] chars) {
			if(chars != null) {
				for(int i = 0; i < chars.Length; i++) {
					// Only lowercase letters are kept. For example, from "aB1-c" the alphabet gets
					// 'a' and 'c'.
					if(char.IsLetter(chars[i]) && char.IsLower(chars[i]))
						Alphabet.Add(chars[i]);
				}
			}
		}
		/// <summary>
		/// Unlike the base version, this reads the encoding from the grammar stream before
		/// decompressing. It neither uses alphabethStream nor clears or fills the alphabet.
		/// </summary>
		public override void LoadFromStream(Stream dictionaryStream, Stream grammarStream, Stream alphabethStream) {
			this.Clear();
			SetEncodingFromStream(grammarStream);
			bool isLoaded = Decompressor.DecompressDictionary(this, dictionaryStream, grammarStream);
			if(isLoaded) {
				SortDictionary();
				this.fLoaded = true;
			}
		}
		protected internal override void FillAlphabetFromLine(string line) {
			// The line's lowercase letters are added to the current alphabet without clearing it.
			FillAlphabetCore(line.ToCharArray());
		}
	}

}
