/*
 * Supplies default values for rule attributes in the application model by asking the rule type
 * itself. A requested attribute may sit on a node directly under Application/Validation/Rules. In
 * that case the node's name is resolved as a rule type, its property defaults are computed once
 * and cached for all instances, and the default for the attribute's name is returned as text. Any
 * other attribute falls back to the base calculator.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp.Core.DictionaryHelpers;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Validation;

#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation.Serialization {
    public class RuleDefaultValuesCalculator : AttributeValueCalculator {
        const string rulesNodePath = "/Application/Validation/Rules";
        DictionaryNode rulesNode;
        static Dictionary<string, IDictionary<string, object>> defaultValues = new Dictionary<string, IDictionary<string, object>>();
        /// <summary>
        /// A node counts as a rule when its parent uses the same schema element as the Rules node,
        /// so nodes in other parts of the model never match.
        /// </summary>
        bool IsRuleNode(DictionaryNode node) {
            if(rulesNode == null)
                return false;
            else
                return (node.Parent.NodeSchema == rulesNode.NodeSchema);
        }
        public RuleDefaultValuesCalculator(string parameter) : base(parameter) { }
        public override string DefaultValue(DictionaryAttribute attribute) {
            // The Rules node is found lazily from the first attribute asked about. While the path
            // is missing, the lookup repeats on later calls and no node matches.
            if(rulesNode == null) {
                rulesNode = (DictionaryNode)attribute.Dictionary.RootNode.FindChildNodeByPath(rulesNodePath);
            }
            if(IsRuleNode(attribute.Parent)) {
                string ruleTypeName = attribute.Parent.Name;
                string propertyName = attribute.Name;
                IDictionary<string, object> rulePropertiesDefaultValues = null;
                // The cache is static and shared, so access is locked. The first call for a rule
                // type name fills it, and later calls read it.
                lock(defaultValues) {
                    if(!defaultValues.ContainsKey(ruleTypeName)) {
                        Type ruleType = ReflectionHelper.GetType(ruleTypeName);
                        rulePropertiesDefaultValues = RulePropertiesHelper.GetRulePropertiesDefaultValues(ruleType);
                        defaultValues.Add(ruleTypeName, rulePropertiesDefaultValues);
                    }
                    else {
                        rulePropertiesDefaultValues = defaultValues[ruleTypeName];
                    }
                }
                // Example: an attribute named Foo, on a node named after a rule type whose
                // defaults hold Foo = true, returns "True".
                if(rulePropertiesDefaultValues.ContainsKey(propertyName)) {
                    return rulePropertiesDefaultValues[propertyName].ToString();
                }
            }
            return base.DefaultValue(attribute);
        }
    }
}

#pragma warning restore 1591
