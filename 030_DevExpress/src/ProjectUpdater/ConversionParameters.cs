/*
 * Holds the options of one conversion run and builds them from command-line switches. The defaults
 * are recursive, backed up and not auto-started, with the public key token taken from this
 * assembly's own strong name. Each switch sets one field, and the single argument that is not a
 * switch becomes the path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;


namespace DevExpress.ProjectUpdater {
    public class ConversionParameters {
        public string Path = string.Empty;
        public bool Recursion = true;
        public bool Backup = true;
        public string ForcedPublicKeyToken = GetDefaultPublicKeyToken();
        public bool StartAutomatically = false;
        public HintPathBehavior HintPathBehavior;

        public static string GetDefaultPublicKeyToken() {
            StringBuilder res = new StringBuilder();
            // An unsigned assembly has an empty token array, which gives an empty string.
            // Otherwise each byte becomes two lowercase hex digits, so an 8-byte token yields 16
            // characters.
            byte[] tokenBytes = typeof(ConversionParameters).Assembly.GetName().GetPublicKeyToken();
            if(tokenBytes.Length > 0) {
                for(int i=0; i<tokenBytes.Length; i++) {
                    res.AppendFormat("{0:x2}", tokenBytes[i]);
                }
                return res.ToString();
            } else {
                return String.Empty;
            }
        }

        public static ConversionParameters FromCommandLineArgs(params string[] args) {
            ConversionParameters cp = new ConversionParameters();
            foreach(string arg in args) {
                // Switches are matched case-insensitively. The value after /H: or /K: is cut from
                // the original argument, so its case is kept. Enum.Parse ignores case but throws
                // on an unknown name.
                string upperarg = arg.ToUpper();
                if(upperarg == "/O") {
                    cp.Recursion = false;
                } else if(upperarg == "/R") {
                    cp.Recursion = true;
                } else if(upperarg == "/S") {
                    cp.StartAutomatically = true;
                } else if(upperarg.StartsWith("/H:")) {
                    string s = arg.Substring(3);
                    cp.HintPathBehavior = (HintPathBehavior)System.Enum.Parse(typeof(HintPathBehavior), s, true);
                } else if(upperarg.StartsWith("/K:")) {
                    cp.ForcedPublicKeyToken = arg.Substring(3);
                } else {
                    // Any argument that is not a recognised switch is taken as the path, so a
                    // second such argument throws, even a mistyped switch.
                    if(cp.Path != String.Empty) {
                        throw new ArgumentException("Path argument specified twice: '" + cp.Path + "' and '" + arg + "'");
                    } else {
                        cp.Path = arg;
                    }
                }
            }
            // Handle situation: C:\Projects\CSProjUpdater\"
            if((cp.Path != null) && (cp.Path.EndsWith("\"")) && 
                (!Directory.Exists(cp.Path))) 
            {	// may be a part of a path ended with'\'
                string correctedPath = 
                    cp.Path.Substring(0, cp.Path.Length - 1) + @"\";	// try to correct it
                if(Directory.Exists(correctedPath))
                    cp.Path = correctedPath;
            }
            return cp;
        }
    }
}
