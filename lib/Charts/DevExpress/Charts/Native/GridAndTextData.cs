/*
 * Builds the grid lines, minor ticks, interlaced bands and label texts of a chart axis. The
 * constructor does all the work once. When a scale map exists, the range is a non-empty span and
 * the length is positive, it fills the grid values, lets the axis adjust them, formats labels from
 * the final values and then lets the axis adjust the labels; otherwise both collections stay
 * empty. Grid positions are computed in the map's grid space and converted back to internal
 * values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Charts.Native {
	public class InterlacedData {
		readonly double near;
		readonly double far;
		public InterlacedData(double near, double far) {
			this.near = near;
			this.far = far;
		}
		public double Near { get { return near; } }
		public double Far { get { return far; } }
	}
	public class AxisGridData {
		readonly List<double> values = new List<double>();
		readonly List<double> minorValues = new List<double>();
		readonly List<InterlacedData> interlacedData = new List<InterlacedData>();
		public List<double> Values { get { return values; } }
		public List<double> MinorValues { get { return minorValues; } }
		public List<InterlacedData> InterlacedData { get { return interlacedData; } }
	}
	public class AxisTextItem {
		readonly string text;
		readonly double value;
		public AxisTextItem(string text, double value) {
			this.text = text;
			this.value = value;
		}
		public string Text { get { return text; } }
		public double Value { get { return value; } }
	}
	public class AxisTextData {
		readonly List<AxisTextItem> items = new List<AxisTextItem>();
		public List<AxisTextItem> Items { get { return items; } }
		/// <summary>
		/// Returns a new copy on each call, so changing the array does not change Items.
		/// </summary>
		public AxisTextItem[] PrimaryItems { get { return items.ToArray(); } }
	}
	// Grid lines, interlacing and label texts of an axis for a given range and length in pixels.
	public class GridAndTextData {
		/// <summary>
		/// Rounds a raw step up to 1, 2, 5 or 10 times a power of ten: 0.037 gives power 0.01,
		/// fraction 3.7 and a step of 0.05. Integer maps never go below 1.
		/// </summary>
		static double CalcNiceSpacing(double rawSpacing, bool integer) {
			if (integer && rawSpacing <= 1)
				return 1;
			double power = Math.Pow(10, Math.Floor(Math.Log10(rawSpacing)));
			double fraction = rawSpacing / power;
			double nice = fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10;
			return nice * power;
		}
		readonly IAxis axis;
		readonly AxisGridData gridData = new AxisGridData();
		readonly AxisTextData textData = new AxisTextData();
		public GridAndTextData(IAxis axis, AxisRangeLimits limits, AxisRangeLimits scrollingLimits, double axisLength) {
			this.axis = axis;
			ScaleTypeMap map = axis.ScaleTypeMap;
			double min = limits.Min;
			double max = limits.Max;
			if (map != null && !double.IsNaN(min) && !double.IsNaN(max) && max > min && axisLength > 0) {
				FillGridData(map, min, max, axisLength);
				axis.FillCustomGridData(gridData);
				FillTextData(map);
				axis.FillCustomTextData(gridData, textData);
			}
		}
		public AxisGridData GridData { get { return gridData; } }
		public AxisTextData TextData { get { return textData; } }
		void FillGridData(ScaleTypeMap map, double min, double max, double axisLength) {
			double gridMin = map.InternalToGrid(min);
			double gridMax = map.InternalToGrid(max);
			double spacing;
			if (axis.GridSpacingAuto) {
				// The raw step is grid units per pixel times GridSpacingFactor; range 0..100,
				// factor 50 and length 500 give a raw step of 10 and a nice step of 10. The result
				// is written back to the axis.
				spacing = CalcNiceSpacing((gridMax - gridMin) * axis.GridSpacingFactor / axisLength, map.IntegerGridSpacing);
				axis.GridSpacing = spacing;
			}
			else
				spacing = axis.GridSpacing;
			// First grid line at or above gridMin; the tolerance makes a rounding quotient such as
			// 3.0000000001 give 3 rather than 4.
			double first = Math.Ceiling(gridMin / spacing - 1e-9) * spacing;
			int minorCount = axis.MinorCount;
			// Starting at i = -1 adds no major line but still yields the minor ticks between the
			// line below gridMin and the first line; minor ticks outside min..max are dropped.
			for (int i = -1; ; i++) {
				double grid = first + i * spacing;
				// Ends past gridMax with the same small tolerance, so a last line lying on gridMax
				// is kept.
				if (grid > gridMax + spacing * 1e-9)
					break;
				if (i >= 0)
					gridData.Values.Add(map.GridToInternal(grid));
				for (int j = 1; j <= minorCount; j++) {
					double minor = map.GridToInternal(grid + spacing * j / (minorCount + 1));
					if (minor >= min && minor <= max)
						gridData.MinorValues.Add(minor);
				}
			}
			List<double> values = gridData.Values;
			for (int i = 0; i + 1 < values.Count; i += 2)
				gridData.InterlacedData.Add(new InterlacedData(values[i], values[i + 1]));
			if (values.Count % 2 == 1)
				gridData.InterlacedData.Add(new InterlacedData(values[values.Count - 1], max));
		}
		void FillTextData(ScaleTypeMap map) {
			foreach (double value in gridData.Values) {
				string text = FormatValue(map, value);
				if (text != null)
					textData.Items.Add(new AxisTextItem(text, value));
			}
		}
		string FormatValue(ScaleTypeMap map, double value) {
			switch (map.ScaleType) {
				case ScaleType.Qualitative:
					// Qualitative labels appear only at whole positions; fractional grid values
					// get no text and are skipped by FillTextData.
					return value == Math.Round(value) ? (string)map.InternalToNative(value) : null;
				case ScaleType.DateTime:
					return FormatDateTime((DateTime)map.InternalToNative(value), axis.DateTimeOptions);
				default:
					return FormatNumber(value, axis.NumericOptions);
			}
		}
		static string FormatNumber(double value, INumericOptions options) {
			// Rounding noise such as 1e-15 is shown as 0 rather than in a tiny exponent form.
			if (Math.Abs(value) < 1e-12)
				value = 0;
			string precision = options.Precision.ToString(CultureInfo.InvariantCulture);
			switch (options.Format) {
				case NumericFormat.Scientific: return value.ToString("E" + precision, CultureInfo.CurrentCulture);
				case NumericFormat.Percent: return value.ToString("P" + precision, CultureInfo.CurrentCulture);
				case NumericFormat.Currency: return value.ToString("C" + precision, CultureInfo.CurrentCulture);
				case NumericFormat.FixedPoint: return value.ToString("F" + precision, CultureInfo.CurrentCulture);
				case NumericFormat.Number: return value.ToString("N" + precision, CultureInfo.CurrentCulture);
				default: return value.ToString("G", CultureInfo.CurrentCulture);
			}
		}
		static string FormatDateTime(DateTime value, IDateTimeOptions options) {
			switch (options.Format) {
				case DateTimeFormat.LongDate: return value.ToString("D", CultureInfo.CurrentCulture);
				case DateTimeFormat.ShortTime: return value.ToString("t", CultureInfo.CurrentCulture);
				case DateTimeFormat.LongTime: return value.ToString("T", CultureInfo.CurrentCulture);
				case DateTimeFormat.General: return value.ToString("G", CultureInfo.CurrentCulture);
				case DateTimeFormat.MonthAndDay: return value.ToString("M", CultureInfo.CurrentCulture);
				case DateTimeFormat.MonthAndYear: return value.ToString("Y", CultureInfo.CurrentCulture);
				case DateTimeFormat.Custom: return value.ToString(options.FormatString, CultureInfo.CurrentCulture);
				default: return value.ToString("d", CultureInfo.CurrentCulture);
			}
		}
	}
}
