/*
 * Builds an in-memory appointment table with a weekly pattern, two exceptions to it and two
 * one-off appointments, binds it to a scheduler storage and loads it. Main then walks the loaded
 * items. Normal appointments are kept when they overlap the requested seven-day interval. Every
 * other item is expanded into its occurrences for that interval, and each occurrence is swapped
 * for the stored exception at its recurrence index, if one exists. The collected appointments are
 * sorted by start and printed one per line by Print. The table must be attached as DataSource
 * before Load runs.
 */
using System;
using System.Data;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;

// Loads appointments from a table, as a bound scheduler storage does, and prints the
// occurrences of the week starting on the date given (yyyy-MM-dd; default 2009-03-02).
class Program {
	static void Main(string[] args) {
		// DateTime.Parse uses the current culture and throws on text it cannot read. The start is
		// not moved to a Monday, so any day can begin the week.
		DateTime weekStart = args.Length > 0 ? DateTime.Parse(args[0]) : new DateTime(2009, 3, 2);
		SchedulerStorageBase storage = new SchedulerStorageBase();
		storage.InnerAppointments.DataSource = CreateTable();
		storage.InnerAppointments.Load();
		// Spans seven whole days from the start, so a Monday 00:00 start runs to the next Monday
		// 00:00.
		TimeInterval week = new TimeInterval(weekStart, TimeSpan.FromDays(7));
		AppointmentBaseCollection shown = new AppointmentBaseCollection();
		foreach (Appointment apt in storage.InnerAppointments.Items) {
			if (apt.Type == AppointmentType.Normal) {
				// Touching bounds do not count, so an appointment that ends exactly at the week's
				// start is left out. The second normal row falls on the Thursday after the default
				// week and is skipped.
				if (week.IntersectsWithExcludingBounds(new TimeInterval(apt.Start, apt.End)))
					shown.Add(apt);
				// Normal appointments have no recurrence, so they skip the occurrence calculation
				// below.
				continue;
			}
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo);
			foreach (Appointment occurrence in calculator.CalcOccurrences(week, apt)) {
				// A changed occurrence replaces the generated one; a deleted one gives null.
				Appointment result = apt.GetOccurrence(occurrence.RecurrenceIndex);
				// The null from a deleted occurrence is dropped here, so that occurrence never
				// reaches the output.
				if (result != null)
					shown.Add(result);
			}
		}
		// The collection is copied through the non-generic ICollection.CopyTo into an array so
		// that Array.Sort can order it by start.
		Appointment[] sorted = new Appointment[shown.Count];
		((System.Collections.ICollection)shown).CopyTo(sorted, 0);
		Array.Sort(sorted, new AppointmentStartDateComparer());
		Console.WriteLine("Week of {0:yyyy-MM-dd}:", weekStart);
		foreach (Appointment apt in sorted)
			Print(apt);
	}
	static void Print(Appointment apt) {
		// TotalMinutes is a double, so the pattern's 10 prints as "10".
		string reminder = apt.HasReminder ? String.Format(" (reminder {0} min before)", apt.Reminder.TimeBeforeStart.TotalMinutes) : String.Empty;
		// {2,-17} left-aligns the type in 17 characters, the length of "ChangedOccurrence", which
		// keeps the subject column aligned.
		Console.WriteLine("  {0:ddd yyyy-MM-dd HH:mm}-{1:HH:mm}  {2,-17} {3}{4}", apt.Start, apt.End, apt.Type, apt.Subject, reminder);
	}
	static DataTable CreateTable() {
		DataTable table = new DataTable("Appointments");
		table.Columns.Add(AppointmentDataColumns.Type, typeof(int));
		table.Columns.Add(AppointmentDataColumns.Start, typeof(DateTime));
		table.Columns.Add(AppointmentDataColumns.End, typeof(DateTime));
		table.Columns.Add(AppointmentDataColumns.Subject, typeof(string));
		// Each row of one series carries the same recurrence XML in this column.
		table.Columns.Add(AppointmentDataColumns.RecurrenceInfo, typeof(string));
		table.Columns.Add(AppointmentDataColumns.RecurrenceIndex, typeof(int));
		// Holds whole minutes; a null passed to Rows.Add leaves the field empty, as in the normal
		// rows.
		table.Columns.Add(AppointmentDataColumns.ReminderTimeBeforeStart, typeof(int));
		RecurrenceInfo weekly = new RecurrenceInfo();
		weekly.Type = RecurrenceType.Weekly;
		// The days are flags combined with |, so one rule yields three occurrences a week.
		weekly.WeekDays = WeekDays.Monday | WeekDays.Wednesday | WeekDays.Friday;
		// The start is a Monday at 9:00, a week before the default week. Occurrences count from 0
		// there: Mon 0, Wed 1, Fri 2, then 3, 4 and 5 the next week.
		weekly.Start = new DateTime(2009, 2, 23, 9, 0, 0);
		weekly.Range = RecurrenceRange.NoEndDate;
		string rule = weekly.ToXml();
		// The exceptions come before their pattern: the loader joins them by the rule's id.
		// Index 4 is Wednesday 4 March (moved to 14:00), index 5 Friday 6 March (cancelled).
		table.Rows.Add((int)AppointmentType.ChangedOccurrence, new DateTime(2009, 3, 4, 14, 0, 0), new DateTime(2009, 3, 4, 14, 30, 0), "Stand-up (moved)", rule, 4, null);
		table.Rows.Add((int)AppointmentType.DeletedOccurrence, new DateTime(2009, 3, 6, 9, 0, 0), new DateTime(2009, 3, 6, 9, 30, 0), "Stand-up", rule, 5, null);
		// The pattern row has no recurrence index of its own, and its reminder is 10 minutes.
		table.Rows.Add((int)AppointmentType.Pattern, weekly.Start, weekly.Start.AddMinutes(30), "Stand-up", rule, null, 10);
		table.Rows.Add((int)AppointmentType.Normal, new DateTime(2009, 3, 3, 13, 0, 0), new DateTime(2009, 3, 3, 14, 0, 0), "Lunch with Anna", null, null, null);
		table.Rows.Add((int)AppointmentType.Normal, new DateTime(2009, 3, 12, 10, 0, 0), new DateTime(2009, 3, 12, 11, 0, 0), "Dentist", null, null, null);
		return table;
	}
}
