/*
 * Opens a modal window hosting a ClipboardControl bound to the command's RichEditControl, so the
 * user can view clipboard, selection or document text. ExecuteCore builds the window through the
 * virtual GetClipWindow, so a subclass can supply a different window. UpdateUIStateCore keeps the
 * command enabled at all times.
 */
using DevExpress.AgCore;
using DevExpress.AgRichEdit.Extensions.Forms;
using DevExpress.AgSpellChecker;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Localization;
using DevExpress.XtraRichEdit.SpellChecker;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Native;

namespace DevExpress.XtraRichEdit.Commands {
    public class ShowClipboardCommand : RichEditMenuItemSimpleCommand {
        static ShowClipboardCommand() {
        }

        public ShowClipboardCommand(RichEditControl control)
            : base(control) {
        }
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandFilePrintMenuCaption; } }
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandFileExportCaption; } }
        public override void UpdateUIStateCore(ICommandUIState state) {
            state.Enabled = true;
        }

        protected override void ExecuteCore() {
            GetClipWindow().ShowDialog();
        }

        /// <summary>
        /// The window starts at its minimum size of 300 by 200 and may grow to 800 by 600;
        /// stretched content alignment makes the control fill it.
        /// </summary>
        protected virtual AgWindow GetClipWindow() {
            var helpWindow = new AgWindow {
                Title = "Export",
                MaxWidth = 800,
                MaxHeight = 600,
                MinWidth = 300,
                MinHeight = 200,
                Width = 300,
                Height = 200,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch
            };
            // RichEdit is set only after the ClipboardControl constructor has run; that
            // constructor reads only the clipboard.
            helpWindow.Content = new ClipboardControl() { RichEdit = Control };
            return helpWindow;
        }
    }
}
