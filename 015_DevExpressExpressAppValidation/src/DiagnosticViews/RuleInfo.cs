/*
 * Wraps one validation rule for diagnostic display and exposes its properties and id. The rule's
 * serialized node comes from the default serializer on first access and is then cached, so later
 * reads return the same node instance.
 */
using DevExpress.Xpo;
using DevExpress.Persistent.Validation;
using System.ComponentModel;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Validation.Serialization;

namespace DevExpress.ExpressApp.Validation.DiagnosticViews {
	[NonPersistent]
	[SuppressToolBar]
	public class RuleInfo {
		private IRule rule;
		private DictionaryNode ruleNode;
		public RuleInfo(IRule rule) {
			this.rule = rule;
		}
		[Browsable(false)]
		public DictionaryNode RuleNode {
			get {
				if(ruleNode == null) {
					ruleNode = DefaultRuleSerializer.Instance.SerializeRule(rule);
				}
				return ruleNode;
			}
		}
		[CustomAttribute("PropertyEditorType", "DevExpress.ExpressApp.Editors.DetailPropertyEditor")]
		[VisibleInListView(false)]
		public IRuleBaseProperties RuleProperties {
			get { return rule.Properties; }
		}
		public string Id {
			get { return RuleProperties.Id; }
		}
	}
}
