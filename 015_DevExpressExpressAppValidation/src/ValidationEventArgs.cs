/*
 * Event argument classes for validation customization, each carrying objects a handler may inspect
 * or change. The rule-type, rule and rule-source lists are stored as given rather than copied, so
 * a handler adds to or removes from the caller's own lists. The serialize, deserialize and
 * update-from-node arguments add a settable node or rule and a Handled flag next to their
 * read-only inputs.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Validation.Serialization;
using DevExpress.Persistent.Validation;

namespace DevExpress.ExpressApp.Validation {
	public class CustomizeRegisteredRuleTypesEventArgs : EventArgs {
		private readonly List<Type> ruleTypes;
		public CustomizeRegisteredRuleTypesEventArgs(List<Type> ruleTypes) {
			this.ruleTypes = ruleTypes;
		}
		public List<Type> RuleTypes {
			get { return ruleTypes; }
		}
	}
	public class CustomizeRulesEventArgs : EventArgs {
		private readonly XafApplication application;
		private readonly List<IRule> rules;
		private readonly List<IRuleSource> ruleSources;
		public CustomizeRulesEventArgs(XafApplication application, List<IRule> rules, List<IRuleSource> ruleSources) {
			this.application = application;
			this.rules = rules;
			this.ruleSources = ruleSources;
		}
		public XafApplication Application {
			get { return application; }
		}
		public List<IRule> Rules {
			get { return rules; }
		}
		public List<IRuleSource> RuleSources {
			get { return ruleSources; }
		}
	}
	/// <summary>
	/// Adds the object space and the rule set built from the application model to the base rule
	/// lists.
	/// </summary>
	public class CustomizeApplicationRuntimeRulesEventArgs : CustomizeRulesEventArgs {
		private readonly ObjectSpace objectSpace;
		private readonly RuleSet applicationModelRuleSet;
		public CustomizeApplicationRuntimeRulesEventArgs(XafApplication application, List<IRule> rules, List<IRuleSource> ruleSources, ObjectSpace objectSpace, RuleSet applicationModelRuleSet)
			: base(application, rules, ruleSources) {
			this.objectSpace = objectSpace;
			this.applicationModelRuleSet = applicationModelRuleSet;
		}
		public ObjectSpace ObjectSpace {
			get { return objectSpace; }
		}
		public RuleSet ApplicationModelRuleSet {
			get { return applicationModelRuleSet; }
		}
	}
	public class CustomSerializeRuleEventArgs : EventArgs {
		private readonly IRuleSerializerOnDictionaryNode serializer;
		private readonly IRule rule;
		public CustomSerializeRuleEventArgs(IRuleSerializerOnDictionaryNode serializer, IRule rule) {
			this.serializer = serializer;
			this.rule = rule;
		}
		public IRuleSerializerOnDictionaryNode Serializer {
			get { return serializer; }
		}
		public IRule Rule {
			get { return rule; }
		}
		/// <summary>
		/// This starts null; a handler that builds the node for Rule sets it here.
		/// </summary>
		public DictionaryNode RuleNode { get; set; }
		public bool Handled { get; set; }
	}
	public class CustomDeserializeRuleEventArgs : EventArgs {
		private readonly IRuleSerializerOnDictionaryNode serializer;
		private readonly DictionaryNode ruleNode;
		public CustomDeserializeRuleEventArgs(IRuleSerializerOnDictionaryNode serializer, DictionaryNode ruleNode) {
			this.serializer = serializer;
			this.ruleNode = ruleNode;
		}
		public IRuleSerializerOnDictionaryNode Serializer {
			get { return serializer; }
		}
		public DictionaryNode RuleNode {
			get { return ruleNode; }
		}
		/// <summary>
		/// This starts null; a handler that builds the rule from RuleNode sets it here.
		/// </summary>
		public IRule Rule { get; set; }
		public bool Handled { get; set; }
	}
	public class CustomUpdateRuleFromNodeEventArgs : EventArgs {
		private readonly DictionaryNode ruleNode;
		public CustomUpdateRuleFromNodeEventArgs(IRule rule, DictionaryNode ruleNode) {
			// Rule starts as the given rule, but unlike RuleNode a handler can replace it.
			Rule = rule;
			this.ruleNode = ruleNode;
		}
		public DictionaryNode RuleNode {
			get { return ruleNode; }
		}
		public IRule Rule { get; set; }
		public bool Handled { get; set; }
	}
	/// <summary>
	/// Hands over the rule set once it has been initialized.
	/// </summary>
	public class RuleSetInitializedEventArgs : EventArgs {
		private readonly RuleSet ruleSet;
		public RuleSetInitializedEventArgs(RuleSet ruleSet) {
			this.ruleSet = ruleSet;
		}
		public RuleSet RuleSet {
			get { return ruleSet; }
		}
	}
}
