/*
 * Filters a collection of appointments by time. It offers an exact-interval lookup, a scan for
 * appointments overlapping an interval, a predicate filter, and a static scan over a start-sorted
 * collection that stops early. Each filter returns a new collection that holds the same
 * appointment objects rather than copies.
 */
#region Using Directives

using System;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Native;

#endregion

namespace DevExpress.XtraScheduler {
	#region AppointmentBaseCollection
	public class AppointmentBaseCollection : NotificationCollection<Appointment> {
		internal Appointment FindAppointmentExact(TimeInterval interval) {
			int count = Count;
			for (int i = 0; i < count; i++) {
				Appointment apt = this[i];
				if (apt.Interval.Equals(interval))
					return apt;
			}
			// Returns null when no appointment's Interval equals the given one; when several
			// match, the first in index order wins.
			return null; 
		}
		public AppointmentBaseCollection GetAppointments(TimeInterval interval) {
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			int count = Count;
			for (int i = 0; i < count; i++) {
				Appointment apt = this[i];
				if (!interval.IntersectsWithExcludingBounds(apt.Interval))
					continue;
				result.Add(apt);
			}
			return result;
		}
		public AppointmentBaseCollection FindAll(Predicate<Appointment> match) {
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			FindAllCore(result, match);
			return result;
		}
		public static AppointmentBaseCollection GetAppointmentsFromSortedCollection(AppointmentBaseCollection coll, TimeInterval interval) {
			DateTime intervalEnd = interval.End;
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			// Uniqueness checking is switched off on the result collection.
			result.UniquenessProviderType = DXCollectionUniquenessProviderType.None;
			int count = coll.Count;
			for (int i = 0; i < count; i++) {
				Appointment apt = coll[i];
				// The caller must pass coll sorted by ascending Start, because the break assumes
				// every later item starts even later. An appointment that starts exactly at
				// interval.End does not break the loop and is still tested.
				if (apt.Start > intervalEnd)
					break;
				if (interval.IntersectsWithExcludingBounds(apt.Interval))
					result.Add(apt);
			}
			return result;
		}
	}
	#endregion
}
