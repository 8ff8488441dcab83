/*
 * Fallback serializer that maps any rule to and from a dictionary node by copying every rule
 * property through RuleNodeAdapter. A rule read from a node is created from the type named by the
 * node. A rule written out gets a node named after its class's short name. One shared instance is
 * exposed through Instance, and the private constructor keeps others from being made.
 */
using System;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Validation;

namespace DevExpress.ExpressApp.Validation.Serialization {
    public class DefaultRuleSerializer : IRuleSerializerOnDictionaryNode {
        private static DefaultRuleSerializer instance = new DefaultRuleSerializer();
        private DefaultRuleSerializer() { }
        [Obsolete("Use 'RuleType' instead.")]
        public bool IsRuleSupported(Type ruleType) {
            return typeof(IRule).IsAssignableFrom(ruleType);
        }
        [Obsolete("Use 'RuleType' and 'NodeName' instead.")]
        public bool IsRuleSupported(DictionaryNode ruleNode) {
            return IsRuleSupported(ReflectionHelper.GetType(ruleNode.Name));
        }
        public IRule DeserializeRule(DictionaryNode ruleNode) {
            // The node name must resolve to a creatable type that implements IRule, otherwise
            // creation or the cast fails.
            IRule rule = (IRule)ReflectionHelper.CreateObject(ruleNode.Name);
            RulePropertiesHelper.Assign(rule.Properties, new RuleNodeAdapter(ruleNode));
            return rule;
        }
        public DictionaryNode SerializeRule(IRule rule) {
            DictionaryNode result = new DictionaryNode(rule.GetType().Name);
            RulePropertiesHelper.Assign(new RuleNodeAdapter(result), rule.Properties);
            return result;
        }
        public static DefaultRuleSerializer Instance {
            get { return instance; }
        }
        /// <summary>
        /// The schema has no content, so this serializer adds no node layout of its own.
        /// </summary>
        public Schema GetSchema() {
            return new Schema(null);
        }
        public void InitializeRule(IRule rule, DictionaryNode ruleNode) {
            RulePropertiesHelper.Assign(rule.Properties, new RuleNodeAdapter(ruleNode));
        }
        public string NodeName {
            get { return string.Empty; }
        }
        /// <summary>
        /// Claims the base rule interface as its rule type and gives no node name of its own.
        /// </summary>
        public Type RuleType {
            get { return typeof(IRule); }
        }
    }
}
