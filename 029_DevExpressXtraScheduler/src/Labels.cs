/*
 * Defines appointment labels and a generic base collection for colour-and-caption UI objects that
 * can rebuild and recognise its default content. Subclasses supply two factories. CreateItem
 * serves the Add overloads and out-of-range reads. CreateDefaultContent is used by LoadDefaults to
 * reset the list and by HasDefaultContent to compare against it. The label collection's defaults
 * are eleven labels, each with a label colour, a localized display name and a localized menu
 * caption.
 */
using System;
using System.Text;
using System.Drawing;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.Utils.Design;
using DevExpress.XtraScheduler.Localization;
using DevExpress.XtraScheduler.Native;
namespace DevExpress.XtraScheduler {
	#region AppointmentLabel
	/// <summary>
	/// The single-name constructors use the display name as the menu caption too, and constructors
	/// without a colour default to white.
	/// </summary>
	public class AppointmentLabel : UserInterfaceObject {
		#region Ctors
		public AppointmentLabel() : this(SchedulerColor.White, String.Empty, String.Empty) { }
		public AppointmentLabel(string displayName) : this(displayName, displayName) { }
		public AppointmentLabel(string displayName, string menuCaption) : this(SchedulerColor.White, displayName, menuCaption) { }
		public AppointmentLabel(Color color, string displayName) : this(color, displayName, displayName) { }
		public AppointmentLabel(Color color, string displayName, string menuCaption) : base(color, displayName, menuCaption) { }
		#endregion
		/// <summary>
		/// White is the colour that every colour-less constructor uses, so only a non-white colour
		/// is serialized.
		/// </summary>
		protected internal override bool ShouldSerializeColor() {
			return Color != SchedulerColor.White;
		}
	}
	#endregion
	#region UserInterfaceObjectCollection
	[TypeConverter(typeof(UniversalCollectionTypeConverter))]
	public abstract class UserInterfaceObjectCollection<T> : NotificationCollection<T> where T : UserInterfaceObject {
		protected internal abstract T CreateItem(System.Drawing.Color color, string displayName, string menuCaption);
		protected internal abstract UserInterfaceObjectCollection<T> CreateDefaultContent();
		/// <summary>
		/// An out-of-range index never throws. It returns a fresh white item with empty names that
		/// is not added to the list, for example for GetItem(-1) or GetItem(Count).
		/// </summary>
		protected override T GetItem(int index) {
			if (index < 0 || index >= Count)
				return CreateItem(SchedulerColor.White, String.Empty, String.Empty);
			return InnerList[index];
		}
		/// <summary>
		/// The display name doubles as the menu caption.
		/// </summary>
		public int Add(Color color, string displayName) {
			return Add(color, displayName, displayName);
		}
		public int Add(Color color, string displayName, string menuCaption) {
			T item = CreateItem(color, displayName, menuCaption);
			return Add(item);
		}
		/// <summary>
		/// Clearing and refilling happen inside one BeginUpdate/EndUpdate pair, and EndUpdate runs
		/// in finally even if CreateDefaultContent throws.
		/// </summary>
		public virtual void LoadDefaults() {
			BeginUpdate();
			try {
				Clear();
				// A new default collection is built on every call, so its localized names come
				// from the localizer strings current at that moment.
				UserInterfaceObjectCollection<T> defaultContent = CreateDefaultContent();
				AddRange(defaultContent);
			}
			finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Builds a new default collection and compares it with this one item by item using
		/// IsEqual. A null default or a different count returns false at once. Order matters, so
		/// the same items in a different order do not count as default content.
		/// </summary>
		internal bool HasDefaultContent() {
			UserInterfaceObjectCollection<T> defaultContent = CreateDefaultContent();
			if (defaultContent == null)
				return false;
			if (Count != defaultContent.Count)
				return false;
			int count = Count;
			for (int i = 0; i < count; i++) {
				T lhs = GetItem(i);
				T rhs = defaultContent.GetItem(i);
				if (!lhs.IsEqual(rhs))
					return false;
			}
			return true;
		}
	}
	#endregion
	#region AppointmentLabelCollection
	[ListBindable(BindableSupport.No)]
	public class AppointmentLabelCollection : UserInterfaceObjectCollection<AppointmentLabel> {
		/// <summary>
		/// The eleven defaults are added in a fixed order inside an update block on the new
		/// collection, and index 0 is the None label.
		/// </summary>
		protected internal override UserInterfaceObjectCollection<AppointmentLabel> CreateDefaultContent() {
			AppointmentLabelCollection result = new AppointmentLabelCollection();
			result.BeginUpdate();
			try {
				result.Add(AppointmentLabelColor.None, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_None), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelNone));
				result.Add(AppointmentLabelColor.Important, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_Important), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelImportant));
				result.Add(AppointmentLabelColor.Business, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_Business), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelBusiness));
				result.Add(AppointmentLabelColor.Personal, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_Personal), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelPersonal));
				result.Add(AppointmentLabelColor.Vacation, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_Vacation), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelVacation));
				result.Add(AppointmentLabelColor.MustAttend, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_MustAttend), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelMustAttend));
				result.Add(AppointmentLabelColor.TravelRequired, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_TravelRequired), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelTravelRequired));
				result.Add(AppointmentLabelColor.NeedsPreparation, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_NeedsPreparation), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelNeedsPreparation));
				result.Add(AppointmentLabelColor.Birthday, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_Birthday), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelBirthday));
				result.Add(AppointmentLabelColor.Anniversary, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_Anniversary), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelAnniversary));
				result.Add(AppointmentLabelColor.PhoneCall, SchedulerLocalizer.GetString(SchedulerStringId.AppointmentLabel_PhoneCall), SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_AppointmentLabelPhoneCall));					
			} 
			finally {
				result.EndUpdate();
			}
			return result;
		}
		/// <summary>
		/// Items created through the Add(color, ...) overloads become plain AppointmentLabel
		/// instances.
		/// </summary>
		protected internal override AppointmentLabel CreateItem(Color color, string displayName, string menuCaption) {
			return new AppointmentLabel(color, displayName, menuCaption);
		}
	}
	#endregion
}
