/*
 * Removes Reference elements in vbproj and csproj files, self-closing or with children, when the
 * assembly name contains DevExpress.Persistent.Validation. Each such match is replaced with an
 * empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
    public class RemovePersistentValidationReference : RegExFileUpdater {
        /// <summary>
        /// Singleline makes a dot match newlines; the lazy [\s\S]*? in the pattern stops at the
        /// first closing Reference tag.
        /// </summary>
        protected override RegexOptions RegexOptions {
            get {
                return RegexOptions.Singleline;
            }
        }

        protected override string[] GetRegExStrings() { return new string[1] {
@"<Reference\s+Include=""(?<AssemblyName>[^""]*)""\s*(?:/>|>[\s\S]*?</Reference>)"
        }; }
        public override string[] ProcessedExtensions { get { return new string[] { "vbproj", "csproj" }; } }

        protected override string MatchPatcher(Match match) {
            string assemblyName = match.Groups["AssemblyName"].Value;
            if (assemblyName.IndexOf("DevExpress.Persistent.Validation") != -1)
                return "";
            return match.ToString();
        }
    }
}
