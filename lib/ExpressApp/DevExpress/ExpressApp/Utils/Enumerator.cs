using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Utils {
	public static partial class Enumerator {
		public static T Find<T>(IEnumerable<T> items, Predicate<T> match) {
			foreach(T item in items) {
				if(match(item)) {
					return item;
				}
			}
			return default(T);
		}
		public static IEnumerable<TOut> Convert<TIn, TOut>(IEnumerable<TIn> items, Converter<TIn, TOut> converter) {
			List<TOut> result = new List<TOut>();
			foreach(TIn item in items) {
				result.Add(converter(item));
			}
			return result;
		}
	}
}
