using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;

namespace DevExpress.XtraSpellChecker.Native {
	/// <summary>
	/// Reads the SET (encoding) and TRY (letters) lines of an OpenOffice .aff file, in isolated
	/// storage or in a stream.
	/// </summary>
	public static class AffixOpenOfficeFileReader {
#if NETCOREAPP
		static AffixOpenOfficeFileReader() {
			// .aff files name legacy code pages (ISO8859-2, KOI8-R, microsoft-cp1251).
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}
#endif
		/// <summary>
		/// Null when the file is missing or declares no encoding that is known here.
		/// </summary>
		public static Encoding GetEncoding(string grammarPath) {
			string value = ReadFileValue(grammarPath, "SET", Encoding.UTF8);
			return value == null ? null : GetEncodingByName(value);
		}
		/// <summary>
		/// The stream is rewound afterwards, so it can be read again from the start.
		/// </summary>
		public static Encoding GetEncodingFromStream(Stream stream) {
			long position = stream.Position;
			string value = ReadValue(new StreamReader(stream, Encoding.UTF8), "SET");
			stream.Position = position;
			return value == null ? null : GetEncodingByName(value);
		}
		public static char[] GetAlphabetChars(string path, Encoding encoding) {
			string value = ReadFileValue(path, "TRY", encoding);
			return value == null ? null : value.ToCharArray();
		}
		public static char[] GetAlphabetChars(Stream stream, Encoding encoding) {
			string value = ReadValue(new StreamReader(stream, encoding), "TRY");
			return value == null ? null : value.ToCharArray();
		}
		static string ReadFileValue(string path, string keyword, Encoding encoding) {
			if(string.IsNullOrEmpty(path))
				return null;
			using(IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
				if(!isoStore.FileExists(path))
					return null;
				using(Stream stream = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, isoStore)) {
					return ReadValue(new StreamReader(stream, encoding), keyword);
				}
			}
		}
		static string ReadValue(StreamReader reader, string keyword) {
			string line;
			while((line = reader.ReadLine()) != null) {
				string[] items = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if(items.Length > 1 && items[0] == keyword)
					return items[1];
			}
			return null;
		}
		static Encoding GetEncodingByName(string name) {
			if(name.StartsWith("ISO8859", StringComparison.OrdinalIgnoreCase))
				name = "ISO-8859" + name.Substring(7);
			else if(name.StartsWith("microsoft-cp", StringComparison.OrdinalIgnoreCase))
				name = "windows-" + name.Substring(12);
			try {
				return Encoding.GetEncoding(name);
			}
			catch(ArgumentException) {
				return null;
			}
		}
	}
}
