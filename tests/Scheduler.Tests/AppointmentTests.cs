/*
 * Exercises the scheduler's Appointment type: editing times, switching all-day on and off, vetoing
 * changes through StateChanging, recurrence occurrences and their exceptions, and reminders. Daily
 * builds a pattern starting at nine on the test day, half an hour long, ending after a given count
 * of occurrences, and several tests start from it.
 */
using System;
using DevExpress.XtraScheduler;
using Xunit;

public class AppointmentTests {
	/// <summary>
	/// The day has no time part, so hour offsets give exact start times.
	/// </summary>
	static readonly DateTime Day = new DateTime(2009, 3, 2);

	static Appointment Daily(int count) {
		Appointment pattern = new Appointment(AppointmentType.Pattern, Day.AddHours(9), TimeSpan.FromMinutes(30), "Daily");
		// The recurrence ends after OccurrenceCount occurrences rather than at a date.
		pattern.RecurrenceInfo.Range = RecurrenceRange.OccurrenceCount;
		pattern.RecurrenceInfo.OccurrenceCount = count;
		return pattern;
	}

	[Fact]
	public void EditsNormalAllDayAndRecurringAppointments() {
		Appointment apt = new Appointment();
		Assert.Equal(AppointmentType.Normal, apt.Type);
		apt = new Appointment(Day.AddHours(9), Day.AddHours(10), "Call");
		// Moving Start keeps the one-hour duration, so End moves from 10:00 to 12:00.
		apt.Start = Day.AddHours(11);
		Assert.Equal(Day.AddHours(12), apt.End);
		// All-day widens the appointment to the whole day, starting at midnight. Turning it off
		// restores the 11:00 start.
		apt.AllDay = true;
		Assert.Equal(Day, apt.Start);
		Assert.Equal(TimeSpan.FromDays(1), apt.Duration);
		apt.AllDay = false;
		Assert.Equal(Day.AddHours(11), apt.Start);
		Appointment pattern = Daily(3);
		Assert.True(pattern.IsRecurring);
		Assert.Equal(Day.AddHours(9), pattern.RecurrenceInfo.Start);
		// A copy of an occurrence is a plain Normal appointment.
		Assert.Equal(AppointmentType.Normal, pattern.GetOccurrence(1).Copy().Type);
	}

	[Fact]
	public void VetoedChangeIsUndone_AlsoForAWholeBatch() {
		Appointment apt = new Appointment(Day.AddHours(9), TimeSpan.FromHours(1), "Call");
		bool refuse = true;
		int changed = 0;
		// The handler vetoes every change while refuse is true. changed counts only changes that
		// were applied.
		apt.StateChanging += delegate(object s, PersistentObjectStateChangingEventArgs e) { e.Cancel = refuse; };
		apt.StateChanged += delegate { changed++; };
		apt.Subject = "Meeting";
		Assert.Equal("Call", apt.Subject);
		// Changes in a batch are made as one: after EndUpdate, all three edits are undone and
		// StateChanged never fired.
		apt.BeginUpdate();
		apt.Subject = "Meeting";
		apt.Start = Day.AddHours(15);
		apt.Duration = TimeSpan.FromHours(2);
		apt.EndUpdate();
		Assert.Equal("Call", apt.Subject);
		Assert.Equal(Day.AddHours(9), apt.Start);
		Assert.Equal(Day.AddHours(10), apt.End);
		Assert.Equal(0, changed);
		refuse = false;
		apt.Subject = "Meeting";
		Assert.Equal("Meeting", apt.Subject);
		Assert.Equal(1, changed);
	}

	[Fact]
	public void OccurrencesAndExceptions() {
		Appointment pattern = Daily(5);
		Appointment occurrence = pattern.GetOccurrence(2);
		// Occurrence 2 starts two days after the pattern, at 9:00.
		Assert.Equal(Day.AddDays(2).AddHours(9), occurrence.Start);
		Assert.Equal(AppointmentType.Occurrence, occurrence.Type);
		// Editing an occurrence makes it a changed occurrence, and the pattern returns that same
		// object afterwards.
		occurrence.Subject = "Moved";
		Assert.Equal(AppointmentType.ChangedOccurrence, occurrence.Type);
		Assert.Same(occurrence, pattern.GetOccurrence(2));
		Assert.Same(pattern, occurrence.RecurrencePattern);
		// Deleting occurrence 3 makes GetOccurrence return null. The pattern then holds two
		// exceptions, one changed and one deleted.
		Appointment deleted = pattern.CreateException(AppointmentType.DeletedOccurrence, 3);
		Assert.Null(pattern.GetOccurrence(3));
		Assert.Equal(2, pattern.GetExceptions().Count);
		// Restoring the occurrence gives it back the pattern's subject.
		occurrence.RestoreOccurrence();
		Assert.Equal("Daily", pattern.GetOccurrence(2).Subject);
		pattern.DeleteExceptions();
		Assert.False(pattern.HasExceptions);
		// A negative index throws ArgumentException.
		Assert.Throws<ArgumentException>(() => pattern.GetOccurrence(-1));
	}

	[Fact]
	public void DeletedOccurrenceIsRegisteredAndDeletingItAgainBringsItBack() {
		Appointment pattern = Daily(5);
		Appointment occurrence = pattern.GetOccurrence(1);
		// The first Delete registers a deleted exception. The second Delete removes that
		// exception, so the occurrence is back.
		occurrence.Delete();
		Assert.Equal(AppointmentType.DeletedOccurrence, occurrence.Type);
		Assert.Null(pattern.GetOccurrence(1));
		occurrence.Delete();
		Assert.False(pattern.HasExceptions);
		Assert.NotNull(pattern.GetOccurrence(1));
	}

	[Fact]
	public void Reminders() {
		Appointment apt = new Appointment(Day.AddHours(9), TimeSpan.FromHours(1));
		apt.HasReminder = true;
		Assert.IsType<Reminder>(apt.Reminder);
		// By default the reminder alerts 15 minutes before the start, and it follows the start
		// when the start moves.
		Assert.Equal(Day.AddHours(9).AddMinutes(-15), apt.Reminder.AlertTime);
		apt.Start = Day.AddHours(10);
		Assert.Equal(Day.AddHours(10).AddMinutes(-15), apt.Reminder.AlertTime);
		// Vetoes only changes to the reminder's lead time, which stays at 15 minutes.
		apt.StateChanging += delegate(object s, PersistentObjectStateChangingEventArgs e) { e.Cancel = e.PropertyName == "Reminder.TimeBeforeStart"; };
		apt.Reminder.TimeBeforeStart = TimeSpan.FromHours(1);
		Assert.Equal(TimeSpan.FromMinutes(15), apt.Reminder.TimeBeforeStart);
		Appointment pattern = Daily(3);
		pattern.HasReminder = true;
		Assert.IsType<RecurringReminder>(pattern.Reminder);
		Appointment occurrence = pattern.GetOccurrence(1);
		// Occurrences share the pattern's recurring reminder.
		Assert.Same(pattern.Reminder, occurrence.Reminder);
		occurrence.Reminders.Add(new Reminder(occurrence));
		// Adding a reminder through the occurrence leaves the pattern with one reminder.
		Assert.Equal(1, pattern.Reminders.Count);
	}
}
