/*
 * Loads every object the provider reports into the storage's items and keeps only normal
 * appointments; loaded patterns and occurrences are disposed instead of added.
 */
using System;
namespace DevExpress.XtraScheduler.Data {
	public class AppointmentCollectionLoaderNoRecurrence : AppointmentCollectionLoader {
		public AppointmentCollectionLoaderNoRecurrence(IAppointmentLoaderProvider provider, AppointmentStorageBase storage)
			: base(provider, storage) {
		}
		public override void LoadAppointments() {
			AppointmentCollection collection = Storage.Items;
			// The update block is closed in finally, so BeginUpdate is always paired even when a
			// load throws.
			collection.BeginUpdate();
			try {
				LoadAppointmentsCore(collection);
			} finally {
				collection.CancelUpdate();
			}
		}
		void LoadAppointmentsCore(AppointmentCollection target) {
			int count = Provider.TotalObjectCount;
			for (int i = 0; i < count; i++) {
				Appointment loadedAppointment = Provider.LoadAppointment(Storage, i);
				AddLoadedAppointmentToCollection(loadedAppointment, target);
			}
		}
		/// <summary>
		/// A null result is skipped, and a non-null appointment of any type other than Normal is
		/// disposed.
		/// </summary>
		internal void AddLoadedAppointmentToCollection(Appointment apt, AppointmentCollection target) {
			if (IsLoadedAppointmentValid(apt))
				target.Add(apt);
			else if (apt != null)
				apt.Dispose();
		}
		internal bool IsLoadedAppointmentValid(Appointment apt) {
			return apt != null && apt.Type == AppointmentType.Normal;
		}
	}
}
