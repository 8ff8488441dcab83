/*
 * Models a calendar appointment in which each editable property goes through a veto-then-commit
 * cycle. A setter stores the new value and asks OnContentChanging whether the change may stand. It
 * then either refreshes reminders and calls OnContentChanged, or restores the saved value.
 * Appointments form a recurrence tree: a Pattern owns a RecurrenceInfo and a lazily built list of
 * exception appointments, while occurrences point back to it, read its recurrence info and get
 * read-only views of its resource ids and reminders. Editing a plain Occurrence turns it into a
 * registered ChangedOccurrence, and deleting occurrences turns them into DeletedOccurrence
 * exceptions. Reminder and resource-id listeners are unsubscribed around internal bulk edits so
 * those edits skip the veto cycle.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Xml;
namespace DevExpress.XtraScheduler {
	#region Appointment

	public class Appointment : PersistentObject {
		#region Fields
		const AppointmentType DefaultType = AppointmentType.Normal;
		internal const int DefaultStatus = 0;

		string subject = String.Empty;
		string location = String.Empty;
		string description = String.Empty;

		/// <summary>
		/// Holds start, duration and the all-day flag; every time property reads and writes through
		/// it.
		/// </summary>
		TimeInterval interval;
		AppointmentType type;
		/// <summary>
		/// Created when the type becomes Pattern (constructor or SetTypeCore) and dropped when it
		/// leaves Pattern; while set, its Changing and Changed events feed this appointment's own
		/// change cycle.
		/// </summary>
		RecurrenceInfo recurrenceInfo;

		/// <summary>
		/// The listener turns collection edits and per-reminder property edits into events that
		/// this class subscribes to and can veto.
		/// </summary>
		ReminderCollection reminders;
		ReminderCollectionChangedListener remindersChangeListener;

		/// <summary>
		/// Parent pattern of an occurrence or exception, set by SetPattern and cleared on Dispose;
		/// when set, resource ids and (for plain occurrences) reminders are views over the
		/// pattern's.
		/// </summary>
		Appointment pattern;

		/// <summary>
		/// An editable collection for appointments without a pattern, otherwise a read-only view
		/// over the pattern's ids; rebuilt together with its listener whenever the pattern changes.
		/// </summary>
		AppointmentResourceIdCollection resourceIds;
		NotificationCollectionChangedListener<object> resourceIdsChangeListener;

		int labelId;
		int statusId;

		/// <summary>
		/// Position in the pattern's series; kept non-negative by SetRecurrenceIndex and reset to 0
		/// when Copy turns an occurrence into a Normal appointment.
		/// </summary>
		int recurrenceIndex;
		/// <summary>
		/// Built on the first RegisterException and set back to null when all exceptions are
		/// deleted, so null and empty both mean none.
		/// </summary>
		AppointmentBaseCollection exceptions;

		object id;

		static AppointmentComparer defaultComparer = new AppointmentComparer();
		#endregion
		/// <summary>
		/// Leaves the type at the enum default and creates no recurrence info; each collection has
		/// to exist before its listener can be subscribed.
		/// </summary>
		public Appointment() {
			this.interval = new TimeInterval();
			CreateResourceIdCollection();
			SubscribeResourceIdsEvents();
			CreateReminderCollection();
			SubscribeRemindersEvents();
		}
		public Appointment(AppointmentType type) {
			this.type = type;
			this.interval = new TimeInterval();

			CreateResourceIdCollection();
			SubscribeResourceIdsEvents();
			CreateReminderCollection();
			SubscribeRemindersEvents();

			// CreateDefaultRecurrenceInfo reads Start and Duration, so it has to run after
			// interval is assigned; here that is the default interval.
			if (type == AppointmentType.Pattern) CreateRecurrenceInfo();
		}
		public Appointment(DateTime start, TimeSpan duration, string subject) 
			: this(AppointmentType.Normal, start, duration, subject) {
		}
		/// <summary>
		/// Main constructor, which the overloads below chain into; subject is stored as given,
		/// without the null-to-empty step the Subject setter applies.
		/// </summary>
		public Appointment(AppointmentType type, DateTime start, TimeSpan duration, string subject) { 
			this.type = type;
			this.interval = new TimeInterval(start, duration);
			this.subject = subject;

			CreateResourceIdCollection();
			SubscribeResourceIdsEvents();
			CreateReminderCollection();
			SubscribeRemindersEvents();

			// A new pattern starts repeating daily with no end date, taken from the start and
			// duration passed in.
			if (type == AppointmentType.Pattern) CreateRecurrenceInfo();
		}
		/// <summary>
		/// Duration is end minus start: 9:00 to 10:30 gives 1:30, and an end before the start gives
		/// a negative span.
		/// </summary>
		public Appointment(AppointmentType type, DateTime start, DateTime end, string subject)
			: this(type, start, end - start, subject) {
		}
		public Appointment(AppointmentType type, DateTime start, TimeSpan duration)
			: this(type, start, duration, String.Empty) {
		}
        public Appointment(AppointmentType type, DateTime start, DateTime end)
            : this(type, start, end, String.Empty) {
        }
        public Appointment(DateTime start, DateTime end, string subject)
			: this(start, end - start, subject) {
		}
		public Appointment(DateTime start, DateTime end)
			: this(start, end, String.Empty) {
		}
		public Appointment(DateTime start, TimeSpan duration)
			: this(start, duration, String.Empty) {
		}
		#region Properties
		#region Time
		[
		Description("Gets or sets the start date and time of the appointment.")
		]
		public DateTime Start {
			get { return interval.Start; }
			// The value is written before the veto query so handlers that read the appointment see
			// the proposed state; a refusal writes the saved value back.
			set {
				if (interval.Start == value)
					return;
				DateTime save = interval.Start;
				interval.Start = value;
				if (OnContentChanging("Start", save, value)) {
					// Unlike End, Duration and AllDay, a Start change skips the reminder refresh
					// for a plain Occurrence.
					if (this.Type != AppointmentType.Occurrence)
						UpdateReminders();
					OnContentChanged();
				} 
				else {
					interval.Start = save;
				}
			}
		}
		[
		Description("Gets or sets the end date and time of the appointment.")
		]
		public DateTime End {
			get { return interval.End; }
			set {
				if (interval.End == value)
					return;
				DateTime save = interval.End;
				interval.End = value;
				if (OnContentChanging("End", save, value)) {
					UpdateReminders();
					OnContentChanged();
				} 
				else {
					interval.End = save;
				}
			}
		}
		[
		Description("Gets or sets the duration of the appointment.")
		]
		public TimeSpan Duration {
			get { return interval.Duration; }
			set {
				if (interval.Duration == value)
					return;
				TimeSpan save = interval.Duration;
				interval.Duration = value;
				if (OnContentChanging("Duration", save, value)) {
					UpdateReminders();
					OnContentChanged();
				} 
				else {
					interval.Duration = save;
				}
			}
		}
		[
		Description("Gets or sets a value indicating if the current appointment is an All-day appointment."),
		System.ComponentModel.DefaultValueAttribute(false)
		]
		public bool AllDay {
			get { return interval.AllDay; }
			set {
				if (interval.AllDay == value)
					return;
				bool save = interval.AllDay;
				interval.AllDay = value;
				if (OnContentChanging("AllDay", save, value)) {
					UpdateReminders();
					OnContentChanged();
				} 
				else {
					interval.AllDay = save;
				}
			}
		}
		internal TimeInterval Interval { get { return interval; } }
		[
		System.ComponentModel.DescriptionAttribute("Gets a value that indicates whether the appointment's start and end times are on the same day. ")
		]
		public bool SameDay { get { return interval.SameDay; } }

		[
		System.ComponentModel.DescriptionAttribute("Gets a value that indicates whether the appointment's duration is equal to or greater than one day.")
		]
		public bool LongerThanADay { get { return interval.LongerThanADay; } }

		/// <summary>
		/// True for timed spans of a day or more; all-day spans are excluded however long they are.
		/// </summary>
		internal bool SeveralDays { get { return LongerThanADay && (!AllDay); } }
		#endregion

		#region Appearance
		[
		Description("Gets the type of the appointment."),
		DefaultValue(AppointmentType.Normal)
		]
		public AppointmentType Type { get { return type; } }
		#endregion
		#region Text
		[
		Description("Gets or sets the appointment's subject text."),
		DefaultValue("")
		]
		public string Subject {
			get { return subject; }
			set {
				// Null becomes empty, so the field is never null and setting null over "" counts
				// as no change.
				if (value == null)
					value = String.Empty;
				if (subject == value)
					return;
				string save = subject;
				subject = value;
				if (OnContentChanging("Subject", save, value)) {
					OnContentChanged();
				} 
				else {
					subject = save;
				}
			}
		}
		[
		Description("Gets or sets the text that specifies where the appointment is going to be."),
		DefaultValue("")
		]
		public string Location {
			get { return location; }
			set {
				if (value == null)
					value = String.Empty;
				if (location == value)
					return;
				string save = location;
				location = value;
				if (OnContentChanging("Location", save, value)) {
					OnContentChanged();
				} 
				else {
					location = save;
				}
			}
		}

		[
		Description("Gets or sets the text for the appointment's description."),
		DefaultValue("")
		]
		public string Description {
			get { return description; }
			set {
				if (value == null)
					value = String.Empty;
				if (description == value)
					return;
				string save = description;
				description = value;
				if (OnContentChanging("Description", save, value)) {
					OnContentChanged();
				} 
				else {
					description = save;
				}
			}
		}
		#endregion
		#region Recurrence

		[
		Description("Gets an object that contains information about the reoccurrences of the appointment.")
		]
		public RecurrenceInfo RecurrenceInfo {
			// Prefers the appointment's own info and then the pattern's; returns null only for an
			// appointment that has neither, such as a Normal one.
			get {
				if (recurrenceInfo != null)
					return recurrenceInfo;
				if (pattern == null)
					return null;
				return pattern.RecurrenceInfo;
			}
		}
		internal RecurrenceInfo InnerRecurrenceInfo { get { return recurrenceInfo; } }
		#endregion

		#region Resource
		[
		Description("Gets or sets the unique identifier of the resource associated with the current appointment, or the ID of the first resource if resource sharing is enabled.")
		]
		public object ResourceId {
			get {
				// After Dispose the collection is null, and the empty resource's id is reported
				// instead.
				if (ResourceIds == null)
					return Resource.Empty.Id;
				return ResourceIds[0];
			}
			set {
				// Only Normal and Pattern appointments may set it; occurrence types share the
				// pattern's resources and are rejected through ThrowArgumentException.
				if (!IsBase)
					Exceptions.ThrowArgumentException("ResourceId", value);
				SetResourceId(value);
			}
		}
		[
		Description("Gets the identifiers of all the resources which are associated with the current appointment.")
		]
		public AppointmentResourceIdCollection ResourceIds { get { return resourceIds; } }

		protected internal NotificationCollectionChangedListener<object> ResourceIdsListener { get { return resourceIdsChangeListener; } }
		#endregion
		protected internal ReminderCollectionChangedListener RemindersChangeListener { get { return remindersChangeListener; } }

		#region Misc

		[
		DefaultValue(0),
		Description("Gets or sets the index of the label object associated with the appointment.")
		]
		public int LabelId {
			get { return labelId; }
			set {
				if (labelId == value)
					return;
				int saveValue = labelId;
				this.labelId = value;
				if (OnContentChanging("LabelId", saveValue, value)) {
					OnContentChanged();
				} 
				else {
					labelId = saveValue;
				}
			}
		}
		[
		DefaultValue(0),
		Description("Gets or sets the index of the availability status object associated with the appointment.")
		]
		public int StatusId {
			get { return statusId; }
			set {
				if (statusId == value)
					return;
				int saveValue = statusId;
				this.statusId = value;
				if (OnContentChanging("StatusId", saveValue, value)) {
					OnContentChanged();
				} 
				else {
					statusId = saveValue;
				}
			}
		}
		#endregion
		#region Occurrence

		[
		System.ComponentModel.DefaultValueAttribute(null),
		Description("Gets the pattern appointment object which is the parent of the current appointment.")
		]
		public Appointment RecurrencePattern { get { return pattern; } }
		[
		Description("Gets a value that indicates which of the current appointment's reoccurrences the reoccurrence is.")
		]
		public int RecurrenceIndex { get { return recurrenceIndex; } }
		#endregion

		#region States

		[
		Description("Gets a value indicating if the appointment is recurring.")
		]
		public bool IsRecurring { get { return type != AppointmentType.Normal; } }

		[
		Description("Gets a value indicating if the appointment is an exception (of the ChangedOccurrence or DeletedOccurrence type).")
		]
		public bool IsException { get { return SchedulerUtils.IsExceptionType(type); } }
		[
		Description("Gets a value indicating if the appointment is an occurrence (of the Occurrence, ChangedOccurrence or DeletedOccurrence type).")
		]
		public bool IsOccurrence { get { return SchedulerUtils.IsOccurrenceType(type); } }
		[
		Description("Gets a value indicating if the appointment is base (of the Normal or Pattern type).")
		]
		public bool IsBase { get { return SchedulerUtils.IsBaseType(type); } }

		[
		Description("Gets whether changed or deleted occurrences have been created for the current pattern appointment.")
		]
		public bool HasExceptions { get { return (type == AppointmentType.Pattern) && (exceptions != null) && (exceptions.Count > 0); } }
		[
		DefaultValue(false),
		Description("Gets or sets a value that indicates whether one or more reminders are associated with the appointment.")
		]
		public bool HasReminder {
			get { return this.Reminder != null; }
			set {
				// A plain Occurrence skips this early return, so even an unchanged value rebuilds
				// its reminders; every other type returns when the value is unchanged.
				if ((this.Type != AppointmentType.Occurrence) && (HasReminder == value))
					return;
				Reminder savedReminder = this.Reminder;
				ReminderCollection savedReminders = this.Reminders;
				// The old listener is disposed and a fresh editable collection and listener
				// replace it; SetReminder then fills the collection and leaves events subscribed
				// on the new listener.
				UnsubscribeRemindersEvents();
				remindersChangeListener.Dispose();
				this.reminders = new ReminderCollection();
				this.remindersChangeListener = new ReminderCollectionChangedListener(this.reminders);
				// CreateNewReminder gives a pattern a RecurringReminder and any other type a plain
				// Reminder.
				Reminder newReminder = value ? CreateNewReminder() : null;
				SetReminder(newReminder);
				// The veto query reports the change as booleans, with the old value taken from the
				// reminder saved above.
				if (OnContentChanging("HasReminder", savedReminder != null, value)) {
					UpdateReminders();
					OnContentChanged();
				} 
				else {
					// On refusal the saved collection comes back and CreateRemindersChangeListener
					// disposes the new listener and builds one of the right kind for the restored
					// collection.
					UnsubscribeRemindersEvents();
					this.reminders = savedReminders;
					CreateRemindersChangeListener();
					SubscribeRemindersEvents();
				}
			}
		}
		[Description("Gets the reminder which is associated with the appointment.")]
		public Reminder Reminder { get { return (reminders != null && reminders.Count > 0) ? reminders[0] : null; } }
		internal AppointmentBaseCollection PatternExceptions { get { return exceptions; } }
		#endregion
		#region NonBrowsable

		[Description("Gets a collection of reminders which are associated with this appointment.")]
		public ReminderCollection Reminders { get { return reminders; } }
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		[Obsolete("You should not use this property", false)]
		public static IComparer DefaultComparer { get { return defaultComparer; } }
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		Obsolete("You should handle the 'SchedulerControl.AppointmentViewInfoCustomizing' event instead", true)
		]
		public object Appearance { get { return null; } }
		#endregion

		#endregion
		/// <summary>
		/// False only for a plain Occurrence; every other type returns true.
		/// </summary>
		internal protected override bool DeferChangingToEndUpdate { get { return type != AppointmentType.Occurrence; } }
		internal object Id { get { return id; } set { id = value; } }
		/// <summary>
		/// Update brackets are mirrored onto the appointment's own recurrence info, if any, before
		/// the base class handles them, so both are opened, closed or cancelled together.
		/// </summary>
		protected override void OnBeginUpdate() {
			if (this.recurrenceInfo != null)
				this.recurrenceInfo.BeginUpdate();
			base.OnBeginUpdate();
		}
		protected override void OnEndUpdate() {
			if (this.recurrenceInfo != null)
				this.recurrenceInfo.EndUpdate();
			base.OnEndUpdate();
		}
		protected override void OnCancelUpdate() {
			if (this.recurrenceInfo != null)
				this.recurrenceInfo.CancelUpdate();
			base.OnCancelUpdate();
		}
		#region Events

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		Obsolete("You should use one of the following events instead: SchedulerStorage.AppointmentChanging, SchedulerStorage.AppointmentsChanged, SchedulerStorage.AppointmentInserting, SchedulerStorage.AppointmentsInserted, SchedulerStorage.AppointmentDeleting, SchedulerStorage.AppointmentsDeleted", true)
		]
		public event ChangeEventHandler TypeChanged {
			// Handlers passed here are dropped, and the event is never raised.
			add { }
			remove { }
		}
		#endregion

		/// <summary>
		/// Teardown order: recurrence-info handlers detached, pattern link cut, each exception
		/// disposed, then the reminder and resource listeners; base.Dispose runs in finally even if
		/// an earlier step throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				if (disposing) {
					if ((type == AppointmentType.Pattern) && (recurrenceInfo != null))
						DeleteRecurrenceInfo();
					pattern = null;
					if (exceptions != null)
					{
						// The count is read once, and each exception is disposed in place before
						// the list reference is dropped.
						int count = exceptions.Count;
						for (int i = 0; i < count; i++)
							exceptions[i].Dispose();
						exceptions = null;
					}
					if (remindersChangeListener != null)
					{
						UnsubscribeRemindersEvents();
						remindersChangeListener.Dispose();
						remindersChangeListener = null;
					}
					reminders = null;
					if (resourceIdsChangeListener != null) {
						DeleteResourceIdCollection();
						resourceIdsChangeListener = null;
					}
					resourceIds = null;
				}
			} finally {
				base.Dispose(disposing);
			}
		}

		#region Recurrence Info & Occurrences

		/// <summary>
		/// Subscribing right away routes every later recurrence edit through OnContentChanging and
		/// OnContentChanged.
		/// </summary>
		void CreateRecurrenceInfo() {
			RecurrenceInfo info = CreateDefaultRecurrenceInfo();
			this.recurrenceInfo = info;
			SubscribeRecurrenceInfoEvents();
		}
		void DeleteRecurrenceInfo() {
			UnsubscribeRecurrenceInfoEvents();
			this.recurrenceInfo = null;
		}
		/// <summary>
		/// Swaps in a caller-supplied info; DeleteRecurrenceInfo dereferences the current one, so
		/// an info has to be present already.
		/// </summary>
		internal void SetRecurrenceInfo(RecurrenceInfo recurrenceInfo) {
			if (recurrenceInfo == null)
				Exceptions.ThrowArgumentException("recurrenceInfo", recurrenceInfo);
			DeleteRecurrenceInfo();
			this.recurrenceInfo = recurrenceInfo;
			SubscribeRecurrenceInfoEvents();
		}
		/// <summary>
		/// Daily, every 1 day, no end, from the current times: a 9:00 appointment lasting one hour
		/// repeats 9:00 to 10:00 every day.
		/// </summary>
		internal RecurrenceInfo CreateDefaultRecurrenceInfo() {
			return new RecurrenceInfo() {
				Type = RecurrenceType.Daily,
				Range = RecurrenceRange.NoEndDate,
				Periodicity = 1,
				Start = Start,
				Duration = Duration
			};
		}
		protected internal virtual void SubscribeRecurrenceInfoEvents() {
			this.recurrenceInfo.Changing += new CancelEventHandler(OnRecurrenceInfoChanging);
			this.recurrenceInfo.Changed += new EventHandler(OnRecurrenceInfoChanged);
		}
		protected internal virtual void UnsubscribeRecurrenceInfoEvents() {
			this.recurrenceInfo.Changing -= new CancelEventHandler(OnRecurrenceInfoChanging);
			this.recurrenceInfo.Changed -= new EventHandler(OnRecurrenceInfoChanged);
		}
		protected virtual void OnRecurrenceInfoChanging(object sender, CancelEventArgs e) {
			// Recurrence edits are vetoed under the name "RecurrenceInfo" with empty strings as
			// old and new values, so handlers learn only that the rule changed.
			e.Cancel = !OnContentChanging("RecurrenceInfo", String.Empty, String.Empty);
		}
		protected virtual void OnRecurrenceInfoChanged(object sender, EventArgs e) {
			// The change is reported before reminders are updated, which is the reverse of the
			// property setters.
			OnContentChanged();
			UpdateReminders();
		}
		#endregion
		#region Reminders

		/// <summary>
		/// First step of dismissal: removes the reminder without raising collection events and
		/// returns its former index, or -1 if it wasn't present; CancelReminderDismiss or
		/// ReminderDismissed must follow.
		/// </summary>
		internal int ReminderDismissing(Reminder reminder) {
			int ret = -1;
			UnsubscribeRemindersEvents();
			try {
				ret = reminders.IndexOf(reminder);
				if (ret >= 0)
					reminders.RemoveAt(ret);
			} 
			finally {
				SubscribeRemindersEvents();
			}
			// Once detached, the reminder is no longer reached through the listener, so its edits
			// are hooked directly to keep them under veto.
			reminder.ContentChanging += new ReminderContentChangingEventHandler(OnReminderContentChanging);
			return ret;
		}
		/// <summary>
		/// Undoes ReminderDismissing: the direct hook is removed and the reminder goes back at its
		/// old index without raising collection events.
		/// </summary>
		internal void CancelReminderDismiss(Reminder reminder, int index) {
			reminder.ContentChanging -= new ReminderContentChangingEventHandler(OnReminderContentChanging);
			// -1 means ReminderDismissing found nothing to remove, so nothing is reinserted.
			if (index < 0)
				return;
			UnsubscribeRemindersEvents();
			try {
				reminders.Insert(index, reminder);
			}
			finally {
				SubscribeRemindersEvents();
			}
		}
		/// <summary>
		/// Completes dismissal: the direct hook is removed and the appointment reports a content
		/// change.
		/// </summary>
		internal void ReminderDismissed(Reminder reminder) {
			reminder.ContentChanging -= new ReminderContentChangingEventHandler(OnReminderContentChanging);
			OnContentChanged();
		}
		/// <summary>
		/// A plain occurrence linked to a pattern gets a read-only collection built from the
		/// pattern; all other cases get an editable one, and the listener is rebuilt to match.
		/// </summary>
		protected internal virtual void CreateReminderCollection() {
			if ((pattern != null) && (Type == AppointmentType.Occurrence))
				this.reminders = new ReminderReadOnlyCollection(pattern);
			else
				this.reminders = new ReminderCollection();
			CreateRemindersChangeListener();
		}
		/// <summary>
		/// Handlers on the old listener aren't removed here; callers unsubscribe first, as
		/// SetPattern, SetTypeCore and the HasReminder rollback do.
		/// </summary>
		protected internal virtual void CreateRemindersChangeListener() {
			if (remindersChangeListener != null)
			{
				this.remindersChangeListener.Dispose();
			}
			if (pattern != null && Type == AppointmentType.Occurrence)
				this.remindersChangeListener = new OccurrenceReminderCollectionChangedListener(this.reminders);
			else
				this.remindersChangeListener = new ReminderCollectionChangedListener(this.reminders);
		}
		/// <summary>
		/// Events are off while each reminder recomputes from the appointment, so the recalculation
		/// isn't vetoed or reported as an edit.
		/// </summary>
		protected internal virtual void UpdateReminders() {
			UnsubscribeRemindersEvents();
			try {
				reminders.ForEach(UpdateReminder);
			} 
			finally {
				SubscribeRemindersEvents();
			}
		}
		protected internal virtual void UpdateReminder(Reminder reminder) {
			reminder.OnAppointmentChanged();
		}
		/// <summary>
		/// Builds new reminders owned by this appointment that copy only TimeBeforeStart;
		/// SetTypeCore passes this appointment itself, so a Normal-to-Pattern change turns plain
		/// reminders into RecurringReminder ones.
		/// </summary>
		protected internal virtual void CopyReminders(Appointment apt) {
			ReminderCollection coll = CreateRemindersCopy(apt.Reminders);
			CopyRemindersCore(coll);
		}
		/// <summary>
		/// Replaces the contents with events unsubscribed and closes the batch with CancelUpdate
		/// rather than EndUpdate.
		/// </summary>
		protected internal virtual void CopyRemindersCore(ReminderCollection reminders) {
			UnsubscribeRemindersEvents();
			try {
				Reminders.BeginUpdate();
				try {
					Reminders.Clear();
					Reminders.AddRange(reminders);
				}
				finally {
					Reminders.CancelUpdate();
				}
			}
			finally {
				SubscribeRemindersEvents();
			}
		}
		/// <summary>
		/// Each copy comes from CopyReminder, so the result is bound to this appointment, not to
		/// the source's owner.
		/// </summary>
		protected internal virtual ReminderCollection CreateRemindersCopy(ReminderCollection source) {
			ReminderCollection ret = new ReminderCollection();
			int count = source.Count;
			for (int i = 0; i < count; i++)
				ret.Add(CopyReminder(source[i]));
			return ret;
		}
		public virtual Reminder CreateNewReminder() {
            return Type != AppointmentType.Pattern ? new Reminder(this) : new RecurringReminder(this);
		}
		/// <summary>
		/// The copy is recomputed from this appointment's times right away, so only the offset
		/// before start carries over.
		/// </summary>
		protected internal virtual Reminder CopyReminder(Reminder source) {
			Reminder dest = CreateNewReminder();
			dest.TimeBeforeStart = source.TimeBeforeStart;
			UpdateReminder(dest);
			return dest;
		}
		/// <summary>
		/// Leaves the collection holding zero or one reminder, replaced with events off.
		/// </summary>
		protected internal virtual void SetReminder(Reminder reminder) {
			UnsubscribeRemindersEvents();
			try {
				reminders.Clear();
				if (reminder != null)
					reminders.Add(reminder);
			} 
			finally {
				SubscribeRemindersEvents();
			}
		}
		protected internal virtual void SubscribeRemindersEvents() {
			remindersChangeListener.ReminderContentChanging += new ReminderContentChangingEventHandler(OnReminderContentChanging);
			remindersChangeListener.Changing += new CancelEventHandler(OnRemindersChanging);
			remindersChangeListener.Changed += new EventHandler(OnRemindersChanged);
		}
		protected internal virtual void UnsubscribeRemindersEvents() {
			remindersChangeListener.ReminderContentChanging -= new ReminderContentChangingEventHandler(OnReminderContentChanging);
			remindersChangeListener.Changing -= new CancelEventHandler(OnRemindersChanging);
			remindersChangeListener.Changed -= new EventHandler(OnRemindersChanged);
		}
		protected internal virtual void OnReminderContentChanging(object sender, ReminderContentChangingEventArgs e) {
			// Reminder property edits are vetoed as "Reminder." plus the property name, for
			// example "Reminder.TimeBeforeStart".
			e.Cancel = !OnContentChanging(String.Format("Reminder.{0}", e.PropertyName), e.OldValue, e.NewValue);
		}
		protected internal virtual void OnRemindersChanging(object sender, CancelEventArgs e) {
			// Whole-collection edits pass the same collection as both old and new value.
			e.Cancel = !OnContentChanging("Reminders", Reminders, Reminders);
		}
		protected internal virtual void OnRemindersChanged(object sender, EventArgs e) {
			OnContentChanged();
		}
		#endregion
		#region Resources

		/// <summary>
		/// With a pattern the ids are a read-only view over the pattern's; either way a new
		/// listener wraps the new collection.
		/// </summary>
		protected internal virtual void CreateResourceIdCollection() {
			if (pattern != null)
				this.resourceIds = new AppointmentResourceIdReadOnlyCollection(pattern.ResourceIds);
			else
				this.resourceIds = new AppointmentResourceIdCollection();
			this.resourceIdsChangeListener = new NotificationCollectionChangedListener<object>(resourceIds);
		}
		protected internal virtual void DeleteResourceIdCollection() {
			UnsubscribeResourceIdsEvents();
			resourceIdsChangeListener.Dispose();
		}
		protected internal virtual void SubscribeResourceIdsEvents() {
			resourceIdsChangeListener.Changing += new CancelEventHandler(OnResourceIdsChanging);
			resourceIdsChangeListener.Changed += new EventHandler(OnResourceIdsChanged);
		}
		protected internal virtual void UnsubscribeResourceIdsEvents() {
			resourceIdsChangeListener.Changing -= new CancelEventHandler(OnResourceIdsChanging);
			resourceIdsChangeListener.Changed -= new EventHandler(OnResourceIdsChanged);
		}
		protected internal virtual void OnResourceIdsChanging(object sender, CancelEventArgs e) {
			// Non-base appointments always refuse, and because || short-circuits,
			// OnContentChanging isn't even asked for them.
			e.Cancel = !IsBase || !OnContentChanging("Resources", resourceIds, resourceIds);
		}
		protected internal virtual void OnResourceIdsChanged(object sender, EventArgs e) {
			OnContentChanged();
		}
		/// <summary>
		/// Makes the given id the only one, with null mapped to the empty resource's id; does
		/// nothing after Dispose.
		/// </summary>
		protected internal void SetResourceId(object id) {
			if (id == null)
				id = Resource.Empty.Id;
			if (ResourceIds == null)
				return;
			// Both operands are object, so == compares references, and the shortcut fires only for
			// the same instance when it is already the only id.
			if ((ResourceIds.Count == 1) && (id == ResourceId))
				return;
			this.resourceIds.BeginUpdate();
			try {
				this.resourceIds.Clear();
				this.resourceIds.Add(id);
			} finally {
				// The batch is committed with EndUpdate only if the id ended up in the collection;
				// otherwise it is closed with CancelUpdate.
				if (this.resourceIds.Contains(id))
					this.resourceIds.EndUpdate();
				else
					this.resourceIds.CancelUpdate();
			}
		}
		/// <summary>
		/// Replaces the ids with the source's while listener events are off, closing the batch with
		/// CancelUpdate.
		/// </summary>
		protected internal virtual void CopyResources(Appointment src) {
			UnsubscribeResourceIdsEvents();
			try {
				ResourceIds.BeginUpdate();
				try {
					ResourceIds.Clear();
					ResourceIds.AddRange(src.ResourceIds);
				} finally {
					ResourceIds.CancelUpdate();
				}
			} 
			finally {
				SubscribeResourceIdsEvents();
			}
		}
		#endregion

		#region Pattern & Exceptions

		/// <summary>
		/// Tears down the resource-id listener and (except for ChangedOccurrence) reminder events
		/// before assigning the pattern, because the Create methods that follow read it. A
		/// ChangedOccurrence keeps its own copied reminders.
		/// </summary>
		protected internal virtual void SetPattern(Appointment pattern) {
			if (pattern == null)
				Exceptions.ThrowArgumentException("pattern", pattern);
			if (!CanSetPattern(pattern.Type, Type))
				Exceptions.ThrowArgumentException("pattern", pattern);

			DeleteResourceIdCollection();

			if (Type != AppointmentType.ChangedOccurrence)
				UnsubscribeRemindersEvents();

			this.pattern = pattern;

			CreateResourceIdCollection();
			SubscribeResourceIdsEvents();
			if (Type != AppointmentType.ChangedOccurrence) {
				CreateReminderCollection();
				SubscribeRemindersEvents();
			}
		}
		/// <summary>
		/// The child must be an occurrence type and the parent a Pattern: an Occurrence under a
		/// Pattern passes, a Normal under a Pattern doesn't.
		/// </summary>
		internal static bool CanSetPattern(AppointmentType patternType, AppointmentType occurrenceType) {
			return ((!SchedulerUtils.IsBaseType(occurrenceType)) &&
				(patternType == AppointmentType.Pattern));
		}
		protected internal void SetRecurrenceIndex(int value) {
			if (value < 0)
				Exceptions.ThrowArgumentException("RecurrenceIndex", value);
			this.recurrenceIndex = value;
		}
		protected internal virtual void Assign(Appointment src) {
			AppointmentCopyHelper helper = new AppointmentCopyHelper();
			helper.Assign(src, this);
		}
		/// <summary>
		/// A copy of any occurrence type becomes a standalone Normal appointment with index 0; base
		/// types keep their type.
		/// </summary>
		public virtual Appointment Copy() {
			Appointment apt = CopyCore();
			if (apt.IsOccurrence) {
				apt.SetTypeCore(AppointmentType.Normal);
				apt.recurrenceIndex = 0;
			}
			return apt;
		}
		protected internal virtual Appointment CopyCore() {
			// Activator builds the runtime type through its public parameterless constructor, so
			// subclasses are copied as themselves.
			Appointment apt = (Appointment)Activator.CreateInstance(GetType());
			apt.Assign(this);
			return apt;
		}
		internal static bool CanRegisterException(AppointmentType patternType, AppointmentType exceptionType) {
			return (patternType == AppointmentType.Pattern) &&
				SchedulerUtils.IsExceptionType(exceptionType);
		}
		/// <summary>
		/// Adds the exception once (a duplicate is rejected), links it back with SetPattern and
		/// reports ChildCreated on this pattern.
		/// </summary>
		protected internal void RegisterException(Appointment exception) {
			if (exception == null)
				Exceptions.ThrowArgumentException("exception", exception);
			if (!CanRegisterException(Type, exception.Type))
				Exceptions.ThrowArgumentException("exception", exception);
			if (exceptions == null)
				exceptions = new AppointmentBaseCollection();
			if (exceptions.Contains(exception))
				Exceptions.ThrowArgumentException("exception", exception);
			exceptions.Add(exception);
			exception.SetPattern(this);
			RaiseStateChanged(exception, PersistentObjectState.ChildCreated);
		}
		/// <summary>
		/// Allowed moves: Normal to Pattern and back, Occurrence to Occurrence, ChangedOccurrence
		/// or DeletedOccurrence, ChangedOccurrence to DeletedOccurrence; DeletedOccurrence can't
		/// change, and Normal to Normal is refused.
		/// </summary>
		internal static bool CanChangeType(AppointmentType oldType, AppointmentType newType) {
			if (oldType == AppointmentType.Normal && newType != AppointmentType.Pattern)
				return false;
			if (oldType == AppointmentType.Pattern && newType != AppointmentType.Normal)
				return false;
			if (oldType == AppointmentType.Occurrence)
				if (newType == AppointmentType.Normal || newType == AppointmentType.Pattern)
					return false;
			if (oldType == AppointmentType.ChangedOccurrence)
				if (newType != AppointmentType.DeletedOccurrence)
					return false;
			if (oldType == AppointmentType.DeletedOccurrence)
				return false;
			return true;
		}
		/// <summary>
		/// Doesn't consult CanChangeType. Leaving Pattern deletes every exception (each reported
		/// ChildDeleted) and the recurrence info, and entering Pattern creates default info from
		/// the current times.
		/// </summary>
		protected internal virtual void SetTypeCore(AppointmentType newType) {
			if (type == newType)
				return;
			if (type == AppointmentType.Pattern) {
				DeleteExceptionsCore();
				DeleteRecurrenceInfo();
			}
			AppointmentType oldType = type;
			this.type = newType;
			if (newType == AppointmentType.Pattern)
				CreateRecurrenceInfo();
			// Base types rebuild their reminders so the reminder class matches the new type; among
			// non-base moves only Occurrence to ChangedOccurrence touches reminders.
			if (IsBase)
				CopyReminders(this);
			else {
				// Editing an occurrence's Subject reaches here through OnContentChanged: the
				// pattern-backed read-only reminders are copied into an editable collection that
				// the new ChangedOccurrence owns.
				if (oldType == AppointmentType.Occurrence && newType == AppointmentType.ChangedOccurrence) {
					ReminderCollection reminders = CreateRemindersCopy(Reminders);
					UnsubscribeRemindersEvents();
					CreateReminderCollection();
					CopyRemindersCore(reminders);
				}
			}
		}
		#region Delete
		/// <summary>
		/// Every exception is asked through RaiseChildDeleting first, and one refusal leaves all of
		/// them in place.
		/// </summary>
		public void DeleteExceptions() {
			if (this.type != AppointmentType.Pattern)
				Exceptions.ThrowArgumentException("Pattern", this);
			if (CanDeleteExceptions())
				DeleteExceptionsCore();
		}
		internal void DeleteExceptionsCore() {
			if (exceptions == null)
				return;
			int count = exceptions.Count;
			// Walking backwards keeps earlier indexes valid while items are removed; each is
			// reported ChildDeleted after its removal.
			for (int i = count - 1; i >= 0; i--) {
				Appointment apt = exceptions[i];
				exceptions.RemoveAt(i);
				RaiseStateChanged(apt, PersistentObjectState.ChildDeleted);
			}
			exceptions = null;
		}
		/// <summary>
		/// Normal asks only itself; Pattern asks itself and then each exception; occurrence types
		/// defer to the pattern, which asks ChildDeleting for that occurrence.
		/// </summary>
		protected internal override bool CanDelete() {
			switch (type) {
				case AppointmentType.Normal:
					return RaiseDeleting();
				case AppointmentType.Pattern:
					return CanDeletePattern();
				case AppointmentType.Occurrence:
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence:
					return RecurrencePattern.CanDeleteOccurrence(this);
				default:
					Exceptions.ThrowInternalException();
					return false;
			}
		}
		public override void Delete() {
			base.Delete();
		}
		protected internal override void DeleteCore() {
			switch (type) {
				case AppointmentType.Normal:
					RaiseStateChanged(PersistentObjectState.Deleted);
					break;
				case AppointmentType.Pattern:
					DeleteExceptionsCore();
					RaiseStateChanged(PersistentObjectState.Deleted);
					break;
				case AppointmentType.Occurrence:
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence:
					// Occurrence types raise no Deleted state of their own; the pattern decides
					// what the deletion means.
					RecurrencePattern.DeleteOccurrence(this);
					break;
				default:
					Exceptions.ThrowInternalException();
					break;
			}
		}
		protected internal virtual bool CanDeletePattern() {
			if (!RaiseDeleting())
				return false;
			return CanDeleteExceptions();
		}
		protected internal virtual bool CanDeleteExceptions() {
			if (exceptions != null) {
				int count = exceptions.Count;
				for (int i = 0; i < count; i++)
				{
					if (!RaiseChildDeleting(exceptions[i]))
					{
						return false;
					}
				}
			}
			return true;
		}
		protected internal virtual bool CanDeleteOccurrence(Appointment occurrence) {
			return RaiseChildDeleting(occurrence);
		}
		/// <summary>
		/// Deleting a DeletedOccurrence removes it from the exceptions, which brings back the plain
		/// occurrence; a ChangedOccurrence becomes DeletedOccurrence in place; a plain Occurrence
		/// becomes DeletedOccurrence and is registered.
		/// </summary>
		protected internal virtual void DeleteOccurrence(Appointment occurrence) {
			switch (occurrence.Type) {
				case AppointmentType.DeletedOccurrence:
					PatternExceptions.Remove(occurrence);
					RaiseStateChanged(occurrence, PersistentObjectState.ChildDeleted);
					break;
				case AppointmentType.ChangedOccurrence:
					occurrence.SetTypeCore(AppointmentType.DeletedOccurrence);
					RaiseStateChanged(occurrence, PersistentObjectState.Changed);
					break;
				case AppointmentType.Occurrence:
					occurrence.SetTypeCore(AppointmentType.DeletedOccurrence);
					RegisterException(occurrence);
					break;
				default:
					Exceptions.ThrowArgumentException("occurrence", occurrence);
					break;
			}
		}
		#endregion
		protected internal override void RollbackObjectState(PersistentObject objectToRollback) {
			Appointment objectToRollbackAsAppoitntment = (Appointment)objectToRollback;
			// AllDay is cleared on the target before any rollback, and exceptions hand the
			// rollback to their pattern.
			objectToRollbackAsAppoitntment.Interval.AllDay = false;
			if (this.IsException && this.RecurrencePattern != null)
				this.RecurrencePattern.RollbackObjectState(objectToRollback);
			else
				base.RollbackObjectState(objectToRollback);
		}
		#endregion
		#region PersistentObject

		protected internal override bool OnContentChanging(string propertyName, object oldValue, object newValue) {
			// For a plain Occurrence the base handler always runs, and the pattern's approval is
			// ANDed in unless an update is open and OnContentChagingWasRaised is set; the flag is
			// read before the base call, and ChangeCancelled records a refusal.
			if (type == AppointmentType.Occurrence) {
				bool contentChagingWasRaised;
				if (IsUpdateLocked)
					contentChagingWasRaised = OnContentChagingWasRaised;
				else
					contentChagingWasRaised = false;
				bool result = base.OnContentChanging(propertyName, oldValue, newValue);
				if (!contentChagingWasRaised && (RecurrencePattern != null)) {
					result = result && RecurrencePattern.RaiseStateChanging(this, PersistentObjectState.Changed, propertyName, oldValue, newValue);
					ChangeCancelled = !result;
				}
				return result;
			} else {
				// Other types that have a pattern are approved by the pattern alone outside an
				// update, and by the base handler alone inside one.
				if (this.RecurrencePattern != null) {
					if (IsUpdateLocked)
						return base.OnContentChanging(propertyName, oldValue, newValue);
					return RecurrencePattern.RaiseStateChanging(this, PersistentObjectState.Changed, propertyName, oldValue, newValue);
				} else {
					return base.OnContentChanging(propertyName, oldValue, newValue);
				}
			}
		}
		protected internal override void OnContentChanged() {
			if ((Type == AppointmentType.Occurrence) && (RecurrencePattern != null)) {
				// The first committed change to a plain occurrence converts it to
				// ChangedOccurrence and registers it with the pattern, instead of raising the base
				// notification.
				SetTypeCore(AppointmentType.ChangedOccurrence);
				RecurrencePattern.RegisterException(this);
			}
			else {
				if (SchedulerUtils.IsExceptionType(Type)) {
					base.OnContentChanged();
					// An exception reports its own change and then, outside an update, tells the
					// pattern it changed.
					if ((RecurrencePattern != null) && !IsUpdateLocked)
						RecurrencePattern.RaiseStateChanged(this, PersistentObjectState.Changed);
				}
					else
						base.OnContentChanged();
			}
		}
		#endregion
		#region LinkageWithAdoNet
		/// <summary>
		/// With no storage these lookups return null and SetValue does nothing; otherwise they
		/// delegate to the storage's appointment collection.
		/// </summary>
		public override object GetRow(SchedulerStorageBase storage) {
			if (storage == null) return null;
			return storage.InnerAppointments.GetObjectRow(this);
		}
		public override object GetValue(SchedulerStorageBase storage, string columnName) {
			if (storage == null) return null;
			return storage.InnerAppointments.GetObjectValue(this, columnName);
		}
		public override void SetValue(SchedulerStorageBase storage, string columnName, object val) {
			if (storage == null) return;
			storage.InnerAppointments.SetObjectValue(this, columnName, val);
		}
		#endregion

		#region Reccurence
		public AppointmentBaseCollection GetExceptions() {
			if (this.type != AppointmentType.Pattern)
				Exceptions.ThrowArgumentException("Pattern", this);

			// A new collection is returned, so adding to or removing from it leaves the pattern's
			// list unchanged; it is empty when there are no exceptions.
			AppointmentBaseCollection collection = new AppointmentBaseCollection();
            if (HasExceptions) collection.AddRange(exceptions);
			return collection;
		}
		/// <summary>
		/// Linear search by recurrence index; null when the pattern has no exceptions or none has
		/// that index.
		/// </summary>
		protected internal Appointment FindException(int recurrenceIndex) {
			if (!HasExceptions)
				return null;
			int count = exceptions.Count;
			for (int i = 0; i < count; i++)
				if (exceptions[i].RecurrenceIndex == recurrenceIndex)
					return exceptions[i];
			return null;
		}
		#region Create
		internal Appointment CreateOccurrence(int recurrenceIndex) {
			if (recurrenceIndex < 0)
				Exceptions.ThrowArgumentException("recurrenceIndex", recurrenceIndex);
			if (this.Type != AppointmentType.Pattern)
				Exceptions.ThrowArgumentException("Pattern", this);
			// The start of the given index comes from an OccurrenceCalculator over this pattern's
			// recurrence info.
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(this.RecurrenceInfo);
			DateTime occurrenceStartTime = calculator.CalcOccurrenceStartTime(recurrenceIndex);
			return CreateOccurrence(occurrenceStartTime, recurrenceIndex);
		}
		internal Appointment CreateOccurrence(DateTime start, int recurrenceIndex) {
			Appointment apt = CreateOccurrence(start);
			apt.SetRecurrenceIndex(recurrenceIndex);
			return apt;
		}
		internal Appointment CreateOccurrence(DateTime start) {
			if (this.Type != AppointmentType.Pattern)
				Exceptions.ThrowArgumentException("Pattern",this);
			Appointment apt = (Appointment)Activator.CreateInstance(GetType());
			apt.Assign(this);
			// Start is moved before the type becomes Occurrence and before SetPattern replaces
			// resource ids and reminders with views backed by this pattern.
			apt.Start = start;
			apt.SetTypeCore(AppointmentType.Occurrence);
			apt.SetPattern(this);
			return apt;
		}
		#endregion
		#region Get
		public Appointment GetOccurrence(int recurrenceIndex) {
			if (this.Type != AppointmentType.Pattern)
				Exceptions.ThrowArgumentException("Pattern", this);
			if (recurrenceIndex < 0)
				Exceptions.ThrowArgumentException("recurrenceIndex", recurrenceIndex);

			// A stored exception takes priority: a changed one is returned and a deleted one
			// yields null; otherwise a new occurrence is built on every call and isn't registered.
			Appointment apt = FindException(recurrenceIndex);
			if (apt != null) {
				if (apt.Type != AppointmentType.DeletedOccurrence)
					return apt;
				return null;
			}
			return CreateOccurrence(recurrenceIndex);
		}
		#endregion

		public void RestoreOccurrence() {
			if (!IsOccurrence)
				Exceptions.ThrowArgumentException("Occurrence", this);
			// Mirrors DeleteOccurrence: a ChangedOccurrence is deleted twice, once to become
			// DeletedOccurrence and again to leave the exception list, while a DeletedOccurrence
			// needs only the second deletion.
			if (Type == AppointmentType.Occurrence)
				return;
			if (Type == AppointmentType.ChangedOccurrence)
				Delete();
			Delete();
		}
		public Appointment CreateException(AppointmentType type, int recurrenceIndex) {
			if (Type != AppointmentType.Pattern)
				Exceptions.ThrowArgumentException("Pattern", this);
			if (!SchedulerUtils.IsExceptionType(type))
				Exceptions.ThrowArgumentException("type", type);
			// Only one exception per recurrence index is allowed.
			if (FindException(recurrenceIndex) != null)
				Exceptions.ThrowArgumentException("recurrenceIndex", recurrenceIndex);

			Appointment occurrence = CreateOccurrence(recurrenceIndex);
			// Going from Occurrence to ChangedOccurrence here gives the new exception its own
			// reminder copies before the pattern is asked to approve it.
			occurrence.SetTypeCore(type);
			if (RaiseStateChanging(occurrence, PersistentObjectState.ChildCreated, String.Empty, null, null)) {
				RegisterException(occurrence);
				return occurrence;
			}
			else {
				// A refused exception is disposed and null is returned, so it is never registered.
				occurrence.Dispose();
				return null;
			}
		}
		#endregion

		internal static bool IsAppointmentIntersectsInterval(Appointment apt, TimeInterval interval) {
			TimeInterval itemInterval = apt.Interval;
			// Bounds are excluded, but a zero-length appointment also counts when it starts
			// exactly at the interval's start, such as a 0-minute item at 9:00 against a
			// 9:00-to-10:00 interval.
			bool isIntersect = interval.IntersectsWithExcludingBounds(itemInterval);
			if (itemInterval.Duration == TimeSpan.Zero)
				return isIntersect || interval.Start == itemInterval.Start;
			return isIntersect;
		}
		[Obsolete("You should use the DevExpress.XtraScheduler.Xml.AppointmentXmlPersistenceHelper.ToXml method instead.", false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToXml() {
			return base.ToXml();
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("You should use the DevExpress.XtraScheduler.Xml.AppointmentXmlPersistenceHelper.FromXml method instead.", false)]
		public override void FromXml(string val) {
			base.FromXml(val);
		}
		protected internal override XmlPersistenceHelper CreateXmlPersistenceHelper() {
			// The helper is built for this appointment with null as its second argument.
			return new DevExpress.XtraScheduler.Xml.AppointmentXmlPersistenceHelper(this, null);
		}
	}
	#endregion
}
