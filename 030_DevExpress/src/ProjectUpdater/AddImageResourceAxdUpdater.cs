/*
 * Adds an ImageResource.axd handler entry to the httpHandlers section of config files unless one
 * is already there. The regex captures each <add> element inside <httpHandlers>. The patcher
 * returns the match untouched if any capture mentions ImageResource.axd, and otherwise appends the
 * new element after the existing ones.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater
{
    public class AddImageResourceAxdUpdater : RegExFileUpdater
    {
        protected override string[] GetRegExStrings()
        {
            return new string[] { @"<httpHandlers>[^<]*(?<Handlers>(?<Handler><add[^>]*>[^<]*)*)</httpHandlers>" };
        }

        public override string[] ProcessedExtensions { get { return new string[] { "config" }; } }

        protected override string MatchPatcher(Match match)
        {
            var handlerCaptures = match.Groups["Handler"].Captures;
            foreach (Capture cap in handlerCaptures)
            {
                if (cap.Value.Contains("ImageResource.axd"))
                {
                    return match.Value;
                }
            }
            var insertPart = "<add verb=\"*\" path=\"ImageResource.axd\" type=\"DevExpress.ExpressApp.Web.ImageResourceHttpHandler\"/>";
            insertPart += Environment.NewLine;
            var part = match.Groups["Handlers"].Value;
            // With no handlers the section is rebuilt, which drops any whitespace that stood
            // between the tags.
            if (string.IsNullOrEmpty(part)) {
                return string.Format("<httpHandlers>{0}</httpHandlers>", insertPart);
            }
            else {
                return match.Value.Replace(part, part + insertPart);
            }
        }
    }
}
