using System;
using System.Collections.Generic;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.XtraScheduler {
	#region TimeInterval
	/// <summary>
	/// A start and a duration. AllDay is a flag over the stored values: while it is set, Start
	/// reads as the start's date and Duration as whole days (at least one), so clearing the flag
	/// gives the stored times back. Setting Start keeps the duration; setting End changes it.
	/// </summary>
	public class TimeInterval {
		DateTime start;
		TimeSpan duration;
		bool allDay;
		public TimeInterval() : this(DateTime.MinValue, TimeSpan.Zero) { }
		public TimeInterval(DateTime start, TimeSpan duration) {
			this.start = start;
			this.duration = duration < TimeSpan.Zero ? TimeSpan.Zero : duration;
		}
		public TimeInterval(DateTime start, DateTime end) : this(start, end - start) { }
		public DateTime Start {
			get { return allDay ? start.Date : start; }
			set { start = value; }
		}
		public TimeSpan Duration {
			get {
				if (!allDay)
					return duration;
				DateTime end = start + duration;
				int days = (int)Math.Ceiling((end - start.Date).TotalDays);
				return TimeSpan.FromDays(Math.Max(1, days));
			}
			set { duration = value < TimeSpan.Zero ? TimeSpan.Zero : value; }
		}
		/// <summary>
		/// An end before the start moves the start to it, leaving an empty interval.
		/// </summary>
		public DateTime End {
			get { return Start + Duration; }
			set {
				if (value < Start) {
					start = value;
					duration = TimeSpan.Zero;
				} else
					duration = value - Start;
			}
		}
		public bool AllDay { get { return allDay; } set { allDay = value; } }
		/// <summary>
		/// An interval ending exactly at the midnight after its start day is still on that day.
		/// </summary>
		public bool SameDay {
			get {
				DateTime end = End;
				return Start.Date == end.Date || (end.TimeOfDay == TimeSpan.Zero && end.Date == Start.Date + DateTimeHelper.DaySpan);
			}
		}
		public bool LongerThanADay { get { return Duration >= DateTimeHelper.DaySpan; } }
		public bool IntersectsWithExcludingBounds(TimeInterval interval) {
			return Start < interval.End && interval.Start < End;
		}
		internal void Assign(TimeInterval source) {
			this.start = source.start;
			this.duration = source.duration;
			this.allDay = source.allDay;
		}
		public override bool Equals(object obj) {
			TimeInterval interval = obj as TimeInterval;
			return interval != null && interval.Start == Start && interval.Duration == Duration && interval.AllDay == AllDay;
		}
		public override int GetHashCode() {
			return Start.GetHashCode() ^ Duration.GetHashCode();
		}
		public override string ToString() {
			return String.Format("{0} - {1}", Start, End);
		}
	}
	#endregion
	#region Resource
	/// <summary>
	/// A person or thing appointments are booked for. The empty resource, whose id is DBNull,
	/// stands for "no resource".
	/// </summary>
	public class Resource {
		static readonly Resource empty = new Resource(DBNull.Value, String.Empty);
		readonly object id;
		string caption;
		public Resource(object id, string caption) {
			this.id = id;
			this.caption = caption;
		}
		public static Resource Empty { get { return empty; } }
		public object Id { get { return id; } }
		public string Caption { get { return caption; } set { caption = value; } }
	}
	#endregion
	#region AppointmentResourceIdCollection
	/// <summary>
	/// The ids of an appointment's resources. An index past the end reads as the empty
	/// resource's id, so an appointment with no resource reports Resource.Empty.Id.
	/// </summary>
	public class AppointmentResourceIdCollection : NotificationCollection<object> {
		protected override object GetItem(int index) {
			if (index < 0 || index >= Count)
				return Resource.Empty.Id;
			return base.GetItem(index);
		}
	}
	/// <summary>
	/// An occurrence's view of its pattern's resource ids: it follows the pattern's collection and
	/// refuses every change of its own.
	/// </summary>
	public class AppointmentResourceIdReadOnlyCollection : AppointmentResourceIdCollection {
		readonly AppointmentResourceIdCollection source;
		public AppointmentResourceIdReadOnlyCollection(AppointmentResourceIdCollection source) {
			this.source = source;
		}
		public override int Count { get { return source.Count; } }
		protected override object GetItem(int index) {
			return source[index];
		}
		public override IEnumerator<object> GetEnumerator() {
			return source.GetEnumerator();
		}
		public override bool Contains(object item) {
			return source.Contains(item);
		}
		public override int IndexOf(object item) {
			return source.IndexOf(item);
		}
		protected override bool OnCollectionChanging(CollectionChangeType action, object item) {
			return false;
		}
	}
	#endregion
	#region TimeZoneId
	public struct TimeZoneId {
		readonly string id;
		public TimeZoneId(string id) {
			this.id = id;
		}
		public string Id { get { return id ?? String.Empty; } }
		public static bool operator ==(TimeZoneId a, TimeZoneId b) {
			return a.Id == b.Id;
		}
		public static bool operator !=(TimeZoneId a, TimeZoneId b) {
			return a.Id != b.Id;
		}
		public override bool Equals(object obj) {
			return obj is TimeZoneId && this == (TimeZoneId)obj;
		}
		public override int GetHashCode() {
			return Id.GetHashCode();
		}
		public override string ToString() {
			return Id;
		}
	}
	#endregion
}
