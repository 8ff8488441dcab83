/*
 * Tests the spell checker's dictionaries: plain word lists, ISpell and OpenOffice affix
 * dictionaries, the custom dictionary, and the helper that searches a collection of them by
 * culture. Dictionaries are built either from in-memory streams made by Text and WordList, or from
 * files that Store writes to isolated storage. A file must be stored before the dictionary named
 * after it calls Load. Tests that write a file delete it at their end by storing null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Algorithms;
using DevExpress.XtraSpellChecker.Native;
using Xunit;

namespace SpellChecker.Tests {
	public class DictionaryTests {
		internal static readonly CultureInfo English = new CultureInfo("en-US");
		/// <summary>
		/// Each rule reads condition &gt; strip,add. For flag V, "create" ends in E, so -E,IVE
		/// strips the E and adds IVE to give "creative", while "prevent" matches [^E] and gets
		/// "preventive". For flag S, "try" ends in a consonant and Y, so it becomes "tries".
		/// </summary>
		internal const string Affixes = @"# prefixes and suffixes; * allows the cross product
prefixes
flag *A:
    .       >   RE          # enter > reenter
flag I:
    .       >   IN          # correct > incorrect
suffixes
flag V:
    E       >   -E,IVE      # create > creative
    [^E]    >   IVE         # prevent > preventive
flag *S:
    [^AEIOU] Y >  -Y,IES    # try > tries
    [^Y]    >   S           # enter > enters
";
		/// <summary>
		/// With no encoding given the text is written as UTF-8. The OpenOffice test passes Latin-1
		/// so the bytes match its SET line.
		/// </summary>
		internal static Stream Text(string text, Encoding encoding = null) {
			return new MemoryStream((encoding ?? Encoding.UTF8).GetBytes(text));
		}
		/// <summary>
		/// One word per line. The empty file name is never read, since the words come from the
		/// stream.
		/// </summary>
		internal static SpellCheckerDictionary WordList(CultureInfo culture, params string[] words) {
			SpellCheckerDictionary dictionary = new SpellCheckerDictionary(string.Empty, culture);
			dictionary.LoadFromStream(Text(string.Join("\n", words)));
			return dictionary;
		}
		// Files the dictionaries read from isolated storage; each test uses its own names.
		internal static void Store(string path, string text, Encoding encoding = null) {
			using(IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
				// A null text means delete, so the next test finds no file left over.
				if(text == null) {
					if(store.FileExists(path))
						store.DeleteFile(path);
					return;
				}
				// FileMode.Create truncates an existing file, so words from an earlier write are
				// not kept.
				using(Stream stream = new IsolatedStorageFileStream(path, FileMode.Create, store)) {
					byte[] bytes = (encoding ?? Encoding.UTF8).GetBytes(text);
					stream.Write(bytes, 0, bytes.Length);
				}
			}
		}

		[Fact]
		public void WordListLoadsAndFindsWordsAndPhrases() {
			SpellCheckerDictionary fromStream = WordList(English, "York", "new", "apple");
			Assert.True(fromStream.Loaded);
			// Lookups ignore case by default, so "APPLE" matches "apple".
			Assert.True(fromStream.FindWord("APPLE"));
			// The phrase is accepted when its words are in the list, and rejected when one word
			// ("jersey") is missing.
			Assert.True(fromStream.HasWord("new york"));
			Assert.False(fromStream.HasWord("new jersey"));
			Assert.Equal("abc", new string(fromStream.LoadAlphabetFromStream(Text("abc"))));

			Store("job1.dic", "Paris\nrome\n");
			SpellCheckerDictionary fromFile = new SpellCheckerDictionary("job1.dic", English);
			fromFile.Load();
			// The trailing newline adds no empty word, so the count is 2.
			Assert.Equal(2, fromFile.WordCount);
			Assert.True(fromFile.FindWord("paris"));
			Store("job1.dic", null);
		}

		[Fact]
		public void CaseSensitivityReloadsOrLowersTheWords() {
			Store("case.dic", "Paris\nrome\n");
			SpellCheckerDictionary dictionary = new SpellCheckerDictionary("case.dic", English);
			dictionary.Load();
			Assert.True(dictionary.FindWord("PARIS"));
			// Turned on: the file is read again, so the capital comes back.
			dictionary.CaseSensitive = true;
			Assert.True(dictionary.FindWord("Paris"));
			Assert.False(dictionary.FindWord("paris"));
			// The file holds "rome" in lowercase, so a case-sensitive lookup of "Rome" fails.
			Assert.False(dictionary.FindWord("Rome"));
			// Turned off: the words are lowered in place.
			dictionary.CaseSensitive = false;
			Assert.True(dictionary.FindWord("pARIS"));
			Store("case.dic", null);
		}

		[Fact]
		public void CultureChangeResortsAndIndexesTheWords() {
			// In Swedish "ä" sorts after "z"; in English next to "a".
			SpellCheckerDictionary dictionary = WordList(new CultureInfo("sv-SE"), "zebra", "ärlig", "apa", "phone");
			// Changing the culture re-sorts the words by English rules, so lookups of "ärlig" and
			// "apa" still succeed.
			dictionary.Culture = English;
			Assert.True(dictionary.FindWord("ärlig"));
			Assert.True(dictionary.FindWord("apa"));
			// The phonetic index is built once the culture is English.
			DictionaryCollection dictionaries = new DictionaryCollection();
			dictionaries.Add(dictionary);
			SuggestionCollection suggestions = new SuggestionCollection();
			SuggestionsCalculator.CalcSuggestions("fone", new DictionaryHelper(dictionaries, English, true), suggestions);
			Assert.True(suggestions.Contains("phone"));
		}

		[Fact]
		public void ISpellAffixesExpandTheWords() {
			SpellCheckerISpellDictionary dictionary = new SpellCheckerISpellDictionary();
			dictionary.Culture = English;
			// "enter/AS" yields "reenter" from A and "enters" from S.
			dictionary.LoadFromStream(Text("create/V\nprevent/V\ntry/S\nenter/AS\n"), Text(Affixes), Text("abcdefghijklmnopqrstuvwxyz"));
			Assert.True(dictionary.Loaded);
			foreach(string word in new string[] { "create", "creative", "preventive", "tries", "enters", "reenter" })
				Assert.True(dictionary.FindWord(word), word);
			Assert.False(dictionary.FindWord("createive"));
			// "try" ends in Y, so the [^Y] > S rule never applies and "trys" is not formed.
			Assert.False(dictionary.FindWord("trys"));
		}

		[Fact]
		public void OnlyCrossProductFlagsCombinePrefixAndSuffix() {
			SpellCheckerISpellDictionary dictionary = new SpellCheckerISpellDictionary();
			dictionary.LoadFromStream(Text("enter/AS\ncorrect/IS\n"), Text(Affixes), Text("abc"));
			Assert.True(dictionary.FindWord("reenters"));
			Assert.True(dictionary.FindWord("incorrect"));
			Assert.True(dictionary.FindWord("corrects"));
			Assert.False(dictionary.FindWord("incorrects"));
		}

		[Fact]
		public void OpenOfficeDictionaryTakesEncodingAndAlphabetFromItsAffixFile() {
			Encoding latin1 = Encoding.Latin1;
			// SET gives the encoding and TRY the letters. "SFX S Y 1" declares suffix flag S,
			// combinable, with one rule. "SFX S 0 s ." strips nothing and adds "s" after any
			// ending.
			string affixes = "SET ISO8859-1\nTRY éaecfsT\nSFX S Y 1\nSFX S 0 s .\n";
			Store("oo.aff", affixes, latin1);
			// The first line of the .dic file is its word count, not a word.
			Store("oo.dic", "2\ncafé/S\nthé\n", latin1);
			SpellCheckerOpenOfficeDictionary dictionary = new SpellCheckerOpenOfficeDictionary("oo.dic", "oo.aff", English);
			// The encoding is known from the affix file before Load is called.
			Assert.Equal(latin1.WebName, dictionary.Encoding.WebName);
			dictionary.Load();
			Assert.True(dictionary.FindWord("cafés"));
			Assert.True(dictionary.FindWord("thé"));
			Assert.False(dictionary.FindWord("2"));
			// From streams; the alphabet keeps the lowercase TRY letters.
			SpellCheckerOpenOfficeDictionary fromStreams = new SpellCheckerOpenOfficeDictionary();
			fromStreams.Culture = English;
			// With a null alphabet, the alphabet is taken from the affix file's TRY line.
			fromStreams.LoadFromStream(Text("1\ncafé/S\n", latin1), Text(affixes, latin1), null);
			Assert.True(fromStreams.FindWord("cafés"));
			DictionaryCollection dictionaries = new DictionaryCollection();
			dictionaries.Add(fromStreams);
			Assert.Equal("éaecfs", new string(new DictionaryHelper(dictionaries, English, true).Alphabet.ToArray()));
			Store("oo.aff", null);
			Store("oo.dic", null);
		}

		[Fact]
		public void HelperLooksUpTheCultureAndInvariantDictionaries() {
			DictionaryCollection dictionaries = new DictionaryCollection();
			dictionaries.Add(WordList(English, "color"));
			dictionaries.Add(WordList(CultureInfo.InvariantCulture, "okay"));
			dictionaries.Add(WordList(new CultureInfo("de-DE"), "farbe"));
			// With English as the culture, the en-US and invariant dictionaries are searched and
			// the de-DE one is not.
			DictionaryHelper helper = new DictionaryHelper(dictionaries, English, true);
			Assert.True(helper.FindWord("color"));
			Assert.True(helper.FindWord("okay"));
			Assert.False(helper.FindWord("farbe"));
		}

		[Fact]
		public void CustomDictionaryStartsEmptyWithoutItsFileAndKeepsAddedWords() {
			// The file is deleted first, so Load starts from no file and still reports Loaded with
			// zero words.
			Store("custom.dic", null);
			SpellCheckerCustomDictionary custom = new SpellCheckerCustomDictionary("custom.dic", English);
			custom.Load();
			Assert.True(custom.Loaded);
			Assert.Equal(0, custom.WordCount);
			DictionaryCollection dictionaries = new DictionaryCollection();
			dictionaries.Add(WordList(English, "word"));
			dictionaries.Add(custom);
			DictionaryHelper helper = new DictionaryHelper(dictionaries, English, true);
			helper.AddWord("Zorp");
			custom.AddWords(new string[] { "blorb", "aard" });
			Assert.True(helper.FindWord("zorp"));

			// A fresh load of the file shows the added words were saved lowercased and in order:
			// "Zorp" became "zorp", after "aard" and "blorb".
			SpellCheckerCustomDictionary again = new SpellCheckerCustomDictionary("custom.dic", English);
			again.Load();
			Assert.Equal(new string[] { "aard", "blorb", "zorp" }, new string[] { again[0], again[1], again[2] });
			Store("custom.dic", null);
		}
	}
}
