/*
 * Presents a rule node of the application model as a set of named rule properties, so
 * property-copying code can read a rule from a node or write it back. Values are stored as node
 * attributes. Reads convert the attribute text according to the requested value type, and writes
 * pick an attribute setter by the value's runtime type. Every read and write passes through
 * GetRealPropertyName to get the attribute name.
 */
using System;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Validation;
using DevExpress.Data.Utils;

#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation.Serialization {
    public class RuleNodeAdapter : IRuleNamedProperties {
        private DictionaryNode ruleNode;
        public RuleNodeAdapter(DictionaryNode ruleNode) {
            this.ruleNode = ruleNode;
        }
        /// <summary>
        /// Conversion depends on valueType only; objectType is not consulted here.
        /// </summary>
        public object GetPropertyValue(string propertyName, Type valueType, Type objectType) {
            if(valueType == typeof(string)) {
                return ruleNode.GetAttributeValue(GetRealPropertyName(propertyName));
            }
            if(valueType == typeof(bool)) {
                return ruleNode.GetAttributeBoolValue(GetRealPropertyName(propertyName));
            }
            // An empty or missing enum attribute yields null rather than the enum's zero value.
            // Non-empty text that names no member makes Enum.Parse throw.
            if(valueType.IsEnum) {
                string attributeValue = ruleNode.GetAttributeValue(GetRealPropertyName(propertyName));
                if(!string.IsNullOrEmpty(attributeValue)) {
                    return Enum.Parse(valueType, attributeValue);
                }
                else {
                    return null;
                }
            }
            // Type-valued properties are stored as type names and resolved here. Empty text yields
            // null.
            if(valueType == typeof(Type)) {
                string attributeValue = ruleNode.GetAttributeValue(GetRealPropertyName(propertyName));
                if(!string.IsNullOrEmpty(attributeValue)) {
                    return ReflectionHelper.GetType(attributeValue);
                }
                else {
                    return null;
                }
            }
            if(valueType == typeof(int)) {
                return ruleNode.GetAttributeIntValue(GetRealPropertyName(propertyName));
            }
            // Any other value type is returned as the raw attribute text, leaving conversion to
            // the caller.
            return ruleNode.GetAttributeValue(GetRealPropertyName(propertyName));
        }
        public void SetPropertyValue(string propertyName, object value) {
            // The checks below run on the runtime type. A boxed int or bool therefore goes to its
            // typed setter, while types not listed fall through to their string form.
            if(value != null) {
                if(value.GetType() == typeof(string)) {

                    // A string equal to the rule type's default message template is not written.
                    // The attribute is then removed, so the node reads the
                    // default through the schema.
                    if(RuleDefaultMessageTemplatesHelper.IsDefaultMessageTemplateExists(ReflectionHelper.GetType(ruleNode.Name), propertyName)) {
                        string defaultValue = RuleDefaultMessageTemplatesHelper.FindDefaultMessageTemplate(ReflectionHelper.GetType(ruleNode.Name), propertyName);
                        if((string)value != defaultValue) {
                            ruleNode.SetAttribute(GetRealPropertyName(propertyName), value as string);
                        }
                        else {
                            ruleNode.RemoveAttribute(GetRealPropertyName(propertyName));
                        }
                    }
                    else {
                        ruleNode.SetAttribute(GetRealPropertyName(propertyName), (string)value);
                    }
                }
                else if(value.GetType() == typeof(bool)) {
                    ruleNode.SetAttribute(GetRealPropertyName(propertyName), (bool)value);
                }
                else if(value.GetType().IsEnum) {
                    // An enum is stored by member name, e.g. a member Foo writes "Foo", which
                    // GetPropertyValue parses back with Enum.Parse.
                    ruleNode.SetAttribute(GetRealPropertyName(propertyName), value.ToString());
                }
                else if(value is Type) {
                    // A type is saved by its full name, the form GetPropertyValue resolves again
                    // through ReflectionHelper.
                    ruleNode.SetAttribute(GetRealPropertyName(propertyName), ((Type)value).FullName);
                }
                else if(value is int) {
                    ruleNode.SetAttribute(GetRealPropertyName(propertyName), (int)value);
                }
                else {
                    ruleNode.SetAttribute(GetRealPropertyName(propertyName), value.ToString());
                }
            }
            else {
                // A null value still writes the attribute, as a null string, rather than removing
                // it.
                ruleNode.SetAttribute(GetRealPropertyName(propertyName), (string)null);
            }
        }
        string IRuleNamedProperties.GetRealPropertyName(string propertyName) {
            return GetRealPropertyName(propertyName);
        }
        /// <summary>
        /// Example: "Id" is stored as the ID attribute that rule nodes are keyed by, and "LooksFor"
        /// as LooksForClassName. Other names pass through unchanged. ValidationSchemaProvider calls
        /// this too, so schema attribute names match the ones written here.
        /// </summary>
        public static string GetRealPropertyName(string propertyName) {
            if(propertyName == "Id") {
                return "ID";
            }
            if(propertyName == "LooksFor") {
                return "LooksForClassName";
            }
            return propertyName;
        }
        public DictionaryNode RuleNode {
            get { return ruleNode; }
        }
    }
}
#pragma warning restore 1591
