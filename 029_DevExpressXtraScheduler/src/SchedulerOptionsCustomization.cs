/*
 * Holds the end-user permissions for appointment operations, plus multi-selection, conflict
 * handling and appointment form display. Each property setter compares the new value with the
 * stored one and returns early when they are equal. Otherwise it stores the value and reports the
 * property name, old value and new value through the inherited OnChanged, so assigning an
 * unchanged value produces no notification. ResetCore restores every option through these same
 * setters, so only options that actually move back to their default produce a notification.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel; 
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Design;
using DevExpress.XtraScheduler.Localization;
using DevExpress.XtraScheduler.Native;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;
namespace DevExpress.XtraScheduler {
	/// <summary>
	/// Each of the eight operation permissions (drag, resize, delete, copy, create, edit, inplace
	/// editor, drag between resources) holds its own UsedAppointmentType value, independent of the
	/// others, and all of them default to UsedAppointmentType.All.
	/// </summary>
	public class SchedulerOptionsCustomization : SchedulerNotificationOptions {
		#region Fields
		/// <summary>
		/// Backing fields for the public properties; code in this class that writes them directly
		/// skips both the equality check and the OnChanged notification that the setters perform.
		/// </summary>
		UsedAppointmentType allowAppointmentDrag;
		UsedAppointmentType allowAppointmentResize;
		UsedAppointmentType allowAppointmentDelete;
		UsedAppointmentType allowAppointmentCopy;
		UsedAppointmentType allowAppointmentCreate;
		UsedAppointmentType allowAppointmentEdit;
		UsedAppointmentType allowInplaceEditor;
		UsedAppointmentType allowAppointmentDragBetweenResources;
		bool allowAppointmentMultiSelect;
		AppointmentConflictsMode allowAppointmentConflicts;
		AllowDisplayAppointmentForm allowDisplayAppointmentForm;
		#endregion
		#region Properties
		/// <summary>
		/// DefaultValue marks the value that designers and serializers treat as not needing to be
		/// persisted; it must stay equal to what ResetCore assigns, here UsedAppointmentType.All,
		/// or a freshly reset object would be saved as if changed.
		/// </summary>
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to copy appointments.")
		]
		public UsedAppointmentType AllowAppointmentCopy {
			get { return allowAppointmentCopy; }
			set {
				// The old value is captured before the store so the notification can carry both
				// states; the early return on equality keeps repeated assignments, such as those
				// from ResetCore, silent.
				UsedAppointmentType prev = allowAppointmentCopy;
				if (prev == value)
					return;
				allowAppointmentCopy = value;
				// The first argument is the property name, which listeners use to tell which
				// option changed, so it has to follow the property if it is renamed.
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentCopy", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to create new appointments.")
		]
		public UsedAppointmentType AllowAppointmentCreate {
			get { return allowAppointmentCreate; }
			set {
				UsedAppointmentType prev = allowAppointmentCreate;
				if (prev == value)
					return;
				allowAppointmentCreate = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentCreate", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to delete appointments.")
		]
		public UsedAppointmentType AllowAppointmentDelete {
			get { return allowAppointmentDelete; }
			set {
				UsedAppointmentType prev = allowAppointmentDelete;
				if (prev == value)
					return;
				allowAppointmentDelete = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentDelete", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to drag and drop appointments to another time slot or date.")
		]
		public UsedAppointmentType AllowAppointmentDrag {
			get { return allowAppointmentDrag; }
			set {
				UsedAppointmentType prev = allowAppointmentDrag;
				if (prev == value)
					return;
				allowAppointmentDrag = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentDrag", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to edit appointments.")
		]
		public UsedAppointmentType AllowAppointmentEdit {
			get { return allowAppointmentEdit; }
			set {
				UsedAppointmentType prev = allowAppointmentEdit;
				if (prev == value)
					return;
				allowAppointmentEdit = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentEdit", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or set a value that specifies whether an end-user is allowed to change the time boundaries of appointments.")
		]
		public UsedAppointmentType AllowAppointmentResize {
			get { return allowAppointmentResize; }
			set {
				UsedAppointmentType prev = allowAppointmentResize;
				if (prev == value)
					return;
				allowAppointmentResize = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentResize", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to drag and drop appointments between resources.")
		]
		public UsedAppointmentType AllowAppointmentDragBetweenResources {
			get { return allowAppointmentDragBetweenResources; }
			set {
				UsedAppointmentType prev = allowAppointmentDragBetweenResources;
				if (prev == value)
					return;
				allowAppointmentDragBetweenResources = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentDragBetweenResources", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.UsedAppointmentType.All),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an inplace editor can be activated for an appointment."),
		]
		public UsedAppointmentType AllowInplaceEditor {
			get { return allowInplaceEditor; }
			set {
				UsedAppointmentType prev = allowInplaceEditor;
				if (prev == value)
					return;
				allowInplaceEditor = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowInplaceEditor", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(true),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to select more than one appointment simultaneously.")
		]
		public bool AllowAppointmentMultiSelect {
			get { return allowAppointmentMultiSelect; }
			set {
				if (allowAppointmentMultiSelect == value)
					return;
				allowAppointmentMultiSelect = value;
				// !value is the previous state here, because this line is only reached when the
				// stored bool differed from value; switching true to false reports prev true, new
				// false.
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentMultiSelect", !value, value));
			}
		}
		/// <summary>
		/// The default here is AppointmentConflictsMode.Allowed rather than an All member like the
		/// permission options, and ResetCore assigns the same value.
		/// </summary>
		[
		XtraSerializableProperty,
		DefaultValue(AppointmentConflictsMode.Allowed),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether an end-user is allowed to share the schedule time between two or more appointments.")
		]
		public AppointmentConflictsMode AllowAppointmentConflicts {
			get { return allowAppointmentConflicts; }
			set {
				AppointmentConflictsMode prev = allowAppointmentConflicts;
				if (prev == value)
					return;
				allowAppointmentConflicts = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowAppointmentConflicts", prev, value));
			}
		}
		/// <summary>
		/// The property has the same name as its enum type, so inside this class
		/// AllowDisplayAppointmentForm.Auto (as used in ResetCore) resolves to the enum member, not
		/// to a member of the property's value.
		/// </summary>
		[
		XtraSerializableProperty,
		DefaultValue(AllowDisplayAppointmentForm.Auto),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets the option specifying whether the Appointment Form can be invoked.")
		]
		public AllowDisplayAppointmentForm AllowDisplayAppointmentForm {
			get { return allowDisplayAppointmentForm; }
			set {
				AllowDisplayAppointmentForm prev = allowDisplayAppointmentForm;
				if (prev == value)
					return;
				allowDisplayAppointmentForm = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AllowDisplayAppointmentForm", prev, value));
			}
		}
		#endregion
		/// <summary>
		/// Assigns the defaults through the setters rather than the fields, so listeners get one
		/// notification per option that was not already at its default, and none if all were. Every
		/// value here mirrors the DefaultValue attribute on the matching property.
		/// </summary>
		protected internal override void ResetCore() {
			AllowAppointmentCopy = UsedAppointmentType.All;
			AllowAppointmentCreate = UsedAppointmentType.All;
			AllowAppointmentDelete = UsedAppointmentType.All;
			AllowAppointmentDrag = UsedAppointmentType.All;
			AllowAppointmentEdit = UsedAppointmentType.All;
			AllowAppointmentResize = UsedAppointmentType.All;
			AllowInplaceEditor = UsedAppointmentType.All;
			AllowAppointmentDragBetweenResources = UsedAppointmentType.All;
			AllowAppointmentMultiSelect = true;
			AllowAppointmentConflicts = AppointmentConflictsMode.Allowed;
			AllowDisplayAppointmentForm = AllowDisplayAppointmentForm.Auto;
		}
		/// <summary>
		/// Returns an empty string whatever the option values are, so the object's text form gives
		/// no summary of its settings.
		/// </summary>
		public override string ToString() {
			return String.Empty;
		}
	}
}
