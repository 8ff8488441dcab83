/*
 * Contract for turning validation rules into dictionary nodes and back. DeserializeRule builds a
 * rule from a node, SerializeRule produces a node, InitializeRule fills an existing rule, and
 * GetSchema describes the node layout.
 */
using System;
using DevExpress.Persistent.Validation;

namespace DevExpress.ExpressApp.Validation.Serialization {
    public interface IRuleSerializerOnDictionaryNode {
        [Obsolete("Use 'RuleType' instead.")]
        bool IsRuleSupported(Type ruleType);
        [Obsolete("Use 'RuleType' and 'NodeName' instead.")]
        bool IsRuleSupported(DictionaryNode ruleNode);
        IRule DeserializeRule(DictionaryNode ruleNode);
        DictionaryNode SerializeRule(IRule rule);
        void InitializeRule(IRule rule, DictionaryNode ruleNode);
        Schema GetSchema();
        string NodeName { get; }
        Type RuleType { get; }
    }
}
