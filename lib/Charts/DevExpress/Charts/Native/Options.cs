/*
 * Holds settable display options with defaults: numeric values use the general format with
 * precision 2, dates use the short-date format with an empty format string, and percent options
 * show values as percents with accuracy 2. GetPercentOptions reads the percent options of point
 * options and returns null when the point options are null.
 */
namespace DevExpress.Charts.Native {
	public class NumericOptions : INumericOptions {
		NumericFormat format = NumericFormat.General;
		int precision = 2;
		public NumericFormat Format { get { return format; } set { format = value; } }
		public int Precision { get { return precision; } set { precision = value; } }
	}
	public class DateTimeOptions : IDateTimeOptions {
		DateTimeFormat format = DateTimeFormat.ShortDate;
		string formatString = string.Empty;
		public DateTimeFormat Format { get { return format; } set { format = value; } }
		public string FormatString { get { return formatString; } set { formatString = value; } }
	}
	public class PercentOptions {
		bool valueAsPercent = true;
		int percentageAccuracy = 2;
		public bool ValueAsPercent { get { return valueAsPercent; } set { valueAsPercent = value; } }
		public int PercentageAccuracy { get { return percentageAccuracy; } set { percentageAccuracy = value; } }
	}
	public class PointOptions {
		PercentOptions percentOptions;
		/// <summary>
		/// Has no default, so it stays null until assigned.
		/// </summary>
		public PercentOptions PercentOptions { get { return percentOptions; } set { percentOptions = value; } }
	}
	public static class PercentView {
		public static PercentOptions GetPercentOptions(PointOptions pointOptions) {
			return pointOptions == null ? null : pointOptions.PercentOptions;
		}
	}
}
