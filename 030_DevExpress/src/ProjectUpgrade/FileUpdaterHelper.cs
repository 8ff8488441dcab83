/*
 * Maps old assembly names to current names and rewrites matched reference text to use them.
 * ReferenceMatchPatcher is the entry point used by the regex updaters. It cuts comma-separated
 * qualifiers from the captured name and maps the name with GetValidAssemblyName. When the name
 * changes or is upgradable, it replaces the name in the match, may drop hint paths, then rewrites
 * Version and PublicKeyToken. The Format helpers fill a {0} placeholder with the version suffix.
 */
using System;

namespace DevExpress.ProjectUpgrade {
    public class FileUpdaterHelper {
        public const string Version = AssemblyInfo.VSuffixWithoutSeparator;
        public const string FullVersion = AssemblyInfo.Version;
        /// <summary>
        /// The framework's assemblies get the version given by /XV:, else the suite's.
        /// </summary>
        public static string XAFVersion {
            get { return ConversionParameters.XafVersion.Length > 0 ? ConversionParameters.XafVersion : FullVersion; }
        }
        const string XPOProvidersName = "DevExpress.Xpo." + Version + ".Providers";
        const string WebDumpName = "DevExpress.Web." + Version;

        static string[] XPOProviders = new string[] {
            "DevExpress.Xpo.Advantage",
            "DevExpress.Xpo.Asa",
            "DevExpress.Xpo.Ase",
            "DevExpress.Xpo.DB2",
            "DevExpress.Xpo.Firebird",
            "DevExpress.Xpo.MySql",
            "DevExpress.Xpo.Oracle",
            "DevExpress.Xpo.PervasiveSql",
            "DevExpress.Xpo.PostgreSql",
            "DevExpress.Xpo.VistaDB"
        };
        /// <summary>
        /// Expects an already lowercased name and needs an exact match, so a name with a suffix or
        /// comma part does not count.
        /// </summary>
        public static bool IsXPOProviderAssembly(string assemblyName) {
            foreach(string xpoProvider in XPOProviders) {
                if(assemblyName == xpoProvider.ToLower()) {
                    return true;
                }
            }
            return false;
        }
        static string[] WebDumpOldNames = new string[] {
            "DevExpress.Web.ASPxTitleIndex",
            "DevExpress.Web.ASPxControls",
            "DevExpress.Web.ASPxTabControl",
            "DevExpress.Web.ASPxSiteMapControl",
            "DevExpress.Web.ASPxPopupControl",
            "DevExpress.Web.ASPxNewsControl",
            "DevExpress.Web.ASPxNavBar",
            "DevExpress.Web.ASPxMenu",
            "DevExpress.Web.ASPxLibrary",
            "DevExpress.Web.ASPxClasses"
        };
        /// <summary>
        /// Uses a prefix test instead, so suffixed names such as devexpress.web.aspxmenu.v7 also
        /// count. The caller must pass the name already lowercased.
        /// </summary>
        public static bool IsWebDumpAssembly(string assemblyName) {
            foreach(string webDumpOldName in WebDumpOldNames) {
                if(assemblyName.StartsWith(webDumpOldName.ToLower())) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Lowercases internally, so any case is accepted. Only names under the devexpress. prefix
        /// qualify, minus the listed families; aspxgrid names are excluded, but aspxgridview names
        /// are kept.
        /// </summary>
        public static bool IsUpgradable(string assemblyName) {
            assemblyName = assemblyName.ToLower();
            if(!assemblyName.StartsWith("devexpress.")) return false;
            if(assemblyName.StartsWith("devexpress.web.aspxdatacontrols")) return false;
            if(assemblyName.StartsWith("devexpress.web.aspxgrid") && (!assemblyName.StartsWith("devexpress.web.aspxgridview")))
                return false;     
            if(assemblyName.StartsWith("devexpress.coderush.")) return false;
            if(assemblyName.StartsWith("devexpress.dxcore.")) return false;
            return true;
        }

        /// <summary>
        /// The merged provider and web names are checked first and returned without the rules
        /// below. Examples: "DevExpress.XtraGrid.v7.3" gives "DevExpress.XtraGrid.v9.1",
        /// "DevExpress.XtraGrid.Design" gives "DevExpress.XtraGrid.v9.1.Design", and
        /// "DevExpress.Data" gives "DevExpress.Data.v9.1".
        /// </summary>
        public static string GetValidAssemblyName(string assemblyName) {
            string loweredAssemblyName = assemblyName.ToLower();
            if(IsXPOProviderAssembly(loweredAssemblyName)) {
                return XPOProvidersName;
            }
            if(IsWebDumpAssembly(loweredAssemblyName)) {
                return WebDumpName;
            }
            if(IsUpgradable(assemblyName)) {
                if(loweredAssemblyName.StartsWith("devexpress.web.aspxgrid2")) {
                    assemblyName = assemblyName.Remove("devexpress.web.aspxgrid2".Length - 1, 1);
                }
                // Dropping the character at the prefix length minus one removes the trailing 2.
                // For example, DevExpress.Xpo2 becomes DevExpress.Xpo and then, through the final
                // else branch, gets a dot and Version appended.
                if(loweredAssemblyName.StartsWith("devexpress.xpo2")) {
                    assemblyName = assemblyName.Remove("devexpress.xpo2".Length - 1, 1);
                }
                // A name that already has a vN.N suffix gets every such suffix swapped for
                // Version. Otherwise the first rule that applies is used. First, every 3, or else
                // every 4, becomes a dot plus Version, so DevExpress.XtraGrid3 becomes
                // DevExpress.XtraGrid. followed by Version. Next, Version is inserted before
                // .Design. Any other name gets a dot and Version appended.
                if(System.Text.RegularExpressions.Regex.IsMatch(assemblyName, RegExConst.VersionRegEx)){
                    assemblyName = System.Text.RegularExpressions.Regex.Replace(assemblyName, RegExConst.VersionRegEx, Version,
                        System.Text.RegularExpressions.RegexOptions.Singleline);
                } else if(assemblyName.IndexOf("3") != -1) {
                    assemblyName = assemblyName.Replace("3", "." + Version);
                } else if(assemblyName.IndexOf("4") != -1) {
                    assemblyName = assemblyName.Replace("4", "." + Version);
                } else if(assemblyName.IndexOf(".Design") != -1) {
                    assemblyName = assemblyName.Replace(".Design", "." + Version + ".Design");
                } else {
                    assemblyName += "." + Version;
                }
            }
            return assemblyName;
        }
        public static bool IsSubjectForMinorUpgrade(string assemblyName) {
            return IsUpgradable(assemblyName);
        }

        /// <summary>
        /// Returns the text before the first comma, so "DevExpress.Data, Culture=neutral" gives
        /// "DevExpress.Data". A name without a comma is returned whole.
        /// </summary>
        private static string ExtractPartialName(string fullName) {
            int index = fullName.IndexOf(',');
            if(index < 0)
                return fullName;
            return fullName.Substring(0, index);
        }

        public static string ReferenceMatchPatcher(System.Text.RegularExpressions.Match match, ConversionParameters parameters) {
            System.Text.RegularExpressions.Group group = match.Groups["AssemblyName"];
            string orignialFullName = group.Value;

            string originalName = ExtractPartialName(orignialFullName);
            string upgradedName = FileUpdaterHelper.GetValidAssemblyName(originalName); 
            string res = match.ToString();
            // An upgradable name is still patched when the mapping leaves it unchanged, so its
            // version and token are refreshed. A name that maps to itself and is not upgradable is
            // returned exactly as matched.
            if(originalName != upgradedName || FileUpdaterHelper.IsSubjectForMinorUpgrade(upgradedName)) { // the name is to be changed
                // The old name becomes a case-insensitive pattern with its dots escaped, so every
                // occurrence in the matched text is replaced, including one inside a HintPath.
                res = System.Text.RegularExpressions.Regex.Replace(res, originalName.Replace(".", @"\."), upgradedName,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);                
                // Both hint-path forms are tried because the match may come from either project
                // layout. The surrounding whitespace stays in place.
                if(parameters.HintPathBehavior == HintPathBehavior.Remove) {
                    res = System.Text.RegularExpressions.Regex.Replace(res, RegExConst.RegExReferenceHint7x, "",
                        System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    res = System.Text.RegularExpressions.Regex.Replace(res, RegExConst.RegExReferenceHint8x, "",
                        System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                res = UpgradeVersionUndToken(parameters, upgradedName, res);
            }
            return res;
        }

        public static string UpgradeVersionUndToken(ConversionParameters parameters, string name, string res) {
            // Every Version field in the text is set to FullVersion, whatever its old value. The
            // token is replaced only when a forced token is set and the name is not one of the two
            // skin families, and only where a PublicKeyToken field already exists.
            res = System.Text.RegularExpressions.Regex.Replace(res, @",\s*Version\s*=\s*[\w\.]+",
                ", Version=" + FileUpdaterHelper.FullVersion, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if(parameters.ForcedPublicKeyToken.Length > 0 && CanPatchPublicKeyToken(name)) {
                res = System.Text.RegularExpressions.Regex.Replace(res, @",\s*PublicKeyToken\s*=\s*[\w]+",
                    ", PublicKeyToken=" + parameters.ForcedPublicKeyToken, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return res;
        }

        private static bool CanPatchPublicKeyToken(string name) {
            string lowerName = name.ToLower();
            if(lowerName.StartsWith("devexpress.bonusskins")) {
                return false;
            }
            if(lowerName.StartsWith("devexpress.officeskins")) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills {0} with the Version suffix. For example, "DevExpress.XtraCharts.{0}.UI" becomes
        /// that name with Version in place of {0}. ConvertFormatToRegEx then escapes the dots so
        /// the name can be put into a pattern.
        /// </summary>
        public static string ConvertFormatToName(string format) {
            return string.Format(format, Version);
        }
        public static string ConvertFormatToRegEx(string format) {
            return ConvertFormatToName(format).Replace(".", "\\.");
        }
    }
}
