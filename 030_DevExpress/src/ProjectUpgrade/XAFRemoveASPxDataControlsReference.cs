/*
 * Deletes project Reference elements and config add elements whose assembly name contains
 * DevExpress.Web.ASPxDataControls, and returns all other matches unchanged. Both patterns capture
 * AssemblyName, so one MatchPatcher handles .config, .csproj and .vbproj text alike.
 */
namespace DevExpress.ProjectUpgrade {
    using System;
    using System.Text.RegularExpressions;
    
    public class XAFRemoveASPxDataControlsReference: RegExFileUpdater {
        protected override string[] GetRegExStrings() {
            string asmBodyRegEx =
                @"<Reference\s+Include=""(?<AssemblyName>[^""]*)""\s*(?:/>|>" +
                @"[\s\S]*?" +
                @"</Reference>)";
            string configRegEx = @"<add[^>]+assembly=""(?<AssemblyName>[^""]+)""[^>]*>";
            return new string[] { asmBodyRegEx, configRegEx };
        }
        protected override string MatchPatcher(Match match) {
            string asmName = match.Groups["AssemblyName"].Value;
            // A case-sensitive substring test, so fully qualified names with version and token
            // details are removed as well.
            if(asmName.IndexOf(@"DevExpress.Web.ASPxDataControls") != -1) {
                return "";
            }
            return match.ToString();
        }
        public override string[] ProcessedExtensions {
            get {
                return new string[] { "config", "csproj", "vbproj" }; }
        }
    }
}
