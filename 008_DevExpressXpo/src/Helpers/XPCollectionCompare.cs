/*
 * Builds one IComparer for a list of sort columns and finds where an object sits in a list sorted
 * by such a comparer. Each sort column becomes a comparer that evaluates its expression on both
 * objects and passes ties on to the comparer for the next column. The chain ends in a comparer
 * that treats everything as equal. The resolved type of each column decides whether values are
 * compared as strings under the current culture or as IComparable values.
 */
using System;
using DevExpress.Xpo.Metadata;
using System.Collections;
using System.Globalization;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Generators;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Helpers;
namespace DevExpress.Xpo.Helpers {
	using DevExpress.Data.Filtering.Exceptions;
	using DevExpress.Data.Filtering.Helpers;
	using DevExpress.Data.Filtering;
	using System.Collections.Generic;
	internal class XPCollectionCompare {
		/// <summary>
		/// Ends the chain: when every column ties, the objects stay equal.
		/// </summary>
		private class DummyComparer : IComparer {
			public int Compare(object a, object b) {
				return 0;
			}
		}
		private abstract class BaseComparer : IComparer {
			ExpressionEvaluator pd;
			IComparer next;
			SortingDirection dir;
			protected abstract int Compare(object a, object b);
			public BaseComparer(ExpressionEvaluator pd, IComparer next, SortingDirection dir) {
				this.pd = pd; this.next = next; this.dir = dir;
			}
			int IComparer.Compare(object a, object b) {
				// Ties are handed to the next comparer with the original objects, not with the
				// evaluated values. The direction flips the sign of this column's result only.
				int result = this.Compare(pd.Evaluate(a), pd.Evaluate(b));
				if (result == 0) return next.Compare(a, b);
				return (dir == SortingDirection.Ascending) ? result : -result;
			}
		}
		private sealed class DefaultComparer : BaseComparer {
			public DefaultComparer(ExpressionEvaluator pd, IComparer next, SortingDirection dir) : base(pd, next, dir) { }
			protected override int Compare(object a, object b) {
				return DevExpress.Xpo.Helpers.DefaultComparer.Compare(a, b);
			}
		}
		private sealed class StringInSensitiveComparer : BaseComparer {
			CompareInfo info;
			public StringInSensitiveComparer(ExpressionEvaluator pd, IComparer next, SortingDirection dir) : base(pd, next, dir) {
				info = CultureInfo.CurrentCulture.CompareInfo;
			}
			protected override int Compare(object a, object b) {
				return info.Compare((string)a, (string)b, CompareOptions.IgnoreCase);
			}
		}
		private sealed class StringComparer : BaseComparer {
			CompareInfo info;
			public StringComparer(ExpressionEvaluator pd, IComparer next, SortingDirection dir) : base(pd, next, dir) {
				info = CultureInfo.CurrentCulture.CompareInfo;
			}
			protected override int Compare(object a, object b) {
				return info.Compare((string)a, (string)b, CompareOptions.None);
			}
		}
		public static IComparer CreateComparer(SortingCollection sortColumns, bool caseSensitive, EvaluatorContextDescriptor props, ICriteriaTypeResolver resolver) {
			IComparer comparer = new DummyComparer();
			// Iterates backwards so that the first column ends up outermost. With columns [Name,
			// Age], Age wraps the dummy comparer and Name wraps Age.
			for (int i = sortColumns.Count; i-- > 0; ) {
				SortProperty e = sortColumns[i];
				ExpressionEvaluator epd = new ExpressionEvaluator(props, e.Property);
				if (object.ReferenceEquals(epd, null))
					throw new InvalidPropertyPathException(Res.GetString("MetaData_IncorrectPath", "?", e.PropertyName));
				Type type = resolver.Resolve(e.Property);
				// Nullable types are unwrapped, so an int? column gets the default comparer.
				Type ut = Nullable.GetUnderlyingType(type);
				if (ut != null) type = ut;
				if (typeof(string) == type) {
					if (!caseSensitive)
						comparer = new StringInSensitiveComparer(epd, comparer, e.Direction);
					else
						comparer = new StringComparer(epd, comparer, e.Direction);
				}
				else if (typeof(IComparable).IsAssignableFrom(type)) {
					comparer = new DefaultComparer(epd, comparer, e.Direction);
				}
				else
					throw new InvalidOperationException("Can't resolve comparer for '" + e.PropertyName + "' property of '" + type.FullName + "' type");
			}
			return comparer;
		}
		/// <summary>
		/// Binary search over a list that is assumed to be sorted by cmp. It returns the position
		/// of some equal element, or else the insertion point. Example: in [1,3,5,7], the value 6
		/// gives 3 and the value 5 gives 2.
		/// </summary>
		public static int GetPos(IComparer cmp, object obj, IList objects) {
			int rpos = 0;
			int rsize = objects.Count;
			while (rsize > 0) {
				// The odd bit of the size is kept so that, when the probe is less than obj, the
				// step skips both the lower half and the probed element itself.
				int comp = rsize & 1;
				rsize >>= 1;
				int r = cmp.Compare(objects[rpos + rsize], obj);
				if (r < 0) {
					rpos += rsize + comp; continue;
				}
				if (r == 0) {
					rpos += rsize; break;
				}
			}
			return rpos;
		}
	}
}
