using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;
using DevExpress.AgMenu;
using DevExpress.AgRichEdit.Extensions;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.RichEditUIShell;
using DevExpress.XtraRichEdit.Localization;

namespace DevExpress.XtraRichEdit.Commands {

    public class InsertSymbolCommand : RichEditMenuItemSimpleCommand {
        public RichEdit Rich { get; private set; }

        public InsertSymbolCommand(RichEdit control)
            : base(control.RichControl) {
                Rich = control;
        }

        public override void UpdateUIStateCore(ICommandUIState state) {
            state.Checked = false;

            state.Enabled = !this.Rich.IsReadOnly;
            state.Visible = true;
        }
#if !SL
[System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
#if DXPORTABLE
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandInsertSymbolDescription; } }
#else
    protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandInsertSymbolDescription; } }
#endif
#if !SL
[System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
#if DXPORTABLE
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandInsertSymbol; } }
#else
    protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandInsertSymbol; } }
#endif
        protected internal virtual AgMenuBase Bar { get { return null; } }

        static AgWindow window = new AgWindow() { Title = DevExpress.XtraRichEdit.Localization.XtraRichEditLocalizer.GetString(Localization.XtraRichEditStringId.CommandInsertSymbol), IsSizable = false };
        protected override void ExecuteCore() {
            var charmap = new AgCharacterMap {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            charmap.CharClick += cm_CharClick;

            window.Content = charmap;
            window.Show();
            window.ApplyTemplate();
        }

        private void cm_CharClick(object sender, EventArgs e) {
            var charmapSender = (AgCharacterMap)sender;
            var item = new InsertSymbolWithFontCommand(Rich, charmapSender.Selection.ToString(), charmapSender.FontName);
            item.Execute();
        }
    }
}
