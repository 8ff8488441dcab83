/*
 * Loads the provider's objects into the storage and rebuilds recurrence links as it goes. Each
 * loaded appointment is sorted by type: normal ones go straight into the storage's items, patterns
 * into one local list, and changed or deleted occurrences into another. Patterns are then indexed
 * by recurrence id. Each occurrence is registered on its pattern through the pattern id the
 * provider supplies, and the patterns are added to the storage last.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.XtraScheduler.Data {
	public class AppointmentCollectionLoaderRecurrence: AppointmentCollectionLoader  {
		public AppointmentCollectionLoaderRecurrence(IAppointmentLoaderProvider provider, AppointmentStorageBase storage) : base(provider, storage) {
		}
		public override void LoadAppointments() {
			AppointmentCollection collection = Storage.Items;
			collection.BeginUpdate();
			try {
				AppointmentBaseCollection normalAppointments = new AppointmentBaseCollection();
				normalAppointments.UniquenessProviderType = DXCollectionUniquenessProviderType.None;
				AppointmentBaseCollection exceptionAppointments = new AppointmentBaseCollection();
				exceptionAppointments.UniquenessProviderType = DXCollectionUniquenessProviderType.None;
				// The storage collection is passed as the normal bucket and the local
				// normalAppointments list as the pattern bucket, so after this call
				// normalAppointments holds only patterns.
				LoadAndSortOutAppointments(collection, normalAppointments, exceptionAppointments);
				Dictionary<Guid, Appointment> patternTable = CreatePatternRecurrenceIdTable(normalAppointments);
				LinkExceptionsToPatterns(exceptionAppointments, patternTable);
				// Patterns are added only after their exceptions have been registered on them.
				collection.AddRange(normalAppointments);
			} finally {
				collection.CancelUpdate();
			}
		}
		internal void LoadAndSortOutAppointments(AppointmentBaseCollection normalAppointments, AppointmentBaseCollection patternAppointments, AppointmentBaseCollection exceptionAppointments) {
			int count = Provider.TotalObjectCount;
			for (int i = 0; i < count; i++) {
				Appointment loadedAppointment = Provider.LoadAppointment(Storage, i);
				if (loadedAppointment != null)
					SortOutAppointment(loadedAppointment, normalAppointments, patternAppointments, exceptionAppointments);
			}
		}
		internal void SortOutAppointment(Appointment apt, AppointmentBaseCollection normalAppointments, AppointmentBaseCollection patternAppointments, AppointmentBaseCollection exceptionAppointments) {
			switch (apt.Type) {
				case AppointmentType.Normal:
					normalAppointments.Add(apt);
					break;
				case AppointmentType.Pattern:
					patternAppointments.Add(apt);
					break;
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence:
					exceptionAppointments.Add(apt);
					break;
				default:
					apt.Dispose();
					break;
			}
		}
		internal Dictionary<Guid, Appointment> CreatePatternRecurrenceIdTable(AppointmentBaseCollection patternAppointments) {
			Dictionary<Guid, Appointment> result = new Dictionary<Guid, Appointment>();
			int count = patternAppointments.Count;
			for (int i = 0; i < count; i++) {
				Appointment pattern = patternAppointments[i];
				// Dictionary.Add throws ArgumentException if two patterns share a recurrence id,
				// and that exception propagates out of LoadAppointments.
				result.Add(pattern.RecurrenceInfo.Id, pattern);
			}
			return result;
		}
		internal void LinkExceptionsToPatterns(AppointmentBaseCollection exceptionAppointments, Dictionary<Guid, Appointment> patternTable) {
			int count = exceptionAppointments.Count;
			for (int i = 0; i < count; i++) {
				Appointment exception = exceptionAppointments[i];
				Guid patternId = Provider.GetPatternId(Storage, exception);
				Appointment pattern;
				// An occurrence whose pattern id matches no loaded pattern is disposed, so
				// unmatched exceptions never reach the storage.
				if (patternTable.TryGetValue(patternId, out pattern))
					pattern.RegisterException(exception);
				else
					exception.Dispose();
			}
		}
	}
}
