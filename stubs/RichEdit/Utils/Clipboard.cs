// Stand-in for the Silverlight rich-text editor's clipboard access, on the system clipboard.
namespace DevExpress.XtraRichEdit.Utils {
	public static class DataFormats {
		public static readonly string UnicodeText = System.Windows.DataFormats.UnicodeText;
		public static readonly string Rtf = System.Windows.DataFormats.Rtf;
	}
	public static class Clipboard {
		public static bool ContainsData(string format) {
			return System.Windows.Clipboard.ContainsData(format);
		}
		public static object GetData(string format) {
			return System.Windows.Clipboard.GetData(format);
		}
	}
}
