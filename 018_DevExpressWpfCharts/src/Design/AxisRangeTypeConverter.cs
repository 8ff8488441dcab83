/*
 * Lets designers and string-based property editing convert axis ranges to and from text.
 * AxisRangeTypeConverter hands both directions to AxisRangeValueSerializer, while
 * AxisRangeValueTypeConverter accepts strings and passes them through without conversion.
 */
using System;
using System.ComponentModel;
using DevExpress.Wpf.Charts;
using System.Windows.Markup;

namespace DevExpress.Wpf.Charts.Design {
	public class AxisRangeTypeConverter : ExpandableObjectConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			// Only an AxisRange going to string uses the serializer; any other value or target
			// type falls through to ExpandableObjectConverter, which keeps the range expandable in
			// a property grid.
			if (value is AxisRange && destinationType == typeof(string))
				return new AxisRangeValueSerializer().ConvertToString(value, null);
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if (value is string)
				return new AxisRangeValueSerializer().ConvertFromString((string)value, null);
			return base.ConvertFrom(context, culture, value);
		}
	}
	public class AxisRangeValueTypeConverter : TypeConverter {
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			// A string is returned as is, without parsing, so the property receives the raw text.
			if (value is string) return value;
			return base.ConvertFrom(context, culture, value);
		}
	}
}
