// Stand-in for the Silverlight rich-text editor's RichEditControl: a WPF RichTextBox with the
// members the rich-edit extensions (005) call.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;

namespace DevExpress.XtraRichEdit {
	public enum DocumentFormat { PlainText, Rtf }

	/// <summary>
	/// The editing surface. SelectionChanged follows the caret and selection, ContentChanged every
	/// edit; the text reads as plain text or RTF, whole or the selection.
	/// </summary>
	public class RichEditControl : ContentControl {
		readonly RichTextBox textBox = new RichTextBox { AcceptsTab = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
		public event EventHandler SelectionChanged;
		public event EventHandler ContentChanged;
		public RichEditControl() {
			Content = textBox;
			textBox.SelectionChanged += (s, e) => { if(SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); };
			textBox.TextChanged += (s, e) => { if(ContentChanged != null) ContentChanged(this, EventArgs.Empty); };
		}
		internal RichTextBox TextBox { get { return textBox; } }
		internal TextRange DocumentRange { get { return new TextRange(textBox.Document.ContentStart, textBox.Document.ContentEnd); } }
		public bool IsReadOnly {
			get { return textBox.IsReadOnly; }
			set { textBox.IsReadOnly = value; }
		}
		public string PlainText { get { return DocumentRange.Text; } }
		public string RtfText { get { return DocumentRangeContent.GetText(DocumentRange, DocumentFormat.Rtf); } }
		public string Selection { get { return textBox.Selection.Text; } }
		public string SelectionRTF { get { return DocumentRangeContent.GetText(textBox.Selection, DocumentFormat.Rtf); } }
		public void LoadDocument(Stream stream, DocumentFormat format) {
			DocumentRangeContent.Load(DocumentRange, stream, format);
		}
		public void SaveDocument(Stream stream, DocumentFormat format) {
			DocumentRangeContent.Save(DocumentRange, stream, format);
		}
		public void Redraw(RefreshAction action) {
			textBox.InvalidateMeasure();
			textBox.UpdateLayout();
		}
	}
}
