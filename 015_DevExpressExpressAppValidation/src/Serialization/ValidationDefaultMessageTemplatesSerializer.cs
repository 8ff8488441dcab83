/*
 * Moves default error message templates between static properties of rule types and a templates
 * node in the model. Writing adds one child for each rule type that has template properties, with
 * one attribute per property holding its current text. Reading walks such a node and assigns each
 * attribute back to the matching static property, so edited texts replace the process-wide
 * defaults.
 */
namespace DevExpress.ExpressApp.Validation.Serialization {
    using System;
    using System.Collections.Generic;

    using DevExpress.ExpressApp.Core.DictionaryHelpers;
    using DevExpress.ExpressApp.Utils;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.Validation;

#pragma warning disable 1591

    public static class ValidationDefaultMessageTemplatesSerializer {
        public static void SerializeTemplates(List<System.Type> ruleTypes, DictionaryNode templatesNode) {
            Guard.ArgumentNotNull(ruleTypes, "ruleTypes");
            Guard.ArgumentNotNull(templatesNode, "templatesNode");
            foreach(Type ruleType in ruleTypes) {
                DictionaryNode ruleTemplatesNode = null;
                foreach(System.Reflection.PropertyInfo propertyInfo in RuleDefaultMessageTemplatesHelper.FindDefaultMessageTemplateProperties(ruleType)) {
                    // The child node is made only on the first template property, so rule types
                    // without templates leave no empty node.
                    if(ruleTemplatesNode == null) {
                        ruleTemplatesNode = templatesNode.GetChildNode(ruleType.Name);
                    }
                    // The attribute name is the property name with the shared prefix removed. For
                    // a property named the prefix followed by Foo, the attribute is Foo.
                    string propertyName = propertyInfo.Name.Remove(0, RuleDefaultMessageTemplatesHelper.DefaultMessageTemplatePrefix.Length);
                    ruleTemplatesNode.AddAttribute(propertyName, (string)propertyInfo.GetValue(null, null));
                }                
            }                
        }
        public static void DeserializeTemplates(DictionaryNode templatesNode) {
            // A null node is ignored rather than rejected.
            if(templatesNode != null) {
                foreach(DictionaryNode ruleNode in templatesNode.ChildNodes) {
                    foreach(DictionaryAttribute attribute in ruleNode.Attributes) {
                        // Only public static properties declared on the rule type itself are
                        // found, so inherited ones are skipped. Attributes with no matching
                        // property are ignored.
                        System.Reflection.PropertyInfo propertyInfo = ReflectionHelper.GetType(ruleNode.Name).GetProperty(RuleDefaultMessageTemplatesHelper.DefaultMessageTemplatePrefix + attribute.Name,
                            System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                        if(propertyInfo != null) {
                            propertyInfo.SetValue(null, attribute.Value, null);
                        }
                    }
                }
            }
        }
    }
#pragma warning restore 1591
}
