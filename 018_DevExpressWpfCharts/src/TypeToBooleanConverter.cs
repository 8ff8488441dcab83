/*
 * A one-way binding converter that yields true when the bound value is non-null and its runtime
 * type is the Type given as parameter or derives from or implements it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DevExpress.Wpf.Charts {
	public class TypeToBooleanConverter : IValueConverter {
		#region IValueConverter Members

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			Type type = parameter as Type;
			return value != null && type != null && type.IsAssignableFrom(value.GetType());
		}

		/// <summary>
		/// Converting back always yields null.
		/// </summary>
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			return null;
		}

		#endregion
	}
}
