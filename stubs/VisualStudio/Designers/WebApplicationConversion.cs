// Part of the Visual Studio stand-in (stands in for the "Convert to Web Application" command of Visual Studio's
// web application projects). Each page, user control and master page under the selected item moves from the web
// site model to the web application model: its directive's CodeFile becomes CodeBehind, and a designer file
// beside it (.designer.cs or .designer.vb, the language of its code file) declares the server controls that the
// markup names with an ID, typed from the Register directives' tag prefixes.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace VisualStudioStandIn.Designers {
	public static class WebApplicationConversion {
		public static readonly CommandID CommandID = new CommandID(new Guid("CB26E292-901A-419C-B79D-49BD45C43929"), 104);
		static readonly Regex directive = new Regex(@"<%@\s*(?<kind>Page|Control|Master)\b(?<attributes>[^%]*)%>", RegexOptions.IgnoreCase);
		static readonly Regex register = new Regex(@"<%@\s*Register\b(?<attributes>[^%]*)%>", RegexOptions.IgnoreCase);
		static readonly Regex serverTag = new Regex(@"<(?<prefix>\w+):(?<tag>\w+)(?<attributes>(?:[^>""]|""[^""]*"")*)>");
		static readonly Regex attribute = new Regex(@"(?<name>\w+)\s*=\s*""(?<value>[^""]*)""");
		public static void Convert(string path) {
			string[] files = Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : new string[] { path };
			foreach(string file in files) {
				string extension = Path.GetExtension(file).ToLowerInvariant();
				if(extension == ".aspx" || extension == ".ascx" || extension == ".master")
					ConvertFile(file);
			}
		}
		static Dictionary<string, string> GetAttributes(string text) {
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach(Match match in attribute.Matches(text))
				result[match.Groups["name"].Value] = match.Groups["value"].Value;
			return result;
		}
		static void ConvertFile(string file) {
			string text = File.ReadAllText(file);
			Match match = directive.Match(text);
			Dictionary<string, string> attributes = GetAttributes(match.Groups["attributes"].Value);
			string codeFile, inherits;
			if(!match.Success || !attributes.TryGetValue("CodeFile", out codeFile) || !attributes.TryGetValue("Inherits", out inherits))
				return;
			string converted = match.Groups["attributes"].Value.Replace("CodeFile=", "CodeBehind=");
			File.WriteAllText(file, text.Substring(0, match.Groups["attributes"].Index) + converted + text.Substring(match.Groups["attributes"].Index + match.Groups["attributes"].Length));
			Dictionary<string, string> namespaces = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			namespaces["asp"] = "System.Web.UI.WebControls";
			foreach(Match registerMatch in register.Matches(text)) {
				Dictionary<string, string> registration = GetAttributes(registerMatch.Groups["attributes"].Value);
				// A Register directive with Src and TagName, as for a user control, gives no
				// namespace, so that control's tags get no field; Visual Studio's designer file
				// declares them, typed by the user control's class.
				if(registration.ContainsKey("TagPrefix") && registration.ContainsKey("Namespace"))
					namespaces[registration["TagPrefix"]] = registration["Namespace"];
			}
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			// Only tags with a prefix, such as asp:Label, are matched, so a plain HTML element
			// with runat="server", such as the form, gets no field; Visual Studio's designer file
			// also declares those, the form as an HtmlForm.
			foreach(Match tag in serverTag.Matches(text)) {
				Dictionary<string, string> tagAttributes = GetAttributes(tag.Groups["attributes"].Value);
				string id, runat, tagNamespace;
				if(tagAttributes.TryGetValue("ID", out id) && tagAttributes.TryGetValue("runat", out runat) && string.Equals(runat, "server", StringComparison.OrdinalIgnoreCase)
					&& namespaces.TryGetValue(tag.Groups["prefix"].Value, out tagNamespace))
					fields.Add(new KeyValuePair<string, string>(id, tagNamespace + "." + tag.Groups["tag"].Value));
			}
			bool visualBasic = string.Equals(Path.GetExtension(codeFile), ".vb", StringComparison.OrdinalIgnoreCase);
			int dot = inherits.LastIndexOf('.');
			string classNamespace = dot < 0 ? null : inherits.Substring(0, dot);
			string className = inherits.Substring(dot + 1);
			StringBuilder code = new StringBuilder();
			if(visualBasic) {
				if(classNamespace != null)
					code.AppendLine("Namespace " + classNamespace);
				code.AppendLine("Partial Public Class " + className);
				foreach(KeyValuePair<string, string> field in fields)
					code.AppendLine("    Protected WithEvents " + field.Key + " As Global." + field.Value);
				code.AppendLine("End Class");
				if(classNamespace != null)
					code.AppendLine("End Namespace");
			} else {
				if(classNamespace != null)
					code.AppendLine("namespace " + classNamespace + " {");
				code.AppendLine("public partial class " + className + " {");
				foreach(KeyValuePair<string, string> field in fields)
					code.AppendLine("    protected global::" + field.Value + " " + field.Key + ";");
				code.AppendLine("}");
				if(classNamespace != null)
					code.AppendLine("}");
			}
			File.WriteAllText(file + (visualBasic ? ".designer.vb" : ".designer.cs"), code.ToString());
		}
	}
}
