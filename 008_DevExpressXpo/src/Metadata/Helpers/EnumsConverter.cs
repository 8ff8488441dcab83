/*
 * Converts enum values to and from their underlying integral type for storage. Null passes through
 * both ways.
 */
using System;

namespace DevExpress.Xpo.Metadata.Helpers {
	public class EnumsConverter : ValueConverter {
		Type enumType;
		public EnumsConverter(Type enumType) {
			this.enumType = enumType;
		}
		public override object ConvertFromStorageType(object value) {
			if (value != null) {
				// Enum.ToObject wraps the stored integral value as the enum type, whether or not
				// it matches a named member.
				return Enum.ToObject(enumType, value);
			}
			return null;
		}
		public override object ConvertToStorageType(object value) {
			if (value == null) {
				return null;
			}
			// A string is parsed as an enum member name, case-sensitively, before the numeric
			// conversion.
			if (value is string) {
				value = Enum.Parse(enumType, (string)value, false);
			}
			// The value becomes the enum's underlying type, so an enum based on byte is stored as
			// a byte.
			value = Convert.ChangeType(value, StorageType, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}
		public override Type StorageType {
			get {
				return Enum.GetUnderlyingType(enumType);
			}
		}
	}
}
