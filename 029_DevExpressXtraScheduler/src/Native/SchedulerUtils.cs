/*
 * Collects small helpers the scheduler shares. They throw argument and internal-state exceptions,
 * group AppointmentType values, copy one appointment onto another, decide whether two appointments
 * conflict, wrap the machine's time zone, and describe data-source fields. Each helper stands
 * alone; none keeps state apart from the single time-zone helper instance.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.XtraScheduler.Native {
	public static class Exceptions {
		/// <summary>
		/// Always throws, so callers that must return a value follow the call with a dummy return.
		/// Example: ("index", -1) gives the message "Invalid value '-1' of index"; a null value
		/// formats as empty quotes.
		/// </summary>
		public static void ThrowArgumentException(string argumentName, object argumentValue) {
			throw new ArgumentException(String.Format("Invalid value '{0}' of {1}", argumentValue, argumentName), argumentName);
		}
		public static void ThrowInternalException() {
			throw new InvalidOperationException("Internal error: the object is in a state it should never reach.");
		}
	}
	/// <summary>
	/// Every AppointmentType falls into exactly one of IsBaseType and IsOccurrenceType. Exception
	/// types are the occurrence kinds other than a plain Occurrence.
	/// </summary>
	public static class SchedulerUtils {
		public static bool IsExceptionType(AppointmentType type) {
			return type == AppointmentType.ChangedOccurrence || type == AppointmentType.DeletedOccurrence;
		}
		public static bool IsOccurrenceType(AppointmentType type) {
			return type == AppointmentType.Occurrence || IsExceptionType(type);
		}
		public static bool IsBaseType(AppointmentType type) {
			return type == AppointmentType.Normal || type == AppointmentType.Pattern;
		}
	}
	public static class DateTimeHelper {
		public static readonly TimeSpan DaySpan = TimeSpan.FromDays(1);
	}
	#region AppointmentCopyHelper
	/// <summary>
	/// Copies one appointment onto another: type, times, texts, label, status, the recurrence
	/// rule (keeping the target's rule id), resources, reminders and the recurrence index. The
	/// pattern link is not copied.
	/// </summary>
	public class AppointmentCopyHelper {
		/// <summary>
		/// The type is set before the other properties. The recurrence rule is copied only when
		/// both sides already have one; a target without one does not get one created.
		/// </summary>
		public virtual void Assign(Appointment source, Appointment target) {
			target.SetTypeCore(source.Type);
			target.Interval.Assign(source.Interval);
			target.Subject = source.Subject;
			target.Location = source.Location;
			target.Description = source.Description;
			target.LabelId = source.LabelId;
			target.StatusId = source.StatusId;
			if (target.InnerRecurrenceInfo != null && source.RecurrenceInfo != null)
				target.InnerRecurrenceInfo.Assign(source.RecurrenceInfo);
			target.CopyResources(source);
			target.CopyReminders(source);
			target.SetRecurrenceIndex(source.RecurrenceIndex);
		}
	}
	#endregion
	#region AppointmentConflictsCalculator
	/// <summary>
	/// Two appointments conflict when their times overlap (an empty one at the other's start
	/// counts) and they share a resource.
	/// </summary>
	public class AppointmentConflictsCalculator {
		readonly AppointmentBaseCollection appointments;
		public AppointmentConflictsCalculator(AppointmentBaseCollection appointments) {
			if (appointments == null)
				Exceptions.ThrowArgumentException("appointments", appointments);
			this.appointments = appointments;
		}
		protected AppointmentBaseCollection Appointments { get { return appointments; } }
		/// <summary>
		/// The time test is tried both ways round, so swapping the two arguments gives the same
		/// answer.
		/// </summary>
		public virtual bool AreIntersecting(Appointment apt1, Appointment apt2) {
			bool timeIntersects = Appointment.IsAppointmentIntersectsInterval(apt1, apt2.Interval) || Appointment.IsAppointmentIntersectsInterval(apt2, apt1.Interval);
			return timeIntersects && HaveCommonResource(apt1, apt2);
		}
		protected virtual bool HaveCommonResource(Appointment apt1, Appointment apt2) {
			int count1 = Math.Max(1, apt1.ResourceIds.Count);
			int count2 = Math.Max(1, apt2.ResourceIds.Count);
			for (int i = 0; i < count1; i++)
				for (int j = 0; j < count2; j++)
					if (Object.Equals(apt1.ResourceIds[i], apt2.ResourceIds[j]))
						return true;
			return false;
		}
	}
	#endregion
	#region SchedulerTimeZoneHelper
	public class SchedulerTimeZone {
		readonly TimeZoneInfo timeZone;
		public SchedulerTimeZone(TimeZoneInfo timeZone) {
			this.timeZone = timeZone;
		}
		/// <summary>
		/// Builds a new TimeZoneId from the wrapped zone's id on each read.
		/// </summary>
		public TimeZoneId Id { get { return new TimeZoneId(timeZone.Id); } }
		public TimeZoneInfo TimeZone { get { return timeZone; } }
	}
	public class SchedulerTimeZoneHelper {
		static readonly SchedulerTimeZoneHelper instance = new SchedulerTimeZoneHelper();
		public static SchedulerTimeZoneHelper Instance { get { return instance; } }
		/// <summary>
		/// The machine's time zone as it is now.
		/// </summary>
		public SchedulerTimeZone CurrentTimeZone { get { return new SchedulerTimeZone(TimeZoneInfo.Local); } }
	}
	#endregion
	#region DataFieldInfoCollection
	/// <summary>
	/// The fields of a bound data source, offered to the mappings wizard.
	/// </summary>
	public class DataFieldInfo {
		readonly string name;
		readonly Type type;
		public DataFieldInfo(string name, Type type) {
			this.name = name;
			this.type = type;
		}
		public string Name { get { return name; } }
		public Type Type { get { return type; } }
	}
	public class DataFieldInfoCollection : List<DataFieldInfo> {
	}
	#endregion
}
