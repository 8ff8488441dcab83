/*
 * Applies the assembly-alias pattern to resx text and sends each match to the shared reference
 * patcher. Every occurrence of the old Name value in the element, the alias included, is mapped
 * and given a new version.
 */
namespace DevExpress.ProjectUpgrade {
    public class ResourceFileAliasesPatcher : RegExFileUpdater {
        protected readonly ConversionParameters Parameters;
        public ResourceFileAliasesPatcher(ConversionParameters parameters) {
            Parameters = parameters;
        }

        public override string[] ProcessedExtensions {
            get { return new string[] { "resx" }; }
        }

        protected override string[] GetRegExStrings() {
            return new string[] { RegExConst.RegExResourceAssemblyAlias };
        }

        protected override string MatchPatcher(System.Text.RegularExpressions.Match match) {
            return FileUpdaterHelper.ReferenceMatchPatcher(match, Parameters);
        }
    }
}
