/*
 * A storage-bound appointment collection that accepts only base appointments and reads and writes
 * XML through a converter built over the owning storage's inner appointments. It also answers
 * whether an appointment or its recurrence pattern is already stored, and works out the full time
 * span that a recurring pattern covers, including its exceptions. Methods marked Obsolete with
 * error set to true cannot be called from compiled code; their bodies only return placeholders.
 */
#region using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.IO;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Xml;
#endregion

namespace DevExpress.XtraScheduler {
	#region AppointmentCollection
	public class AppointmentCollection : AppointmentBaseCollection {
		SchedulerStorageBase storage;
		/// <summary>
		/// The storage is required and is kept for the lifetime of the collection; it supplies the
		/// inner appointments used for XML conversion.
		/// </summary>
		public AppointmentCollection(SchedulerStorageBase storage) {
			if (storage == null)
				Exceptions.ThrowArgumentException("storage", storage);
			this.storage = storage;
			UniquenessProviderType = DevExpress.Utils.DXCollectionUniquenessProviderType.MaximizePerformance;
		}
		#region Properties
		[Description("Provides access to the storage object for an appointment collection.")]
		public SchedulerStorageBase Storage { get { return storage; } }
		#endregion
		#region serialization/deserialization support
		public override void AddRange(ICollection collection) {
			AddRangeCore(collection);
		}
		public virtual void ReadXml(string fileName) {
			CreateXmlConverter().ReadXml(fileName);
		}
		public virtual void ReadXml(Stream stream) {
			CreateXmlConverter().ReadXml(stream);
		}
		public virtual void WriteXml(string fileName) {
			CreateXmlConverter().WriteXml(fileName);
		}
		public virtual void WriteXml(Stream stream) {
			CreateXmlConverter().WriteXml(stream);
		}
		/// <summary>
		/// A new converter is built on each call, so every read or write goes through
		/// storage.InnerAppointments rather than through this collection's own list.
		/// </summary>
		protected internal StorageXmlConverter<Appointment> CreateXmlConverter() {
			AppointmentStorageBase internalStorage = this.storage.InnerAppointments;
			return new StorageXmlConverter<Appointment>(internalStorage, new AppointmentCollectionXmlPersistenceHelper(internalStorage));
		}
		#endregion
		public override int Add(Appointment apt) {
			// Null appointments, and appointments whose IsBase is false (such as occurrences), are
			// passed to Exceptions.ThrowArgumentException before base.Add is reached.
			if (apt == null || !apt.IsBase)
				Exceptions.ThrowArgumentException("apt", apt); 
			return base.Add(apt);
		}
		/// <summary>
		/// An appointment that is not itself contained is judged through its pattern. An occurrence
		/// of a pattern is never new, while any other appointment with a pattern is new only if its
		/// pattern, checked recursively, is new.
		/// </summary>
		public bool IsNewAppointment(Appointment apt) {
			if (Contains(apt))
				return false;
			Appointment recurrencePattern = apt.RecurrencePattern;
			if (recurrencePattern != null) {
				if (apt.Type == AppointmentType.Occurrence)
					return false;
				return IsNewAppointment(recurrencePattern);
			}
			return true; 
		}
		#region Obsolete
		[Obsolete("You should create an Appointment first and then add it into the collection instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public int Add(DateTime start, DateTime end, string subject) {
			return -1;
		}
		[Obsolete("You should create an Appointment first and then add it into the collection instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public int Add(DateTime start, TimeSpan duration, string subject) {
			return -1;
		}
		[Obsolete("You should use the 'Appointment.GetOccurrence' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public Appointment GetOccurrence(Appointment pattern, int recurrenceIndex) {
			return null;
		}
		[Obsolete("You should use the 'Appointment.DeleteExceptions' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public void DeleteExceptions(Appointment pattern) {
		}
		[Obsolete("You should use the 'Appointment.GetExceptions' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public AppointmentBaseCollection GetExceptions(Appointment pattern) {
			return null;
		}
		[Obsolete("You should use the 'Appointment.CreateException' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public Appointment CreateException(Appointment pattern, AppointmentType type, int recurrenceIndex) {
			return null;
		}
		[Obsolete("You should use the 'Appointment.RestoreOccurrence' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public void RestoreOccurrence(Appointment apt) {
		}
		[Obsolete("You should use the 'AppointmentPatternExpander.Expand' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public static AppointmentBaseCollection GetPatternOccurrences(Appointment pattern, DateTime start, DateTime end) {
			return null;
		}
		[Obsolete("You should use the 'AppointmentPatternExpander.Expand' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public static AppointmentBaseCollection GetPatternOccurrences(Appointment pattern, TimeInterval interval) {
			return null;
		}
		#endregion
		/// <summary>
		/// Start and end begin at MaxValue and MinValue, so any exception or occurrence found
		/// narrows them. If nothing raises the end, the end becomes MaxValue, which is what happens
		/// for a pattern with no end range and no exceptions.
		/// </summary>
		public static TimeInterval CalcPatternInterval(Appointment pattern) {
			DateTime minimumExceptionStart = DateTime.MaxValue;
			DateTime maximumExceptionEnd = DateTime.MinValue;
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(pattern.RecurrenceInfo);
			int firstOccurrenceIndex = 0;
			int lastOccurrenceIndex = -1;
			// The calculation window runs from the recurrence start to one day past the start of
			// the last counted occurrence, so that occurrence falls inside the window. The number
			// of occurrences found there sets the last index.
			if (pattern.RecurrenceInfo.Range == RecurrenceRange.OccurrenceCount) {
				DateTime intervalStart = pattern.RecurrenceInfo.Start;
				DateTime intervalEnd = calculator.CalcOccurrenceStartTime(pattern.RecurrenceInfo.OccurrenceCount - 1);
				TimeInterval recurrenceInterval = new TimeInterval(intervalStart, intervalEnd + DateTimeHelper.DaySpan);
				AppointmentBaseCollection occurrences = calculator.CalcOccurrences(recurrenceInterval, pattern);
				lastOccurrenceIndex = occurrences.Count - 1;
			}
			if (pattern.RecurrenceInfo.Range == RecurrenceRange.EndByDate) {
				TimeInterval recurrenceInterval = new TimeInterval(pattern.RecurrenceInfo.Start, pattern.RecurrenceInfo.End.Date + DateTimeHelper.DaySpan);
				AppointmentBaseCollection occurrences = calculator.CalcOccurrences(recurrenceInterval, pattern);
				lastOccurrenceIndex = occurrences.Count - 1;
			}
			// Holds the occurrence count. It is 0 when the range sets no end (lastOccurrenceIndex
			// stays -1) or when no occurrences were found.
			int lastNotModifiedIndex = lastOccurrenceIndex + 1;
			AppointmentBaseCollection exceptions = pattern.GetExceptions();
			int exceptionCount = exceptions.Count;
			if (exceptionCount > 0) {
				int[] exceptionIndexes = new int[exceptionCount];
				for (int i = 0; i < exceptionCount; i++) {
					TimeInterval exceptionInterval = exceptions[i].Interval;
					if (exceptionInterval.Start < minimumExceptionStart)
						minimumExceptionStart = exceptionInterval.Start;
					if (exceptionInterval.End > maximumExceptionEnd)
						maximumExceptionEnd = exceptionInterval.End;
					exceptionIndexes[i] = exceptions[i].RecurrenceIndex;
				}
				// After sorting, the first loop skips leading exception indexes that match 0, 1, 2
				// and so on, and the second trims trailing indexes that match the last index. For
				// example, with 6 occurrences and exceptions at 0, 1, 3 and 5,
				// firstOccurrenceIndex becomes 2 and lastOccurrenceIndex becomes 4. If every
				// occurrence is an exception, the first index reaches the count and the last index
				// drops to -1.
				Array.Sort(exceptionIndexes);
				for (; firstOccurrenceIndex < exceptionCount; firstOccurrenceIndex++)
					if (exceptionIndexes[firstOccurrenceIndex] != firstOccurrenceIndex)
						break;
				for (int i = exceptionCount - 1; i >= 0; i--, lastOccurrenceIndex--)
					if (exceptionIndexes[i] != lastOccurrenceIndex)
						break;
			}
			// The first unmodified occurrence widens the start only if it lies before the
			// occurrence count, or if the count is 0 because the range is open.
			if (firstOccurrenceIndex < lastNotModifiedIndex || lastNotModifiedIndex == 0) {
				DateTime recurrenceStart  = calculator.CalcOccurrenceStartTime(firstOccurrenceIndex);
				if (recurrenceStart < minimumExceptionStart)
					minimumExceptionStart = recurrenceStart;
			}
			if (lastOccurrenceIndex != -1) {
				// The end of the last unmodified occurrence is its start plus the pattern's
				// Duration.
				DateTime recurrenceEnd = calculator.CalcOccurrenceStartTime(lastOccurrenceIndex).Add(pattern.Duration);
				if (recurrenceEnd > maximumExceptionEnd)
					maximumExceptionEnd = recurrenceEnd;
			}
			return new TimeInterval(minimumExceptionStart, maximumExceptionEnd == DateTime.MinValue ? DateTime.MaxValue : maximumExceptionEnd);
		}
		#region Obsolete
		[Obsolete("You should use the 'AppointmentConflictsCalculator.CalculateConflicts' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public AppointmentBaseCollection GetConflicts(Appointment appointment, TimeInterval interval) {
			return null;
		}
		public static bool AreIntersecting(Appointment apt1, Appointment apt2) {
			// The conflicts calculator is built over an empty collection; only its pairwise
			// AreIntersecting test is used.
			AppointmentConflictsCalculator conflictsCalculator = new AppointmentConflictsCalculator(new AppointmentBaseCollection());
			return conflictsCalculator.AreIntersecting(apt1, apt2);
		}
		[Obsolete("You should use the 'AppointmentConflictsCalculator.IsIntersecting' instead", true), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsIntersecting(TimeInterval interval, Resource resource) {
			return false;
		}
		#endregion
	}
	#endregion
}
