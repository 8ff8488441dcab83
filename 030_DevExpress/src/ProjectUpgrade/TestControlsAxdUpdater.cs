/*
 * In .config files, finds add elements whose path is TestControls.axd and rewrites the assembly
 * part of their type attribute with FileUpdaterHelper.GetValidAssemblyName, leaving the rest of
 * the element as it was.
 */
namespace DevExpress.ProjectUpgrade {
    using System;
    using System.Text.RegularExpressions;
    
    public class TestControlsAxdUpdater : RegExFileUpdater {
        protected override string[] GetRegExStrings() {
            return new string[] {
                @"<add[^>]+path=""TestControls\.axd""[^>]+type=""[^,""]+,?\s*(?<AssemblyName>[^""\s]+)?""[^>]+>"
            };
        }

        public override string[] ProcessedExtensions {
            get {
                return new string[] { "config" };
            }
        }
        protected override string MatchPatcher(Match match) {
            String result = match.Value;
            String assemblyName = match.Groups["AssemblyName"].Value;
            // A type value without a comma leaves AssemblyName empty, because the type-name part
            // takes all the text, and such an element is returned unchanged.
            if(!string.IsNullOrEmpty(assemblyName)) {
                result = result.Replace(assemblyName, FileUpdaterHelper.GetValidAssemblyName(assemblyName));
            }
            return result;
        }
    }
}
