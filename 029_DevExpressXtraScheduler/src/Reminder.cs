using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.XtraScheduler {
	#region ReminderContentChangingEventArgs
	public class ReminderContentChangingEventArgs : CancelEventArgs {
		readonly string propertyName;
		readonly object oldValue;
		readonly object newValue;
		public ReminderContentChangingEventArgs(string propertyName, object oldValue, object newValue) {
			this.propertyName = propertyName;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}
		public string PropertyName { get { return propertyName; } }
		public object OldValue { get { return oldValue; } }
		public object NewValue { get { return newValue; } }
	}
	public delegate void ReminderContentChangingEventHandler(object sender, ReminderContentChangingEventArgs e);
	#endregion
	#region Reminder
	/// <summary>
	/// Alerts TimeBeforeStart ahead of its appointment's start. A change of TimeBeforeStart is
	/// offered through ContentChanging first and undone if refused.
	/// </summary>
	public class Reminder {
		internal static readonly TimeSpan DefaultTimeBeforeStart = TimeSpan.FromMinutes(15);
		readonly Appointment appointment;
		TimeSpan timeBeforeStart = DefaultTimeBeforeStart;
		DateTime alertTime;
		ReminderContentChangingEventHandler onContentChanging;
		public Reminder(Appointment appointment) {
			if (appointment == null)
				Exceptions.ThrowArgumentException("appointment", appointment);
			this.appointment = appointment;
			OnAppointmentChanged();
		}
		public Appointment Appointment { get { return appointment; } }
		public DateTime AlertTime { get { return alertTime; } }
		public TimeSpan TimeBeforeStart {
			get { return timeBeforeStart; }
			set {
				if (timeBeforeStart == value)
					return;
				TimeSpan save = timeBeforeStart;
				timeBeforeStart = value;
				if (RaiseContentChanging("TimeBeforeStart", save, value))
					OnAppointmentChanged();
				else
					timeBeforeStart = save;
			}
		}
		public event ReminderContentChangingEventHandler ContentChanging { add { onContentChanging += value; } remove { onContentChanging -= value; } }
		protected bool RaiseContentChanging(string propertyName, object oldValue, object newValue) {
			if (onContentChanging == null)
				return true;
			ReminderContentChangingEventArgs args = new ReminderContentChangingEventArgs(propertyName, oldValue, newValue);
			onContentChanging(this, args);
			return !args.Cancel;
		}
		protected virtual DateTime CalcStartTime() {
			return appointment.Start;
		}
		/// <summary>
		/// Recomputes the alert time from the appointment.
		/// </summary>
		protected internal virtual void OnAppointmentChanged() {
			DateTime start = CalcStartTime();
			alertTime = start.Ticks > timeBeforeStart.Ticks ? start - timeBeforeStart : DateTime.MinValue;
		}
	}
	/// <summary>
	/// A pattern's reminder: it alerts before the first occurrence the recurrence rule gives.
	/// </summary>
	public class RecurringReminder : Reminder {
		public RecurringReminder(Appointment appointment) : base(appointment) {
		}
		protected override DateTime CalcStartTime() {
			RecurrenceInfo info = Appointment.RecurrenceInfo;
			if (info == null)
				return base.CalcStartTime();
			return OccurrenceCalculator.CreateInstance(info).CalcOccurrenceStartTime(0);
		}
	}
	#endregion
	#region ReminderCollection
	public class ReminderCollection : NotificationCollection<Reminder> {
	}
	/// <summary>
	/// A plain occurrence's view of its pattern's reminders: it follows the pattern's current
	/// collection and refuses every change of its own.
	/// </summary>
	public class ReminderReadOnlyCollection : ReminderCollection {
		readonly Appointment pattern;
		public ReminderReadOnlyCollection(Appointment pattern) {
			this.pattern = pattern;
		}
		ReminderCollection Source { get { return pattern.Reminders; } }
		public override int Count { get { return Source != null ? Source.Count : 0; } }
		protected override Reminder GetItem(int index) {
			return Source[index];
		}
		public override IEnumerator<Reminder> GetEnumerator() {
			return Source != null ? Source.GetEnumerator() : new List<Reminder>().GetEnumerator();
		}
		public override bool Contains(Reminder item) {
			return Source != null && Source.Contains(item);
		}
		public override int IndexOf(Reminder item) {
			return Source != null ? Source.IndexOf(item) : -1;
		}
		protected override bool OnCollectionChanging(CollectionChangeType action, Reminder item) {
			return false;
		}
	}
	#endregion
	#region ReminderCollectionChangedListener
	/// <summary>
	/// Besides the collection's notices, forwards ContentChanging of every reminder in the
	/// collection, hooking reminders as they are added and unhooking them as they are removed.
	/// </summary>
	public class ReminderCollectionChangedListener : NotificationCollectionChangedListener<Reminder> {
		ReminderContentChangingEventHandler onReminderContentChanging;
		public ReminderCollectionChangedListener(ReminderCollection collection) : base(collection) {
			foreach (Reminder reminder in collection)
				SubscribeReminder(reminder);
		}
		public event ReminderContentChangingEventHandler ReminderContentChanging { add { onReminderContentChanging += value; } remove { onReminderContentChanging -= value; } }
		protected virtual void SubscribeReminder(Reminder reminder) {
			reminder.ContentChanging += OnReminderContentChanging;
		}
		protected virtual void UnsubscribeReminder(Reminder reminder) {
			reminder.ContentChanging -= OnReminderContentChanging;
		}
		protected override void OnCollectionChanged(object sender, CollectionChangedEventArgs<Reminder> e) {
			if (e.Action == CollectionChangeType.Insert)
				SubscribeReminder(e.Element);
			else
				UnsubscribeReminder(e.Element);
		}
		void OnReminderContentChanging(object sender, ReminderContentChangingEventArgs e) {
			if (onReminderContentChanging != null)
				onReminderContentChanging(this, e);
		}
		public override void Dispose() {
			if (Collection != null)
				foreach (Reminder reminder in Collection)
					UnsubscribeReminder(reminder);
			base.Dispose();
		}
	}
	/// <summary>
	/// Listens to an occurrence's read-only view; the reminders there belong to the pattern, whose
	/// own listener forwards their changes, so they are not hooked again.
	/// </summary>
	public class OccurrenceReminderCollectionChangedListener : ReminderCollectionChangedListener {
		public OccurrenceReminderCollectionChangedListener(ReminderCollection collection) : base(collection) {
		}
		protected override void SubscribeReminder(Reminder reminder) {
		}
		protected override void UnsubscribeReminder(Reminder reminder) {
		}
	}
	#endregion
}
