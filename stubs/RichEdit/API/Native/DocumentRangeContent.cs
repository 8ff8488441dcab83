// Stand-in for the Silverlight rich-text editor: reading and writing a document range in a format
// (plain text or RTF), through WPF's TextRange.
using System.IO;
using System.Text;
using System.Windows.Documents;

namespace DevExpress.XtraRichEdit.API.Native {
	public static class DocumentRangeContent {
		static string GetDataFormat(DocumentFormat format) {
			return format == DocumentFormat.Rtf ? System.Windows.DataFormats.Rtf : System.Windows.DataFormats.Text;
		}
		public static void Load(TextRange range, Stream stream, DocumentFormat format) {
			range.Load(stream, GetDataFormat(format));
		}
		public static void Save(TextRange range, Stream stream, DocumentFormat format) {
			range.Save(stream, GetDataFormat(format));
		}
		public static string GetText(TextRange range, DocumentFormat format) {
			using(MemoryStream stream = new MemoryStream()) {
				Save(range, stream, format);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
	}
}
