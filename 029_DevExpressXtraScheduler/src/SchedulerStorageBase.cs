using System;
using System.Data;
using DevExpress.XtraScheduler.Data;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Xml;

namespace DevExpress.XtraScheduler {
	#region SchedulerStorageBase
	/// <summary>
	/// The data side of a scheduler: holds the appointment storage.
	/// </summary>
	public class SchedulerStorageBase {
		readonly AppointmentStorageBase appointments;
		public SchedulerStorageBase() {
			this.appointments = new AppointmentStorageBase(this);
		}
		public AppointmentStorageBase InnerAppointments { get { return appointments; } }
	}
	#endregion
	#region AppointmentStorageBase
	/// <summary>
	/// Keeps the appointments and, when bound, the table they come from: one row per base
	/// appointment or exception, in the columns named by AppointmentDataColumns. Each loaded
	/// appointment keeps its row as RowHandle. Load reads the table through the loader that fits
	/// SupportsRecurrence.
	/// </summary>
	public class AppointmentStorageBase : IAppointmentLoaderProvider {
		readonly SchedulerStorageBase storage;
		readonly AppointmentCollection items;
		DataTable dataSource;
		bool supportsRecurrence = true;
		public AppointmentStorageBase(SchedulerStorageBase storage) {
			if (storage == null)
				Exceptions.ThrowArgumentException("storage", storage);
			this.storage = storage;
			this.items = new AppointmentCollection(storage);
		}
		public SchedulerStorageBase Storage { get { return storage; } }
		public AppointmentCollection Items { get { return items; } }
		public DataTable DataSource { get { return dataSource; } set { dataSource = value; } }
		public bool SupportsRecurrence { get { return supportsRecurrence; } set { supportsRecurrence = value; } }
		/// <summary>
		/// Replaces the items with the appointments of the data source.
		/// </summary>
		public virtual void Load() {
			items.Clear();
			if (dataSource == null)
				return;
			AppointmentCollectionLoader loader = supportsRecurrence ? (AppointmentCollectionLoader)new AppointmentCollectionLoaderRecurrence(this, this) : new AppointmentCollectionLoaderNoRecurrence(this, this);
			loader.LoadAppointments();
		}
		public virtual object GetObjectRow(PersistentObject obj) {
			return obj.RowHandle as DataRow;
		}
		public virtual object GetObjectValue(PersistentObject obj, string columnName) {
			DataRow row = obj.RowHandle as DataRow;
			if (row == null || !row.Table.Columns.Contains(columnName))
				return null;
			return row[columnName];
		}
		public virtual void SetObjectValue(PersistentObject obj, string columnName, object value) {
			DataRow row = obj.RowHandle as DataRow;
			if (row == null || !row.Table.Columns.Contains(columnName))
				return;
			row[columnName] = value ?? DBNull.Value;
		}
		#region IAppointmentLoaderProvider
		int IAppointmentLoaderProvider.TotalObjectCount { get { return dataSource != null ? dataSource.Rows.Count : 0; } }
		/// <summary>
		/// Builds the appointment of a row: its type, times and texts, its recurrence rule (a
		/// pattern; without one it repeats daily from its start) or recurrence index (an
		/// exception), and its reminder.
		/// </summary>
		Appointment IAppointmentLoaderProvider.LoadAppointment(AppointmentStorageBase storage, int index) {
			DataRow row = dataSource.Rows[index];
			AppointmentType type = (AppointmentType)Convert.ToInt32(GetRowValue(row, AppointmentDataColumns.Type, 0));
			DateTime start = Convert.ToDateTime(GetRowValue(row, AppointmentDataColumns.Start, DateTime.MinValue));
			DateTime end = Convert.ToDateTime(GetRowValue(row, AppointmentDataColumns.End, start));
			Appointment apt = new Appointment(type, start, end);
			apt.RowHandle = row;
			apt.Interval.AllDay = Convert.ToBoolean(GetRowValue(row, AppointmentDataColumns.AllDay, false));
			apt.Subject = Convert.ToString(GetRowValue(row, AppointmentDataColumns.Subject, String.Empty));
			apt.Location = Convert.ToString(GetRowValue(row, AppointmentDataColumns.Location, String.Empty));
			apt.Description = Convert.ToString(GetRowValue(row, AppointmentDataColumns.Description, String.Empty));
			apt.LabelId = Convert.ToInt32(GetRowValue(row, AppointmentDataColumns.Label, 0));
			apt.StatusId = Convert.ToInt32(GetRowValue(row, AppointmentDataColumns.Status, 0));
			object resourceId = GetRowValue(row, AppointmentDataColumns.ResourceId, null);
			if (resourceId != null && apt.IsBase)
				apt.ResourceId = resourceId;
			if (type == AppointmentType.Pattern) {
				string recurrenceInfo = Convert.ToString(GetRowValue(row, AppointmentDataColumns.RecurrenceInfo, String.Empty));
				if (recurrenceInfo.Length > 0)
					apt.RecurrenceInfo.FromXml(recurrenceInfo);
			}
			if (apt.IsException)
				apt.SetRecurrenceIndex(Convert.ToInt32(GetRowValue(row, AppointmentDataColumns.RecurrenceIndex, 0)));
			object reminder = GetRowValue(row, AppointmentDataColumns.ReminderTimeBeforeStart, null);
			if (reminder != null && apt.IsBase) {
				apt.HasReminder = true;
				apt.Reminder.TimeBeforeStart = TimeSpan.FromMinutes(Convert.ToDouble(reminder));
			}
			return apt;
		}
		/// <summary>
		/// An exception's row holds its pattern's recurrence rule; only the rule's id is read.
		/// </summary>
		Guid IAppointmentLoaderProvider.GetPatternId(AppointmentStorageBase storage, Appointment apt) {
			string recurrenceInfo = Convert.ToString(GetObjectValue(apt, AppointmentDataColumns.RecurrenceInfo));
			if (String.IsNullOrEmpty(recurrenceInfo))
				return Guid.Empty;
			RecurrenceInfo info = new RecurrenceInfo();
			info.FromXml(recurrenceInfo);
			return info.Id;
		}
		static object GetRowValue(DataRow row, string columnName, object defaultValue) {
			if (!row.Table.Columns.Contains(columnName) || row.IsNull(columnName))
				return defaultValue;
			return row[columnName];
		}
		#endregion
	}
	#endregion
	#region AppointmentDataColumns
	/// <summary>
	/// Column names of an appointment table. Type holds the AppointmentType as a number;
	/// RecurrenceInfo the XML of the pattern's rule (a pattern's own, an exception's pattern's);
	/// ReminderTimeBeforeStart minutes, or null for no reminder.
	/// </summary>
	public static class AppointmentDataColumns {
		public const string Type = "Type";
		public const string Start = "StartDate";
		public const string End = "EndDate";
		public const string AllDay = "AllDay";
		public const string Subject = "Subject";
		public const string Location = "Location";
		public const string Description = "Description";
		public const string Label = "Label";
		public const string Status = "Status";
		public const string ResourceId = "ResourceId";
		public const string RecurrenceInfo = "RecurrenceInfo";
		public const string RecurrenceIndex = "RecurrenceIndex";
		public const string ReminderTimeBeforeStart = "ReminderTimeBeforeStart";
	}
	#endregion
}
namespace DevExpress.XtraScheduler.Data {
	public interface IAppointmentLoaderProvider {
		int TotalObjectCount { get; }
		Appointment LoadAppointment(AppointmentStorageBase storage, int index);
		Guid GetPatternId(AppointmentStorageBase storage, Appointment apt);
	}
}
