/*
 * Converts an AxisRange to and from a compact text form of semicolon-separated Name=value tokens,
 * such as MinValue=0;MaxValue='abc';SideMarginsEnabled=False. ConvertToString writes only
 * properties that differ from the dependency-property defaults read in the constructor, and
 * prefers the user-facing bound over its internal counterpart. ConvertFromString splits the text
 * with FindToken, matches names in ExtractValue, and parses each value by its shape: a quoted
 * string, DateTime(...), True/False, or a double. It then builds a new AxisRange inside an update
 * bracket. AlwaysShowZeroLevel is carried as the AxisY attached property set on the range.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Globalization;

namespace DevExpress.Wpf.Charts.Design {
	class AxisRangeValueSerializer : ValueSerializer {
		/// <summary>
		/// Member names equal the identifier strings, and ConvertToString writes token names by
		/// formatting the enum value, so renaming a member changes the text format.
		/// </summary>
		enum TokenKind {
			Error = 0,
			MinValue,
			MaxValue,
			MinValueInternal,
			MaxValueInternal,
			SideMarginsEnabled,
			AlwaysShowZeroLevel,
		}
		struct TokenIdentifier {
			TokenKind tokenKind;
			string identifier;
			public TokenKind TokenKind { get { return this.tokenKind; } }
			public string Identifier { get { return this.identifier; } }
			public TokenIdentifier(TokenKind tokenKind, string identifier) {
				this.tokenKind = tokenKind;
				this.identifier = identifier;
			}
		}
		const char quoteChar = '\'';
		const char assignChar = '=';
		const char delimiterChar = ';';
		const char openBracketChar = '(';
		const char closeBracketChar = ')';
		const string dateTimeFunctionName = "DateTime";
		const string trueValue = "True";
		const string falseValue = "False";
		/// <summary>
		/// Order matters because ExtractValue takes the first StartsWith match: MinValueInternal
		/// must precede MinValue, or "MinValueInternal=5" would match MinValue, leave "Internal=5"
		/// and fail the '=' check.
		/// </summary>
		static readonly TokenIdentifier[] identifiers;
		/// <summary>
		/// Read from property metadata once, so the comparisons in both directions match the real
		/// defaults.
		/// </summary>
		object defaultMinValue;
		object defaultMaxValue;
		double defaultMinValueInternal;
		double defaultMaxValueInternal;
		bool defaultSideMarginsEnabled;
		bool defaultAlwaysShowZeroLevel;
		static AxisRangeValueSerializer() {
			identifiers = new TokenIdentifier[] {
				new TokenIdentifier(TokenKind.MinValueInternal, "MinValueInternal"),
				new TokenIdentifier(TokenKind.MaxValueInternal, "MaxValueInternal"),
				new TokenIdentifier(TokenKind.MinValue, "MinValue"),
				new TokenIdentifier(TokenKind.MaxValue, "MaxValue"),
				new TokenIdentifier(TokenKind.SideMarginsEnabled, "SideMarginsEnabled"),
				new TokenIdentifier(TokenKind.AlwaysShowZeroLevel, "AlwaysShowZeroLevel"),
			};
		}
		static void ThrowFormatException(string value) {
			throw new FormatException(string.Format(
				"AxisRange de-serialization: The '{0}' string is in an incorrect format.", value));
		}
		/// <summary>
		/// Uses the en-US culture, so doubles always use '.' as the decimal separator whatever the
		/// current culture is.
		/// </summary>
		static IFormatProvider GetInvariantCultureProvider() {
			return CultureInfo.GetCultureInfo("en-us");
		}
		/// <summary>
		/// Doubles are written as plain numbers, DateTime values as DateTime(...) through
		/// DateTimeValueSerializer, and bools as True/False; anything else is quoted with inner
		/// quotes doubled, so it's becomes 'it''s'.
		/// </summary>
		static string GetValueString(object value, IFormatProvider provider) {
			if (value is double)
				return string.Format(provider, "{0}", value);
			if (value is DateTime)
				return string.Format("{0}{1}{2}{3}", dateTimeFunctionName, openBracketChar,
					new DateTimeValueSerializer().ConvertToString(value, null), closeBracketChar);
			if (value is bool)
				return ((bool)value) ? trueValue : falseValue;
			return string.Format("{0}{1}{0}", quoteChar, value.ToString().Replace(new string(quoteChar, 1), new string(quoteChar, 2)));
		}
		/// <summary>
		/// Splits off the text up to the first semicolon outside quotes and leaves the rest in
		/// value, or sets value to null when no delimiter remains. For example,
		/// "MinValue='a;b';MaxValue=3" gives "MinValue='a;b'" and leaves "MaxValue=3"; a doubled
		/// quote toggles twice and so stays inside the quotes.
		/// </summary>
		static string FindToken(ref string value) {
			bool inQuotes = false;
			for (int i = 0; i < value.Length; ++i) {
				if (value[i] == quoteChar)
					inQuotes = !inQuotes;
				else
					if (value[i] == delimiterChar && !inQuotes) {
						string token = value.Substring(0, i);
						value = value.Substring(i + 1);
						return token;
					}
			}
			string result = value;
			value = null;
			return result;
		}
		/// <summary>
		/// Returns null for any malformed input, including exceptions thrown while parsing, and the
		/// caller treats null as a format error.
		/// </summary>
		static object ConvertFromString(string str) {
			try {
				IFormatProvider provider = GetInvariantCultureProvider();
				if (str[0] == quoteChar) {
					if (str.Length < 2 || str[str.Length - 1] != quoteChar)
						return null;
					str = str.Substring(1, str.Length - 2);
					if (string.IsNullOrEmpty(str))
						return null;
					// Every quote inside the string must start a doubled pair: 'a''b' gives a'b,
					// while 'a'b' fails because the first quote found is not at a doubled-quote
					// position.
					string doublequote = new string(quoteChar, 2);
					int start = 0;
					do {
						int pos = str.IndexOf(quoteChar, start);
						if (pos == -1)
							break;
						if (str.IndexOf(doublequote, start) != pos)
							return null;
						start = pos + 2;
					}
					while (start < str.Length);
					return str.Replace(doublequote, new string(quoteChar, 1));
				}
				// Whitespace is allowed between the name and the parentheses and inside them.
				if (str.StartsWith(dateTimeFunctionName)) {
					str = str.Substring(dateTimeFunctionName.Length).Trim();
					if (string.IsNullOrEmpty(str) || str[0] != openBracketChar || str[str.Length - 1] != closeBracketChar)
						return null;
					str = str.Substring(1, str.Length - 2).Trim();
					if (string.IsNullOrEmpty(str))
						return null;
					return new DateTimeValueSerializer().ConvertFromString(str, null);
				}
				if (str == trueValue)
					return true;
				if (str == falseValue)
					return false;
				// Anything else must parse as a double; a failure is caught below and yields null.
				return Convert.ToDouble(str, provider);
			}
			catch {
			}
			return null;
		}
		/// <summary>
		/// For example, "MaxValue = 10" gives MaxValue with value "10"; an unknown name, a missing
		/// '=' or an empty value gives Error.
		/// </summary>
		static TokenKind ExtractValue(string token, out string value) {
			value = null;
			TokenKind tokenKind = TokenKind.Error;
			foreach (TokenIdentifier identifier in identifiers) {
				if (token.StartsWith(identifier.Identifier)) {
					tokenKind = identifier.TokenKind;
					value = token.Substring(identifier.Identifier.Length);
					break;
				}
			}
			if (tokenKind == TokenKind.Error)
				return tokenKind;
			value = value.Trim();
			if (string.IsNullOrEmpty(value) || value[0] != assignChar)
				return TokenKind.Error;
			value = value.Substring(1).Trim();
			if (string.IsNullOrEmpty(value))
				return TokenKind.Error;
			return tokenKind;
		}
		public AxisRangeValueSerializer() {
			Type type = typeof(AxisRange);
			this.defaultMinValue = AxisRange.MinValueProperty.GetMetadata(type).DefaultValue;
			this.defaultMaxValue = AxisRange.MaxValueProperty.GetMetadata(type).DefaultValue;
			this.defaultMinValueInternal = (double)AxisRange.MinValueInternalProperty.GetMetadata(type).DefaultValue;
			this.defaultMaxValueInternal = (double)AxisRange.MaxValueInternalProperty.GetMetadata(type).DefaultValue;
			this.defaultSideMarginsEnabled = (bool)AxisRange.SideMarginsEnabledProperty.GetMetadata(type).DefaultValue;
			this.defaultAlwaysShowZeroLevel = (bool)AxisY.AlwaysShowZeroLevelProperty.GetMetadata(typeof(AxisY)).DefaultValue;
		}
		public override bool CanConvertToString(object value, IValueSerializerContext context) {
			return value is AxisRange;
		}
		/// <summary>
		/// Object == is reference equality, so only a null MinValue counts as the default, and only
		/// then is the internal value considered. CompareTo is used because NaN != NaN is always
		/// true, whereas NaN.CompareTo(NaN) is 0, so an unset internal bound is not written. If
		/// nothing differs from the defaults, the result is an empty string.
		/// </summary>
		public override string ConvertToString(object value, IValueSerializerContext context) {
			IFormatProvider provider = GetInvariantCultureProvider();
			AxisRange axisRange = value as AxisRange;
			if (axisRange == null)
				return base.ConvertToString(value, context);
			List<string> tokens = new List<string>();
			if (axisRange.MinValue == this.defaultMinValue) {
				if (axisRange.MinValueInternal.CompareTo(this.defaultMinValueInternal) != 0) {
					string valueString = GetValueString(axisRange.MinValueInternal, provider);
					tokens.Add(string.Format(provider, "{0}{1}{2}", TokenKind.MinValueInternal, assignChar, valueString));
				}
			}
			else {
				string valueString = GetValueString(axisRange.MinValue, provider);
				tokens.Add(string.Format(provider, "{0}{1}{2}", TokenKind.MinValue, assignChar, valueString));
			}
			if (axisRange.MaxValue == this.defaultMaxValue) {
				if (axisRange.MaxValueInternal.CompareTo(this.defaultMaxValueInternal) != 0) {
					string valueString = GetValueString(axisRange.MaxValueInternal, provider);
					tokens.Add(string.Format(provider, "{0}{1}{2}", TokenKind.MaxValueInternal, assignChar, valueString));
				}
			}
			else {
				string valueString = GetValueString(axisRange.MaxValue, provider);
				tokens.Add(string.Format(provider, "{0}{1}{2}", TokenKind.MaxValue, assignChar, valueString));
			}
			if (axisRange.SideMarginsEnabled != this.defaultSideMarginsEnabled) {
				string valueString = GetValueString(axisRange.SideMarginsEnabled, provider);
				tokens.Add(string.Format(provider, "{0}{1}{2}", TokenKind.SideMarginsEnabled, assignChar, valueString));
			}
			// Read as an attached property stored on the range itself, not on an axis.
			bool alwaysShowZeroLevel = AxisY.GetAlwaysShowZeroLevel(axisRange);
			if (alwaysShowZeroLevel != this.defaultAlwaysShowZeroLevel) {
				string valueString = GetValueString(alwaysShowZeroLevel, provider);
				tokens.Add(string.Format(provider, "{0}{1}{2}", TokenKind.AlwaysShowZeroLevel, assignChar, valueString));
			}
			return string.Join(new string(delimiterChar, 1), tokens.ToArray());
		}
		public override bool CanConvertFromString(string value, IValueSerializerContext context) {
			return true;
		}
		/// <summary>
		/// Later tokens override earlier ones, and each bound replaces its paired counterpart as
		/// the property callbacks do, so "MinValueInternal=2;MinValue=5" ends with only MinValue
		/// set to 5. Empty input yields a range with all defaults.
		/// </summary>
		public override object ConvertFromString(string value, IValueSerializerContext context) {
			object minValue = this.defaultMinValue;
			object maxValue = this.defaultMaxValue;
			double minValueInternal = this.defaultMinValueInternal;
			double maxValueInternal = this.defaultMaxValueInternal;
			bool sideMarginsEnabled = this.defaultSideMarginsEnabled;
			bool alwaysShowZeroLevel = this.defaultAlwaysShowZeroLevel;
			string text = value;
			while (!string.IsNullOrEmpty(text)) {
				text = text.TrimStart(null);
				if (string.IsNullOrEmpty(text))
					break;
				string token = FindToken(ref text);
				string valueString = null;
				TokenKind tokenKind = ExtractValue(token, out valueString);
				if (tokenKind == TokenKind.Error)
					ThrowFormatException(value);
				object resultValue = ConvertFromString(valueString);
				if (resultValue == null)
					ThrowFormatException(value);
				switch (tokenKind) {
					case TokenKind.MinValue:
						minValue = resultValue;
						minValueInternal = this.defaultMinValueInternal;
						break;
					case TokenKind.MaxValue:
						maxValue = resultValue;
						maxValueInternal = this.defaultMaxValueInternal;
						break;
					// Internal bounds accept only plain numbers; quoted or DateTime values are
					// rejected.
					case TokenKind.MinValueInternal:
						if (!(resultValue is double))
							ThrowFormatException(value);
						minValueInternal = (double)resultValue;
						minValue = this.defaultMinValue;
						break;
					case TokenKind.MaxValueInternal:
						if (!(resultValue is double))
							ThrowFormatException(value);
						maxValueInternal = (double)resultValue;
						maxValue = this.defaultMaxValue;
						break;
					case TokenKind.SideMarginsEnabled:
						if (!(resultValue is bool))
							ThrowFormatException(value);
						sideMarginsEnabled = (bool)resultValue;
						break;
					case TokenKind.AlwaysShowZeroLevel:
						if (!(resultValue is bool))
							ThrowFormatException(value);
						alwaysShowZeroLevel = (bool)resultValue;
						break;
				}
			}
			// Built inside an update bracket so the coerce and changed callbacks neither validate
			// nor clear the paired properties; only non-default values are set, which leaves the
			// rest unset locally.
			AxisRange axisRange = new AxisRange();
			axisRange.BeginUpdate();
			try {
				if (minValue != this.defaultMinValue)
					axisRange.MinValue = minValue;
				if (maxValue != this.defaultMaxValue)
					axisRange.MaxValue = maxValue;
				if (minValueInternal.CompareTo(this.defaultMinValueInternal) != 0)
					axisRange.MinValueInternal = minValueInternal;
				if (maxValueInternal.CompareTo(this.defaultMaxValueInternal) != 0)
					axisRange.MaxValueInternal = maxValueInternal;
				if (sideMarginsEnabled != this.defaultSideMarginsEnabled)
					axisRange.SideMarginsEnabled = sideMarginsEnabled;
				if (alwaysShowZeroLevel != this.defaultAlwaysShowZeroLevel)
					AxisY.SetAlwaysShowZeroLevel(axisRange, alwaysShowZeroLevel);
			}
			finally {
				axisRange.EndUpdate();
			}
			return axisRange;
		}
	}
}
