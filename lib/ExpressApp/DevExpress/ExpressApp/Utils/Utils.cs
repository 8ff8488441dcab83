using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Utils {
	public static class Guard {
		public static void ArgumentNotNull(object value, string name) {
			if(value == null) {
				throw new ArgumentNullException(name);
			}
		}
		public static void ArgumentIs(Type type, object value, string name) {
			if(value != null && !type.IsInstanceOfType(value)) {
				throw new ArgumentException(string.Format("The '{0}' argument is not a '{1}'", name, type.FullName), name);
			}
		}
	}
	public static class Enumerator {
		public static IEnumerable<TOut> Convert<TIn, TOut>(IEnumerable<TIn> items, Converter<TIn, TOut> converter) {
			List<TOut> result = new List<TOut>();
			foreach(TIn item in items) {
				result.Add(converter(item));
			}
			return result;
		}
		public static T Find<T>(IEnumerable<T> items, Predicate<T> match) {
			foreach(T item in items) {
				if(match(item)) {
					return item;
				}
			}
			return default(T);
		}
	}
}
