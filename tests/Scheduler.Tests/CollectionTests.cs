/*
 * Exercises the scheduler's appointment store: loading rows from a DataTable, where exception rows
 * are attached to their recurring pattern by rule and occurrence index, plus lookup by interval,
 * XML round trips, occurrence calculation for each recurrence type, and the sort orders used for
 * layout. Each test builds its own storage, so the only shared value is the fixed Day that all
 * times are offset from.
 */
using System;
using System.Data;
using System.IO;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using Xunit;

public class CollectionTests {
	static readonly DateTime Day = new DateTime(2009, 3, 2);

	/// <summary>
	/// Columns are added in the same order as the values in each Rows.Add call below: type, start,
	/// end, subject, rule XML, occurrence index.
	/// </summary>
	static DataTable Table() {
		DataTable table = new DataTable();
		table.Columns.Add(AppointmentDataColumns.Type, typeof(int));
		table.Columns.Add(AppointmentDataColumns.Start, typeof(DateTime));
		table.Columns.Add(AppointmentDataColumns.End, typeof(DateTime));
		table.Columns.Add(AppointmentDataColumns.Subject, typeof(string));
		table.Columns.Add(AppointmentDataColumns.RecurrenceInfo, typeof(string));
		table.Columns.Add(AppointmentDataColumns.RecurrenceIndex, typeof(int));
		return table;
	}

	[Fact]
	public void LoaderJoinsExceptionsToPatternsWhereverTheyComeAndDropsOrphans() {
		RecurrenceInfo rule = new RecurrenceInfo();
		rule.Start = Day.AddHours(9);
		RecurrenceInfo otherRule = new RecurrenceInfo();
		DataTable table = Table();
		// The "Moved" exception precedes its pattern row, and "Orphan" carries a separate rule
		// that no pattern row shares; the asserts show the loader still attaches the first and
		// drops the second.
		table.Rows.Add(0, Day.AddHours(12), Day.AddHours(13), "Lunch", null, null);
		table.Rows.Add(3, Day.AddDays(2).AddHours(11), Day.AddDays(2).AddHours(12), "Moved", rule.ToXml(), 2);
		table.Rows.Add(1, Day.AddHours(9), Day.AddHours(10), "Daily", rule.ToXml(), null);
		table.Rows.Add(4, Day.AddDays(3).AddHours(9), Day.AddDays(3).AddHours(10), "Daily", rule.ToXml(), 3);
		table.Rows.Add(3, Day.AddHours(9), Day.AddHours(10), "Orphan", otherRule.ToXml(), 0);
		table.Rows.Add(2, Day.AddHours(9), Day.AddHours(10), "Plain occurrence", rule.ToXml(), 1);
		SchedulerStorageBase storage = new SchedulerStorageBase();
		storage.InnerAppointments.DataSource = table;
		storage.InnerAppointments.Load();
		AppointmentCollection items = storage.InnerAppointments.Items;
		// Only "Lunch" and the pattern become items; the plain occurrence row is neither an item
		// nor an exception, since GetExceptions reports just the moved occurrence 2 and the
		// deleted occurrence 3.
		Assert.Equal(2, items.Count);
		Appointment pattern = items.FindAll(a => a.Type == AppointmentType.Pattern)[0];
		Assert.Equal(2, pattern.GetExceptions().Count);
		Assert.Equal("Moved", pattern.GetOccurrence(2).Subject);
		Assert.Null(pattern.GetOccurrence(3));
		// Occurrence 1 is computed from the rule (Day plus one day at 9:00), not taken from the
		// plain occurrence row.
		Assert.Equal(Day.AddDays(1).AddHours(9), pattern.GetOccurrence(1).Start);
		// Each loaded appointment keeps a reference to the exact DataRow it came from.
		Assert.Same(table.Rows[0], items[0].GetRow(storage));

		// Reloading with recurrence off keeps only plain appointments; items still refers to the
		// same collection, which Load refills in place.
		storage.InnerAppointments.SupportsRecurrence = false;
		storage.InnerAppointments.Load();
		Assert.Equal(1, items.Count);
		Assert.Equal("Lunch", items[0].Subject);
	}

	[Fact]
	public void CollectionOperations() {
		SchedulerStorageBase storage = new SchedulerStorageBase();
		AppointmentCollection items = storage.InnerAppointments.Items;
		Appointment morning = new Appointment(Day.AddHours(9), Day.AddHours(10), "Morning");
		Appointment pattern = new Appointment(AppointmentType.Pattern, Day.AddHours(10), TimeSpan.FromHours(1), "Daily");
		pattern.RecurrenceInfo.Range = RecurrenceRange.OccurrenceCount;
		pattern.RecurrenceInfo.OccurrenceCount = 5;
		pattern.HasReminder = true;
		// Moving occurrence 4 to 8:00 makes it a changed occurrence ending at 9:00 on day 4, two
		// hours before its rule slot of 10:00 to 11:00.
		pattern.GetOccurrence(4).Start = Day.AddDays(4).AddHours(8);
		items.Add(morning);
		items.Add(pattern);
		// An occurrence belongs to its pattern and cannot be added as an item of its own.
		Assert.Throws<ArgumentException>(() => items.Add(pattern.GetOccurrence(0)));
		Assert.False(items.IsNewAppointment(pattern.GetOccurrence(1)));
		Assert.True(items.IsNewAppointment(new Appointment()));

		Assert.Same(morning, items.GetAppointments(new TimeInterval(Day.AddHours(9.5), Day.AddHours(10)))[0]);
		// The pattern's first slot is 10:00 to 11:00, which only touches this query, so touching
		// ends do not count as overlap.
		Assert.Equal(0, items.GetAppointments(new TimeInterval(Day.AddHours(11), Day.AddHours(12))).Count);
		Assert.Equal(1, items.FindAll(a => a.IsRecurring).Count);
		// The interval starts at the first occurrence and ends where the moved last occurrence
		// ends, 9:00 on day 4, not at its rule-based 11:00.
		Assert.Equal(new TimeInterval(Day.AddHours(10), Day.AddDays(4).AddHours(9)), AppointmentCollection.CalcPatternInterval(pattern));
		// Morning ends at 10:00 exactly where the pattern begins, which again is no intersection;
		// an appointment from 9:30 lasting two hours does overlap it.
		Assert.False(AppointmentCollection.AreIntersecting(morning, pattern));
		Assert.True(AppointmentCollection.AreIntersecting(morning, new Appointment(Day.AddHours(9.5), TimeSpan.FromHours(2))));

		MemoryStream stream = new MemoryStream();
		items.WriteXml(stream);
		SchedulerStorageBase copy = new SchedulerStorageBase();
		copy.InnerAppointments.Items.ReadXml(new MemoryStream(stream.ToArray()));
		AppointmentCollection read = copy.InnerAppointments.Items;
		// The round trip keeps item order, the rule's Id, the recurring reminder and the changed
		// occurrence with its new start.
		Assert.Equal(2, read.Count);
		Appointment readPattern = read[1];
		Assert.Equal(AppointmentType.Pattern, readPattern.Type);
		Assert.Equal(5, readPattern.RecurrenceInfo.OccurrenceCount);
		Assert.Equal(pattern.RecurrenceInfo.Id, readPattern.RecurrenceInfo.Id);
		Assert.IsType<RecurringReminder>(readPattern.Reminder);
		Assert.Equal(Day.AddDays(4).AddHours(8), readPattern.GetOccurrence(4).Start);
		Assert.Equal(AppointmentType.ChangedOccurrence, readPattern.GetOccurrence(4).Type);
	}

	[Fact]
	public void RecurrenceTypes() {
		// The start falls on a Saturday, after both Monday and Friday of its week, so with
		// Periodicity 2 the occurrences are the Monday and Friday of the week two weeks on, then
		// the Monday two more weeks later.
		RecurrenceInfo info = new RecurrenceInfo();
		info.Start = new DateTime(2009, 1, 31, 8, 0, 0);
		info.Type = RecurrenceType.Weekly;
		info.WeekDays = WeekDays.Monday | WeekDays.Friday;
		info.Periodicity = 2;
		OccurrenceCalculator weekly = OccurrenceCalculator.CreateInstance(info);
		Assert.Equal(new DateTime(2009, 2, 9, 8, 0, 0), weekly.CalcOccurrenceStartTime(0));
		Assert.Equal(new DateTime(2009, 2, 13, 8, 0, 0), weekly.CalcOccurrenceStartTime(1));
		Assert.Equal(new DateTime(2009, 2, 23, 8, 0, 0), weekly.CalcOccurrenceStartTime(2));
		// The monthly rule starts on the 31st, so in a shorter month occurrence 1 falls on that
		// month's last day.
		info.Type = RecurrenceType.Monthly;
		info.Periodicity = 1;
		Assert.Equal(new DateTime(2009, 2, 28, 8, 0, 0), OccurrenceCalculator.CreateInstance(info).CalcOccurrenceStartTime(1));
		info.Type = RecurrenceType.Yearly;
		Assert.Equal(new DateTime(2010, 1, 31, 8, 0, 0), OccurrenceCalculator.CreateInstance(info).CalcOccurrenceStartTime(1));
		info.Type = RecurrenceType.Daily;
		// End is midnight of the third day after the start, yet that day's 8:00 occurrence still
		// counts: 31st, 1st, 2nd and 3rd make four within the 30-day window.
		info.Range = RecurrenceRange.EndByDate;
		info.End = new DateTime(2009, 2, 3);
		Appointment pattern = new Appointment(AppointmentType.Pattern, info.Start, TimeSpan.FromHours(1));
		pattern.RecurrenceInfo.Assign(info);
		Assert.Equal(4, OccurrenceCalculator.CreateInstance(info).CalcOccurrences(new TimeInterval(info.Start, TimeSpan.FromDays(30)), pattern).Count);
	}

	[Fact]
	public void LayoutOrder() {
		Appointment shortOne = new Appointment(Day.AddHours(9), TimeSpan.FromHours(1));
		Appointment longOne = new Appointment(Day.AddHours(9), TimeSpan.FromHours(3));
		Appointment laterOne = new Appointment(Day.AddHours(8), TimeSpan.FromDays(2));
		Appointment[] list = { shortOne, longOne, laterOne };
		// AppointmentComparer orders by start, then longer first at equal starts: laterOne (8:00)
		// leads, then longOne (3 h) before shortOne (1 h).
		Array.Sort(list, new AppointmentComparer());
		Assert.Equal(new[] { laterOne, longOne, shortOne }, list);
		// The start-date comparer ignores duration, so equal starts give 0 and a later start
		// compares greater.
		Assert.Equal(0, new AppointmentStartDateComparer().Compare(shortOne, longOne));
		Assert.True(new AppointmentStartDateComparer().Compare(shortOne, laterOne) > 0);
	}
}
