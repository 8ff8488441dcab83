/*
 * Deletes matching <add> elements whose path is TestControls.axd from config files by replacing
 * each match with an empty string.
 */
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade
{
    public class RemoveTestControlsAxd : RegExFileUpdater
    {
        protected override string[] GetRegExStrings()
        {
            return new string[] {
            @"<add[^>]+path=""TestControls\.axd""[^>]+>"
        };
        }
        public override string[] ProcessedExtensions { get { return new string[] { "config" }; } }
        protected override string MatchPatcher(Match match)
        {
            return "";
        }
    }
}
