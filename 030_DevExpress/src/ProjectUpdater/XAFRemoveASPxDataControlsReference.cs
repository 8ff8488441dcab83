/*
 * Deletes project Reference elements and config <add assembly> elements whose assembly name
 * contains DevExpress.Web.ASPxDataControls, in config, csproj and vbproj files.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater
{
    public class XAFRemoveASPxDataControlsReference : RegExFileUpdater
    {
        protected override string[] GetRegExStrings() {
            return new String[2] {
@"<Reference\s+Include=""(?<AssemblyName>[^""]*)""\s*(?:/>|>[\s\S]*?</Reference>)",@"<add[^>]+assembly=""(?<AssemblyName>[^""]+)""[^>]*>"
            };
        }

        protected override string MatchPatcher(Match match) {
            string assemblyName = match.Groups["AssemblyName"].Value;
            // A case-sensitive substring test, so full names with version and token also match;
            // returning an empty string removes the element.
            if (assemblyName.IndexOf("DevExpress.Web.ASPxDataControls") != -1) return "";
            else return match.ToString();
        }

        public override string[] ProcessedExtensions { get { return new String[] { "config", "csproj", "vbproj" }; } }
    }
}
