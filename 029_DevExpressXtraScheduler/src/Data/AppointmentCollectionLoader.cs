/*
 * Base for loaders that fill an appointment storage from an IAppointmentLoaderProvider. The
 * constructor binds both objects, and subclasses implement LoadAppointments through the protected
 * Provider and Storage properties.
 */
using DevExpress.XtraScheduler.Native;
namespace DevExpress.XtraScheduler.Data {
	public abstract class AppointmentCollectionLoader  {
		IAppointmentLoaderProvider provider;
		AppointmentStorageBase storage;
		/// <summary>
		/// A null provider or storage is rejected here, so subclasses never need to null-check
		/// either one.
		/// </summary>
		protected AppointmentCollectionLoader(IAppointmentLoaderProvider provider, AppointmentStorageBase storage) {
			if (provider == null)
				Exceptions.ThrowArgumentException("provider", provider);
			if (storage == null)
				Exceptions.ThrowArgumentException("storage", storage);
			this.provider = provider;
			this.storage = storage;
		}
		protected IAppointmentLoaderProvider Provider { get { return provider; } }
		protected AppointmentStorageBase Storage { get { return storage; } }
		public abstract void LoadAppointments();
	}
}
