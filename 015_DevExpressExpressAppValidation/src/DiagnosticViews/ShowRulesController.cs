/*
 * Adds a diagnostic entry captioned Rules Info that yields a new DiagnosticRulesInfoObject on each
 * request.
 */
using DevExpress.ExpressApp.SystemModule;

namespace DevExpress.ExpressApp.Validation.DiagnosticViews {
	public class ShowRulesController : DiagnosticInfoProviderBase {
		private const string rulesInfoItemCaption = "Rules Info";
		protected override string GetActionItemCaption() {
			return rulesInfoItemCaption;
		}
		public override DiagnosticInfoBase CreateDiagnosticInfoObject() {
			return new DiagnosticRulesInfoObject();
		}
	}
}
