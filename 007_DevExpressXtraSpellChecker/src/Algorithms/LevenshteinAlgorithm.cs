using System;
using System.Globalization;

namespace DevExpress.XtraSpellChecker.Algorithms {
	public static class LevenshteinAlgorithm {
		/// <summary>
		/// The least number of single-letter insertions, deletions and replacements that turn one
		/// string into the other. Letters are compared without case, in the given culture.
		/// </summary>
		public static int CalcDistance(string s, string t, CultureInfo culture) {
			int[] previous = new int[t.Length + 1];
			int[] current = new int[t.Length + 1];
			for(int j = 0; j <= t.Length; j++)
				previous[j] = j;
			for(int i = 1; i <= s.Length; i++) {
				current[0] = i;
				char c = char.ToLower(s[i - 1], culture);
				for(int j = 1; j <= t.Length; j++) {
					int cost = c == char.ToLower(t[j - 1], culture) ? 0 : 1;
					current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
				}
				int[] swap = previous;
				previous = current;
				current = swap;
			}
			return previous[t.Length];
		}
	}
}
