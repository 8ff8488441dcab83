/*
 * Copies a contiguous slice of a list into a new List<object>, with overloads for List<object> and
 * non-generic IList.
 */
using System.Collections.Generic;
using DevExpress.Xpo.Helpers;
using System.Collections;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Generators {
	public class GetRangeHelper
	{
		/// <summary>
		/// The private constructor blocks instantiation, leaving only the static methods.
		/// </summary>
		GetRangeHelper()
		{
		}
		public static List<object> GetRange(List<object> src, int index, int count) {
			List<object> res = new List<object>(count);
			// Index 2 with count 3 copies items 2, 3 and 4, and count 0 returns an empty list. A
			// negative count throws from the List constructor.
			for (int i = index; i < index + count; i++) {
				res.Add(src[i]);
			}
			return res;
		}
		public static List<object> GetRange(IList src, int index, int count) {
			List<object> res = new List<object>(count);
			for (int i = index; i < index + count; i++) {
				res.Add(src[i]);
			}
			return res;
		}
	}
}
