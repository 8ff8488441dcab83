/*
 * Collects rules and applies them to objects. RuleSet keeps registered rules and rule sources,
 * whose rules are built anew on every GetRules call, and it registers the rules declared by
 * attributes once per class. ValidateAllTargets checks each non-null target against each rule
 * whose contexts meet the requested ones and whose TargetType fits, gathering one result item per
 * pair. Validate turns an invalid outcome into a ValidationException, and Validator holds the
 * process-wide RuleSet with delayed registration on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using DevExpress.ExpressApp.DC;
using DevExpress.Xpo;

namespace DevExpress.Persistent.Validation {
	[NonPersistent]
	public class RuleSetValidationResultItem {
		public RuleSetValidationResultItem(object target, RuleValidationResult ruleResult) {
			Target = target;
			RuleResult = ruleResult;
		}
		public object Target { get; private set; }
		public RuleValidationResult RuleResult { get; private set; }
		public IRule Rule {
			get { return RuleResult.Rule; }
		}
		public ValidationState State {
			get { return RuleResult.State; }
		}
		public string ErrorMessage {
			get { return RuleResult.ErrorMessage; }
		}
	}
	[NonPersistent]
	public class RuleSetValidationResult {
		private readonly List<RuleSetValidationResultItem> results = new List<RuleSetValidationResultItem>();
		public List<RuleSetValidationResultItem> Results {
			get { return results; }
		}
		/// <summary>
		/// Invalid if any item is Invalid; otherwise Valid, also when there are no items or only
		/// Skipped ones.
		/// </summary>
		public ValidationState State {
			get {
				foreach(RuleSetValidationResultItem item in results) {
					if(item.State == ValidationState.Invalid) {
						return ValidationState.Invalid;
					}
				}
				return ValidationState.Valid;
			}
		}
		public string GetFormattedErrorMessage() {
			StringBuilder result = new StringBuilder();
			foreach(RuleSetValidationResultItem item in results) {
				if(item.State == ValidationState.Invalid) {
					// Puts each broken rule's message on its own line after " - "; valid and
					// skipped items add nothing.
					result.AppendLine(" - " + item.ErrorMessage);
				}
			}
			return result.ToString();
		}
	}
	public class ValidationException : Exception {
		private readonly RuleSetValidationResult result;
		public ValidationException(RuleSetValidationResult result) : base("Data validation error:" + Environment.NewLine + result.GetFormattedErrorMessage()) {
			this.result = result;
		}
		public RuleSetValidationResult Result {
			get { return result; }
		}
	}
	// The rules of the application: those registered, and those the sources make. With delayed
	// registration on, the rule attributes of a class are read when an object of it is first checked.
	public class RuleSet {
		private readonly List<IRule> registeredRules = new List<IRule>();
		private readonly List<IRuleSource> registeredSources = new List<IRuleSource>();
		/// <summary>
		/// Classes already scanned, so a class's attributes make rules only once; Clear empties
		/// this list so the classes can be scanned again.
		/// </summary>
		private readonly List<Type> typesWithRegisteredRules = new List<Type>();
		public RuleSet() { }
		public RuleSet(IList<IRule> rules, IList<IRuleSource> sources) {
			// The given lists are copied, so later changes to them do not reach this set.
			registeredRules.AddRange(rules);
			registeredSources.AddRange(sources);
		}
		public List<IRule> RegisteredRules {
			get { return registeredRules; }
		}
		public List<IRuleSource> RegisteredSources {
			get { return registeredSources; }
		}
		public bool EnableDelayedRuleRegistration { get; set; }
		public void Clear() {
			registeredRules.Clear();
			registeredSources.Clear();
			typesWithRegisteredRules.Clear();
		}
		public ICollection<IRule> GetRules() {
			List<IRule> result = new List<IRule>(registeredRules);
			foreach(IRuleSource source in registeredSources) {
				// Sources run on each call, so their rules reflect their current state; a null
				// answer adds nothing.
				ICollection<IRule> rules = source.CreateRules();
				if(rules != null) {
					result.AddRange(rules);
				}
			}
			return result;
		}
		// The rules the attributes of the class and of its own properties declare.
		public void RegisterRules(ITypeInfo typeInfo) {
			Type type = typeInfo.Type;
			if(typesWithRegisteredRules.Contains(type)) {
				return;
			}
			typesWithRegisteredRules.Add(type);
			// Inherited false and DeclaredOnly keep the scan to the class's own declarations. A
			// base class's rules come from registering the base class, which the delayed path does
			// by walking up the hierarchy.
			foreach(RuleBaseAttribute attribute in type.GetCustomAttributes(typeof(RuleBaseAttribute), false)) {
				registeredRules.Add(attribute.CreateRule(type, null));
			}
			foreach(PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				foreach(RuleBaseAttribute attribute in property.GetCustomAttributes(typeof(RuleBaseAttribute), false)) {
					registeredRules.Add(attribute.CreateRule(type, property.Name));
				}
			}
		}
		private void RegisterDelayedRules(object target) {
			// Example: for a Manager deriving from Employee, Manager is registered and then
			// Employee; reaching object ends the walk.
			for(Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType) {
				RegisterRules(XafTypesInfo.Instance.FindTypeInfo(type));
			}
		}
		// Each rule of the given contexts whose type the target is of.
		public RuleSetValidationResult ValidateTarget(object target, ContextIdentifiers contextIDs) {
			return ValidateAllTargets(new object[] { target }, contextIDs);
		}
		public RuleSetValidationResult ValidateAllTargets(IEnumerable targets, ContextIdentifiers contextIDs) {
			RuleSetValidationResult result = new RuleSetValidationResult();
			foreach(object target in targets) {
				if(target == null) {
					continue;
				}
				// Registration happens before GetRules, so the rules of the target's classes take
				// part in this same check.
				if(EnableDelayedRuleRegistration) {
					RegisterDelayedRules(target);
				}
				// GetRules runs once per target, so the sources build their rules again for each
				// target.
				foreach(IRule rule in GetRules()) {
					Type targetType = rule.Properties.TargetType;
					// Rule.Validate would skip a foreign target too, but filtering here keeps such
					// pairs out of the results entirely; a null TargetType matches any target.
					if(rule.Properties.TargetContextIDs.Intersects(contextIDs) && (targetType == null || targetType.IsInstanceOfType(target))) {
						result.Results.Add(new RuleSetValidationResultItem(target, rule.Validate(target)));
					}
				}
			}
			return result;
		}
		// Throws ValidationException when a rule is broken.
		public void Validate(IEnumerable targets, ContextIdentifiers contextIDs) {
			RuleSetValidationResult result = ValidateAllTargets(targets, contextIDs);
			if(result.State == ValidationState.Invalid) {
				throw new ValidationException(result);
			}
		}
	}
	public static class Validator {
		/// <summary>
		/// Shared by all callers; assigning RuleSet replaces it for everyone.
		/// </summary>
		private static RuleSet ruleSet = new RuleSet() { EnableDelayedRuleRegistration = true };
		public static RuleSet RuleSet {
			get { return ruleSet; }
			set { ruleSet = value; }
		}
	}
}
