/*
 * Obsolete interface that layers the older dictionary-rule-provider members on top of
 * IRuleSerializerOnDictionaryNode. Every member is hidden from editor browsing, and each Obsolete
 * message names its replacement, for example DeserializeRule for CreateRuleInstance and RuleType
 * for SupportedRuleType.
 */
using System;
using DevExpress.ExpressApp.Validation.Serialization;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Validation.RulesModel {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use IRuleDictionarySerializer instead.")]
    public interface IDictionaryRuleProvider : IRuleSerializerOnDictionaryNode {
        [Obsolete("Use GetShema instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        Schema CreateNodeSchema();
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use DeserializeRule instead.")]
        DevExpress.Persistent.Validation.IRule CreateRuleInstance(DictionaryNode node);
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use SerializeRule or DeserializeRule instead.")]
        void CustomizeRule(DevExpress.Persistent.Validation.IRule rule, DictionaryNode source);
        [Obsolete("Use RuleType instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type SupportedRuleType {
            get;
        }
    }
}
