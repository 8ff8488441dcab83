using System;
using System.Collections.Generic;

namespace DevExpress.XtraSpellChecker.Algorithms {
	/// <summary>
	/// A phonetic key of up to four letters, as made by DoubleMetaphoneAlgorithm.
	/// </summary>
	public class Metaphone {
		string key;
		public Metaphone(string key) {
			this.key = key;
		}
		public string Key { get { return key; } }
		public override string ToString() {
			return key;
		}
	}
	public class MetaphoneComparer : IEqualityComparer<Metaphone> {
		public bool Equals(Metaphone x, Metaphone y) {
			return string.Equals(x.Key, y.Key, StringComparison.Ordinal);
		}
		public int GetHashCode(Metaphone obj) {
			return obj.Key.GetHashCode();
		}
	}
}
