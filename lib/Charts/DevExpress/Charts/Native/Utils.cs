/*
 * Provides helpers for tolerant double comparison, unique name generation and date conversions for
 * date-time axes. DateTimeUtils counts fixed-length units, from milliseconds to days with weeks as
 * the fallback, in ticks. It counts months, quarters and years in whole months plus the elapsed
 * fraction of the current month, so calendar units follow the real month lengths.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Charts.Native {
	public static class CompareUtils {
		const double epsilon = 1e-10;
		/// <summary>
		/// The tolerance is relative, but never below 1e-10; for 1e6 against 1e6 + 1e-5 it is 1e-4,
		/// so the values compare equal.
		/// </summary>
		public static int CompareDoubles(double a, double b) {
			return FastCompareDoubles(a, b, epsilon * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b))));
		}
		/// <summary>
		/// A NaN operand gives -1, because neither comparison holds.
		/// </summary>
		public static int FastCompareDoubles(double a, double b, double epsilon) {
			double difference = a - b;
			if (Math.Abs(difference) <= epsilon)
				return 0;
			return difference > 0 ? 1 : -1;
		}
	}
	public static class NameGenerator {
		/// <summary>
		/// Tries prefix1, prefix2 and so on, returning the first name not in the list, so
		/// {"Series1", "Series2"} gives "Series3"; matching is case-sensitive.
		/// </summary>
		public static string UniqueName(string prefix, IEnumerable<string> names) {
			List<string> existing = new List<string>(names);
			for (int i = 1; ; i++) {
				string name = prefix + i;
				if (!existing.Contains(name))
					return name;
			}
		}
	}
	static class DateTimeUtils {
		static int MonthIndex(DateTime date) {
			return (date.Year - 1) * 12 + date.Month - 1;
		}
		static DateTime MonthStart(int monthIndex) {
			return new DateTime(monthIndex / 12 + 1, monthIndex % 12 + 1, 1);
		}
		static double MonthFraction(DateTime date) {
			DateTime start = new DateTime(date.Year, date.Month, 1);
			// Example: February 15 of year 1 is 14 days into a 28-day month, giving 0.5.
			return (double)(date - start).Ticks / (start.AddMonths(1) - start).Ticks;
		}
		static long UnitTicks(DateTimeMeasurementUnit unit) {
			switch (unit) {
				case DateTimeMeasurementUnit.Millisecond: return TimeSpan.TicksPerMillisecond;
				case DateTimeMeasurementUnit.Second: return TimeSpan.TicksPerSecond;
				case DateTimeMeasurementUnit.Minute: return TimeSpan.TicksPerMinute;
				case DateTimeMeasurementUnit.Hour: return TimeSpan.TicksPerHour;
				case DateTimeMeasurementUnit.Day: return TimeSpan.TicksPerDay;
				default: return TimeSpan.TicksPerDay * 7;
			}
		}
		static int MonthsIn(DateTimeMeasurementUnit unit) {
			switch (unit) {
				case DateTimeMeasurementUnit.Month: return 1;
				case DateTimeMeasurementUnit.Quarter: return 3;
				case DateTimeMeasurementUnit.Year: return 12;
				default: return 0;
			}
		}
		// Internal value of a date: the number of units since DateTime.MinValue (weeks start on Monday, 1/1/0001).
		public static double ToInternal(DateTime date, DateTimeMeasurementUnit unit) {
			int months = MonthsIn(unit);
			if (months == 0)
				return (double)date.Ticks / UnitTicks(unit);
			// Example: April 1 of year 1 in quarters is month index 3 divided by 3, giving 1.
			return (MonthIndex(date) + MonthFraction(date)) / months;
		}
		public static DateTime FromInternal(double value, DateTimeMeasurementUnit unit) {
			int months = MonthsIn(unit);
			if (months == 0)
				return new DateTime(Clamp(Math.Round(value * UnitTicks(unit)), DateTime.MaxValue.Ticks));
			double totalMonths = value * months;
			int monthIndex = (int)Math.Floor(totalMonths);
			monthIndex = (int)Clamp(monthIndex, MonthIndex(DateTime.MaxValue));
			DateTime start = MonthStart(monthIndex);
			// The last representable month has no next month start, so it ends at MaxValue.
			DateTime end = monthIndex + 1 > MonthIndex(DateTime.MaxValue) ? DateTime.MaxValue : MonthStart(monthIndex + 1);
			return start.AddTicks((long)Math.Round((totalMonths - monthIndex) * (end - start).Ticks));
		}
		static long Clamp(double value, long max) {
			return (long)Math.Max(0, Math.Min(max, value));
		}
		// Rough length of a unit, to choose a grid spacing.
		public static double ApproximateTicks(DateTimeMeasurementUnit unit) {
			int months = MonthsIn(unit);
			return months == 0 ? UnitTicks(unit) : months * 30.436875 * TimeSpan.TicksPerDay;
		}
	}
}
