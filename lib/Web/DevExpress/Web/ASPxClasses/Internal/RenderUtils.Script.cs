/*
 * Turns server values into JavaScript source and wraps scripts for the page. ToJSValue maps a
 * value to a literal and recurses into sequences, while ToJSString quotes text. The control script
 * is read once from the embedded resource and then registered at most once per page.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.UI;

namespace DevExpress.Web.ASPxClasses.Internal {
	public static partial class RenderUtils {
		/// <summary>
		/// Cached for the process after the first read and shared by every page.
		/// </summary>
		static string clientScript;
		public static string GetScriptHtml(string script) {
			// The CDATA markers sit behind // so that both HTML and XHTML parsers accept the
			// script.
			return "<script type=\"text/javascript\">\n//<![CDATA[\n" + script + "\n//]]>\n</script>";
		}
		public static void WriteScriptHtml(HtmlTextWriter writer, string script) {
			writer.Write(GetScriptHtml(script));
		}
		/// <summary>
		/// Puts the controls' client script (the embedded aspx.js) once into the page.
		/// </summary>
		public static void RegisterClientScript(Page page) {
			if(clientScript == null) {
				using(Stream stream = typeof(RenderUtils).Assembly.GetManifestResourceStream(ASPxWebControl.ScriptResourceName))
				using(StreamReader reader = new StreamReader(stream))
					clientScript = reader.ReadToEnd();
			}
			if(!page.ClientScript.IsClientScriptBlockRegistered(typeof(RenderUtils), "aspx"))
				page.ClientScript.RegisterClientScriptBlock(typeof(RenderUtils), "aspx", clientScript, true);
		}
		public static string ToJSString(string text) {
			if(text == null)
				return "null";
			StringBuilder result = new StringBuilder("'");
			foreach(char c in text) {
				switch(c) {
					case '\'': result.Append("\\'"); break;
					case '\\': result.Append("\\\\"); break;
					case '\n': result.Append("\\n"); break;
					case '\r': result.Append("\\r"); break;
					// Writing '<' as \x3C keeps text such as "</script>" inside a string from
					// closing the surrounding script element.
					case '<': result.Append("\\x3C"); break;
					default: result.Append(c); break;
				}
			}
			return result.Append("'").ToString();
		}
		public static string ToJSValue(object value) {
			if(value == null)
				return "null";
			if(value is bool)
				return (bool)value ? "true" : "false";
			// Strings are tested before IEnumerable because a string is also a sequence of chars.
			if(value is string)
				return ToJSString((string)value);
			// Numbers use the invariant culture, so 1.5 stays 1.5. DateTime, char and Enum values
			// fall through to the quoted text at the end: DayOfWeek.Monday gives 'Monday'.
			if(value is IConvertible && !(value is DateTime) && !(value is char) && !(value is Enum))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			// Each item is converted recursively: new[]{1,2} gives [1,2].
			if(value is IEnumerable) {
				StringBuilder result = new StringBuilder("[");
				bool first = true;
				foreach(object item in (IEnumerable)value) {
					if(!first)
						result.Append(",");
					first = false;
					result.Append(ToJSValue(item));
				}
				return result.Append("]").ToString();
			}
			return ToJSString(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
