/*
 * Defines appointment statuses, which add a status type to a UI object's colour and captions, and
 * a collection that finds statuses by type. CreateInstance builds the standard status for a type.
 * The collection's default content holds one such status for every non-Custom type, in enum order.
 * The type indexer returns the first status of a type and falls back to the first item. The type
 * also affects drawing, because a tentative status paints with a hatched brush.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security.Permissions;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.Utils.Design;
using DevExpress.XtraScheduler.Localization;
namespace DevExpress.XtraScheduler {
	public class AppointmentStatus : UserInterfaceObject {
		/// <summary>
		/// Shared instance returned by Empty: a Custom, white status with empty names.
		/// </summary>
		static AppointmentStatus empty = new AppointmentStatus();
		#region Fields
		AppointmentStatusType type = AppointmentStatusType.Custom;
		#endregion
		[Description("Returns an empty appointment status.")]
		public static AppointmentStatus Empty { get { return empty; } }
		/// <summary>
		/// Custom falls through with SchedulerColor.Empty and empty strings. Busy and Tentative get
		/// the same colour and differ only in the brush that CreateBrush returns.
		/// </summary>
		public static AppointmentStatus CreateInstance(AppointmentStatusType type) {
			Color color = SchedulerColor.Empty;
			string displayName = String.Empty;
			string menuCaption = String.Empty;
			switch (type) {
				case AppointmentStatusType.Free:
					color = SchedulerColor.White;
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Free);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_Free);
					break;
				case AppointmentStatusType.OutOfOffice:
					color = SchedulerColor.FromArgb(217, 83, 83);
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.Caption_OutOfOffice);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_OutOfOffice);
					break;
				case AppointmentStatusType.Busy:
					color = SchedulerColor.FromArgb(74, 135, 226);
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Busy);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_Busy);
					break;
				case AppointmentStatusType.Tentative:
					color = SchedulerColor.FromArgb(74, 135, 226);
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.Caption_Tentative);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_Tentative);
					break;
				case AppointmentStatusType.Custom:
					break;
			}
			return new AppointmentStatus(type, color, displayName, menuCaption);
		}
		public AppointmentStatus() : this(AppointmentStatusType.Custom, SchedulerColor.White, String.Empty, String.Empty) { }
		public AppointmentStatus(AppointmentStatusType type, string displayName, string menuCaption) : this(type, SchedulerColor.White, displayName, menuCaption) { }
		public AppointmentStatus(AppointmentStatusType type, string displayName) : this (type, displayName, displayName) { }
		public AppointmentStatus(AppointmentStatusType type, Color color, string displayName) : this(type, color, displayName, displayName) { }
		/// <summary>
		/// The brush is rebuilt after type is stored because CreateBrush depends on Type.
		/// </summary>
		public AppointmentStatus(AppointmentStatusType type, Color color, string displayName, string menuCaption) : base(color, displayName, menuCaption) {
			this.type = type;
			UpdateBrush();
		}
		[
		XtraSerializableProperty(),
		Browsable(false)
		]
		public AppointmentStatusType Type {
			get { return type; }
			set {
				// Setting the same type does nothing. A change rebuilds the brush, so switching
				// Busy to Tentative moves the status to the hatched brush.
				if (type == value)
					return;
				type = value;
				UpdateBrush();
			}
		}
		protected override Brush CreateBrush() {
			// HatchBrush takes the foreground colour first, so the stripes are white over the
			// status colour.
			if (Type == AppointmentStatusType.Tentative)
				return new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal, SchedulerColor.White, Color);
			return base.CreateBrush();
		}
		/// <summary>
		/// Two statuses that match in their base fields but differ in type are not equal, and
		/// HasDefaultContent depends on this comparison.
		/// </summary>
		protected internal override bool IsEqual(UserInterfaceObject info) {
			if (!base.IsEqual(info))
				return false;
			return Type == ((AppointmentStatus)info).Type;
		}
		protected internal override bool ShouldSerializeColor() {
			return Color != SchedulerColor.White;
		}
	}
	[ListBindable(BindableSupport.No)]
	public class AppointmentStatusCollection : UserInterfaceObjectCollection<AppointmentStatus> {
		/// <summary>
		/// Reads go through GetItem, so an out-of-range index returns a blank Custom status instead
		/// of throwing.
		/// </summary>
		public AppointmentStatus this[int index] { get { return GetItem(index); } }
		public AppointmentStatus this[AppointmentStatusType type] { get { return GetDefaultStatus(type); } }
		protected internal override AppointmentStatus CreateItem(Color color, string displayName, string menuCaption) {
			return new AppointmentStatus(AppointmentStatusType.Custom, color, displayName, menuCaption);
		}
		/// <summary>
		/// Returns null for an empty collection. A Custom type, or a type that is not present,
		/// falls back to index 0, so looking up Busy in a list without Busy returns the first item.
		/// </summary>
		protected internal virtual AppointmentStatus GetDefaultStatus(AppointmentStatusType type) {
			if (Count <= 0)
				return null;
			int standardStatusId = GetStandardStatusId(type);
			if (standardStatusId < 0)
				standardStatusId = 0; 
			return this[standardStatusId];
		}
		/// <summary>
		/// Linear scan that returns the first match. Custom always gives -1, even when the
		/// collection holds Custom items.
		/// </summary>
		public int GetStandardStatusId(AppointmentStatusType type) {
			if (type == AppointmentStatusType.Custom)
				return -1;
			for (int i = 0; i < Count; i++) {
				if (this[i].Type == type)
					return i;
			}
			return -1;
		}
		protected internal override UserInterfaceObjectCollection<AppointmentStatus> CreateDefaultContent() {
			AppointmentStatusCollection result = new AppointmentStatusCollection();
			result.BeginUpdate();
			try {
				// Enum.GetValues returns values sorted by their numeric value, which fixes the
				// order of the defaults and so the indexes GetStandardStatusId finds.
				AppointmentStatusType[] values = (AppointmentStatusType[])Enum.GetValues(typeof(AppointmentStatusType));
				int count = values.Length;
				for (int i = 0; i < count; i++)
					if (values[i] != AppointmentStatusType.Custom)
						result.Add(AppointmentStatus.CreateInstance(values[i]));
			} 
			finally {
				result.EndUpdate();
			}
			return result;
		}
	}
}
