/*
 * A plain list of dictionaries; it adds nothing to List.
 */
using System.Collections.Generic;

namespace DevExpress.XtraSpellChecker {
	public class DictionaryCollection : List<SpellCheckerDictionaryBase> {
	}
}
