using System;
using System.Collections.Generic;

namespace DevExpress.XtraSpellChecker.Native {
	/// <summary>
	/// Expands an OpenOffice (hunspell) .dic file, whose first line is the word count, with its .aff
	/// file:
	///   SET ISO8859-1
	///   TRY esianrtolcdug
	///   SFX D Y 2           (flag, cross product allowed, number of rules)
	///   SFX D   y  ied  [^aeiou]y
	///   SFX D   0  ed   [^y]
	/// "0" stands for nothing stripped or added. The TRY letters become the dictionary's alphabet.
	/// </summary>
	public class AffixOpenOfficeDecompressor : AffixISpellDecompressor {
		Dictionary<string, bool> crossProducts = new Dictionary<string, bool>();
		bool firstDictionaryLine;
		public override bool DecompressDictionary(SpellCheckerISpellDictionary dictionary, System.IO.Stream dictionaryStream, System.IO.Stream grammarStream) {
			crossProducts.Clear();
			firstDictionaryLine = true;
			return base.DecompressDictionary(dictionary, dictionaryStream, grammarStream);
		}
		protected override void ReadGrammarLine(string line) {
			string[] items = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if(items.Length < 2)
				return;
			if(items[0] == "TRY") {
				Dictionary.Alphabet.Clear();
				Dictionary.FillAlphabetFromLine(items[1]);
			}
			if((items[0] != "PFX" && items[0] != "SFX") || items.Length < 4)
				return;
			string key = items[0] + items[1];
			// The first line of a flag is its header.
			if(!crossProducts.ContainsKey(key)) {
				crossProducts.Add(key, items[2] == "Y");
				return;
			}
			string affix = items[3];
			if(affix.IndexOf('/') >= 0)
				affix = affix.Substring(0, affix.IndexOf('/'));
			AddRule(items[0] == "PFX", items[1][0], crossProducts[key], ZeroToEmpty(items[2]), ZeroToEmpty(affix), items.Length > 4 ? items[4] : ".");
		}
		static string ZeroToEmpty(string value) {
			return value == "0" ? string.Empty : value;
		}
		/// <summary>
		/// Skips the word count; a tab or space ends the word and its flags (morphological fields
		/// may follow).
		/// </summary>
		protected override void ReadDictionaryLine(string line) {
			if(firstDictionaryLine) {
				firstDictionaryLine = false;
				int count;
				if(int.TryParse(line.Trim(), out count))
					return;
			}
			line = line.Trim();
			int end = line.IndexOfAny(new char[] { ' ', '\t' });
			base.ReadDictionaryLine(end < 0 ? line : line.Substring(0, end));
		}
	}
}
