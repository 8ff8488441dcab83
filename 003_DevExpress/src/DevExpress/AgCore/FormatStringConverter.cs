/*
 * Turns a bound value into display text: an optional inner Converter runs first, then a display
 * format is applied with the binding culture. A bare format specifier is wrapped into a composite
 * format, while a string that already holds a brace is used as given.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;
namespace DevExpress.AgCore {
    public class FormatStringConverter : IValueConverter {
        public static string GetDisplayFormat(string displayFormat) {
            if (string.IsNullOrEmpty(displayFormat))
                return string.Empty;
            string formatString = displayFormat;
            // For example "N2" becomes "{0:N2}", so 3.5 formats as "3.50" under en-US, while
            // "Total: {0}" passes through unchanged.
            if (formatString.Contains("{")) return formatString;
            return string.Format("{{0:{0}}}", formatString);
        }
        public static object GetFormattedValue(string formatString, object value, System.Globalization.CultureInfo culture) {
            var stringFormat = GetDisplayFormat(formatString);
            // With a null or empty format the value itself is returned, not converted to a string.
            if (!string.IsNullOrEmpty(stringFormat))
                return string.Format((IFormatProvider)culture, stringFormat, value);
            return value;
        }
        
        public FormatStringConverter() {}
        public FormatStringConverter(string formatString) {
            FormatString = formatString;
        }
        public System.Windows.Data.IValueConverter Converter { get; set; }
        public string FormatString { get; set; }
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (Converter != null)
                value = Converter.Convert(value, targetType, parameter, culture);
            return GetFormattedValue(FormatString, value, culture);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
