/*
 * Shows, in one text box, either the clipboard contents, the editor's selection or the whole
 * document, as plain text or RTF. Each radio-button handler ends in UpdateClip, which picks the
 * source from the checked option and calls SetClip, SetSelection or SetAll. Those three methods
 * read the shared TextType field to choose the format.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Utils;
using Clipboard = DevExpress.XtraRichEdit.Utils.Clipboard;
using DataFormats = DevExpress.XtraRichEdit.Utils.DataFormats;

namespace DevExpress.AgRichEdit.Extensions.Forms {
    public partial class ClipboardControl : UserControl {
        public RichEditControl RichEdit { get; set; }

        /// <summary>
        /// Any value other than DataFormats.UnicodeText makes the Set methods use RTF.
        /// </summary>
        public string TextType = DataFormats.UnicodeText;

        public ClipboardControl() {
            InitializeComponent();
            
            // Only the clipboard is read here, because SetSelection and SetAll need RichEdit, and
            // RichEdit is assigned by an object initializer after the constructor returns.
            SetClip();
        }

        void SetClip() {
            if (ClipText == null) 
                return;

            // The box is cleared first, so it stays empty when the clipboard lacks the chosen
            // format.
            ClipText.Text = string.Empty;
            if (TextType == DataFormats.UnicodeText) {
                if (Clipboard.ContainsData(DataFormats.UnicodeText))
                    ClipText.Text = (string)Clipboard.GetData(DataFormats.UnicodeText);
            } else {
                if (Clipboard.ContainsData(DataFormats.Rtf))
                    ClipText.Text = (string)Clipboard.GetData(DataFormats.Rtf);
            }
        }

        void SetSelection() {
			if (ClipText == null)
				return;

            if (TextType == DataFormats.UnicodeText)
                ClipText.Text = RichEdit.Selection;
            else
                ClipText.Text = RichEdit.SelectionRTF;
        }

        void SetAll() {
			if (ClipText == null)
				return;

            if (TextType == DataFormats.UnicodeText)
                ClipText.Text = RichEdit.PlainText;
            else
                ClipText.Text = RichEdit.RtfText;
        }

        void rbClip_Checked(object sender, RoutedEventArgs e) {
            UpdateClip();
        }

        void rbSelection_Checked(object sender, RoutedEventArgs e) {
            UpdateClip();
        }

        void UpdateClip() {
			if (rbSelection == null || rbAll == null || rbClip == null)
				return;
            // Each checked option overwrites ClipText in turn, and rbClip is applied last.
            if (rbSelection.IsChecked == true)
                SetSelection();
            if (rbAll.IsChecked == true)
                SetAll();
            if (rbClip.IsChecked == true)
                SetClip();
        }

        void rbAll_Checked(object sender, RoutedEventArgs e) {
            UpdateClip();
        }

        void rbText_Checked(object sender, RoutedEventArgs e) {
            // TextType is set before UpdateClip so the refresh already uses the new format.
            TextType = DataFormats.UnicodeText;
            UpdateClip();
        }

        void rbRtf_Checked(object sender, RoutedEventArgs e) {
            TextType = DataFormats.Rtf;
            UpdateClip();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            rbClip.Focus();
        }
	}
}
