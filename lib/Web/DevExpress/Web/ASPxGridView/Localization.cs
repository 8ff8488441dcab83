/*
 * Supplies the grid's user-facing texts, keyed by ASPxGridViewStringId, with English defaults
 * registered in PopulateStringTable. GetString reads from the active localizer and falls back to a
 * shared instance of this class when none is set.
 */
using System;
using DevExpress.Utils.Localization;

namespace DevExpress.Web.ASPxGridView.Localization {
	public enum ASPxGridViewStringId {
		EmptyDataRow,
		Pager_PrevPage,
		Pager_NextPage,
		Menu_ColumnsCustomization,
		PopupMenuColumnChooserItem,
		GroupPanel
	}
	/// <summary>
	/// The grid's texts; GetString reads the active localizer (or these defaults).
	/// </summary>
	public class ASPxGridViewLocalizer : XtraLocalizer<ASPxGridViewStringId> {
		static readonly ASPxGridViewLocalizer defaultLocalizer = new ASPxGridViewLocalizer();
		protected override void PopulateStringTable() {
			// Every id of the enum has exactly one entry here, so a new id needs its own AddString
			// call.
			AddString(ASPxGridViewStringId.EmptyDataRow, "No data to display");
			AddString(ASPxGridViewStringId.Pager_PrevPage, "Prev");
			AddString(ASPxGridViewStringId.Pager_NextPage, "Next");
			AddString(ASPxGridViewStringId.Menu_ColumnsCustomization, "Columns");
			AddString(ASPxGridViewStringId.PopupMenuColumnChooserItem, "Column Chooser");
			AddString(ASPxGridViewStringId.GroupPanel, "Drag a column header here to group by that column");
		}
		public override XtraLocalizer<ASPxGridViewStringId> CreateResXLocalizer() {
			// Returns a plain instance of this class, so it carries the same English table.
			return new ASPxGridViewLocalizer();
		}
		public static string GetString(ASPxGridViewStringId id) {
			return (Active ?? defaultLocalizer).GetLocalizedString(id);
		}
	}
}
