/*
 * Keeps older rule-serializer class names usable by deriving each one from its replacement
 * serializer and marking it obsolete. Only the string-comparison class adds behavior. It extends
 * the inherited schema with three attributes. After the base class has written or read the common
 * rule data, it also writes or reads the operator, operand and case flag on the dictionary node.
 * The other classes declare no members, so they act exactly as their base classes.
 */
using System;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Validation.Serialization;
using DevExpress.Persistent.Validation;
using DevExpress.ExpressApp.NodeWrappers;

namespace DevExpress.ExpressApp.Validation.RulesModel
{
    [System.Obsolete("Use RuleStringComparisonSerializer instead.")]
    public class DictionaryRuleProviderStringComparison : RuleStringComparisonSerializer {
        /// <summary>
        /// Concatenates the three attribute definitions onto the base schema text, so the node
        /// schema lists them alongside the inherited attributes.
        /// </summary>
        public override string AdditionalContentSchema {
            get {
                return base.AdditionalContentSchema +
                    CreateEnumAttributeSchema("OperatorType", typeof(StringComparisonType), true, false, false) +
                    CreateStringAttributeSchema("OperandValue", true, true, false) +
                    CreateBoolAttributeSchema("IgnoreCase", false, false);
            }
        }
        public override void SerializeRule(RuleStringComparison rule, DictionaryNode target) {
            base.SerializeRule(rule, target);
            // The operator is stored by its enum member name, which comes from ToString.
            target.SetAttribute("OperatorType", rule.OperatorType.ToString());
            target.SetAttribute("OperandValue", rule.OperandValue);
            target.SetAttribute("IgnoreCase", rule.IgnoreCase);
        }
        public override void InitializeRule(RuleStringComparison rule, DictionaryNode node) {
            // The base call comes first, so the shared rule properties are set before these three
            // attributes are read.
            base.InitializeRule(rule, node);
            NodeWrapper nodeWrapper = new NodeWrapper(node);
            // StringComparisonType.Equals is passed to GetEnumValue as the default value for the
            // OperatorType attribute.
            rule.OperatorType =
                nodeWrapper.GetEnumValue<StringComparisonType>("OperatorType", StringComparisonType.Equals);
            rule.OperandValue = node.GetAttributeValue("OperandValue");
            rule.IgnoreCase = node.GetAttributeBoolValue("IgnoreCase");
        }
    }
    /// <summary>
    /// Empty subclass that keeps the old name and adds nothing to RuleValueComparisonSerializer;
    /// the classes below follow the same pattern.
    /// </summary>
    [System.Obsolete("Use RuleValueComparisonSerializer instead.")]
    public class DictionaryRuleProviderValueComparison : RuleValueComparisonSerializer {}
    [System.Obsolete("Use RuleRangeSerializer instead.")]
    public class DictionaryRuleProviderRange : RuleRangeSerializer {}
    [System.Obsolete("Use RuleRegularExpressionSerializer instead.")]
    public class DictionaryRuleProviderRegularExpression : RuleRegularExpressionSerializer {}
    [System.Obsolete("Use RuleCriteriaSerializer instead.")]
    public class DictionaryRuleProviderCriteria : RuleCriteriaSerializer {}
    [System.Obsolete("Use RuleObjectExistsSerializer instead.")]
    public class DictionaryRuleProviderExistsObject : RuleObjectExistsSerializer {}
    [System.Obsolete("Use RuleUniqueValueSerializer instead.")]
    public class DictionaryRuleProviderUniqueValue : RuleUniqueValueSerializer {}
    [System.Obsolete("Use RuleIsReferencedSerializer instead.")]
    public class DictionaryRuleProviderIsReferenced : RuleIsReferencedSerializer {}
}
