using System;
using System.Globalization;
using System.Text;

namespace DevExpress.XtraSpellChecker.Algorithms {
	/// <summary>
	/// Lawrence Philips' Double Metaphone: two phonetic keys of up to four letters for an English
	/// word (also names of other origins), a primary and an alternate pronunciation. Words that
	/// sound alike get the same key, e.g. "Smith" and "Smyth" give SM0.
	/// </summary>
	public class DoubleMetaphoneAlgorithm {
		const int MaxKeyLength = 4;
		string word;
		int length;
		int last;
		StringBuilder primary = new StringBuilder();
		StringBuilder secondary = new StringBuilder();
		public void DoubleMetaphone(string value, out Metaphone primaryKey, out Metaphone secondaryKey, CultureInfo culture) {
			primary.Length = 0;
			secondary.Length = 0;
			length = value.Length;
			last = length - 1;
			// Padding lets look-aheads past the end read spaces instead of failing.
			word = value.ToUpper(culture) + "     ";
			if(length > 0)
				Encode();
			primaryKey = new Metaphone(Truncate(primary));
			secondaryKey = new Metaphone(Truncate(secondary));
		}
		static string Truncate(StringBuilder key) {
			return key.Length > MaxKeyLength ? key.ToString(0, MaxKeyLength) : key.ToString();
		}
		void Add(string main) {
			Add(main, main);
		}
		void Add(string main, string alternate) {
			primary.Append(main);
			secondary.Append(alternate);
		}
		char At(int index) {
			return index < 0 ? '\0' : word[index];
		}
		bool IsVowel(int index) {
			return "AEIOUY".IndexOf(At(index)) >= 0;
		}
		bool StringAt(int start, int count, params string[] values) {
			if(start < 0)
				return false;
			string part = word.Substring(start, Math.Min(count, word.Length - start));
			for(int i = 0; i < values.Length; i++)
				if(part == values[i])
					return true;
			return false;
		}
		bool IsSlavoGermanic() {
			return word.IndexOf('W') >= 0 || word.IndexOf('K') >= 0 || word.IndexOf("CZ", StringComparison.Ordinal) >= 0 || word.IndexOf("WITZ", StringComparison.Ordinal) >= 0;
		}
		void Encode() {
			int current = 0;
			bool slavoGermanic = IsSlavoGermanic();
			// Silent first letter.
			if(StringAt(0, 2, "GN", "KN", "PN", "WR", "PS"))
				current++;
			// An initial X sounds as S, e.g. "Xavier".
			if(At(0) == 'X') {
				Add("S");
				current++;
			}
			while((primary.Length < MaxKeyLength || secondary.Length < MaxKeyLength) && current < length) {
				switch(At(current)) {
					case 'A': case 'E': case 'I': case 'O': case 'U': case 'Y':
						// Only a first vowel counts, and every first vowel is A.
						if(current == 0)
							Add("A");
						current++;
						break;
					case 'B':
						Add("P");
						current += At(current + 1) == 'B' ? 2 : 1;
						break;
					case '\u00C7':
						Add("S");
						current++;
						break;
					case 'C':
						current = EncodeC(current);
						break;
					case 'D':
						if(StringAt(current, 2, "DG")) {
							if(StringAt(current + 2, 1, "I", "E", "Y")) {
								// "edge"
								Add("J");
								current += 3;
							}
							else {
								// "edgar"
								Add("TK");
								current += 2;
							}
							break;
						}
						Add("T");
						current += StringAt(current, 2, "DT", "DD") ? 2 : 1;
						break;
					case 'F':
						Add("F");
						current += At(current + 1) == 'F' ? 2 : 1;
						break;
					case 'G':
						current = EncodeG(current, slavoGermanic);
						break;
					case 'H':
						// Kept only first or between vowels, and only before a vowel.
						if((current == 0 || IsVowel(current - 1)) && IsVowel(current + 1)) {
							Add("H");
							current += 2;
						}
						else
							current++;
						break;
					case 'J':
						current = EncodeJ(current, slavoGermanic);
						break;
					case 'K':
						Add("K");
						current += At(current + 1) == 'K' ? 2 : 1;
						break;
					case 'L':
						if(At(current + 1) == 'L') {
							// Spanish, e.g. "cabrillo", "gallegos".
							if((current == length - 3 && StringAt(current - 1, 4, "ILLO", "ILLA", "ALLE"))
								|| ((StringAt(last - 1, 2, "AS", "OS") || StringAt(last, 1, "A", "O")) && StringAt(current - 1, 4, "ALLE"))) {
								Add("L", "");
								current += 2;
								break;
							}
							current += 2;
						}
						else
							current++;
						Add("L");
						break;
					case 'M':
						// "dumb", "thumb"
						if((StringAt(current - 1, 3, "UMB") && (current + 1 == last || StringAt(current + 2, 2, "ER"))) || At(current + 1) == 'M')
							current += 2;
						else
							current++;
						Add("M");
						break;
					case 'N':
						Add("N");
						current += At(current + 1) == 'N' ? 2 : 1;
						break;
					case '\u00D1':
						Add("N");
						current++;
						break;
					case 'P':
						if(At(current + 1) == 'H') {
							Add("F");
							current += 2;
							break;
						}
						// "campbell", "raspberry"
						Add("P");
						current += StringAt(current + 1, 1, "P", "B") ? 2 : 1;
						break;
					case 'Q':
						Add("K");
						current += At(current + 1) == 'Q' ? 2 : 1;
						break;
					case 'R':
						// French, e.g. "rogier", but not "hochmeier".
						if(current == last && !slavoGermanic && StringAt(current - 2, 2, "IE") && !StringAt(current - 4, 2, "ME", "MA"))
							Add("", "R");
						else
							Add("R");
						current += At(current + 1) == 'R' ? 2 : 1;
						break;
					case 'S':
						current = EncodeS(current, slavoGermanic);
						break;
					case 'T':
						if(StringAt(current, 4, "TION") || StringAt(current, 3, "TIA", "TCH")) {
							Add("X");
							current += 3;
							break;
						}
						if(StringAt(current, 2, "TH") || StringAt(current, 3, "TTH")) {
							// "thomas", "thames" or Germanic.
							if(StringAt(current + 2, 2, "OM", "AM") || StringAt(0, 4, "VAN ", "VON ") || StringAt(0, 3, "SCH"))
								Add("T");
							else
								Add("0", "T");
							current += 2;
							break;
						}
						Add("T");
						current += StringAt(current + 1, 1, "T", "D") ? 2 : 1;
						break;
					case 'V':
						Add("F");
						current += At(current + 1) == 'V' ? 2 : 1;
						break;
					case 'W':
						current = EncodeW(current);
						break;
					case 'X':
						// French, e.g. "breaux".
						if(!(current == last && (StringAt(current - 3, 3, "IAU", "EAU") || StringAt(current - 2, 2, "AU", "OU"))))
							Add("KS");
						current += StringAt(current + 1, 1, "C", "X") ? 2 : 1;
						break;
					case 'Z':
						// Chinese pinyin, e.g. "zhao".
						if(At(current + 1) == 'H') {
							Add("J");
							current += 2;
							break;
						}
						if(StringAt(current + 1, 2, "ZO", "ZI", "ZA") || (slavoGermanic && current > 0 && At(current - 1) != 'T'))
							Add("S", "TS");
						else
							Add("S");
						current += At(current + 1) == 'Z' ? 2 : 1;
						break;
					default:
						current++;
						break;
				}
			}
		}
		int EncodeC(int current) {
			// Germanic "ach", e.g. "bacher", "macher".
			if(current > 1 && !IsVowel(current - 2) && StringAt(current - 1, 3, "ACH")
				&& At(current + 2) != 'I' && (At(current + 2) != 'E' || StringAt(current - 2, 6, "BACHER", "MACHER"))) {
				Add("K");
				return current + 2;
			}
			if(current == 0 && StringAt(current, 6, "CAESAR")) {
				Add("S");
				return current + 2;
			}
			// Italian "chianti".
			if(StringAt(current, 4, "CHIA")) {
				Add("K");
				return current + 2;
			}
			if(StringAt(current, 2, "CH")) {
				// "michael"
				if(current > 0 && StringAt(current, 4, "CHAE")) {
					Add("K", "X");
					return current + 2;
				}
				// Greek roots, e.g. "chemistry", "chorus".
				if(current == 0 && (StringAt(current + 1, 5, "HARAC", "HARIS") || StringAt(current + 1, 3, "HOR", "HYM", "HIA", "HEM")) && !StringAt(0, 5, "CHORE")) {
					Add("K");
					return current + 2;
				}
				// Germanic, Greek or otherwise "ch" for a "kh" sound: "architect" but not "arch",
				// "orchestra", "orchid"; "wachtler", "wechsler" but not "tichner".
				if(StringAt(0, 4, "VAN ", "VON ") || StringAt(0, 3, "SCH")
					|| StringAt(current - 2, 6, "ORCHES", "ARCHIT", "ORCHID")
					|| StringAt(current + 2, 1, "T", "S")
					|| ((StringAt(current - 1, 1, "A", "O", "U", "E") || current == 0)
						&& StringAt(current + 2, 1, "L", "R", "N", "M", "B", "H", "F", "V", "W", " ")))
					Add("K");
				else if(current > 0) {
					// "McHugh"
					if(StringAt(0, 2, "MC"))
						Add("K");
					else
						Add("X", "K");
				}
				else
					Add("X");
				return current + 2;
			}
			// "czerny"
			if(StringAt(current, 2, "CZ") && !StringAt(current - 2, 4, "WICZ")) {
				Add("S", "X");
				return current + 2;
			}
			// "focaccia"
			if(StringAt(current + 1, 3, "CIA")) {
				Add("X");
				return current + 3;
			}
			// A double C, but not as in "McClellan".
			if(StringAt(current, 2, "CC") && !(current == 1 && At(0) == 'M')) {
				// "bellocchio" but not "bacchus"
				if(StringAt(current + 2, 1, "I", "E", "H") && !StringAt(current + 2, 2, "HU")) {
					// "accident", "accede", "succeed"
					if((current == 1 && At(current - 1) == 'A') || StringAt(current - 1, 5, "UCCEE", "UCCES"))
						Add("KS");
					// "bacci", "bertucci" and other Italian
					else
						Add("X");
					return current + 3;
				}
				Add("K");
				return current + 2;
			}
			if(StringAt(current, 2, "CK", "CG", "CQ")) {
				Add("K");
				return current + 2;
			}
			if(StringAt(current, 2, "CI", "CE", "CY")) {
				// Italian or English.
				if(StringAt(current, 3, "CIO", "CIE", "CIA"))
					Add("S", "X");
				else
					Add("S");
				return current + 2;
			}
			Add("K");
			// Names as in "mac caffrey", "mac gregor".
			if(StringAt(current + 1, 2, " C", " Q", " G"))
				return current + 3;
			if(StringAt(current + 1, 1, "C", "K", "Q") && !StringAt(current + 1, 2, "CE", "CI"))
				return current + 2;
			return current + 1;
		}
		int EncodeG(int current, bool slavoGermanic) {
			if(At(current + 1) == 'H') {
				if(current > 0 && !IsVowel(current - 1)) {
					Add("K");
					return current + 2;
				}
				// "ghislane", "ghiradelli"
				if(current == 0) {
					Add(At(current + 2) == 'I' ? "J" : "K");
					return current + 2;
				}
				// Parker's rule: silent as in "hugh", "bough", "broughton".
				if((current > 1 && StringAt(current - 2, 1, "B", "H", "D"))
					|| (current > 2 && StringAt(current - 3, 1, "B", "H", "D"))
					|| (current > 3 && StringAt(current - 4, 1, "B", "H")))
					return current + 2;
				// "laugh", "McLaughlin", "cough", "gough", "rough", "tough"
				if(current > 2 && At(current - 1) == 'U' && StringAt(current - 3, 1, "C", "G", "L", "R", "T"))
					Add("F");
				else if(current > 0 && At(current - 1) != 'I')
					Add("K");
				return current + 2;
			}
			if(At(current + 1) == 'N') {
				if(current == 1 && IsVowel(0) && !slavoGermanic)
					Add("KN", "N");
				// not as in "cagney"
				else if(!StringAt(current + 2, 2, "EY") && At(current + 1) != 'Y' && !slavoGermanic)
					Add("N", "KN");
				else
					Add("KN");
				return current + 2;
			}
			// "tagliaro"
			if(StringAt(current + 1, 2, "LI") && !slavoGermanic) {
				Add("KL", "L");
				return current + 2;
			}
			// -ges-, -gep-, -gel-, -gie- at the beginning.
			if(current == 0 && (At(current + 1) == 'Y' || StringAt(current + 1, 2, "ES", "EP", "EB", "EL", "EY", "IB", "IL", "IN", "IE", "EI", "ER"))) {
				Add("K", "J");
				return current + 2;
			}
			// -ger-, -gy-
			if((StringAt(current + 1, 2, "ER") || At(current + 1) == 'Y') && !StringAt(0, 6, "DANGER", "RANGER", "MANGER")
				&& !StringAt(current - 1, 1, "E", "I") && !StringAt(current - 1, 3, "RGY", "OGY")) {
				Add("K", "J");
				return current + 2;
			}
			// Italian, e.g. "biaggi".
			if(StringAt(current + 1, 1, "E", "I", "Y") || StringAt(current - 1, 4, "AGGI", "OGGI")) {
				// Obviously Germanic.
				if(StringAt(0, 4, "VAN ", "VON ") || StringAt(0, 3, "SCH") || StringAt(current + 1, 2, "ET"))
					Add("K");
				// Always soft with a French ending.
				else if(StringAt(current + 1, 4, "IER "))
					Add("J");
				else
					Add("J", "K");
				return current + 2;
			}
			Add("K");
			return current + (At(current + 1) == 'G' ? 2 : 1);
		}
		int EncodeJ(int current, bool slavoGermanic) {
			// Obviously Spanish: "jose", "san jacinto".
			if(StringAt(current, 4, "JOSE") || StringAt(0, 4, "SAN ")) {
				if((current == 0 && At(current + 4) == ' ') || StringAt(0, 4, "SAN "))
					Add("H");
				else
					Add("J", "H");
				return current + 1;
			}
			// "Yankelovich" / "Jankelowicz"
			if(current == 0)
				Add("J", "A");
			// Spanish, e.g. "bajador".
			else if(IsVowel(current - 1) && !slavoGermanic && (At(current + 1) == 'A' || At(current + 1) == 'O'))
				Add("J", "H");
			else if(current == last)
				Add("J", "");
			else if(!StringAt(current + 1, 1, "L", "T", "K", "S", "N", "M", "B", "Z") && !StringAt(current - 1, 1, "S", "K", "L"))
				Add("J");
			return current + (At(current + 1) == 'J' ? 2 : 1);
		}
		int EncodeS(int current, bool slavoGermanic) {
			// "island", "isle", "carlisle", "carlysle"
			if(StringAt(current - 1, 3, "ISL", "YSL"))
				return current + 1;
			// "sugar-"
			if(current == 0 && StringAt(current, 5, "SUGAR")) {
				Add("X", "S");
				return current + 1;
			}
			if(StringAt(current, 2, "SH")) {
				// Germanic.
				if(StringAt(current + 1, 4, "HEIM", "HOEK", "HOLM", "HOLZ"))
					Add("S");
				else
					Add("X");
				return current + 2;
			}
			// Italian and Armenian.
			if(StringAt(current, 3, "SIO", "SIA") || StringAt(current, 4, "SIAN")) {
				if(!slavoGermanic)
					Add("S", "X");
				else
					Add("S");
				return current + 3;
			}
			// German and anglicised: "smith" matches "schmidt", "snider" matches "schneider";
			// -sz- in Slavic languages.
			if((current == 0 && StringAt(current + 1, 1, "M", "N", "L", "W")) || StringAt(current + 1, 1, "Z")) {
				Add("S", "X");
				return current + (StringAt(current + 1, 1, "Z") ? 2 : 1);
			}
			if(StringAt(current, 2, "SC")) {
				// Schlesinger's rule.
				if(At(current + 2) == 'H') {
					// Dutch, e.g. "school", "schooner"; "schermerhorn", "schenker".
					if(StringAt(current + 3, 2, "OO", "ER", "EN", "UY", "ED", "EM")) {
						if(StringAt(current + 3, 2, "ER", "EN"))
							Add("X", "SK");
						else
							Add("SK");
						return current + 3;
					}
					if(current == 0 && !IsVowel(3) && At(3) != 'W')
						Add("X", "S");
					else
						Add("X");
					return current + 3;
				}
				if(StringAt(current + 2, 1, "I", "E", "Y"))
					Add("S");
				else
					Add("SK");
				return current + 3;
			}
			// French, e.g. "resnais", "artois".
			if(current == last && StringAt(current - 2, 2, "AI", "OI"))
				Add("", "S");
			else
				Add("S");
			return current + (StringAt(current + 1, 1, "S", "Z") ? 2 : 1);
		}
		int EncodeW(int current) {
			if(StringAt(current, 2, "WR")) {
				Add("R");
				return current + 2;
			}
			if(current == 0 && (IsVowel(current + 1) || StringAt(current, 2, "WH"))) {
				// "Wasserman" matches "Vasserman"; "Uomo" matches "Womo".
				if(IsVowel(current + 1))
					Add("A", "F");
				else
					Add("A");
			}
			// "Arnow" matches "Arnoff".
			if((current == last && IsVowel(current - 1)) || StringAt(current - 1, 5, "EWSKI", "EWSKY", "OWSKI", "OWSKY") || StringAt(0, 3, "SCH")) {
				Add("", "F");
				return current + 1;
			}
			// Polish, e.g. "filipowicz".
			if(StringAt(current, 4, "WICZ", "WITZ")) {
				Add("TS", "FX");
				return current + 4;
			}
			return current + 1;
		}
	}
}
