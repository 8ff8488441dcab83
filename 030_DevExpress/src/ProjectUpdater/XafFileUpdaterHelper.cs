/*
 * Rewrites DevExpress assembly references for the project and config updaters.
 * ReferenceMatchPatcher cuts the AssemblyName group to the text before its first comma and asks
 * FileUpdaterHelper for the valid name. It changes the matched text only when that name differs or
 * is due a minor upgrade. IsUpgradable is a standalone prefix test.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater {
    public static class XafFileUpdaterHelper {
        /// <summary>
        /// Case-insensitive prefix test for names starting with devexpress.expressapp,
        /// devexpress.persistent or devexpress.workflow.
        /// </summary>
        public static bool IsUpgradable(string assemblyName) {
            assemblyName = assemblyName.ToLower();
            if (assemblyName.StartsWith("devexpress.expressapp")) {
                return true;
            }
            if (assemblyName.StartsWith("devexpress.persistent")) {
                return true;
            }
            if (assemblyName.StartsWith("devexpress.workflow")) {
                return true;
            }
            return false;
        }
        static string ExtractPartialName(string fullName) {
            int firstCommaIndex = fullName.IndexOf(',');
            if (firstCommaIndex < 0)
                return fullName;
            return fullName.Substring(0, firstCommaIndex);
        }
        public static string ReferenceMatchPatcher(ConversionParameters parameters, Match match) {
            Group assemblyNameGroup = match.Groups["AssemblyName"];
            string previousName = assemblyNameGroup.Value;
            string previousStrong1 = assemblyNameGroup.Value;
            string assemblyShortPiece = ExtractPartialName(previousStrong1);
            string newAssembly = FileUpdaterHelper.GetValidAssemblyName(assemblyShortPiece);
            string result = match.ToString();
            if (assemblyShortPiece != newAssembly || FileUpdaterHelper.IsSubjectForMinorUpgrade(newAssembly)) {
                // Dots are escaped so the short name matches literally, in any case, everywhere in
                // the element.
                result = Regex.Replace(result, assemblyShortPiece.Replace(".", @"\."), newAssembly, RegexOptions.IgnoreCase);
                if (newAssembly.StartsWith("DevExpress.Persistent") || newAssembly.StartsWith("DevExpress.ExpressApp")) {
                    string fallbackVersion = "8.2.4.4816";
                    string fallbackToken = parameters.ForcedPublicKeyToken;
                    // When the default token is in force a fixed token is used instead; both the
                    // token and the fixed version then overwrite every Version and PublicKeyToken
                    // pair in the text.
                    if (parameters.ForcedPublicKeyToken == ConversionParameters.GetDefaultPublicKeyToken()) {
                        fallbackToken = "5377c8e3b72b4073";
                    }
                    result = Regex.Replace(result, @",\s*Version\s*=\s*[\w\.]+", ", Version=" + fallbackVersion, RegexOptions.IgnoreCase);
                    result = Regex.Replace(result, @",\s*PublicKeyToken\s*=\s*[\w]+", ", PublicKeyToken=" + fallbackToken, RegexOptions.IgnoreCase);
                }
                // For a full name, the original text is also replaced, used as a pattern with
                // whitespace ignored.
                if (previousName != assemblyShortPiece)
                    result = Regex.Replace(result, previousName, newAssembly, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            }
            return result;
        }
    }
}
