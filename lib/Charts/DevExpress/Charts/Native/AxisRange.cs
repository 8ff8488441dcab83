/*
 * Computes and checks chart axis ranges. AxisRangeLimits merges the manual bounds from IRangeData
 * with the data extent, which can be widened to include zero and padded by side margins, then maps
 * values to coordinates. Min and Max start as NaN, so Calculate must run before they or GetCoord
 * mean anything. AxisRangeHelper converts range values to the axis scale, validates them and finds
 * the visible centre of a point's low-high span.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Charts.Native {
	public class SeriesPointValues {
		readonly double low;
		readonly double high;
		public SeriesPointValues(double low, double high) {
			this.low = low;
			this.high = high;
		}
		public double Low { get { return low; } }
		public double High { get { return high; } }
	}
	// The actual range of an axis: the values set on the range, or the automatic range of the series data.
	public class AxisRangeLimits {
		readonly IAxis axis;
		readonly IRangeData rangeData;
		double min = double.NaN;
		double max = double.NaN;
		public AxisRangeLimits(IAxis axis, IRangeData rangeData) {
			this.axis = axis;
			this.rangeData = rangeData;
		}
		public double Min { get { return min; } }
		public double Max { get { return max; } }
		/// <summary>
		/// A manually set native value wins; otherwise the calculated bound is converted back,
		/// which gives null while it is still NaN or while the axis has no scale map.
		/// </summary>
		public object MinValue { get { return rangeData.MinValue ?? ToNative(min); } }
		public object MaxValue { get { return rangeData.MaxValue ?? ToNative(max); } }
		object ToNative(double value) {
			if (double.IsNaN(value) || axis.ScaleTypeMap == null)
				return null;
			return axis.ScaleTypeMap.InternalToNative(value);
		}
		double GetManualValue(object value, double internalValue) {
			if (value != null)
				return axis.ScaleTypeMap.NativeToInternal(value);
			return internalValue;
		}
		// dataMin and dataMax are the internal extent of the series on this axis (NaN when there are none).
		internal void Calculate(double dataMin, double dataMax, ICollection<SeriesInfo> seriesInfos, bool sideMargins) {
			// With a fixed range, only the first calculation counts; once min is set, later calls
			// keep the bounds.
			if (axis.FixedRange && !double.IsNaN(min))
				return;
			// A non-null native value goes through the scale map; otherwise the internal value is
			// used, and NaN there means no manual bound.
			double manualMin = GetManualValue(rangeData.MinValue, rangeData.MinValueInternal);
			double manualMax = GetManualValue(rangeData.MaxValue, rangeData.MaxValueInternal);
			double autoMin = dataMin;
			double autoMax = dataMax;
			// Example: data 5..20 with the zero level shown gives an automatic range of 0..20.
			if (axis.IsValueAxis && rangeData.AlwaysShowZeroLevel && !double.IsNaN(dataMin)) {
				autoMin = Math.Min(autoMin, 0);
				autoMax = Math.Max(autoMax, 0);
			}
			double correction = 0;
			if (sideMargins && rangeData.SideMarginsEnabled && !double.IsNaN(autoMin))
				correction = axis.Range.CalcCorrection(seriesInfos, autoMin, autoMax);
			// On a value axis a bound lying exactly on zero is not padded, so 0..20 with a
			// correction of 2 becomes 0..22; on other axes both sides are padded.
			if (axis.IsValueAxis) {
				if (autoMin != 0)
					autoMin -= correction;
				if (autoMax != 0)
					autoMax += correction;
			}
			else {
				autoMin -= correction;
				autoMax += correction;
			}
			min = double.IsNaN(manualMin) ? autoMin : manualMin;
			max = double.IsNaN(manualMax) ? autoMax : manualMax;
			// A single-value range such as 7..7 becomes 7..8, so GetCoord does not divide by zero.
			if (min == max)
				max = min + 1;
		}
		public double GetCoord(double value, double size) {
			// Linear map: with min 0, max 20 and size 200, the value 5 gives 50; values outside
			// the range land outside 0..size.
			return (value - min) / (max - min) * size;
		}
		public double GetClampedCoord(double value, double size) {
			return GetCoord(Math.Max(min, Math.Min(max, value)), size);
		}
	}
	public static class AxisRangeHelper {
		public static object ConvertToNativeValue(IAxis axis, object value, string propertyName, CultureInfo culture) {
			try {
				switch (axis.Scale) {
					case ScaleType.Numerical:
						return Convert.ToDouble(value, culture);
					case ScaleType.DateTime:
						return Convert.ToDateTime(value, culture);
					default:
						return Convert.ToString(value, culture);
				}
			}
			catch (Exception e) {
				// Only conversion failures become an ArgumentException naming the property; other
				// exceptions are rethrown unchanged.
				if (e is FormatException || e is InvalidCastException || e is OverflowException)
					throw new ArgumentException(string.Format("The {0} value \"{1}\" doesn't suit the {2} scale of the axis.", propertyName, value, axis.Scale), propertyName, e);
				throw;
			}
		}
		public static void CheckMinValue(object value) {
			if (value == null)
				throw new ArgumentNullException("MinValue");
		}
		public static void CheckMaxValue(object value) {
			if (value == null)
				throw new ArgumentNullException("MaxValue");
		}
		public static void CheckMinValueInternal(double value) {
			if (double.IsNaN(value) || double.IsInfinity(value))
				throw new ArgumentOutOfRangeException("MinValueInternal");
		}
		public static void CheckMaxValueInternal(double value) {
			if (double.IsNaN(value) || double.IsInfinity(value))
				throw new ArgumentOutOfRangeException("MaxValueInternal");
		}
		static double ToInternal(IAxis axis, object value, double defaultValue) {
			if (value == null)
				return defaultValue;
			if (axis == null)
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			return axis.ScaleTypeMap.NativeToInternal(value);
		}
		// min and max are native values of the axis (internal doubles when axis is null); a null one stands for
		// minInternal or maxInternal. The minimum must stay below the maximum.
		public static void CheckRange(IAxis axis, object min, object max, double minInternal, double maxInternal) {
			double minValue = ToInternal(axis, min, minInternal);
			double maxValue = ToInternal(axis, max, maxInternal);
			// Equal bounds are rejected as well.
			if (minValue >= maxValue)
				throw new ArgumentException("The minimum value of the axis range must be less than its maximum value.");
		}
		// The middle of the part of [Low, High] that lies within the visible range; NaN when no part is visible.
		public static double CalculateCenterValue(IAxisRange range, SeriesPointValues values, bool scrolling) {
			AxisRangeLimits limits = scrolling ? range.ScrollingData.Limits : range.Data.Limits;
			// Low and High may come in either order; the span is cut to the limits, so 4..12
			// within 0..10 gives 4..10 and a centre of 7.
			double low = Math.Max(Math.Min(values.Low, values.High), limits.Min);
			double high = Math.Min(Math.Max(values.Low, values.High), limits.Max);
			if (low > high)
				return double.NaN;
			return (low + high) / 2;
		}
	}
}
