/*
 * Holds a recurrence rule whose setters all route through SetValue: outside a batch each change is
 * applied to a snapshot-backed instance, offered through Changing, then announced or rolled back.
 * Inside a batch, BatchUpdateHelper calls back into the IBatchUpdateHandler methods: the outermost
 * BeginUpdate snapshots the rule, setters only mark the batch dirty, and the outermost EndUpdate
 * asks once. ToXElement and FromXml round-trip every field, Id included, in culture-invariant
 * text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Linq;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler {
	#region RecurrenceInfo
	/// <summary>
	/// The rule of a pattern: every Periodicity days (Daily), weeks on WeekDays (Weekly), months on
	/// day DayNumber (Monthly) or years on Month/DayNumber (Yearly), from Start, ending never,
	/// after OccurrenceCount occurrences or on the End date. A weekday, day or month left at 0 is
	/// taken from Start. Each change is offered through Changing and undone if refused; inside a
	/// batch the question is asked once at the last EndUpdate, and a refusal restores the rule as
	/// it was when the batch began.
	/// </summary>
	public class RecurrenceInfo : IBatchUpdateable, IBatchUpdateHandler {
		/// <summary>
		/// Id is not part of the rule: AssignCore skips it, so only Clone and FromXml copy it.
		/// </summary>
		Guid id = Guid.NewGuid();
		RecurrenceType type;
		RecurrenceRange range;
		int periodicity = 1;
		DateTime start;
		DateTime end;
		TimeSpan duration;
		int occurrenceCount = 1;
		WeekDays weekDays;
		int dayNumber;
		int month;
		/// <summary>
		/// Built with this instance as handler, so the helper's lock counting drives the
		/// OnFirst/OnLast callbacks below.
		/// </summary>
		readonly BatchUpdateHelper batchUpdateHelper;
		/// <summary>
		/// Snapshot taken at the outermost BeginUpdate and dropped at the outermost EndUpdate or
		/// CancelUpdate; null outside a batch.
		/// </summary>
		RecurrenceInfo savedState;
		/// <summary>
		/// Lets a batch that changed nothing finish without raising Changing or Changed.
		/// </summary>
		bool changedInBatch;
		CancelEventHandler onChanging;
		EventHandler onChanged;

		public RecurrenceInfo() {
			this.batchUpdateHelper = new BatchUpdateHelper(this);
		}
		#region Properties
		public Guid Id { get { return id; } set { id = value; } }
		public RecurrenceType Type { get { return type; } set { if (type != value) SetValue(delegate { type = value; }); } }
		public RecurrenceRange Range { get { return range; } set { if (range != value) SetValue(delegate { range = value; }); } }
		public int Periodicity { get { return periodicity; } set { if (periodicity != value) SetValue(delegate { periodicity = value; }); } }
		public DateTime Start { get { return start; } set { if (start != value) SetValue(delegate { start = value; }); } }
		public DateTime End { get { return end; } set { if (end != value) SetValue(delegate { end = value; }); } }
		public TimeSpan Duration { get { return duration; } set { if (duration != value) SetValue(delegate { duration = value; }); } }
		public int OccurrenceCount { get { return occurrenceCount; } set { if (occurrenceCount != value) SetValue(delegate { occurrenceCount = value; }); } }
		public WeekDays WeekDays { get { return weekDays; } set { if (weekDays != value) SetValue(delegate { weekDays = value; }); } }
		public int DayNumber { get { return dayNumber; } set { if (dayNumber != value) SetValue(delegate { dayNumber = value; }); } }
		public int Month { get { return month; } set { if (month != value) SetValue(delegate { month = value; }); } }
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return batchUpdateHelper; } }
		#endregion
		public event CancelEventHandler Changing { add { onChanging += value; } remove { onChanging -= value; } }
		public event EventHandler Changed { add { onChanged += value; } remove { onChanged -= value; } }

		/// <summary>
		/// The change is applied before Changing is raised, so handlers read the new values. For
		/// example, Periodicity 1 set to 3 and refused: handlers see 3, then AssignCore puts 1 back
		/// and Changed is not raised.
		/// </summary>
		void SetValue(Action change) {
			if (IsUpdateLocked) {
				change();
				changedInBatch = true;
				return;
			}
			RecurrenceInfo save = Clone();
			change();
			if (RaiseChanging())
				RaiseChanged();
			else
				AssignCore(save);
		}
		/// <summary>
		/// All handlers share one args object, so the Cancel value left after the last handler
		/// decides; no handlers means accepted.
		/// </summary>
		bool RaiseChanging() {
			if (onChanging == null)
				return true;
			CancelEventArgs args = new CancelEventArgs();
			onChanging(this, args);
			return !args.Cancel;
		}
		void RaiseChanged() {
			if (onChanged != null)
				onChanged(this, EventArgs.Empty);
		}
		#region Batch update
		public void BeginUpdate() {
			batchUpdateHelper.BeginUpdate();
		}
		public void EndUpdate() {
			batchUpdateHelper.EndUpdate();
		}
		public void CancelUpdate() {
			batchUpdateHelper.CancelUpdate();
		}
		void IBatchUpdateHandler.OnFirstBeginUpdate() {
			savedState = Clone();
			changedInBatch = false;
		}
		void IBatchUpdateHandler.OnBeginUpdate() {
		}
		void IBatchUpdateHandler.OnEndUpdate() {
		}
		/// <summary>
		/// Only a batch that set a property asks Changing. The flag is cleared first, and a refusal
		/// restores the rule from the outermost BeginUpdate, undoing every change in the batch at
		/// once.
		/// </summary>
		void IBatchUpdateHandler.OnLastEndUpdate() {
			if (changedInBatch) {
				changedInBatch = false;
				if (RaiseChanging())
					RaiseChanged();
				else
					AssignCore(savedState);
			}
			savedState = null;
		}
		void IBatchUpdateHandler.OnCancelUpdate() {
		}
		/// <summary>
		/// Drops the snapshot and the flag without restoring fields or raising events, so the
		/// values set during the cancelled batch stay.
		/// </summary>
		void IBatchUpdateHandler.OnLastCancelUpdate() {
			changedInBatch = false;
			savedState = null;
		}
		#endregion
		/// <summary>
		/// Copies the rule of another, keeping this one's Id; offered through Changing like any
		/// change.
		/// </summary>
		public void Assign(RecurrenceInfo source) {
			// Wrapping AssignCore in SetValue makes the whole copy one change: one Changing
			// question, one rollback.
			SetValue(delegate { AssignCore(source); });
		}
		void AssignCore(RecurrenceInfo source) {
			type = source.type;
			range = source.range;
			periodicity = source.periodicity;
			start = source.start;
			end = source.end;
			duration = source.duration;
			occurrenceCount = source.occurrenceCount;
			weekDays = source.weekDays;
			dayNumber = source.dayNumber;
			month = source.month;
		}
		/// <summary>
		/// A fresh instance with no handlers, used only as a snapshot for rollback.
		/// </summary>
		RecurrenceInfo Clone() {
			RecurrenceInfo result = new RecurrenceInfo();
			result.id = id;
			result.AssignCore(this);
			return result;
		}
		#region Xml
		public string ToXml() {
			// DisableFormatting yields the element on one line with no added whitespace.
			return ToXElement().ToString(SaveOptions.DisableFormatting);
		}
		/// <summary>
		/// Reads the rule and its Id as one change.
		/// </summary>
		public void FromXml(string xml) {
			// The values are parsed into a separate instance first. A missing attribute or
			// malformed value throws here, before this instance is touched.
			XElement element = XElement.Parse(xml);
			RecurrenceInfo source = new RecurrenceInfo();
			source.id = new Guid((string)element.Attribute("Id"));
			source.type = (RecurrenceType)Enum.Parse(typeof(RecurrenceType), (string)element.Attribute("Type"));
			source.range = (RecurrenceRange)Enum.Parse(typeof(RecurrenceRange), (string)element.Attribute("Range"));
			source.periodicity = (int)element.Attribute("Periodicity");
			// RoundtripKind reads back the "o" format written by ToXElement, keeping the
			// DateTimeKind.
			source.start = DateTime.Parse((string)element.Attribute("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			source.end = DateTime.Parse((string)element.Attribute("End"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			// Reads the invariant "c" format that ToXElement writes.
			source.duration = TimeSpan.Parse((string)element.Attribute("Duration"), CultureInfo.InvariantCulture);
			source.occurrenceCount = (int)element.Attribute("OccurrenceCount");
			// WeekDays is stored as its integer value, so combined flags round-trip as one number.
			source.weekDays = (WeekDays)(int)element.Attribute("WeekDays");
			source.dayNumber = (int)element.Attribute("DayNumber");
			source.month = (int)element.Attribute("Month");
			// The new Id is set in the same delegate as the rule, so both come under one Changing
			// question.
			SetValue(delegate { id = source.id; AssignCore(source); });
		}
		internal XElement ToXElement() {
			// Type and Range are written by their enum names, which Enum.Parse in FromXml reads
			// back.
			return new XElement("RecurrenceInfo",
				new XAttribute("Id", id),
				new XAttribute("Type", type),
				new XAttribute("Range", range),
				new XAttribute("Periodicity", periodicity),
				new XAttribute("Start", start.ToString("o", CultureInfo.InvariantCulture)),
				new XAttribute("End", end.ToString("o", CultureInfo.InvariantCulture)),
				new XAttribute("Duration", duration.ToString("c", CultureInfo.InvariantCulture)),
				new XAttribute("OccurrenceCount", occurrenceCount),
				new XAttribute("WeekDays", (int)weekDays),
				new XAttribute("DayNumber", dayNumber),
				new XAttribute("Month", month));
		}
		#endregion
	}
	#endregion
}
