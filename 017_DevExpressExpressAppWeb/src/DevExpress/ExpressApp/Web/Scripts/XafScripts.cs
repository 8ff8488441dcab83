/*
 * Reads the embedded xaf.js resource once, on the first read of Text, and keeps the text in a
 * static field for every later read.
 */
using System;
using System.IO;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// The framework's client script (the embedded xaf.js).
	/// </summary>
	public static class XafScripts {
		static string text;
		public static string Text {
			get {
				if(text == null) {
					using(Stream stream = typeof(XafScripts).Assembly.GetManifestResourceStream("DevExpress.ExpressApp.Web.Scripts.xaf.js"))
					using(StreamReader reader = new StreamReader(stream)) {
						text = reader.ReadToEnd();
					}
				}
				return text;
			}
		}
	}
}
