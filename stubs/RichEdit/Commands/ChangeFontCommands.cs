// Stand-in for the Silverlight rich-text editor's formatting commands on the selection: the font
// name, the font size (in points) and the paragraph style. Their UI state carries the selection's
// current value; a mixed selection gives an empty name, a size of 0 and the first paragraph's style.
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Localization;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.Commands {
	public abstract class ChangeSelectionFormattingCommand : RichEditMenuItemSimpleCommand {
		protected ChangeSelectionFormattingCommand(RichEditControl control)
			: base(control) {
		}
		protected TextSelection TextSelection { get { return Control.TextBox.Selection; } }
		public override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = !Control.IsReadOnly;
			state.Value = GetValue();
		}
		protected abstract object GetValue();
	}
	public class ChangeFontNameCommand : ChangeSelectionFormattingCommand {
		readonly string fontName;
		/// <summary>
		/// The name is fixed when the command is made, whereas DevExpress's ChangeFontNameCommand
		/// takes only the control and reads the name from the EditValue of the UI state passed to
		/// ForceExecute, which this stub's base ignores.
		/// </summary>
		public ChangeFontNameCommand(RichEditControl control, string fontName)
			: base(control) {
			this.fontName = fontName;
		}
		protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandChangeFontName; } }
		protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandChangeFontNameDescription; } }
		protected override object GetValue() {
			FontFamily family = TextSelection.GetPropertyValue(TextElement.FontFamilyProperty) as FontFamily;
			return family != null ? family.Source : string.Empty;
		}
		protected override void ExecuteCore() {
			TextSelection.ApplyPropertyValue(TextElement.FontFamilyProperty, new FontFamily(fontName));
		}
	}
	public class ChangeFontSizeCommand : ChangeSelectionFormattingCommand {
		const double PointsPerPixel = 72d / 96d;
		readonly int fontSize;
		/// <summary>
		/// The size comes in as whole points rather than through the UI state as in DevExpress's
		/// ChangeFontSizeCommand; 12 pt is applied as 12 / 0.75 = 16 WPF units.
		/// </summary>
		public ChangeFontSizeCommand(RichEditControl control, int fontSize)
			: base(control) {
			this.fontSize = fontSize;
		}
		protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandChangeFontSize; } }
		protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandChangeFontSizeDescription; } }
		protected override object GetValue() {
			object size = TextSelection.GetPropertyValue(TextElement.FontSizeProperty);
			return size is double ? (int)Math.Round((double)size * PointsPerPixel) : 0;
		}
		protected override void ExecuteCore() {
			if(fontSize > 0)
				TextSelection.ApplyPropertyValue(TextElement.FontSizeProperty, fontSize / PointsPerPixel);
		}
	}
	/// <summary>
	/// The style is kept by name on each paragraph (its Tag); a paragraph without one is "Normal".
	/// </summary>
	public class ChangeFormattingCommand : ChangeSelectionFormattingCommand {
		public const string DefaultStyleName = "Normal";
		readonly IXtraRichEditFormatting formatting;
		public ChangeFormattingCommand(RichEditControl control, IXtraRichEditFormatting formatting)
			: base(control) {
			this.formatting = formatting;
		}
		protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandChangeFormatting; } }
		protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandChangeFormattingDescription; } }
		protected override object GetValue() {
			Paragraph paragraph = TextSelection.Start.Paragraph;
			return new RichEditFormatting(paragraph != null && paragraph.Tag is string ? (string)paragraph.Tag : DefaultStyleName);
		}
		protected override void ExecuteCore() {
			if(formatting == null)
				return;
			Paragraph last = TextSelection.End.Paragraph;
			for(Paragraph paragraph = TextSelection.Start.Paragraph; paragraph != null; paragraph = paragraph.NextBlock as Paragraph) {
				paragraph.Tag = formatting.Caption;
				if(paragraph == last)
					break;
			}
		}
	}
}
