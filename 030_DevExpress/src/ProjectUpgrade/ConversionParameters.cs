/*
 * Holds the settings for one upgrade run and builds them from command-line switches.
 * FromCommandLineArgs starts from the field defaults and applies each argument in order, so a
 * later switch overrides an earlier one. The first argument that is not a switch becomes the path.
 * XafVersion is static, so a /XV: value is shared by every instance.
 */
using System;
using System.Text;
using System.Reflection;
using System.IO;

namespace DevExpress.ProjectUpgrade {
	public class ConversionParameters {

		public static string XafVersion = ""; 

		public string Path = string.Empty;
		public bool Recursion = true;
		public bool Backup = true;
		/// <summary>
		/// Defaults to this assembly's public key token as lowercase hex, or empty when the token
		/// has no bytes; /K: replaces it.
		/// </summary>
		public string ForcedPublicKeyToken = GetDefaultPublicKeyToken();

		public bool StartAutomatically = false;
		public bool StartAndCloseAutomatically = false;
		public bool SuppressMessages = false;
		public HintPathBehavior HintPathBehavior;

		public static string GetDefaultPublicKeyToken() {
			StringBuilder sb = new StringBuilder();

			byte[] token = typeof(ConversionParameters).Assembly.GetName().GetPublicKeyToken();
			if (token.Length > 0) {
				for (int i = 0; i < token.Length; i++) {
					// Each byte becomes two hex digits, so an 8-byte token gives a 16-character
					// string.
					sb.AppendFormat("{0:x2}", token[i]);
				}
				return sb.ToString();
			} else {
				return String.Empty;
			}
		}

		public static ConversionParameters FromCommandLineArgs(params string[] args) {
			ConversionParameters par = new ConversionParameters();
			string arg;
			foreach(string x in args) {
				// Switches are matched on an upper-cased copy, so they are case-insensitive, but
				// values are cut from the original x and keep their case.
				arg = x.ToUpper();
				if(arg == "/O") {
					par.Recursion = false;
				} else if(arg == "/R") {
					par.Recursion = true;
				} else if(arg == "/S") {
					par.StartAutomatically = true;
				} else if(arg == "/SC") {
					par.StartAndCloseAutomatically = true;
				} else if(arg == "/SM") {
					par.SuppressMessages = true;
				} else if(arg.StartsWith("/H:")) {
					string h = x.Substring(3);
					// Enum.Parse ignores case and throws for a name that is not a HintPathBehavior
					// member.
					par.HintPathBehavior = (HintPathBehavior)Enum.Parse(typeof(HintPathBehavior), h, true);
				} else if(arg.StartsWith("/K:")) {
					par.ForcedPublicKeyToken = x.Substring(3);
				} else if(arg.StartsWith("/XV:")) {
					XafVersion = x.Substring(4);
				} else if(par.Path == string.Empty) {
					par.Path = x;
				} else {
					throw new ArgumentException("Path argument specified twice: '" + par.Path + "' and '" + x + "'");
				}
			}
			// Windows argument parsing turns a quoted path ending in a backslash, such as
			// "C:\Dir\", into C:\Dir" with a trailing quote. The quote is swapped back for a
			// backslash only when the result is an existing directory.
			if (par.Path != null && par.Path.EndsWith("\"") && !Directory.Exists(par.Path)) {
				string path = par.Path.Substring(0, par.Path.Length - 1) + "\\";
				if (Directory.Exists(path)) {
					par.Path = path;
				}
			}
			return par;
		}
	}
}
