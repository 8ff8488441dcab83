/*
 * In csproj and vbproj files, finds Reference elements and rewrites them through
 * XafFileUpdaterHelper.ReferenceMatchPatcher, passing along the ConversionParameters given to the
 * constructor. The patcher keeps the Include value only up to its first comma, maps that name with
 * FileUpdaterHelper.GetValidAssemblyName, and edits the element when the name changes or
 * FileUpdaterHelper.IsSubjectForMinorUpgrade accepts the new name. For DevExpress.Persistent and
 * DevExpress.ExpressApp names it also sets Version to FileUpdaterHelper.XAFVersion and
 * PublicKeyToken to the forced token. IsUpgradable is a separate prefix check on names.
 */
namespace DevExpress.ProjectUpgrade {
    using System;
    using System.Text.RegularExpressions;
    public class XAFFileUpdaterLongReferences : RegExFileUpdater {
        /// <summary>
        /// Supplies the ForcedPublicKeyToken that the patcher writes into XAF references.
        /// </summary>
        protected readonly ConversionParameters Parameters;
        /// <summary>
        /// A Reference either closes itself or holds only simple child elements of the form tag,
        /// text, closing tag, separated by whitespace.
        /// </summary>
        protected override string[] GetRegExStrings() {
            return new string[] {
                @"<Reference\s+Include=""(?<AssemblyName>[^""]+)""[^<>]*((/>)|(>((\s*<\w+>[^<>]*</\w+>)*\s*)</Reference>))"
            };
        }
        protected override string MatchPatcher(Match match) {
            return XafFileUpdaterHelper.ReferenceMatchPatcher(Parameters, match);
        }
        public XAFFileUpdaterLongReferences(ConversionParameters parameters) {
            this.Parameters = parameters;
        }
        public override string[] ProcessedExtensions {
            get { return new string[] { "csproj", "vbproj" }; }
        }
    }

    public static class XafFileUpdaterHelper {
        /// <summary>
        /// Lowercasing first makes the three prefix tests ignore case.
        /// </summary>
        public static bool IsUpgradable(string assemblyName) {
            assemblyName = assemblyName.ToLower();
            if(assemblyName.StartsWith("devexpress.expressapp")) {
                return true;
            }
            else if(assemblyName.StartsWith("devexpress.persistent")) {
                return true;
            }
            else if(assemblyName.StartsWith("devexpress.workflow")) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// For example, "DevExpress.ExpressApp, Version=1.0" yields "DevExpress.ExpressApp", and a
        /// value with no comma is returned whole.
        /// </summary>
        private static string ExtractPartialName(string fullName) {
            int n = fullName.IndexOf(',');
            if(n < 0) {
                return fullName;
            }
            return fullName.Substring(0, n);
        }
        public static string ReferenceMatchPatcher(ConversionParameters parameters, Match match) {
            Group assemblyGroup = match.Groups["AssemblyName"];
            string oldAssemblyNameSet = assemblyGroup.Value;
            string assemblyNameString = assemblyGroup.Value;
            string oldName = ExtractPartialName(assemblyNameString);
            string newName = FileUpdaterHelper.GetValidAssemblyName(oldName);
            string result = match.ToString();

            if(oldName != newName || FileUpdaterHelper.IsSubjectForMinorUpgrade(newName)) {
                // Dots are escaped so the old name matches literally, in any case, wherever it
                // appears in the element.
                result = Regex.Replace(result, oldName.Replace(".", "\\."), newName, RegexOptions.IgnoreCase);
                if(newName.StartsWith("DevExpress.Persistent") || newName.StartsWith("DevExpress.ExpressApp")) {
                    string xafVersion = FileUpdaterHelper.XAFVersion;
                    string xafPublicKeyToken = parameters.ForcedPublicKeyToken;
                    // Any existing Version and PublicKeyToken entries are overwritten; elements
                    // lacking them gain none.
                    result = Regex.Replace(result, @",\s*Version\s*=\s*[\w\.]+", ", Version=" + xafVersion, RegexOptions.IgnoreCase);
                    result = Regex.Replace(result, @",\s*PublicKeyToken\s*=\s*[\w]+", ", PublicKeyToken=" + xafPublicKeyToken, RegexOptions.IgnoreCase);
                }
                result = Regex.Replace(result, oldAssemblyNameSet, newName, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            }
            return result;
        }
    }
}
