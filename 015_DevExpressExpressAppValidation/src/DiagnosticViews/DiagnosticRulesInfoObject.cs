/*
 * Diagnostic info object for validation rules. It builds a RulesInfo in its constructor and
 * exposes it as the info object. On request it gathers each rule's serialized node under one new
 * Rules node.
 */
using DevExpress.ExpressApp.SystemModule;
using DevExpress.Xpo;

namespace DevExpress.ExpressApp.Validation.DiagnosticViews {
	[NonPersistent]
	[SuppressToolBar]
	public class DiagnosticRulesInfoObject : DiagnosticInfoBase {
		private RulesInfo rulesInfo;
		public DiagnosticRulesInfoObject() {
			rulesInfo = new RulesInfo();
		}
		protected override DictionaryNode CreateDiagnosticInfoNode() {
			DictionaryNode rulesNode = new DictionaryNode("Rules");
			foreach(RuleInfo ruleInfo in rulesInfo.AllRules) {
				rulesNode.AddChildNode(ruleInfo.RuleNode);
			}
			return rulesNode;
		}
		protected override object GetInfoObject() {
			return rulesInfo;
		}
	}
}
