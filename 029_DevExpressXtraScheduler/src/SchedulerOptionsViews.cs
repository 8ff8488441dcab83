/*
 * Defines option groups for scheduler behavior, navigation buttons, views and selection. In most
 * of them, each setter skips equal values and otherwise reports the property name, old value and
 * new value through OnChanged. SchedulerOptionsViewBase owns a SchedulerNavigationButtonOptions
 * instance, subscribes to its Changed event in its constructor and forwards each child
 * notification into its own OnChanged. Options whose default depends on the environment, such as
 * the current time zone or localized captions, use ShouldSerialize and Reset methods instead of a
 * DefaultValue attribute. OptionsSelectionBehavior derives from plain BaseOptions, and its setter
 * raises no notification.
 */
using System;
using System.Text;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.XtraScheduler.Design;
using DevExpress.XtraScheduler.Localization;
using DevExpress.XtraScheduler.Native;
using System.ComponentModel;
using System.Web.UI;
using System.Windows.Forms;
namespace DevExpress.XtraScheduler {
	#region SchedulerOptionsBehaviorBase
	public abstract class SchedulerOptionsBehaviorBase : SchedulerNotificationOptions {
		#region Fields
		/// <summary>
		/// These named defaults hold the same values that ResetCore and the DefaultValue attributes
		/// below state directly, so a change to one must be repeated in the others.
		/// </summary>
		const RecurrentAppointmentAction defaultRecurrentAppointmentEditAction = RecurrentAppointmentAction.Occurrence;
		const RecurrentAppointmentAction defaultRecurrentAppointmentDeleteAction = RecurrentAppointmentAction.Ask;
		const RemindersFormDefaultAction defaultRemindersFormDefaultAction = RemindersFormDefaultAction.DismissAll;
		RecurrentAppointmentAction recurrentAppointmentEditAction;
		RecurrentAppointmentAction recurrentAppointmentDeleteAction;
		TimeZoneId clientTimeZoneId;
		bool showRemindersForm;
		RemindersFormDefaultAction remindersFormDefaultAction;
		#endregion
		#region Properties
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.RecurrentAppointmentAction.Occurrence),
		NotifyParentProperty(true),
		Description("Gets or sets a type of action being performed when a command is issued to edit a recurrent appointment.")
		]
		public RecurrentAppointmentAction RecurrentAppointmentEditAction {
			get { return recurrentAppointmentEditAction; }
			set {
				RecurrentAppointmentAction prev = recurrentAppointmentEditAction;
				if (prev == value)
					return;
				recurrentAppointmentEditAction = value;
				this.OnChanged(new BaseOptionChangedEventArgs("RecurrentAppointmentEditAction", prev, value));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(DevExpress.XtraScheduler.RecurrentAppointmentAction.Ask),
		NotifyParentProperty(true),
		Description("Gets or sets a type of action being performed when a command is issued to delete a recurrent appointment.")
		]
		public RecurrentAppointmentAction RecurrentAppointmentDeleteAction {
			get { return recurrentAppointmentDeleteAction; }
			set {
				RecurrentAppointmentAction prev = recurrentAppointmentDeleteAction;
				if (prev == value)
					return;
				recurrentAppointmentDeleteAction = value;
				this.OnChanged(new BaseOptionChangedEventArgs("RecurrentAppointmentDeleteAction", prev, value));
			}
		}
		/// <summary>
		/// There is no DefaultValue attribute because the default is the running machine's current
		/// time zone, not a constant; the ShouldSerialize/Reset pair below, which follows the
		/// ComponentModel naming pattern designers find by reflection, supplies it instead.
		/// </summary>
		[
		XtraSerializableProperty,
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets the ID value of the time zone used by the scheduler.")
		]
		public TimeZoneId ClientTimeZoneId {
			get { return clientTimeZoneId; }
			set {
				TimeZoneId prev = clientTimeZoneId;
				if (prev == value)
					return;
				clientTimeZoneId = value;
				this.OnChanged(new BaseOptionChangedEventArgs("ClientTimeZoneId", prev, value));
			}
		}
		/// <summary>
		/// True only when the stored id differs from the current time zone's id, so a value equal
		/// to the machine's zone is not persisted.
		/// </summary>
		protected internal virtual bool ShouldSerializeClientTimeZoneId() {
			return this.ClientTimeZoneId != SchedulerTimeZoneHelper.Instance.CurrentTimeZone.Id;
		}
		protected internal virtual void ResetClientTimeZoneId() {
			this.ClientTimeZoneId = SchedulerTimeZoneHelper.Instance.CurrentTimeZone.Id;
		}
		[
		XtraSerializableProperty,
		DefaultValue(true),
		NotifyParentProperty(true),
		Description("Gets or sets whether a Reminders Form is shown.")
		]
		public bool ShowRemindersForm {
			get { return showRemindersForm; }
			set {
				if (showRemindersForm == value)
					return;
				showRemindersForm = value;
				// After the store, !showRemindersForm equals the previous value, since this point
				// is only reached when the bool flipped.
				this.OnChanged(new BaseOptionChangedEventArgs("ShowRemindersForm", !showRemindersForm, showRemindersForm));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(RemindersFormDefaultAction.DismissAll),
		NotifyParentProperty(true),
		Description("Gets or sets the type of default action which is applied when the Reminders Form is closed. ")
		]
		public RemindersFormDefaultAction RemindersFormDefaultAction {
			get { return remindersFormDefaultAction; }
			set {
				RemindersFormDefaultAction prev = remindersFormDefaultAction;
				if (prev == value)
					return;
				remindersFormDefaultAction = value;
				this.OnChanged(new BaseOptionChangedEventArgs("RemindersFormDefaultAction", prev, value));
			}
		}
		#endregion
		/// <summary>
		/// Only options not already at their default raise a notification; ClientTimeZoneId is read
		/// from SchedulerTimeZoneHelper at reset time, so the result depends on the machine's zone
		/// when Reset runs.
		/// </summary>
		protected internal override void ResetCore() {
			RecurrentAppointmentEditAction = RecurrentAppointmentAction.Occurrence;
			RecurrentAppointmentDeleteAction = RecurrentAppointmentAction.Ask;
			ClientTimeZoneId = SchedulerTimeZoneHelper.Instance.CurrentTimeZone.Id;
			ShowRemindersForm = true;
			RemindersFormDefaultAction = RemindersFormDefaultAction.DismissAll;
		}
	}
	#endregion
	#region SchedulerNavigationButtonOptions
	public class SchedulerNavigationButtonOptions : SchedulerNotificationOptions, IXtraSupportShouldSerialize {
		#region Fields
		string prevCaption;
		string nextCaption;
		NavigationButtonVisibility visibility;
		TimeSpan appointmentSearchInterval;
		/// <summary>
		/// Maps property names to should-serialize delegates. Only PrevCaption, NextCaption and
		/// AppointmentSearchInterval are registered in the constructor; Visibility is not
		/// registered and carries a DefaultValue attribute instead.
		/// </summary>
		XtraSupportShouldSerializeHelper shouldSerializeHelper = new XtraSupportShouldSerializeHelper();
		#endregion
		public SchedulerNavigationButtonOptions() {
			// Each registration binds a name string to its XtraShouldSerialize wrapper, so the
			// string must match the property name exactly for lookups by name to find it.
			shouldSerializeHelper.RegisterXtraShouldSerializeMethod("PrevCaption", new XtraShouldSerializePropertyDelegate(XtraShouldSerializePrevCaption));
			shouldSerializeHelper.RegisterXtraShouldSerializeMethod("NextCaption", new XtraShouldSerializePropertyDelegate(XtraShouldSerializeNextCaption));
			shouldSerializeHelper.RegisterXtraShouldSerializeMethod("AppointmentSearchInterval", new XtraShouldSerializePropertyDelegate(XtraShouldSerializeAppointmentSearchInterval));
		}
		#region Properties
		[
		XtraSerializableProperty(XtraSerializationFlags.DefaultValue),
		Localizable(true),
		AutoFormatDisable,
		NotifyParentProperty(true)
		]
		public string PrevCaption { 
			get { return prevCaption; }
			set {
				string prev = prevCaption;
				if (prev == value)
					return;
				prevCaption = value;
				this.OnChanged(new BaseOptionChangedEventArgs("PrevCaption", prev, prevCaption));
			}
		}
		/// <summary>
		/// Compares against the localized text at call time, so a caption equal to the current
		/// localization's default is not persisted, while the same text under another localization
		/// would be.
		/// </summary>
		protected internal virtual bool ShouldSerializePrevCaption() {
			return PrevCaption != SchedulerLocalizer.GetString(SchedulerStringId.Caption_PrevAppointment);
		}
		/// <summary>
		/// Has the delegate signature registered in the constructor and defers to
		/// ShouldSerializePrevCaption, so both serialization paths share one rule.
		/// </summary>
		protected internal virtual bool XtraShouldSerializePrevCaption() {
			return ShouldSerializePrevCaption();
		}
		protected internal virtual void ResetPrevCaption() {
			this.PrevCaption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_PrevAppointment);
		}
		[
		XtraSerializableProperty(XtraSerializationFlags.DefaultValue),
		Localizable(true),
		AutoFormatDisable,
		NotifyParentProperty(true)
		]
		public string NextCaption { 
			get { return nextCaption; }
			set {
				string prev = nextCaption;
				if (prev == value)
					return;
				nextCaption = value;
				this.OnChanged(new BaseOptionChangedEventArgs("NextCaption", prev, nextCaption));
			}
		}
		protected internal virtual bool ShouldSerializeNextCaption() {
			return this.NextCaption != SchedulerLocalizer.GetString(SchedulerStringId.Caption_NextAppointment);
		}
		protected internal virtual bool XtraShouldSerializeNextCaption() {
			return ShouldSerializeNextCaption();
		}
		protected internal virtual void ResetNextCaption() {
			this.NextCaption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_NextAppointment);
		}
		[
		XtraSerializableProperty,
		DefaultValue(NavigationButtonVisibility.Auto),
		AutoFormatDisable,
		NotifyParentProperty(true)
		]
		public NavigationButtonVisibility Visibility {
			get { return visibility; }
			set {
				NavigationButtonVisibility prev = visibility;
				if (visibility == value)
					return;
				visibility = value;
				this.OnChanged(new BaseOptionChangedEventArgs("Visibility", prev, visibility));
			}
		}
		/// <summary>
		/// A TimeSpan cannot be written as an attribute constant, so
		/// defaultAppointmentSearchInterval and the ShouldSerialize/Reset pair below stand in for a
		/// DefaultValue attribute.
		/// </summary>
		[
		AutoFormatDisable,
		Localizable(false),
		NotifyParentProperty(true)
		]
		public TimeSpan AppointmentSearchInterval { 
			get { return appointmentSearchInterval; }
			set {
				// The check runs before the equality test, so a zero or negative interval, for
				// example TimeSpan.Zero, goes to Exceptions.ThrowArgumentException even when it
				// equals the stored value.
				if (value.Ticks <= 0)
					Exceptions.ThrowArgumentException("AppointmentSearchInterval", value);
				if (appointmentSearchInterval == value)
					return;
				TimeSpan prev = AppointmentSearchInterval;
				appointmentSearchInterval = value;
				this.OnChanged(new BaseOptionChangedEventArgs("AppointmentSearchInterval", prev, appointmentSearchInterval));
			}
		}
		protected internal virtual bool ShouldSerializeAppointmentSearchInterval() {
			return AppointmentSearchInterval != defaultAppointmentSearchInterval;
		}
		protected internal virtual void ResetAppointmentSearchInterval() {
			AppointmentSearchInterval = defaultAppointmentSearchInterval;
		}
		protected internal virtual bool XtraShouldSerializeAppointmentSearchInterval() {
			return ShouldSerializeAppointmentSearchInterval();
		}
		#endregion
		/// <summary>
		/// Restores the captions from the localization current at reset time, Auto visibility and
		/// the 730-day interval, each through its setter so that only values that change notify.
		/// </summary>
		protected internal override void ResetCore() {
			PrevCaption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_PrevAppointment);
			NextCaption = SchedulerLocalizer.GetString(SchedulerStringId.Caption_NextAppointment);
			Visibility = NavigationButtonVisibility.Auto;
			AppointmentSearchInterval = defaultAppointmentSearchInterval;
		}
		#region IXtraSupportShouldSerialize Members
		/// <summary>
		/// This explicit implementation is reachable only through an IXtraSupportShouldSerialize
		/// reference, and it leaves the per-name decision to the helper filled in the constructor.
		/// </summary>
		bool IXtraSupportShouldSerialize.ShouldSerialize(string propertyName) {
			return shouldSerializeHelper.ShouldSerialize(propertyName);	
		}
		#endregion
		/// <summary>
		/// The default is 730 days, which passes the setter's positive-ticks check; being static,
		/// it is initialized before any instance can call ResetCore.
		/// </summary>
		internal static readonly TimeSpan defaultAppointmentSearchInterval = TimeSpan.FromDays(730);
	}
	#endregion
	#region SchedulerOptionsViewBase
	public abstract class SchedulerOptionsViewBase : SchedulerNotificationOptions {
		#region Fields
		bool showOnlyResourceAppointments;
		FirstDayOfWeek firstDayOfWeek;
		/// <summary>
		/// Because the field initializer runs before the constructor body, the subscription made
		/// there finds a non-null instance; NavigationButtons has only a getter, so this object is
		/// never replaced from outside.
		/// </summary>
		SchedulerNavigationButtonOptions navigationButtonOptions = new SchedulerNavigationButtonOptions();
		#endregion
		public SchedulerOptionsViewBase() {
			this.SubscribeNavigationButtonOptionsEvents();
		}
		#region Properties
		[
		XtraSerializableProperty,
		DefaultValue(FirstDayOfWeek.System),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets the day which the scheduler's view week starts from.")
		]
		public FirstDayOfWeek FirstDayOfWeek {
			get { return firstDayOfWeek; }
			set {
				FirstDayOfWeek prev = firstDayOfWeek;
				if (prev == value)
					return;
				firstDayOfWeek = value;
				this.OnChanged(new BaseOptionChangedEventArgs("FirstDayOfWeek", prev, firstDayOfWeek));
			}
		}
		[
		XtraSerializableProperty,
		DefaultValue(false),
		AutoFormatDisable,
		NotifyParentProperty(true),
		Description("Gets or sets a value that specifies whether appointments that do not belong to any resource are visible in the scheduling area. ")
		]
		public bool ShowOnlyResourceAppointments {
			get { return showOnlyResourceAppointments; }
			set {
				if (showOnlyResourceAppointments == value)
					return;
				showOnlyResourceAppointments = value;
				this.OnChanged(new BaseOptionChangedEventArgs("ShowOnlyResourceAppointments", !showOnlyResourceAppointments, showOnlyResourceAppointments));
			}
		}
		/// <summary>
		/// Content visibility makes serialization write the nested options' own properties into the
		/// existing instance instead of replacing the object, which fits the get-only property.
		/// </summary>
		[
		XtraSerializableProperty(DevExpress.Utils.Serializing.XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		Description("Provides access to the navigation button's options.")
		]
		public SchedulerNavigationButtonOptions NavigationButtons {
			get { return navigationButtonOptions; }
		}
		/// <summary>
		/// Subscribe and Unsubscribe must be called in pairs; subscribing twice would forward every
		/// child change twice.
		/// </summary>
		protected internal virtual void SubscribeNavigationButtonOptionsEvents() {
			this.navigationButtonOptions.Changed += OnNavigationButtonOptionsChanged;
		}
		protected internal virtual void UnsubscribeNavigationButtonOptionsEvents() {
			this.navigationButtonOptions.Changed -= OnNavigationButtonOptionsChanged;
		}
		/// <summary>
		/// The child's event args are passed on unchanged, so the reported property name is the
		/// child's, for example NextCaption, not NavigationButtons.
		/// </summary>
		protected internal virtual void OnNavigationButtonOptionsChanged(object sender, BaseOptionChangedEventArgs e) {
			this.OnChanged(e);
		}
		#endregion
		protected internal override void ResetCore() {
			FirstDayOfWeek = FirstDayOfWeek.System;
			ShowOnlyResourceAppointments = false;
			// Resets the child in place; any Changed the child raises during the reset reaches
			// this object's OnChanged through the constructor's subscription.
			NavigationButtons.Reset();
		}
	}
	#endregion
}
namespace DevExpress.XtraScheduler {
	#region OptionsSelectionBehavior
	/// <summary>
	/// ExpandableObjectConverter lets a property grid expand this object to show
	/// UpdateSelectionDurationAction as a nested entry.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OptionsSelectionBehavior : BaseOptions {
		UpdateSelectionDurationAction updateSelectionDurationAction;
		public OptionsSelectionBehavior() {
			// This sets the same value named in the DefaultValue attribute, so a new instance
			// starts at its default.
			this.updateSelectionDurationAction = UpdateSelectionDurationAction.Reset;
		}
		[
		XtraSerializableProperty(XtraSerializationFlags.DefaultValue),
		DefaultValue(DevExpress.XtraScheduler.UpdateSelectionDurationAction.Reset),
		AutoFormatDisable,
		NotifyParentProperty(true)
		]
		public UpdateSelectionDurationAction UpdateSelectionDurationAction { 
			get { return updateSelectionDurationAction; }
			// Unlike the notification options above, this setter stores the value with no equality
			// check and raises no change notification.
			set { updateSelectionDurationAction = value; } 
		}
	}
	#endregion
}
