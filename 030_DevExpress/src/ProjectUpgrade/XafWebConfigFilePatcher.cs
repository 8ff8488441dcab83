/*
 * Applies the shared reference rewriting of XafFileUpdaterHelper to <add> elements with an
 * assembly attribute in config files. The ConversionParameters are forwarded by the constructor to
 * the WebFileUpdater base.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
    public class XafWebConfigFilePatcher : WebFileUpdater {
        public XafWebConfigFilePatcher(ConversionParameters parameters)
            : base(parameters) {
        }
        protected override string[] GetRegExStrings() {
            return new String[1] {
@"<add[^>]+assembly=""(?<AssemblyName>[^""]+)""[^>]*>"
            };
        }
        public override string[] ProcessedExtensions { get { return new string[] { "config" }; } }
        protected override string MatchPatcher(Match match) {
            return XafFileUpdaterHelper.ReferenceMatchPatcher(Parameters, match);
        }
    }
}
