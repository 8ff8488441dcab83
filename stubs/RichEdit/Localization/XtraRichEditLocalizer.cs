// Stand-in for the Silverlight rich-text editor's string table: the ids 005's commands name.
using DevExpress.Utils.Localization;
using DevExpress.Utils.Localization.Internal;

namespace DevExpress.XtraRichEdit.Localization {
	/// <summary>
	/// Holds only the ids these commands use; DevExpress's XtraRichEditStringId has many more.
	/// </summary>
	public enum XtraRichEditStringId {
		CommandInsertSymbol, CommandInsertSymbolDescription,
		RichEditLoad, CommandLoadDescription,
		RichEditSave, RichEditSave2, CommandSaveDescription,
		CommandFilePrintMenuCaption, CommandFileExportCaption,
		BarVisibilityMenuCaption, BarVisibilityDescription,
		CommandChangeFontName, CommandChangeFontNameDescription, CommandChangeFontSize, CommandChangeFontSizeDescription,
		CommandChangeFormatting, CommandChangeFormattingDescription
	}
	public class XtraRichEditLocalizer : XtraLocalizer<XtraRichEditStringId> {
		static XtraRichEditLocalizer() {
			SetActiveLocalizerProvider(new DefaultActiveLocalizerProvider<XtraRichEditStringId>(new XtraRichEditLocalizer()));
		}
		public static string GetString(XtraRichEditStringId id) {
			return Active.GetLocalizedString(id);
		}
		/// <summary>
		/// Returns the built-in English table again, whereas DevExpress's localizer returns one
		/// that reads its translated resources.
		/// </summary>
		public override XtraLocalizer<XtraRichEditStringId> CreateResXLocalizer() {
			return new XtraRichEditLocalizer();
		}
		protected override void PopulateStringTable() {
			AddString(XtraRichEditStringId.CommandInsertSymbol, "Symbol");
			AddString(XtraRichEditStringId.CommandInsertSymbolDescription, "Insert a character that is not on the keyboard.");
			AddString(XtraRichEditStringId.RichEditLoad, "Load");
			AddString(XtraRichEditStringId.CommandLoadDescription, "Load the document kept in the application's storage.");
			AddString(XtraRichEditStringId.RichEditSave, "Save");
			AddString(XtraRichEditStringId.RichEditSave2, "Save");
			AddString(XtraRichEditStringId.CommandSaveDescription, "Keep the document in the application's storage.");
			AddString(XtraRichEditStringId.CommandFilePrintMenuCaption, "&Print");
			AddString(XtraRichEditStringId.CommandFileExportCaption, "Export");
			AddString(XtraRichEditStringId.BarVisibilityMenuCaption, "Toolbar");
			AddString(XtraRichEditStringId.BarVisibilityDescription, "Show or hide the toolbar.");
			AddString(XtraRichEditStringId.CommandChangeFontName, "Font");
			AddString(XtraRichEditStringId.CommandChangeFontNameDescription, "Change the font of the selection.");
			AddString(XtraRichEditStringId.CommandChangeFontSize, "Font Size");
			AddString(XtraRichEditStringId.CommandChangeFontSizeDescription, "Change the font size of the selection.");
			AddString(XtraRichEditStringId.CommandChangeFormatting, "Style");
			AddString(XtraRichEditStringId.CommandChangeFormattingDescription, "Give the selected paragraphs a style.");
		}
	}
}
