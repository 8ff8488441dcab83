/*
 * Turns attributes placed on business classes and their properties into validation rules. Each
 * descendant's CreateRuleCore builds a new rule of its kind and copies its own constructor
 * arguments and named settings into it. The base CreateRule then fills the settings every kind
 * shares, so those always come from the attribute. A property attribute passes the property's name
 * along and a class attribute passes null; the criteria, object-exists and is-referenced kinds
 * ignore the name.
 */
using System;

namespace DevExpress.Persistent.Validation {
	// Declares a rule on a business class or on one of its properties; RuleSet.RegisterRules makes
	// the rule from it, for the declaring class and its descendants.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
	public abstract class RuleBaseAttribute : Attribute {
		/// <summary>
		/// Empty or null makes CreateRule build an id from the rule kind, class and property names.
		/// </summary>
		private readonly string id;
		/// <summary>
		/// Kept as text and converted to ContextIdentifiers only in CreateRule.
		/// </summary>
		private readonly string targetContextIDs;
		protected RuleBaseAttribute(string id, string targetContextIDs) {
			this.id = id;
			this.targetContextIDs = targetContextIDs;
		}
		public string Id {
			get { return id; }
		}
		public string TargetContextIDs {
			get { return targetContextIDs; }
		}
		/// <summary>
		/// When non-empty, RuleBase.Validate shows this text instead of the kind's own template for
		/// a broken rule.
		/// </summary>
		public string CustomMessageTemplate { get; set; }
		public bool InvertResult { get; set; }
		// Unset, the rule kind's own default stays.
		public string SkipNullOrEmptyValues { get; set; }
		/// <summary>
		/// Returns a fresh rule holding only the kind-specific settings; CreateRule adds the shared
		/// ones afterwards, so a descendant never needs to set them.
		/// </summary>
		protected abstract RuleBase CreateRuleCore(string targetPropertyName);
		public IRule CreateRule(Type targetType, string targetPropertyName) {
			RuleBase rule = CreateRuleCore(targetPropertyName);
			IRuleBaseProperties properties = rule.Properties;
			properties.TargetType = targetType;
			// Example: with no id, a RuleRequiredField on Customer.Name gives "RuleRequiredField
			// for Customer.Name", and a class-level RuleCriteria on Customer (targetPropertyName
			// null) gives "RuleCriteria for Customer". Two attributes of one kind on one member
			// without ids get the same generated id.
			properties.Id = string.IsNullOrEmpty(id) ? string.Format("{0} for {1}{2}", rule.GetType().Name, targetType.Name, string.IsNullOrEmpty(targetPropertyName) ? string.Empty : "." + targetPropertyName) : id;
			// The string goes through ContextIdentifiers' explicit conversion from text.
			properties.TargetContextIDs = (ContextIdentifiers)targetContextIDs;
			properties.CustomMessageTemplate = CustomMessageTemplate;
			properties.InvertResult = InvertResult;
			// The text form lets an unset value be told apart from false; bool.Parse takes "true"
			// or "false" in any letter case and throws FormatException on anything else.
			if(!string.IsNullOrEmpty(SkipNullOrEmptyValues)) {
				properties.SkipNullOrEmptyValues = bool.Parse(SkipNullOrEmptyValues);
			}
			return rule;
		}
	}
	public class RuleRequiredFieldAttribute : RuleBaseAttribute {
		public RuleRequiredFieldAttribute(string id, string targetContextIDs) : base(id, targetContextIDs) { }
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleRequiredField rule = new RuleRequiredField();
			rule.Properties.TargetPropertyName = targetPropertyName;
			return rule;
		}
	}
	public class RuleFromBoolPropertyAttribute : RuleBaseAttribute {
		public RuleFromBoolPropertyAttribute(string id, string targetContextIDs) : base(id, targetContextIDs) { }
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleFromBoolProperty rule = new RuleFromBoolProperty();
			rule.Properties.TargetPropertyName = targetPropertyName;
			return rule;
		}
	}
	public class RuleStringComparisonAttribute : RuleBaseAttribute {
		private readonly StringComparisonType operatorType;
		private readonly string operandValue;
		public RuleStringComparisonAttribute(string id, string targetContextIDs, StringComparisonType operatorType, string operandValue) : base(id, targetContextIDs) {
			this.operatorType = operatorType;
			this.operandValue = operandValue;
		}
		/// <summary>
		/// Copied into the rule; true makes the comparison ignore case under the current culture.
		/// </summary>
		public bool IgnoreCase { get; set; }
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleStringComparison rule = new RuleStringComparison();
			rule.Properties.TargetPropertyName = targetPropertyName;
			rule.OperatorType = operatorType;
			rule.OperandValue = operandValue;
			rule.IgnoreCase = IgnoreCase;
			return rule;
		}
	}
	public class RuleValueComparisonAttribute : RuleBaseAttribute {
		private readonly ValueComparisonType operatorType;
		/// <summary>
		/// Kept as given; RuleValueComparison converts it to the property value's type only at
		/// comparison time.
		/// </summary>
		private readonly object rightOperand;
		public RuleValueComparisonAttribute(string id, string targetContextIDs, ValueComparisonType operatorType, object rightOperand) : base(id, targetContextIDs) {
			this.operatorType = operatorType;
			this.rightOperand = rightOperand;
		}
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleValueComparison rule = new RuleValueComparison();
			rule.Properties.TargetPropertyName = targetPropertyName;
			rule.OperatorType = operatorType;
			rule.RightOperand = rightOperand;
			return rule;
		}
	}
	public class RuleRangeAttribute : RuleBaseAttribute {
		/// <summary>
		/// Both bounds are inclusive and are converted to the value's type at comparison time, as
		/// with RuleValueComparisonAttribute.
		/// </summary>
		private readonly object minimumValue;
		private readonly object maximumValue;
		public RuleRangeAttribute(string id, string targetContextIDs, object minimumValue, object maximumValue) : base(id, targetContextIDs) {
			this.minimumValue = minimumValue;
			this.maximumValue = maximumValue;
		}
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleRange rule = new RuleRange();
			rule.Properties.TargetPropertyName = targetPropertyName;
			rule.MinimumValue = minimumValue;
			rule.MaximumValue = maximumValue;
			return rule;
		}
	}
	public class RuleRegularExpressionAttribute : RuleBaseAttribute {
		private readonly string pattern;
		public RuleRegularExpressionAttribute(string id, string targetContextIDs, string pattern) : base(id, targetContextIDs) {
			this.pattern = pattern;
		}
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleRegularExpression rule = new RuleRegularExpression();
			rule.Properties.TargetPropertyName = targetPropertyName;
			rule.Pattern = pattern;
			return rule;
		}
	}
	public class RuleCriteriaAttribute : RuleBaseAttribute {
		private readonly string criteria;
		public RuleCriteriaAttribute(string id, string targetContextIDs, string criteria) : base(id, targetContextIDs) {
			this.criteria = criteria;
		}
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleCriteria rule = new RuleCriteria();
			// A whole-object rule, so the property name is not used.
			rule.Criteria = criteria;
			return rule;
		}
	}
	public class RuleObjectExistsAttribute : RuleBaseAttribute {
		private readonly string criteria;
		public RuleObjectExistsAttribute(string id, string targetContextIDs, string criteria) : base(id, targetContextIDs) {
			this.criteria = criteria;
		}
		/// <summary>
		/// Left null, RuleObjectExists searches objects of the rule's TargetType instead.
		/// </summary>
		public Type LooksFor { get; set; }
		/// <summary>
		/// False keeps the target itself out of the objects that can satisfy the criteria.
		/// </summary>
		public bool IncludeCurrentObject { get; set; }
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleObjectExists rule = new RuleObjectExists();
			rule.Criteria = criteria;
			rule.LooksFor = LooksFor;
			rule.IncludeCurrentObject = IncludeCurrentObject;
			return rule;
		}
	}
	public class RuleUniqueValueAttribute : RuleBaseAttribute {
		public RuleUniqueValueAttribute(string id, string targetContextIDs) : base(id, targetContextIDs) { }
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleUniqueValue rule = new RuleUniqueValue();
			// PropertyName writes the rule's TargetPropertyName, which the uniqueness check reads
			// on the target and on every candidate.
			rule.PropertyName = targetPropertyName;
			return rule;
		}
	}
	public class RuleIsReferencedAttribute : RuleBaseAttribute {
		private readonly Type looksFor;
		private readonly string referencePropertyName;
		public RuleIsReferencedAttribute(string id, string targetContextIDs, Type looksFor, string referencePropertyName) : base(id, targetContextIDs) {
			this.looksFor = looksFor;
			this.referencePropertyName = referencePropertyName;
		}
		protected override RuleBase CreateRuleCore(string targetPropertyName) {
			RuleIsReferenced rule = new RuleIsReferenced();
			// LooksFor names the type whose objects may refer to the target through
			// referencePropertyName.
			rule.LooksFor = looksFor;
			rule.ReferencePropertyName = referencePropertyName;
			return rule;
		}
	}
}
