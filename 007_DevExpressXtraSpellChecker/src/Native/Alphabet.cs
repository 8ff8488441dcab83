using System.Collections.Generic;

namespace DevExpress.XtraSpellChecker.Native {
	/// <summary>
	/// The letters of a language, tried one by one when near-miss suggestions are built.
	/// </summary>
	public class Alphabet : List<char> {
	}
}
