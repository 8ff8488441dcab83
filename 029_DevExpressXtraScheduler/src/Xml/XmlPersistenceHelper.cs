/*
 * Turns appointments into XML elements and back. ToXml and FromXml wrap the abstract CreateElement
 * and ReadElement as strings. The appointment helper nests one helper per pattern exception, and
 * the collection helper uses one helper per stored appointment. StorageXmlConverter moves a
 * helper's element to or from a file or stream. Dates and spans use the invariant culture with
 * round-trip and constant formats, so reading them back does not depend on the machine's culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.XtraScheduler.Xml {
	#region XmlPersistenceHelper
	public abstract class XmlPersistenceHelper {
		public string ToXml() {
			return CreateElement().ToString();
		}
		/// <summary>
		/// Parse throws on malformed text before anything is read into the target.
		/// </summary>
		public void FromXml(string xml) {
			ReadElement(XElement.Parse(xml));
		}
		protected internal abstract XElement CreateElement();
		protected internal abstract void ReadElement(XElement element);
	}
	#endregion
	#region AppointmentXmlPersistenceHelper
	/// <summary>
	/// Writes an appointment as an Appointment element: its fields as attributes, a pattern's
	/// rule as a RecurrenceInfo child, the reminder as a Reminder child and a pattern's
	/// exceptions as Appointment children of an Exceptions element. Reading fills the appointment
	/// and registers the exceptions with it.
	/// </summary>
	public class AppointmentXmlPersistenceHelper : XmlPersistenceHelper {
		readonly Appointment appointment;
		/// <summary>
		/// Used only to build the helpers for exceptions; it is not checked for null.
		/// </summary>
		readonly AppointmentStorageBase storage;
		public AppointmentXmlPersistenceHelper(Appointment appointment, AppointmentStorageBase storage) {
			if (appointment == null)
				Exceptions.ThrowArgumentException("appointment", appointment);
			this.appointment = appointment;
			this.storage = storage;
		}
		public Appointment Appointment { get { return appointment; } }
		protected internal override XElement CreateElement() {
			Appointment apt = appointment;
			// Start uses the "o" round-trip format and Duration the "c" constant format, so 90
			// minutes is written as 01:30:00; ReadFields parses both back.
			XElement element = new XElement("Appointment",
				new XAttribute("Type", apt.Type),
				new XAttribute("Start", apt.Interval.Start.ToString("o", CultureInfo.InvariantCulture)),
				new XAttribute("Duration", apt.Interval.Duration.ToString("c", CultureInfo.InvariantCulture)),
				new XAttribute("AllDay", apt.AllDay),
				new XAttribute("Subject", apt.Subject),
				new XAttribute("Location", apt.Location),
				new XAttribute("Description", apt.Description),
				new XAttribute("Label", apt.LabelId),
				new XAttribute("Status", apt.StatusId),
				new XAttribute("RecurrenceIndex", apt.RecurrenceIndex));
			object resourceId = apt.ResourceId;
			// An unset resource is left out. Any other id is written as invariant text and is read
			// back as a string, not as its original type.
			if (resourceId != null && resourceId != DBNull.Value)
				element.Add(new XAttribute("ResourceId", Convert.ToString(resourceId, CultureInfo.InvariantCulture)));
			if (apt.InnerRecurrenceInfo != null)
				element.Add(apt.InnerRecurrenceInfo.ToXElement());
			// Reminders are written only for base appointments, matching the IsBase check on
			// reading.
			if (apt.IsBase && apt.HasReminder)
				element.Add(new XElement("Reminder", new XAttribute("TimeBeforeStart", apt.Reminder.TimeBeforeStart.ToString("c", CultureInfo.InvariantCulture))));
			if (apt.HasExceptions) {
				XElement exceptions = new XElement("Exceptions");
				// Each exception gets its own helper, so its type, fields and RecurrenceIndex land
				// in a nested Appointment element.
				foreach (Appointment exception in apt.PatternExceptions)
					exceptions.Add(new AppointmentXmlPersistenceHelper(exception, storage).CreateElement());
				element.Add(exceptions);
			}
			return element;
		}
		protected internal override void ReadElement(XElement element) {
			Appointment apt = appointment;
			// Enum.Parse throws if Type is missing or unknown. The type is applied before anything
			// else, so the checks below see the type that was read.
			AppointmentType type = (AppointmentType)Enum.Parse(typeof(AppointmentType), (string)element.Attribute("Type"));
			if (apt.Type != type)
				apt.SetTypeCore(type);
			ReadFields(apt, element);
			XElement recurrenceInfo = element.Element("RecurrenceInfo");
			// Recurrence XML is applied only when the appointment has recurrence info to receive
			// it; otherwise the element is ignored.
			if (recurrenceInfo != null && apt.InnerRecurrenceInfo != null)
				apt.InnerRecurrenceInfo.FromXml(recurrenceInfo.ToString());
			XAttribute resourceId = element.Attribute("ResourceId");
			if (resourceId != null && apt.IsBase)
				apt.ResourceId = resourceId.Value;
			XElement reminder = element.Element("Reminder");
			if (reminder != null && apt.IsBase) {
				apt.HasReminder = true;
				apt.Reminder.TimeBeforeStart = TimeSpan.Parse((string)reminder.Attribute("TimeBeforeStart"), CultureInfo.InvariantCulture);
			}
			XElement exceptions = element.Element("Exceptions");
			// Exceptions are read only into a pattern; for any other type the element is skipped.
			if (exceptions != null && apt.Type == AppointmentType.Pattern)
				foreach (XElement exceptionElement in exceptions.Elements("Appointment"))
					ReadException(apt, exceptionElement);
		}
		static void ReadFields(Appointment apt, XElement element) {
			// AllDay is cleared first and set from the attribute last, so Start and Duration are
			// assigned while the interval is not all-day.
			apt.Interval.AllDay = false;
			// RoundtripKind keeps the DateTimeKind that the "o" format recorded.
			apt.Interval.Start = DateTime.Parse((string)element.Attribute("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			apt.Interval.Duration = TimeSpan.Parse((string)element.Attribute("Duration"), CultureInfo.InvariantCulture);
			apt.Interval.AllDay = (bool)element.Attribute("AllDay");
			apt.Subject = (string)element.Attribute("Subject");
			apt.Location = (string)element.Attribute("Location");
			apt.Description = (string)element.Attribute("Description");
			// A missing Subject, Location or Description reads as null, but a missing Label or
			// Status throws, because the explicit int conversion does not accept a null attribute.
			apt.LabelId = (int)element.Attribute("Label");
			apt.StatusId = (int)element.Attribute("Status");
		}
		/// <summary>
		/// An exception is made as the pattern's occurrence at its index, turned into its
		/// exception type, given its own fields and registered.
		/// </summary>
		static void ReadException(Appointment pattern, XElement element) {
			AppointmentType type = (AppointmentType)Enum.Parse(typeof(AppointmentType), (string)element.Attribute("Type"));
			int index = (int)element.Attribute("RecurrenceIndex");
			// The exception starts as the pattern's occurrence at the written index, so it keeps
			// its place in the series before taking the written type.
			Appointment exception = pattern.CreateOccurrence(index);
			exception.SetTypeCore(type);
			pattern.RegisterException(exception);
			// The fields are set inside an update block that the finally closes with CancelUpdate,
			// whether or not ReadFields throws.
			exception.BeginUpdate();
			try {
				ReadFields(exception, element);
			} finally {
				exception.CancelUpdate();
			}
		}
	}
	#endregion
	#region AppointmentCollectionXmlPersistenceHelper
	/// <summary>
	/// Writes the storage's appointments under an Appointments element; reading replaces them.
	/// </summary>
	public class AppointmentCollectionXmlPersistenceHelper : XmlPersistenceHelper {
		readonly AppointmentStorageBase storage;
		public AppointmentCollectionXmlPersistenceHelper(AppointmentStorageBase storage) {
			if (storage == null)
				Exceptions.ThrowArgumentException("storage", storage);
			this.storage = storage;
		}
		protected internal override XElement CreateElement() {
			XElement element = new XElement("Appointments");
			foreach (Appointment apt in storage.Items)
				element.Add(new AppointmentXmlPersistenceHelper(apt, storage).CreateElement());
			return element;
		}
		protected internal override void ReadElement(XElement element) {
			AppointmentCollection items = storage.Items;
			// The clear and every Add form one batch. The finally ends the batch even if an
			// element fails, leaving the appointments read so far in place.
			items.BeginUpdate();
			try {
				items.Clear();
				foreach (XElement aptElement in element.Elements("Appointment")) {
					// Each element is read into a new appointment before it is added, so a read
					// that throws leaves that appointment out.
					Appointment apt = new Appointment();
					new AppointmentXmlPersistenceHelper(apt, storage).ReadElement(aptElement);
					items.Add(apt);
				}
			} finally {
				items.EndUpdate();
			}
		}
	}
	#endregion
}
namespace DevExpress.XtraScheduler.Native {
	#region StorageXmlConverter
	/// <summary>
	/// Reads and writes a storage's objects as XML files or streams through its persistence
	/// helper.
	/// </summary>
	public class StorageXmlConverter<T> where T : PersistentObject {
		readonly AppointmentStorageBase storage;
		readonly DevExpress.XtraScheduler.Xml.XmlPersistenceHelper helper;
		public StorageXmlConverter(AppointmentStorageBase storage, DevExpress.XtraScheduler.Xml.XmlPersistenceHelper helper) {
			this.storage = storage;
			this.helper = helper;
		}
		public void WriteXml(string fileName) {
			// FileMode.Create overwrites an existing file.
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				WriteXml(stream);
		}
		public void WriteXml(Stream stream) {
			helper.CreateElement().Save(stream);
		}
		public void ReadXml(string fileName) {
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				ReadXml(stream);
		}
		public void ReadXml(Stream stream) {
			// Load reads the whole stream before the helper changes anything, so malformed XML
			// leaves the target as it was.
			helper.ReadElement(XElement.Load(stream));
		}
	}
	#endregion
}
