/*
 * Declares the value sets the scheduler uses for appointment kinds, recurrence rules, statuses,
 * behaviour options, views and persistent-object notices, plus the view-switch menu ids in the
 * Commands namespace. Most are plain ordered lists whose declaration order sets their numeric
 * values. WeekDays is a bit set.
 */
using System;

namespace DevExpress.XtraScheduler {
	/// <summary>
	/// Normal is 0: the parameterless Appointment constructor leaves the type at its default.
	/// </summary>
	public enum AppointmentType {
		Normal = 0,
		Pattern = 1,
		Occurrence = 2,
		ChangedOccurrence = 3,
		DeletedOccurrence = 4
	}
	public enum RecurrenceType {
		Daily,
		Weekly,
		Monthly,
		Yearly
	}
	public enum RecurrenceRange {
		NoEndDate,
		OccurrenceCount,
		EndByDate
	}
	/// <summary>
	/// Bit n stands for the day whose DayOfWeek value is n, so Sunday (0) is 1 &lt;&lt; 0. The
	/// combinations work out as WorkDays = 62, WeekendDays = 65 and EveryDay = 127.
	/// </summary>
	[Flags]
	public enum WeekDays {
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64,
		WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday,
		WeekendDays = Sunday | Saturday,
		EveryDay = WorkDays | WeekendDays
	}
	/// <summary>
	/// The declaration order is the order of the default statuses.
	/// </summary>
	public enum AppointmentStatusType {
		Free,
		Tentative,
		Busy,
		OutOfOffice,
		Custom
	}
	public enum UsedAppointmentType {
		None,
		Recurring,
		NonRecurring,
		All,
		Custom
	}
	public enum AppointmentConflictsMode {
		Allowed,
		Forbidden,
		Custom
	}
	public enum AllowDisplayAppointmentForm {
		Auto,
		Never
	}
	public enum RecurrentAppointmentAction {
		Ask,
		Occurrence,
		Series,
		Cancel
	}
	public enum RemindersFormDefaultAction {
		DismissAll,
		SnoozeAll,
		Custom
	}
	public enum NavigationButtonVisibility {
		Auto,
		Always,
		Never
	}
	/// <summary>
	/// System comes first, so Sunday here is 1 rather than the 0 it has in DayOfWeek. A direct cast
	/// between the two would be off by one.
	/// </summary>
	public enum FirstDayOfWeek {
		System,
		Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday
	}
	public enum UpdateSelectionDurationAction {
		Reset,
		Keep
	}
	public enum SchedulerViewType {
		Day,
		WorkWeek,
		Week,
		Month,
		Timeline
	}
	public enum PersistentObjectState {
		Changed,
		Deleted,
		ChildCreated,
		ChildDeleted
	}
	public delegate void ChangeEventHandler(object sender, EventArgs e);
}
namespace DevExpress.XtraScheduler.Commands {
	public enum SchedulerMenuItemId {
		None,
		SwitchToDayView,
		SwitchToWorkWeekView,
		SwitchToWeekView,
		SwitchToMonthView,
		SwitchToTimelineView
	}
}
// Namespaces the files import for types this assembly does not use.
namespace DevExpress.Data { }
namespace DevExpress.Utils.Drawing { }
namespace DevExpress.XtraScheduler.Drawing { }
namespace DevExpress.XtraScheduler.Design { }
