/*
 * Supplies the scheduler's UI texts through the XtraLocalizer mechanism. The static constructor
 * installs a SchedulerLocalizer as the default active localizer. GetString always resolves through
 * whichever localizer is active at the time of the call. The English table fills every
 * SchedulerStringId, and menu variants carry an ampersand to mark their access key.
 */
using System;
using DevExpress.Utils.Localization;
using DevExpress.Utils.Localization.Internal;

namespace DevExpress.XtraScheduler.Localization {
	/// <summary>
	/// The Caption and MenuCmd members come in pairs for the same items. The MenuCmd text is the
	/// one with an access key.
	/// </summary>
	public enum SchedulerStringId {
		AppointmentLabel_None,
		AppointmentLabel_Important,
		AppointmentLabel_Business,
		AppointmentLabel_Personal,
		AppointmentLabel_Vacation,
		AppointmentLabel_MustAttend,
		AppointmentLabel_TravelRequired,
		AppointmentLabel_NeedsPreparation,
		AppointmentLabel_Birthday,
		AppointmentLabel_Anniversary,
		AppointmentLabel_PhoneCall,
		MenuCmd_AppointmentLabelNone,
		MenuCmd_AppointmentLabelImportant,
		MenuCmd_AppointmentLabelBusiness,
		MenuCmd_AppointmentLabelPersonal,
		MenuCmd_AppointmentLabelVacation,
		MenuCmd_AppointmentLabelMustAttend,
		MenuCmd_AppointmentLabelTravelRequired,
		MenuCmd_AppointmentLabelNeedsPreparation,
		MenuCmd_AppointmentLabelBirthday,
		MenuCmd_AppointmentLabelAnniversary,
		MenuCmd_AppointmentLabelPhoneCall,
		Caption_Free,
		Caption_Tentative,
		Caption_Busy,
		Caption_OutOfOffice,
		MenuCmd_Free,
		MenuCmd_Tentative,
		MenuCmd_Busy,
		MenuCmd_OutOfOffice,
		Caption_PrevAppointment,
		Caption_NextAppointment,
		Caption_EmptyResource,
		MenuCmd_SwitchViewMenu,
		MenuCmd_SwitchToDayView,
		MenuCmd_SwitchToWorkWeekView,
		MenuCmd_SwitchToWeekView,
		MenuCmd_SwitchToMonthView,
		MenuCmd_SwitchToTimelineView
	}
	/// <summary>
	/// The scheduler's English strings.
	/// </summary>
	public class SchedulerLocalizer : XtraLocalizer<SchedulerStringId> {
		/// <summary>
		/// Runs before the first use of GetString, so a lookup works even when no other localizer
		/// has been set.
		/// </summary>
		static SchedulerLocalizer() {
			SetActiveLocalizerProvider(new DefaultActiveLocalizerProvider<SchedulerStringId>(new SchedulerLocalizer()));
		}
		/// <summary>
		/// Goes through Active rather than this class's table, so a localizer installed later
		/// supplies the text instead.
		/// </summary>
		public static string GetString(SchedulerStringId id) {
			return Active.GetLocalizedString(id);
		}
		/// <summary>
		/// No translated resources ship with the assembly, so the English table serves.
		/// </summary>
		public override XtraLocalizer<SchedulerStringId> CreateResXLocalizer() {
			return new SchedulerLocalizer();
		}
		/// <summary>
		/// Registers exactly one English string for each member of SchedulerStringId. A new id
		/// needs its own AddString line here.
		/// </summary>
		protected override void PopulateStringTable() {
			AddString(SchedulerStringId.AppointmentLabel_None, "None");
			AddString(SchedulerStringId.AppointmentLabel_Important, "Important");
			AddString(SchedulerStringId.AppointmentLabel_Business, "Business");
			AddString(SchedulerStringId.AppointmentLabel_Personal, "Personal");
			AddString(SchedulerStringId.AppointmentLabel_Vacation, "Vacation");
			AddString(SchedulerStringId.AppointmentLabel_MustAttend, "Must Attend");
			AddString(SchedulerStringId.AppointmentLabel_TravelRequired, "Travel Required");
			AddString(SchedulerStringId.AppointmentLabel_NeedsPreparation, "Needs Preparation");
			AddString(SchedulerStringId.AppointmentLabel_Birthday, "Birthday");
			AddString(SchedulerStringId.AppointmentLabel_Anniversary, "Anniversary");
			AddString(SchedulerStringId.AppointmentLabel_PhoneCall, "Phone Call");
			// The ampersand marks the following letter as the menu access key; it is not shown as
			// text.
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelNone, "&None");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelImportant, "&Important");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelBusiness, "&Business");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelPersonal, "&Personal");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelVacation, "&Vacation");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelMustAttend, "Must &Attend");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelTravelRequired, "&Travel Required");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelNeedsPreparation, "&Needs Preparation");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelBirthday, "&Birthday");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelAnniversary, "&Anniversary");
			AddString(SchedulerStringId.MenuCmd_AppointmentLabelPhoneCall, "Phone &Call");
			AddString(SchedulerStringId.Caption_Free, "Free");
			AddString(SchedulerStringId.Caption_Tentative, "Tentative");
			AddString(SchedulerStringId.Caption_Busy, "Busy");
			AddString(SchedulerStringId.Caption_OutOfOffice, "Out Of Office");
			AddString(SchedulerStringId.MenuCmd_Free, "&Free");
			AddString(SchedulerStringId.MenuCmd_Tentative, "&Tentative");
			AddString(SchedulerStringId.MenuCmd_Busy, "&Busy");
			AddString(SchedulerStringId.MenuCmd_OutOfOffice, "&Out Of Office");
			AddString(SchedulerStringId.Caption_PrevAppointment, "Previous Appointment");
			AddString(SchedulerStringId.Caption_NextAppointment, "Next Appointment");
			AddString(SchedulerStringId.Caption_EmptyResource, "(Any)");
			AddString(SchedulerStringId.MenuCmd_SwitchViewMenu, "Change View To");
			AddString(SchedulerStringId.MenuCmd_SwitchToDayView, "&Day View");
			// Takes R as the access key, leaving W to the Week View item.
			AddString(SchedulerStringId.MenuCmd_SwitchToWorkWeekView, "Wo&rk Week View");
			AddString(SchedulerStringId.MenuCmd_SwitchToWeekView, "&Week View");
			AddString(SchedulerStringId.MenuCmd_SwitchToMonthView, "&Month View");
			AddString(SchedulerStringId.MenuCmd_SwitchToTimelineView, "&Timeline View");
		}
	}
}
