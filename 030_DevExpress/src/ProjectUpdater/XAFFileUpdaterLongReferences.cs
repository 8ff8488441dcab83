/*
 * Matches each Reference element in csproj and vbproj files, whether self-closing or holding
 * simple child elements. Each match goes to XafFileUpdaterHelper.ReferenceMatchPatcher together
 * with the conversion parameters.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpdater {
    // update .NET assembly references in csproj files
    public class XAFFileUpdaterLongReferences : RegExFileUpdater {
        /// <summary>
        /// Set once by the constructor and passed to the shared patcher, which reads its public key
        /// token.
        /// </summary>
        protected readonly ConversionParameters Parameters;
        protected override string[] GetRegExStrings() {
            return new string[1] {
@"<Reference\s+Include=""(?<AssemblyName>[^""]+)""[^<>]*((/>)|(>((\s*<\w+>[^<>]*</\w+>)*\s*)</Reference>))"
            };
        }
        protected override string MatchPatcher(Match match) {
            return XafFileUpdaterHelper.ReferenceMatchPatcher(Parameters, match);
        }
        public XAFFileUpdaterLongReferences(ConversionParameters parameters) {
            Parameters = parameters;
        }
        public override string[] ProcessedExtensions { get { return new String[] { "csproj", "vbproj" }; } }
    }
}
