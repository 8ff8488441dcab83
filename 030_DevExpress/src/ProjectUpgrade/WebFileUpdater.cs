/*
 * Updaters for ASP.NET pages and web.config. ASPxFileUpdater and WebConfigFileUpdater share a base
 * that sends each Register directive or add-element match to the shared reference patcher. The two
 * other classes rewrite only Register directives that already carry the current suffix. The mover
 * switches such a directive to another assembly, and the charts patcher changes its registered
 * namespace.
 */
using System;

namespace DevExpress.ProjectUpgrade {
	public abstract class WebFileUpdater : RegExFileUpdater {
		public readonly ConversionParameters Parameters;
		protected WebFileUpdater(ConversionParameters _Parameters) {
			Parameters = _Parameters;
		}
		protected override System.Text.RegularExpressions.RegexOptions RegexOptions {
			get { return System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline; }
		}
		protected override string MatchPatcher(System.Text.RegularExpressions.Match match) {
			return FileUpdaterHelper.ReferenceMatchPatcher(match, Parameters);
		}
	}

	public class ASPxFileUpdater : WebFileUpdater {
		public ASPxFileUpdater(ConversionParameters parameters) : base(parameters) { }
		protected override string[] GetRegExStrings() {
			return new string[] { RegExConst.RegExASPX2002 };
		}
		public override string[] ProcessedExtensions {
			get { return new string[] { "aspx", "ascx", "master", "skin" }; }
		}
	}
    public class WebConfigFileUpdater : WebFileUpdater {
        public WebConfigFileUpdater(ConversionParameters parameters) : base(parameters) { }
        protected override string[] GetRegExStrings() {
            // The second pattern catches handler entries that name a DevExpress type, capturing
            // the assembly name after the type's first comma.
            return new string[] { RegExConst.RegExWebConfig2005, RegExConst.RegExWebConfig2005typeForHttpHandler};
        }
        public override string[] ProcessedExtensions {
            get { return new string[] { "config" }; }
        }
    }
    public class WebRegisteredClassesFromOneAssemblyToAnotherMover : RegExFileUpdater {
        public readonly string OldLocationFormat;
        public readonly string NewLocationFormat;
        /// <summary>
        /// Both locations are format strings with {0} for the version suffix. The old one is
        /// escaped into the search pattern, and the new one is substituted into matches.
        /// </summary>
        public WebRegisteredClassesFromOneAssemblyToAnotherMover(string oldLocation, string newLocation) {
            OldLocationFormat = oldLocation;
            NewLocationFormat = newLocation;
        }
        protected override System.Text.RegularExpressions.RegexOptions RegexOptions {
            get { return System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline; }
        }
        protected override string[] GetRegExStrings() {
            // After the old name, only an optional comma part and the closing quote may follow, so
            // a longer name that starts with it is not matched.
            return new string[] {@"<%@\s+Register\s+Assembly=""" + 
                FileUpdaterHelper.ConvertFormatToRegEx(OldLocationFormat) +
                @"(,[^""]+)?""[^>]*%>"};
        }
        protected override string MatchPatcher(System.Text.RegularExpressions.Match match) {
            string res = match.ToString();
            // Plain string replacement changes every occurrence of the old name within the
            // directive, not only the Assembly value.
            res = res.Replace(FileUpdaterHelper.ConvertFormatToName(OldLocationFormat), FileUpdaterHelper.ConvertFormatToName(NewLocationFormat));
            return res;
        }
        public override string[] ProcessedExtensions {
            get { return new string[] { "aspx", "ascx", "master", "skin" }; }
        }
    }
    public class WebChartsRegisteredNamespacesPatcher : RegExFileUpdater {
        protected override System.Text.RegularExpressions.RegexOptions RegexOptions {
            get { return System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline; }
        }
        protected override string[] GetRegExStrings() {
            // Matches only the current UI assembly with Namespace and TagPrefix following in this
            // order with these exact values. It too must run after the version upgrade.
            return new string[] {@"<%@\s+Register\s+Assembly=""" + 
                FileUpdaterHelper.ConvertFormatToRegEx("DevExpress.XtraCharts.{0}.UI") +
                @"(,[^""]+)?""\s*Namespace=""DevExpress.XtraCharts""\s*TagPrefix=""dxchartsui""\s*%>"};
        }
        protected override string MatchPatcher(System.Text.RegularExpressions.Match match) {
            string res = match.ToString();
            // Only the namespace value changes. The surrounding quotes are part of the search
            // text, so the assembly name, which continues past XtraCharts, is left alone.
            res = res.Replace(@"""DevExpress.XtraCharts""", @"""DevExpress.XtraCharts.Web""");
            return res;
        }
        public override string[] ProcessedExtensions {
            get { return new string[] { "aspx", "ascx", "master", "skin" }; }
        }
    }
    
}
