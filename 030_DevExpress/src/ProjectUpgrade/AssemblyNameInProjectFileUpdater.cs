/*
 * Rewrites assembly names in csproj and vbproj text. Each of the seven reference and library-name
 * patterns is applied in turn, case-insensitively, and every match goes to the shared reference
 * patcher with this run's parameters. The patcher renames the assembly, may strip hint paths, and
 * updates version and token.
 */
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
    public class AssemblyNameInProjectFileUpdater : RegExFileUpdater {
        protected readonly ConversionParameters Parameters;
        public AssemblyNameInProjectFileUpdater(ConversionParameters parameters) {
            Parameters = parameters;
        }
        protected override RegexOptions RegexOptions {
            get { return RegexOptions.IgnoreCase | RegexOptions.Singleline; }
        }
        protected override string MatchPatcher(System.Text.RegularExpressions.Match match) {
            return FileUpdaterHelper.ReferenceMatchPatcher(match, Parameters);
        }
        public override string[] ProcessedExtensions {
            get { return new string[] { "csproj", "vbproj" }; }
        }

        /// <summary>
        /// Each later pattern in this list runs on text already rewritten by the earlier ones.
        /// </summary>
        protected override string[] GetRegExStrings() {
            return new string[] { RegExConst.RegExReference7xAssemblyName,
                                      RegExConst.RegExReference8xAssemblyName,
                                      RegExConst.RegExClickOnceAssemblyName,
                                      RegExConst.RegExLibraryAssemblyName7x1,
                                      RegExConst.RegExLibraryAssemblyName7x2,
                                      RegExConst.RegExLibraryAssemblyName8x1,
                                      RegExConst.RegExLibraryAssemblyName8x2
                                  };
        }
    }
}
