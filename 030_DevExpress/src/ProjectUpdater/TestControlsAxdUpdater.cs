/*
 * In config files, finds a TestControls.axd handler element and replaces the assembly name after
 * the type's comma with the name from FileUpdaterHelper.GetValidAssemblyName.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater {
    // updates the TestControls.axd <add> element in the web.config file
    public class TestControlsAxdUpdater : RegExFileUpdater {
        protected override string[] GetRegExStrings() {
            return new string[] { @"<add[^>]+path=""TestControls\.axd""[^>]+type=""[^,""]+,?\s*(?<AssemblyName>[^""\s]+)?""[^>]+>" };
        }
        public override string[] ProcessedExtensions { get { return new string[] { "config" }; } }
        protected override string MatchPatcher(Match match) {
            var result = match.Value;
            var name = match.Groups["AssemblyName"].Value;
            // AssemblyName is optional in the pattern, so a type with no assembly part leaves the
            // element unchanged.
            if (!string.IsNullOrEmpty(name)) {
                result = result.Replace(name, FileUpdaterHelper.GetValidAssemblyName(name));
            }
            return result;
        }
    }
}
