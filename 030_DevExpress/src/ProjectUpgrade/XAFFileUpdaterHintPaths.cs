/*
 * Rewrites HintPath entries inside paired Reference elements of csproj and vbproj files. For each
 * matched Reference, MatchPatcher runs two inner patterns over its text. The first captures the
 * install folder before Sources\DevExpress.DLL so it can be swapped for the root directory read
 * from the registry. Both capture the DevExpress dll name so it can be renamed through
 * FileUpdaterHelper.GetValidAssemblyName.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace DevExpress.ProjectUpgrade {
    // update HintPaths in csproj files
        public class XAFFileUpdaterHintPaths : RegExFileUpdater {
            protected override string[] GetRegExStrings() { return new string[] {
@"<Reference\s+Include=""(?<AssemblyName>[^""]*)"">[\s\S]*?</Reference>"
        }; }
 
        public override string[] ProcessedExtensions { get { return new string[] { "csproj", "vbproj" }; } }

        /// <summary>
        /// Reads RootDirectory from the local-machine registry key and trims it. A missing key or
        /// value throws, which MatchPatcher swallows, so the hint path keeps its original folder.
        /// </summary>
        string GetRootPath() {
            const string registryPath = @"SOFTWARE\eXpressApp Framework\v7.1";
            RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath);
            string path = "";
            if (key != null) {
                path = key.GetValue("RootDirectory") as string;
                if (path == null)
                    throw new Exception(string.Format(@"Couldn't find ""RootDirectory"" string value in registry key ""{0}""", registryPath));
                path = path.Trim();
            }
            else
                throw new Exception(string.Format(@"Couldn't find registry key ""{0}""", registryPath));
            return path;
        }

        protected override string MatchPatcher(Match match) {
            string s = match.ToString();
            // The {0} quantifier in the second pattern makes its folder group match nothing, and
            // it has no InstallPath group, so only the dll name is renamed for its matches.
            string[] regExStrings = new string[2] {
                @"(<HintPath>(?<InstallPath>[^<]*)Sources\\DevExpress.DLL\\(?<AssemblyName>DevExpress.[\w\.^\\]+).dll[^<]*</HintPath>)+",
                @"(<HintPath>([^<]*\\Sources\\DevExpress.DLL\\){0}[^<]*(?<AssemblyName>DevExpress.[\w\.^\\]+).dll[^<]*</HintPath>)+"
            };
            foreach (string regExString in regExStrings) {
                // The inner patterns reuse the same RegexOptions as the outer match.
                Regex re1 = new Regex(regExString, RegexOptions);
                foreach (Match match1 in re1.Matches(match.ToString())) {
                    string hintPathMatch = match1.ToString();
                    try {
                        string installPath = match1.Groups["InstallPath"].Value;
                        if (installPath != null && installPath != "") {
                            string rootPath = GetRootPath();
                            hintPathMatch = hintPathMatch.Replace(installPath, rootPath);
                        }
                    }
                    catch { }
                    string oldVersion = match1.Groups["AssemblyName"].Value;
                    if (oldVersion != null && oldVersion != "") {
                        string newVersion = FileUpdaterHelper.GetValidAssemblyName(oldVersion);
                        hintPathMatch = hintPathMatch.Replace(oldVersion, newVersion);
                    }
                    string value = match.Groups["AssemblyName"].Value;
                    string validAssemblyName = FileUpdaterHelper.GetValidAssemblyName(value);
                    // Only the part before the first comma of the outer Reference's valid name is
                    // kept; it replaces the inner match's assembly name throughout the Reference
                    // text.
                    string[] del = validAssemblyName.Split(',');
                    s = s.Replace(match1.ToString(), hintPathMatch);
                    s = s.Replace(match1.Groups["AssemblyName"].Value, del[0]);
                    // Collapses a doubled version suffix such as "v9.1.v9.1" left by the replacements
                    // above into a single one.
                    s = s.Replace(FileUpdaterHelper.Version + "." + FileUpdaterHelper.Version, FileUpdaterHelper.Version);
                }
            }
            return s;
        }
    }
}
