/*
 * Reads and writes the two attributes every rule node carries, ID and Description, and builds the
 * schema for a generic "Rule" node. DefaultRuleSchema is a format string. Its {0} names the rule
 * element under Application/Validation/Rules, and its {1} slots extra attribute declarations in
 * after ID and Description.
 */
using System;
using DevExpress.Persistent.Validation;

#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation.Serialization {
    public class DefaultRuleSerializerOnDictionaryNode {
        private static readonly DefaultRuleSerializerOnDictionaryNode instance = new DefaultRuleSerializerOnDictionaryNode();
        private static readonly string NodeName = "Rule";
        public static string DefaultRuleSchema =
"<Element Name=\"Application\">\t<Element Name=\"Validation\">\t\t<Element Name=\"Rules\">\t\t\t<Element Name=\"{0}\" Multiple=\"True\" KeyAttribute=\"ID\">\t\t\t\t<Attribute Name=\"ID\" Required=\"True\"/>\t\t\t\t<Attribute Name=\"Description\" IsLocalized=\"True\"/>\t\t\t\t{1}\t\t\t</Element>\t\t</Element>\t</Element></Element>";

        public static DefaultRuleSerializerOnDictionaryNode Instance {
            get { return instance; }
        }
        public void UpdateRule(IRule rule, DictionaryNode ruleNode) {
            // Only the message template is taken from the node. The ID is written on save but not
            // read back here.
            rule.Properties.CustomMessageTemplate = ruleNode.GetAttributeValue("Description");
        }
        internal void SerializeRule(IRule rule, DictionaryNode targetNode) {
            targetNode.SetAttribute("ID", rule.Id);
            targetNode.SetAttribute("Description", rule.Properties.CustomMessageTemplate);
        }
        public DictionaryNode SerializeRule(IRule rule) {
            DictionaryNode result = new DictionaryNode("Rule");
            SerializeRule(rule, result);
            return result;
        }
        /// <summary>
        /// With {0} as "Rule" and {1} empty, the schema declares a repeatable Rule element keyed by
        /// ID that has only the two shared attributes.
        /// </summary>
        public Schema GetSchema() {
            return new Schema(new DictionaryXmlReader().ReadFromString(
                string.Format(DefaultRuleSchema, NodeName, "")
                ));
        }
    }
}
#pragma warning restore 1591
