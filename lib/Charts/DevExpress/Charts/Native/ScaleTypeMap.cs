/*
 * Converts between an axis' native values and the internal doubles used for layout, with one map
 * per scale kind chosen from the axis scale. The numerical map passes numbers through. The
 * date-time map counts the axis measure unit through DateTimeUtils and converts to grid alignment
 * units for spacing. The qualitative map numbers distinct arguments in order of first appearance,
 * and its Update must run before NativeToInternal returns anything but NaN. CheckArgumentScaleType
 * tests whether a point's argument parses for a scale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Charts.Native {
	// Maps an axis' native values (argument strings, numbers, dates) to the internal doubles the chart lays out.
	public abstract class ScaleTypeMap {
		/// <summary>
		/// Any scale other than Qualitative or DateTime gets the numerical map. The date-time map
		/// keeps the axis and reads its units on each call, so later unit changes take effect.
		/// </summary>
		public static ScaleTypeMap Create(IAxis axis) {
			switch (axis.Scale) {
				case ScaleType.Qualitative:
					return new QualitativeScaleTypeMap();
				case ScaleType.DateTime:
					return new DateTimeScaleTypeMap(axis);
				default:
					return new NumericalScaleTypeMap();
			}
		}
		/// <summary>
		/// Qualitative and any other scale accept every argument. Only format, cast and overflow
		/// failures become false; other exceptions propagate. A null argument converts without
		/// error and so counts as valid.
		/// </summary>
		public static bool CheckArgumentScaleType(ISeriesPoint point, ScaleType scaleType) {
			try {
				switch (scaleType) {
					case ScaleType.Numerical:
						Convert.ToDouble(point.Argument, CultureInfo.CurrentCulture);
						break;
					case ScaleType.DateTime:
						Convert.ToDateTime(point.Argument, CultureInfo.CurrentCulture);
						break;
				}
				return true;
			}
			catch (FormatException) {
				return false;
			}
			catch (InvalidCastException) {
				return false;
			}
			catch (OverflowException) {
				return false;
			}
		}
		public abstract ScaleType ScaleType { get; }
		public abstract double NativeToInternal(object value);
		public abstract object InternalToNative(double value);
		// Grid spacing is counted in grid units: the internal units, or the grid alignment unit of a date-time axis.
		internal virtual double InternalToGrid(double value) { return value; }
		internal virtual double GridToInternal(double value) { return value; }
		internal virtual bool IntegerGridSpacing { get { return false; } }
		public virtual void Update(SeriesList seriesList, bool isValuesAxis) { }
		public virtual void CompleteUpdate() { }
	}
	public class NumericalScaleTypeMap : ScaleTypeMap {
		public override ScaleType ScaleType { get { return ScaleType.Numerical; } }
		public override double NativeToInternal(object value) {
			return Convert.ToDouble(value, CultureInfo.CurrentCulture);
		}
		public override object InternalToNative(double value) {
			return value;
		}
	}
	public class DateTimeScaleTypeMap : ScaleTypeMap {
		readonly IAxis axis;
		public DateTimeScaleTypeMap(IAxis axis) {
			this.axis = axis;
		}
		DateTimeMeasurementUnit MeasureUnit { get { return axis.DateTimeMeasureUnit; } }
		public override ScaleType ScaleType { get { return ScaleType.DateTime; } }
		internal override bool IntegerGridSpacing { get { return true; } }
		public override double NativeToInternal(object value) {
			return DateTimeUtils.ToInternal(Convert.ToDateTime(value, CultureInfo.CurrentCulture), MeasureUnit);
		}
		public override object InternalToNative(double value) {
			return DateTimeUtils.FromInternal(value, MeasureUnit);
		}
		/// <summary>
		/// Example: measure unit Day, grid alignment Month; the value 31 is February 1 of year 1,
		/// which is month index 1 with fraction 0, so the grid value is 1.
		/// </summary>
		internal override double InternalToGrid(double value) {
			return DateTimeUtils.ToInternal(DateTimeUtils.FromInternal(value, MeasureUnit), axis.DateTimeGridAlignment);
		}
		internal override double GridToInternal(double value) {
			return DateTimeUtils.ToInternal(DateTimeUtils.FromInternal(value, axis.DateTimeGridAlignment), MeasureUnit);
		}
	}
	public class QualitativeScaleTypeMap : ScaleTypeMap {
		readonly List<string> arguments = new List<string>();
		readonly Dictionary<string, int> indices = new Dictionary<string, int>();
		public override ScaleType ScaleType { get { return ScaleType.Qualitative; } }
		internal override bool IntegerGridSpacing { get { return true; } }
		public IList<string> Arguments { get { return arguments; } }
		void Add(string argument) {
			// Null arguments are skipped and a repeated argument keeps the index of its first
			// appearance.
			if (argument != null && !indices.ContainsKey(argument)) {
				indices.Add(argument, arguments.Count);
				arguments.Add(argument);
			}
		}
		public override double NativeToInternal(object value) {
			string argument = Convert.ToString(value, CultureInfo.CurrentCulture);
			int index;
			// An argument no series has (yet) has no place on the axis.
			return indices.TryGetValue(argument, out index) ? index : double.NaN;
		}
		public override object InternalToNative(double value) {
			// Rounds to the nearest index, so an argument shifted by side-by-side bars, such as
			// 1.175, still maps to category 1; out-of-range indices give null.
			int index = (int)Math.Round(value);
			return index >= 0 && index < arguments.Count ? arguments[index] : null;
		}
		public override void Update(SeriesList seriesList, bool isValuesAxis) {
			// Clearing first drops arguments of removed series. On a value axis the map stays
			// empty, so every NativeToInternal call gives NaN.
			arguments.Clear();
			indices.Clear();
			if (isValuesAxis)
				return;
			foreach (ISeries series in seriesList)
				foreach (ISeriesPoint point in series.Points)
					if (!point.IsEmpty)
						Add(point.Argument);
		}
	}
}
