using System;
using System.Collections.Generic;

namespace DevExpress.XtraScheduler.Native {
	#region OccurrenceCalculator
	/// <summary>
	/// Computes the occurrences of a recurrence rule. Occurrence n is the n-th date the rule
	/// gives from its start (index 0 is the first), at the start's time of day.
	/// CalcOccurrenceStartTime ignores the range; CalcOccurrences keeps to it and returns every
	/// occurrence that meets the interval, plain, with its index, without the pattern's
	/// exceptions applied.
	/// </summary>
	public abstract class OccurrenceCalculator {
		readonly RecurrenceInfo info;
		protected OccurrenceCalculator(RecurrenceInfo info) {
			this.info = info;
		}
		protected RecurrenceInfo Info { get { return info; } }
		protected int Periodicity { get { return Math.Max(1, info.Periodicity); } }
		public static OccurrenceCalculator CreateInstance(RecurrenceInfo info) {
			if (info == null)
				Exceptions.ThrowArgumentException("info", info);
			switch (info.Type) {
				case RecurrenceType.Daily:
					return new DailyOccurrenceCalculator(info);
				case RecurrenceType.Weekly:
					return new WeeklyOccurrenceCalculator(info);
				case RecurrenceType.Monthly:
					return new MonthlyOccurrenceCalculator(info);
				case RecurrenceType.Yearly:
					return new YearlyOccurrenceCalculator(info);
				default:
					Exceptions.ThrowArgumentException("info", info);
					return null;
			}
		}
		/// <summary>
		/// Occurrence dates from the rule's start date onwards, without end.
		/// </summary>
		protected abstract IEnumerable<DateTime> EnumerateDates();
		IEnumerable<DateTime> EnumerateStarts() {
			TimeSpan timeOfDay = info.Start.TimeOfDay;
			foreach (DateTime date in EnumerateDates())
				yield return date + timeOfDay;
		}
		public DateTime CalcOccurrenceStartTime(int index) {
			if (index < 0)
				Exceptions.ThrowArgumentException("index", index);
			int i = 0;
			foreach (DateTime start in EnumerateStarts()) {
				if (i == index)
					return start;
				i++;
			}
			return DateTime.MaxValue;
		}
		public AppointmentBaseCollection CalcOccurrences(TimeInterval interval, Appointment pattern) {
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			TimeSpan duration = pattern.Duration;
			int index = 0;
			foreach (DateTime start in EnumerateStarts()) {
				if (info.Range == RecurrenceRange.OccurrenceCount && index >= info.OccurrenceCount)
					break;
				if (info.Range == RecurrenceRange.EndByDate && start.Date > info.End.Date)
					break;
				if (start >= interval.End && !(duration == TimeSpan.Zero && start == interval.Start))
					break;
				TimeInterval occurrenceInterval = new TimeInterval(start, duration);
				if (interval.IntersectsWithExcludingBounds(occurrenceInterval) || (duration == TimeSpan.Zero && start == interval.Start))
					result.Add(pattern.CreateOccurrence(start, index));
				index++;
			}
			return result;
		}
	}
	#endregion
	#region DailyOccurrenceCalculator
	public class DailyOccurrenceCalculator : OccurrenceCalculator {
		public DailyOccurrenceCalculator(RecurrenceInfo info) : base(info) {
		}
		protected override IEnumerable<DateTime> EnumerateDates() {
			for (DateTime date = Info.Start.Date; date < DateTime.MaxValue.Date.AddDays(-Periodicity); date = date.AddDays(Periodicity))
				yield return date;
		}
	}
	#endregion
	#region WeeklyOccurrenceCalculator
	/// <summary>
	/// Weeks run from Sunday; every Periodicity-th week from the start's week has the chosen days.
	/// </summary>
	public class WeeklyOccurrenceCalculator : OccurrenceCalculator {
		public WeeklyOccurrenceCalculator(RecurrenceInfo info) : base(info) {
		}
		protected override IEnumerable<DateTime> EnumerateDates() {
			DateTime first = Info.Start.Date;
			WeekDays days = Info.WeekDays != 0 ? Info.WeekDays : (WeekDays)(1 << (int)first.DayOfWeek);
			DateTime weekStart = first.AddDays(-(int)first.DayOfWeek);
			for (; weekStart < DateTime.MaxValue.Date.AddDays(-7 * Periodicity - 7); weekStart = weekStart.AddDays(7 * Periodicity))
				for (int day = 0; day < 7; day++) {
					DateTime date = weekStart.AddDays(day);
					if (date >= first && (days & (WeekDays)(1 << day)) != 0)
						yield return date;
				}
		}
	}
	#endregion
	#region MonthlyOccurrenceCalculator
	/// <summary>
	/// Day DayNumber of every Periodicity-th month; a month too short has it on its last day.
	/// </summary>
	public class MonthlyOccurrenceCalculator : OccurrenceCalculator {
		public MonthlyOccurrenceCalculator(RecurrenceInfo info) : base(info) {
		}
		protected override IEnumerable<DateTime> EnumerateDates() {
			DateTime first = Info.Start.Date;
			int dayNumber = Info.DayNumber > 0 ? Info.DayNumber : first.Day;
			for (DateTime month = new DateTime(first.Year, first.Month, 1); month.Year < 9999; month = month.AddMonths(Periodicity)) {
				DateTime date = month.AddDays(Math.Min(dayNumber, DateTime.DaysInMonth(month.Year, month.Month)) - 1);
				if (date >= first)
					yield return date;
			}
		}
	}
	#endregion
	#region YearlyOccurrenceCalculator
	/// <summary>
	/// Day DayNumber of Month in every Periodicity-th year; 29 February falls on the 28th in
	/// other years.
	/// </summary>
	public class YearlyOccurrenceCalculator : OccurrenceCalculator {
		public YearlyOccurrenceCalculator(RecurrenceInfo info) : base(info) {
		}
		protected override IEnumerable<DateTime> EnumerateDates() {
			DateTime first = Info.Start.Date;
			int month = Info.Month > 0 ? Info.Month : first.Month;
			int dayNumber = Info.DayNumber > 0 ? Info.DayNumber : first.Day;
			for (int year = first.Year; year < 9999; year += Periodicity) {
				DateTime date = new DateTime(year, month, Math.Min(dayNumber, DateTime.DaysInMonth(year, month)));
				if (date >= first)
					yield return date;
			}
		}
	}
	#endregion
}
