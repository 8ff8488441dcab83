using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;

namespace DevExpress.XtraSpellChecker.Native {
	/// <summary>
	/// Expands an ISpell word list ("create/VNS": a word and its affix flags) with the prefix and
	/// suffix rules of its affix file, and pushes every form into the dictionary. An affix file looks
	/// like:
	///   prefixes
	///   flag *A:
	///       .       >   RE          # enter > reenter
	///   suffixes
	///   flag V:
	///       E       >   -E,IVE      # create > creative
	///       [^E]    >   IVE         # prevent > preventive
	/// A "*" before a flag allows the cross product: its forms are combined with the other "*"
	/// flags' forms of the other kind.
	/// </summary>
	public class AffixISpellDecompressor {
		Dictionary<char, List<AffixRule>> prefixes = new Dictionary<char, List<AffixRule>>();
		Dictionary<char, List<AffixRule>> suffixes = new Dictionary<char, List<AffixRule>>();
		SpellCheckerISpellDictionary dictionary;
		bool readingPrefixes;
		char flag;
		bool crossProduct;
		protected SpellCheckerISpellDictionary Dictionary { get { return dictionary; } }
		protected CultureInfo Culture { get { return dictionary.Culture; } }
		public virtual bool DecompressDictionary(SpellCheckerISpellDictionary dictionary) {
			using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
				using(Stream dictionaryStream = new IsolatedStorageFileStream(dictionary.DictionaryPath, FileMode.Open, FileAccess.Read, isoStore)) {
					using(Stream grammarStream = new IsolatedStorageFileStream(dictionary.GrammarPath, FileMode.Open, FileAccess.Read, isoStore)) {
						return DecompressDictionary(dictionary, dictionaryStream, grammarStream);
					}
				}
			}
		}
		/// <summary>
		/// Both streams are read to the end in the dictionary's Encoding, the affix file first.
		/// </summary>
		public virtual bool DecompressDictionary(SpellCheckerISpellDictionary dictionary, Stream dictionaryStream, Stream grammarStream) {
			if(dictionaryStream == null || grammarStream == null)
				return false;
			this.dictionary = dictionary;
			prefixes.Clear();
			suffixes.Clear();
			flag = '\0';
			string line;
			StreamReader reader = new StreamReader(grammarStream, dictionary.Encoding);
			while((line = reader.ReadLine()) != null)
				ReadGrammarLine(line);
			reader = new StreamReader(dictionaryStream, dictionary.Encoding);
			while((line = reader.ReadLine()) != null)
				ReadDictionaryLine(line);
			return true;
		}
		protected virtual void ReadGrammarLine(string line) {
			int comment = line.IndexOf('#');
			if(comment >= 0)
				line = line.Substring(0, comment);
			line = line.Trim();
			if(line.Length == 0)
				return;
			string keyword = line.Split(' ', '\t')[0].ToLowerInvariant();
			if(keyword == "prefixes" || keyword == "suffixes") {
				readingPrefixes = keyword == "prefixes";
				flag = '\0';
			}
			else if(keyword == "flag") {
				string name = line.Substring(4).Trim().TrimEnd(':');
				crossProduct = name.IndexOf('*') >= 0;
				name = name.TrimStart('*', '~', ' ', '\t');
				flag = name.Length > 0 ? name[0] : '\0';
			}
			else if(flag != '\0' && line.IndexOf('>') > 0) {
				string condition = line.Substring(0, line.IndexOf('>'));
				string affix = line.Substring(line.IndexOf('>') + 1).Trim();
				string strip = string.Empty;
				if(affix.StartsWith("-")) {
					int comma = affix.IndexOf(',');
					strip = affix.Substring(1, comma - 1).Trim();
					affix = affix.Substring(comma + 1).Trim();
					if(affix == "-")
						affix = string.Empty;
				}
				AddRule(readingPrefixes, flag, crossProduct, strip, affix, condition);
			}
		}
		protected void AddRule(bool prefix, char flag, bool crossProduct, string strip, string affix, string condition) {
			Dictionary<char, List<AffixRule>> rules = prefix ? prefixes : suffixes;
			List<AffixRule> flagRules;
			if(!rules.TryGetValue(flag, out flagRules)) {
				flagRules = new List<AffixRule>();
				rules.Add(flag, flagRules);
			}
			flagRules.Add(new AffixRule(prefix, crossProduct, strip, affix, condition));
		}
		/// <summary>
		/// "word/FLAGS" or "word/F/L/A/G/S"; a line without a slash is a word without flags.
		/// </summary>
		protected virtual void ReadDictionaryLine(string line) {
			line = line.Trim();
			if(line.Length == 0)
				return;
			int slash = line.IndexOf('/');
			if(slash < 0)
				ExpandWord(line, string.Empty);
			else
				ExpandWord(line.Substring(0, slash), line.Substring(slash + 1).Replace("/", string.Empty));
		}
		/// <summary>
		/// Adds the word, its suffixed and prefixed forms and, for rules that allow the cross
		/// product, the prefixed forms of its suffixed forms.
		/// </summary>
		protected void ExpandWord(string word, string flags) {
			Dictionary.AddWordCore(word);
			List<string> crossForms = new List<string>();
			foreach(AffixRule rule in GetRules(suffixes, flags, word)) {
				string form = rule.Apply(word, Culture);
				Dictionary.AddWordCore(form);
				if(rule.CrossProduct)
					crossForms.Add(form);
			}
			foreach(AffixRule rule in GetRules(prefixes, flags, word)) {
				Dictionary.AddWordCore(rule.Apply(word, Culture));
				if(rule.CrossProduct)
					foreach(string form in crossForms)
						Dictionary.AddWordCore(rule.Apply(form, Culture));
			}
		}
		IEnumerable<AffixRule> GetRules(Dictionary<char, List<AffixRule>> rules, string flags, string word) {
			List<AffixRule> flagRules;
			for(int i = 0; i < flags.Length; i++)
				if(rules.TryGetValue(flags[i], out flagRules))
					foreach(AffixRule rule in flagRules)
						if(rule.Matches(word, Culture))
							yield return rule;
		}
	}
	/// <summary>
	/// One prefix or suffix rule: the condition the word's start (prefix) or end (suffix) must
	/// meet, the letters stripped there and the letters added. The condition is a letter sequence
	/// where "." is any letter and "[...]" / "[^...]" a set; letters compare without case.
	/// </summary>
	class AffixRule {
		bool prefix;
		bool crossProduct;
		string strip;
		string affix;
		List<string> sets = new List<string>();
		List<bool> negated = new List<bool>();
		public AffixRule(bool prefix, bool crossProduct, string strip, string affix, string condition) {
			this.prefix = prefix;
			this.crossProduct = crossProduct;
			this.strip = strip;
			this.affix = affix;
			for(int i = 0; i < condition.Length; i++) {
				char c = condition[i];
				if(char.IsWhiteSpace(c))
					continue;
				if(c == '[') {
					int end = condition.IndexOf(']', i);
					bool not = condition[i + 1] == '^';
					sets.Add(condition.Substring(not ? i + 2 : i + 1, end - i - (not ? 2 : 1)));
					negated.Add(not);
					i = end;
				}
				else {
					sets.Add(c == '.' ? null : c.ToString());
					negated.Add(false);
				}
			}
		}
		public bool CrossProduct { get { return crossProduct; } }
		public bool Matches(string word, CultureInfo culture) {
			if(word.Length <= strip.Length || word.Length < sets.Count)
				return false;
			int start = prefix ? 0 : word.Length - sets.Count;
			for(int i = 0; i < sets.Count; i++) {
				if(sets[i] == null)
					continue;
				bool inSet = sets[i].ToUpper(culture).IndexOf(char.ToUpper(word[start + i], culture)) >= 0;
				if(inSet == negated[i])
					return false;
			}
			string end = prefix ? word.Substring(0, strip.Length) : word.Substring(word.Length - strip.Length);
			return string.Compare(end, strip, true, culture) == 0;
		}
		/// <summary>
		/// The added letters follow the word's case: lower unless the word is all capitals.
		/// </summary>
		public string Apply(string word, CultureInfo culture) {
			string text = word.ToUpper(culture) == word ? affix.ToUpper(culture) : affix.ToLower(culture);
			if(prefix)
				return text + word.Substring(strip.Length);
			return word.Substring(0, word.Length - strip.Length) + text;
		}
	}
}
