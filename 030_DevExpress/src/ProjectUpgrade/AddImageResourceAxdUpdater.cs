/*
 * In .config files that reference a DevExpress.ExpressApp.Web assembly through an add element,
 * makes sure the httpHandlers section registers an ImageResource.axd handler. DoProcess checks for
 * that reference with HasXaf and only then hands the text to the base DoProcess. The single
 * pattern captures the whole httpHandlers section, and MatchPatcher appends the handler unless
 * some existing add element already mentions ImageResource.axd.
 */
namespace DevExpress.ProjectUpgrade {
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    public class AddImageResourceAxdUpdater : RegExFileUpdater {
        protected override string[] GetRegExStrings() {
            return new string[] {
                @"<httpHandlers>[^<]*" +
                    @"(?<Handlers>(?<Handler><add[^>]*>[^<]*)*)" +
                    @"</httpHandlers>"
            };
        }
        public override string[] ProcessedExtensions {
            get {
                return new string[] { "config" };
            }
        }

        protected override string DoProcess(string text) {
            // Text without the XAF web assembly reference is returned unchanged.
            if(HasXaf(text)) {
                return base.DoProcess(text);
            }
            return text;
        }

        private bool HasXaf(string text) {
            string dllName = FileUpdaterHelper.ConvertFormatToRegEx("DevExpress.ExpressApp.Web.{0}");

            // The assembly name may be followed by comma-separated details such as a version, and
            // the test ignores case.
            if(Regex.IsMatch(text, string.Format(@"\s*<add[^>]+assembly\s*=\s*""{0}(,[^""]+)?""[^>]*>", dllName), RegexOptions.IgnoreCase)) {
                return true;
            }
            return false;
        }

        protected override string MatchPatcher(Match match) {
            // Handler has one capture per add element in the section, each including the text that
            // follows it up to the next tag.
            CaptureCollection captures = match.Groups["Handler"].Captures;

            foreach(Capture capture in captures) {
                // An existing ImageResource.axd entry leaves the section as it is, so running the
                // updater again adds no duplicate.
                if(capture.Value.Contains(@"ImageResource.axd")) {
                    return match.Value;
                }
            }
            string newHandler = @"<add verb=""*"" path=""ImageResource.axd"" type=""DevExpress.ExpressApp.Web.ImageResourceHttpHandler""/>" +
                Environment.NewLine;

            string handlersString = match.Groups["Handlers"].Value;
            // An empty Handlers group cannot be the target of string.Replace, because an empty
            // search string throws, so the section is rebuilt around the new handler instead.
            if(string.IsNullOrEmpty(handlersString)) {
                return String.Format(@"<httpHandlers>{0}</httpHandlers>", newHandler);
            }
            // Placing the new handler after the captured add elements puts it just before the
            // closing httpHandlers tag.
            return match.Value.Replace(handlersString, handlersString + newHandler);
        }
    }
}
