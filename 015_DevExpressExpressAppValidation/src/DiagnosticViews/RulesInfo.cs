/*
 * Takes a snapshot of the validator's rule set at construction. Each rule is wrapped and held in
 * an XPCollection on a fresh in-memory session, with binding changes and loading disabled.
 */
using DevExpress.ExpressApp.SystemModule;
using DevExpress.Xpo;
using DevExpress.Persistent.Validation;

namespace DevExpress.ExpressApp.Validation.DiagnosticViews {
	[SuppressToolBar]
	[NonPersistent]
	public class RulesInfo {
		private XPCollection<RuleInfo> rules;
		public RulesInfo() {
			rules = new XPCollection<RuleInfo>(ObjectSpaceInMemory.CreateNew().Session);
			rules.BindingBehavior = CollectionBindingBehavior.AllowNone;
			rules.LoadingEnabled = false;
			foreach(IRule rule in Validator.RuleSet.GetRules()) {
				rules.Add(new RuleInfo(rule));
			}
		}
		[Aggregated]
		public XPCollection<RuleInfo> AllRules {
			get { return rules; }
		}
	}
}
