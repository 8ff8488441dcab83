/*
 * Two comparers order appointments for sorting. Each can be used through both the generic and the
 * non-generic IComparer, which cast their arguments to Appointment and share one virtual
 * CompareCore. The first orders by Start only. The second puts appointments longer than a day
 * first, then earlier starts, then later ends, then row handles, and finally the row handles of
 * the recurrence patterns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
namespace DevExpress.XtraScheduler {
	#region AppointmentStartDateComparer
	public class AppointmentStartDateComparer : IComparer<Appointment>, IComparer {
		int IComparer.Compare(object x, object y) {
			Appointment aptX = (Appointment)x;
			Appointment aptY = (Appointment)y;
			return CompareCore(aptX, aptY);
		}
		#region IComparer<Appointment> Members
		public int Compare(Appointment x, Appointment y) {
			return CompareCore(x, y);
		}
		#endregion
		protected internal virtual int CompareCore(Appointment aptX, Appointment aptY) {
			return aptX.Start.CompareTo(aptY.Start);
		}
	}
	#endregion
	#region AppointmentComparer
	public class AppointmentComparer : IComparer<Appointment>, IComparer {
		int IComparer.Compare(object x, object y) {
			Appointment aptX = (Appointment)x;
			Appointment aptY = (Appointment)y;
			return CompareCore(aptX, aptY);
		}
		#region IComparer<Appointment> Members
		public int Compare(Appointment x, Appointment y) {
			return CompareCore(x, y);
		}
		#endregion
		internal static int SeveralDaysAppointmentCore(Appointment apt) {
			if (!apt.LongerThanADay)
				return 0;
			return 1;
		}
		protected internal virtual int CompareCore(Appointment aptX, Appointment aptY) {
			// Example: if aptY is longer than a day and aptX is not, the result is 1 - 0 = 1, so
			// aptX sorts after aptY.
			int compareResult = SeveralDaysAppointmentCore(aptY) - SeveralDaysAppointmentCore(aptX);
			if (compareResult != 0)
				return compareResult;
			DateTime aptStart = aptX.Start;
			compareResult = aptStart.CompareTo(aptY.Start);
			if (compareResult != 0)
				return compareResult;
			// The comparison is negated so that, of two appointments with the same start, the one
			// ending later comes first.
			compareResult = -aptX.End.CompareTo(aptY.End);
			if (compareResult != 0)
				return compareResult;
			compareResult = CompareAppointmentHandles(aptX, aptY);
			if (compareResult != 0)
				return compareResult;
			aptX = aptX.RecurrencePattern;
			aptY = aptY.RecurrencePattern;
			// Appointments without a recurrence pattern sort after those with one, and two
			// appointments without patterns compare as equal.
			if (aptX == null) {
				if (aptY != null)
					return 1;
				return 0;
			}
			if (aptY == null)
				return -1;
			return CompareAppointmentHandles(aptX, aptY);
		}
		protected internal virtual int CompareAppointmentHandles(Appointment aptX, Appointment aptY) {
			IComparable aptXComparableHandle = aptX.RowHandle as IComparable;
			IComparable aptYComparableHandle = aptY.RowHandle as IComparable;
			// A null handle, or one that is not IComparable, gives 0, leaving the decision to the
			// next tie-breaker.
			if (aptXComparableHandle != null && aptYComparableHandle != null)
				return aptXComparableHandle.CompareTo(aptYComparableHandle);
			return 0;
		}
	}
	#endregion
}
