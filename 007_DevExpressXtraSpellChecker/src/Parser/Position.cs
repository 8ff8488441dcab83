using System;

namespace DevExpress.XtraSpellChecker.Parser {
	/// <summary>
	/// A place in the checked text; each kind of text gives its own. Positions compare by value.
	/// </summary>
	public abstract class Position {
	}
	public class IntPosition : Position {
		int value;
		public IntPosition(int value) {
			this.value = value;
		}
		public int Value { get { return value; } }
		public override bool Equals(object obj) {
			IntPosition other = obj as IntPosition;
			return other != null && other.value == value;
		}
		public override int GetHashCode() {
			return value;
		}
		public override string ToString() {
			return value.ToString();
		}
	}
}
