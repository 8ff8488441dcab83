// Stand-in for the Silverlight rich-text editor: types a symbol in a given font over the selection.
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Localization;

namespace DevExpress.XtraRichEdit.RichEditUIShell {
	public class InsertSymbolWithFontCommand : RichEditMenuItemSimpleCommand {
		readonly string symbol;
		readonly string fontName;
		public InsertSymbolWithFontCommand(RichEdit control, string symbol, string fontName)
			: base(control.RichControl) {
			this.symbol = symbol;
			this.fontName = fontName;
		}
		protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandInsertSymbol; } }
		protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandInsertSymbolDescription; } }
		public override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = !Control.IsReadOnly;
		}
		protected override void ExecuteCore() {
			TextSelection selection = Control.TextBox.Selection;
			selection.Text = symbol;
			if(!string.IsNullOrEmpty(fontName))
				selection.ApplyPropertyValue(TextElement.FontFamilyProperty, new FontFamily(fontName));
			selection.Select(selection.End, selection.End);
		}
	}
}
