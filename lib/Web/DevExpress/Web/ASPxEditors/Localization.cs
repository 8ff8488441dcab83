/*
 * Maps each ASPxEditorsStringId to its built-in English text through PopulateStringTable, and
 * exposes a static lookup for that text. CreateResXLocalizer returns another instance of the same
 * class.
 */
using System;
using DevExpress.Utils.Localization;

namespace DevExpress.Web.ASPxEditors.Localization {
	public enum ASPxEditorsStringId {
		CheckBox_True,
		CheckBox_False,
		FilterControl_AddCondition,
		FilterControl_Remove
	}
	public class ASPxEditorsLocalizer : XtraLocalizer<ASPxEditorsStringId> {
		static readonly ASPxEditorsLocalizer defaultLocalizer = new ASPxEditorsLocalizer();
		protected override void PopulateStringTable() {
			AddString(ASPxEditorsStringId.CheckBox_True, "True");
			AddString(ASPxEditorsStringId.CheckBox_False, "False");
			AddString(ASPxEditorsStringId.FilterControl_AddCondition, "Add Condition");
			AddString(ASPxEditorsStringId.FilterControl_Remove, "Remove");
		}
		public override XtraLocalizer<ASPxEditorsStringId> CreateResXLocalizer() {
			return new ASPxEditorsLocalizer();
		}
		public static string GetString(ASPxEditorsStringId id) {
			// Uses the Active localizer when one is set; otherwise it falls back to the static
			// default instance, whose table holds the English strings above.
			return (Active ?? defaultLocalizer).GetLocalizedString(id);
		}
	}
}
