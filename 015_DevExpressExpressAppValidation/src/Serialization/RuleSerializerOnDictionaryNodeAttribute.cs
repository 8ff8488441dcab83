/*
 * Lets a rule class name the serializer that converts it to and from a dictionary node.
 * TryCreateSerializer looks this attribute up on the rule type through the type info system and
 * creates the named serializer. It checks that the serializer declares exactly this rule type
 * before returning it. Without the attribute, or for a null type, it returns null.
 */
using System;
using DevExpress.ExpressApp.DC;

#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation.Serialization {
    [AttributeUsage(AttributeTargets.Class)]
    public class RuleSerializerOnDictionaryNodeAttribute : Attribute {
        private Type serializerType;
        public RuleSerializerOnDictionaryNodeAttribute(Type serializerType) {
            this.serializerType = serializerType;
        }
        public Type SerializerType {
            get { return serializerType; }
        }
        public static IRuleSerializerOnDictionaryNode TryCreateSerializer(Type ruleType) {
            if(ruleType == null) {
                return null;
            }
            ITypeInfo classInfo = XafTypesInfo.Instance.FindTypeInfo(ruleType);
            RuleSerializerOnDictionaryNodeAttribute attribute = classInfo.FindAttribute<RuleSerializerOnDictionaryNodeAttribute>();
            if(attribute != null) {
                // The named type must be creatable and must implement
                // IRuleSerializerOnDictionaryNode, otherwise creation or the cast fails.
                IRuleSerializerOnDictionaryNode serializer = (IRuleSerializerOnDictionaryNode)DevExpress.Persistent.Base.ReflectionHelper.CreateObject(attribute.SerializerType);
                if(serializer.RuleType == null) {
                    throw new ArgumentNullException("RuleType", serializer.GetType().FullName);
                }
                // Exact type equality is required, so a serializer declared for a base rule class
                // is refused for a derived class.
                if(serializer.RuleType != ruleType) {
                    throw new InvalidOperationException(
                        string.Format("The '{0}' rule serializer is designed for the '{1}' rule and cannot be used for the '{2}' rule",
                        serializer.GetType().FullName, serializer.RuleType.FullName, ruleType.FullName));
                }
                return serializer;
            }
            return null;
        }
    }
}
#pragma warning restore 1591
