/*
 * Builds XML schema fragments that describe validation-rule attributes, and converts validation
 * rules to and from DictionaryNode elements. Each per-rule serializer derives from
 * RuleSerializerBase<TRule>. Its GetSchema puts the common ObjectType, ContextIDs, InvertResult
 * and SkipNullOrEmptyValues attributes ahead of the AdditionalContentSchema a subclass appends.
 * Subclasses override InitializeRule and SerializeRule, calling base first and then handling their
 * own attributes. Reading runs DeserializeRule, CreateRuleInstance, InitializeRule and finally
 * CustomizeRule, and the interface entry points wrap failures in RuleProviderException. The static
 * helper classes forward to ValidationSchemaProvider and
 * ValidationDefaultMessageTemplatesSerializer, and ClassPropertiesRefNodeProvider supplies the
 * property nodes of a BOModel class and its base classes for reference lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DevExpress.ExpressApp.Core.DictionaryHelpers;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Model.NodeGenerators;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Validation.RulesModel;
using DevExpress.ExpressApp.Validation.Serialization;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Validation;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace DevExpress.ExpressApp.Validation.Serialization {
	[Obsolete("Use 'ValidationSchemaProvider' instead.")]
	public class RulePropertiesSerializer {
		/// <summary>
		/// Concatenates one &lt;Attribute .../&gt; element per member of the rule's properties
		/// type. Each element's flags come from that member's custom attributes, and its reference
		/// lookup and default-value expression are chosen below. A type that does not implement
		/// IRule throws ArgumentOutOfRangeException before any reflection work; a type whose
		/// properties type has no members yields an empty string.
		/// </summary>
		private static string GetRuleSchema(Type ruleType) {
			if(!typeof(IRule).IsAssignableFrom(ruleType)) {
				throw new ArgumentOutOfRangeException("ruleType", ruleType, "The ruleType must implement the IRule interface");
			}
			string schema = string.Empty;
			IDictionary<string, object> rulePropertiesDefaultValues = RulePropertiesHelper.GetRulePropertiesDefaultValues(ruleType);
			Type rulePropertiesType = RulePropertiesHelper.GetRulePropertiesType(ruleType);
			foreach(PropertyInfo rulePropertiesDMember in RulePropertiesHelper.GetRulePropertiesMembers(rulePropertiesType)) {
				bool isRequired = false;
				bool isLocalized = false;
				bool isReadonly = false;
				string attributeBodyExtension = string.Empty;
				string additional = String.Empty;
				// Only attributes declared on the property itself are read (inherit is false). If
				// several MemberOf attributes were present, each later one overwrites the
				// extension set by the earlier one.
				foreach(object customAttribute in rulePropertiesDMember.GetCustomAttributes(false)) {
					if(customAttribute is RulePropertiesRequiredAttribute) {
						isRequired = ((RulePropertiesRequiredAttribute)customAttribute).IsRequired;
					}
					else if(customAttribute is RulePropertiesLocalizedAttribute) {
						isLocalized = ((RulePropertiesLocalizedAttribute)customAttribute).IsLocalized;
					}
					else if(customAttribute is RulePropertiesReadonlyAttribute) {
						isReadonly = ((RulePropertiesReadonlyAttribute)customAttribute).IsReadonly;
					}
					else if(customAttribute is RulePropertiesMemberOfAttribute) {
						string declaringTypeMemberName = ((RulePropertiesMemberOfAttribute)customAttribute).DeclaringTypeMemberName;
						// The braces hold the full name of ClassPropertiesRefNodeProvider, and the
						// declaring member name follows as its parameter. For example, the member
						// name ObjectType gives
						// RefNodeName="{...ClassPropertiesRefNodeProvider}ObjectType". The
						// provider then reads that attribute on the node to find the class whose
						// properties are listed.
						attributeBodyExtension = "RefNodeName=\"{" + typeof(ClassPropertiesRefNodeProvider).FullName + "}" + declaringTypeMemberName + "\"";
					}
				}
				// A Type-valued member with no explicit MemberOf reference falls back to a lookup
				// over the BOModel class list.
				if(rulePropertiesDMember.PropertyType == typeof(System.Type) && String.IsNullOrEmpty(attributeBodyExtension)) {
					attributeBodyExtension = "RefNodeName=\"/Application/BOModel/Class\"";
				}
				// Pieces are joined with a single space, and the space is added only when
				// something already precedes the new piece.
				if(!String.IsNullOrEmpty(attributeBodyExtension)) {
					if(!String.IsNullOrEmpty(additional)) {
						additional += " ";
					}
					additional += attributeBodyExtension;
				}
				// Only one DefaultValueExpr form is emitted. A default message template for this
				// rule type and member takes precedence, and it also forces the attribute to be
				// localized whatever its attributes said. Otherwise, a known default value is
				// routed through RuleDefaultValuesCalculator.
				if(RuleDefaultMessageTemplatesHelper.IsDefaultMessageTemplateExists(ruleType, rulePropertiesDMember.Name)) {
					if(!String.IsNullOrEmpty(additional)) {
						additional += " ";
					}
					// The escaped backslashes become single backslashes. For example, a rule type
					// named RuleRange and a member whose real name is Msg give
					// SourceNode=Validation\ErrorMessageTemplates\RuleRange; SourceAttribute=@Msg.
					string expression = "DefaultValueExpr=\"SourceNode=Validation\\ErrorMessageTemplates\\{0}; SourceAttribute=@{1}\"";
					additional += String.Format(expression, ruleType.Name, RuleNodeAdapter.GetRealPropertyName(rulePropertiesDMember.Name));
					isLocalized = true;
				}
				else if(rulePropertiesDefaultValues.ContainsKey(rulePropertiesDMember.Name)) {
					if(!String.IsNullOrEmpty(additional)) {
						additional += " ";
					}
					additional += "DefaultValueExpr=\"{DevExpress.ExpressApp.Validation.Serialization.RuleDefaultValuesCalculator}\"";
				}
				// The property type picks the builder. A bool gets a False,True choice and loses
				// isLocalized, because the bool builder has no such parameter. An enum lists its
				// names as choices, and every other type gets a plain attribute.
				if(rulePropertiesDMember.PropertyType == typeof(bool)) {
					schema += CreateBoolAttributeSchema(RuleNodeAdapter.GetRealPropertyName(rulePropertiesDMember.Name), isRequired, isReadonly, additional);
				}
				else if(rulePropertiesDMember.PropertyType.IsEnum) {
					schema += CreateEnumAttributeSchema(RuleNodeAdapter.GetRealPropertyName(rulePropertiesDMember.Name), rulePropertiesDMember.PropertyType, isRequired, isLocalized, isReadonly, additional);
				}
				else {
					schema += CreateAttributeSchema(RuleNodeAdapter.GetRealPropertyName(rulePropertiesDMember.Name), isRequired, isLocalized, isReadonly, additional);
				}
			}
			return schema;
		}
		/// <summary>
		/// Each set flag adds its own clause with a leading space, so the result is either empty or
		/// starts with a space and fits directly after the Name attribute. For example, (true,
		/// false, true) gives ` Required="True" IsReadOnly="True"`.
		/// </summary>
		public static string GetAdditionalFlags(bool isRequired, bool isLocalized, bool isReadonly) {
			string additional = "";
			if(isRequired) {
				additional += " Required=\"True\"";
			}
			if(isLocalized) {
				additional += " IsLocalized=\"True\"";
			}
			if(isReadonly) {
				additional += " IsReadOnly=\"True\"";
			}
			return additional;
		}
		/// <summary>
		/// Fills the pattern &lt;Attribute Name="{0}"{flags} {additional}/&gt;. For example, name
		/// Pattern with no flags and no extras gives `&lt;Attribute Name="Pattern" /&gt;`, with one
		/// space before the slash.
		/// </summary>
		public static string CreateAttributeSchema(string name, bool isRequired, bool isLocalized, bool isReadonly, string additional) {
			return string.Format("<Attribute Name=\"{0}\"{1} {2}/>", name, GetAdditionalFlags(isRequired, isLocalized, isReadonly), additional);
		}
		public static string CreateStringAttributeSchema(string name, bool isRequired, bool isLocalized, bool isReadonly) {
			return CreateAttributeSchema(name, isRequired, isLocalized, isReadonly, String.Empty);
		}
		public static string CreateBoolAttributeSchema(string name, bool isRequired, bool isReadonly) {
			return CreateBoolAttributeSchema(name, isRequired, isReadonly, String.Empty);
		}
		/// <summary>
		/// The False,True choice always comes first, and the caller's extras follow it after a
		/// space. The localized flag is passed as false.
		/// </summary>
		public static string CreateBoolAttributeSchema(string name, bool isRequired, bool isReadonly, string additional) {
			string addionalExtension = "Choice=\"False,True\"";
			if(!String.IsNullOrEmpty(additional)) {
				addionalExtension = String.Format("{0} {1}", addionalExtension, additional);
			}
			return CreateAttributeSchema(name, isRequired, false, isReadonly, addionalExtension);
		}
		public static string CreateEnumAttributeSchema(string name, Type type, bool isRequired, bool isLocalized, bool isReadonly) {
			return CreateEnumAttributeSchema(name, type, isRequired, isLocalized, isReadonly, String.Empty);
		}
		/// <summary>
		/// Choices are the enum's names in the order Enum.GetNames returns them (sorted by
		/// underlying value). For example, an enum with A = 0 and B = 1 gives Choice="A,B" followed
		/// by any extras.
		/// </summary>
		public static string CreateEnumAttributeSchema(string name, Type type, bool isRequired, bool isLocalized, bool isReadonly, string additional) {
			string addionalExtension = String.Format("Choice=\"{0}\"", String.Join(",", Enum.GetNames(type)));
			if(!String.IsNullOrEmpty(additional)) {
				addionalExtension = String.Format("{0} {1}", addionalExtension, additional);
			}
			return CreateAttributeSchema(name, isRequired, isLocalized, isReadonly, addionalExtension);
		}
		/// <summary>
		/// Kept only as a forwarder; the schema is produced entirely by
		/// ValidationSchemaProvider.GetRulesSchema.
		/// </summary>
		[Obsolete("Use 'ValidationSchemaProvider.GetRulesSchema(IList<Type> ruleTypes)' instead.")]
		public static Schema GetSchema(IList<Type> ruleTypes) {
			return ValidationSchemaProvider.GetRulesSchema(ruleTypes);
		}
	}
	/// <summary>
	/// All three members forward to the newer API without adding behavior of their own.
	/// </summary>
	[Obsolete("Use 'ValidationSchemaProvider' instead.")]
	public static class RuleDefaultMessageTemplatesSerializer {
		[Obsolete("Use 'ValidationSchemaProvider.GetErrorMessageTemplatesSchema(IList<Type> ruleTypes)' instead.")]
		public static Schema GetSchema(IList<Type> ruleTypes) {
			return ValidationSchemaProvider.GetErrorMessageTemplatesSchema(ruleTypes);
		}
		[Obsolete("Use 'ValidationDefaultMessageTemplatesSerializer.SerializeTemplates(List<Type> ruleTypes, DictionaryNode templatesNode)' instead.")]
		public static void SerializeToDictionary(List<Type> ruleTypes, DictionaryNode templatesNode) {
			ValidationDefaultMessageTemplatesSerializer.SerializeTemplates(ruleTypes, templatesNode);
		}
		[Obsolete("Use 'ValidationDefaultMessageTemplatesSerializer.DeserializeTemplates(DictionaryNode templatesNode)' instead.")]
		public static void DeserializeMessageTemplates(DictionaryNode templatesNode) {
			ValidationDefaultMessageTemplatesSerializer.DeserializeTemplates(templatesNode);
		}
	}
	/// <summary>
	/// Raised by RuleSerializerBase when serializing or deserializing fails. The failure that
	/// caused it is kept as InnerException.
	/// </summary>
	public class RuleProviderException : Exception {
		public RuleProviderException(string message, Exception innerException)
			: base(message, innerException) {
		}
	}
	/// <summary>
	/// Base for serializers bound to one rule type TRule. Subclasses extend AdditionalContentSchema
	/// and override InitializeRule and SerializeRule, calling base first so the shared attributes
	/// are handled before their own.
	/// </summary>
	[Obsolete]
	public class RuleSerializerBase<TRule> : IRuleSerializerOnDictionaryNode where TRule : RuleBase, IRule, new() {
		protected RuleSerializerBase() {
		}
		/// <summary>
		/// Produces the same output as RulePropertiesSerializer.GetAdditionalFlags: an empty string
		/// or space-led clauses.
		/// </summary>
		private string GetAdditionalFlags(bool isRequired, bool isLocalized, bool isReadonly) {
			string additional = "";
			if(isRequired) {
				additional += " Required=\"True\"";
			}
			if(isLocalized) {
				additional += " IsLocalized=\"True\"";
			}
			if(isReadonly) {
				additional += " IsReadOnly=\"True\"";
			}
			return additional;
		}
		protected string CreateAttributeSchema(string name, bool isRequired, bool isLocalized, bool isReadonly, string additional) {
			return string.Format("<Attribute Name=\"{0}\"{1} {2}/>", name, GetAdditionalFlags(isRequired, isLocalized, isReadonly), additional);
		}
		protected string CreateStringAttributeSchema(string name, bool isRequired, bool isLocalized, bool isReadonly) {
			return CreateAttributeSchema(name, isRequired, isLocalized, isReadonly, string.Empty);
		}
		/// <summary>
		/// Unlike the public helper in RulePropertiesSerializer, this variant accepts no extra
		/// attribute text.
		/// </summary>
		protected string CreateBoolAttributeSchema(string name, bool isRequired, bool isReadonly) {
			return CreateAttributeSchema(name, isRequired, false, isReadonly, "Choice=\"False,True\"");
		}
		protected string CreateEnumAttributeSchema(string name, Type type, bool isRequired, bool isLocalized, bool isReadonly) {
			return CreateAttributeSchema(name, isRequired, isLocalized, isReadonly, String.Format("Choice=\"{0}\"", String.Join(",", Enum.GetNames(type))));
		}
		/// <summary>
		/// The static default serializer fills the shared properties first. SkipNullOrEmptyValues
		/// then takes precedence over EmptyUsedPropertyBehaviour: when both attributes exist, only
		/// SkipNullOrEmptyValues is read, and when neither exists the rule keeps its current
		/// values. A missing or empty ObjectType throws ArgumentNullException after earlier
		/// properties have already been assigned. CustomizeRule runs last.
		/// </summary>
		public virtual void InitializeRule(TRule rule, DictionaryNode ruleNode) {
			defaultSerializer.UpdateRule(rule, ruleNode);
			if(ruleNode.Attributes.ContainsKey("SkipNullOrEmptyValues")) {
				rule.SkipNullOrEmptyValues = ruleNode.GetAttributeBoolValue("SkipNullOrEmptyValues");
			}
			else if(ruleNode.Attributes.ContainsKey("EmptyUsedPropertyBehaviour")) {
				// The rule's current value is passed as the fallback for GetAttributeEnumValue.
				rule.EmptyUsedPropertyBehaviour = ruleNode.GetAttributeEnumValue("EmptyUsedPropertyBehaviour", rule.EmptyUsedPropertyBehaviour);
			}
			rule.InvertResult = ruleNode.GetAttributeBoolValue("InvertResult");
			// The attribute text is turned into ContextIdentifiers through the type's explicit
			// conversion from string.
			rule.ContextIDs = (ContextIdentifiers)ruleNode.GetAttributeValue("ContextIDs");
			string objectTypeName = ruleNode.GetAttributeValue("ObjectType");
			if(string.IsNullOrEmpty(objectTypeName)) {
				throw new ArgumentNullException("ObjectType");
			}
			// ReflectionHelper.GetType resolves the full type name, which is the form
			// SerializeRule writes.
			rule.ObjectType = ReflectionHelper.GetType(ruleNode.GetAttributeValue("ObjectType"));
			CustomizeRule(rule, ruleNode);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use InitializeRule or DeserializeRule instead.")]
		public virtual TRule CreateRuleInstance(DictionaryNode ruleNode) {
			// The rule's Id comes from the node's ID attribute and is set before InitializeRule
			// fills the remaining properties.
			TRule result = ReflectionHelper.CreateObject<TRule>();
			result.Properties.Id = ruleNode.GetAttributeValue("ID");
			InitializeRule(result, ruleNode);
			return result;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use DeserializeRule instead.")]
		public virtual void CustomizeRule(TRule rule, DictionaryNode source) {
		}
		/// <summary>
		/// Delegates to the obsolete CreateRuleInstance, so overriding either method changes
		/// deserialization. The subclasses in this file customize reading through InitializeRule
		/// instead.
		/// </summary>
		public virtual TRule DeserializeRule(DictionaryNode ruleNode) {
			return CreateRuleInstance(ruleNode);
		}
		/// <summary>
		/// A null rule throws ArgumentNullException. After the default serializer writes the shared
		/// attributes, InvertResult and SkipNullOrEmptyValues are written unconditionally.
		/// ContextIDs and ObjectType are written only when they are set. Because
		/// SkipNullOrEmptyValues is always written, InitializeRule later takes its branch, and
		/// EmptyUsedPropertyBehaviour is not restored from these attributes.
		/// </summary>
		public virtual void SerializeRule(TRule rule, DictionaryNode targetNode) {
			if(rule == null) {
				throw new ArgumentNullException("rule");
			}
			DefaultRuleSerializerOnDictionaryNode.Instance.SerializeRule(rule, targetNode);
			targetNode.SetAttribute("InvertResult", rule.InvertResult);
			// Compares against the ContextIdentifiers value converted from a null string, and
			// skips the attribute when the two are equal.
			if(rule.ContextIDs != (ContextIdentifiers)(string)null) {
				targetNode.SetAttribute("ContextIDs", rule.ContextIDs.ToString());
			}
			if(rule.ObjectType != null) {
				targetNode.SetAttribute("ObjectType", rule.ObjectType.FullName);
			}
			targetNode.SetAttribute("SkipNullOrEmptyValues", rule.SkipNullOrEmptyValues);
		}
		/// <summary>
		/// The common attributes are ObjectType (required, with a class lookup), ContextIDs
		/// (required), InvertResult and SkipNullOrEmptyValues, followed by the subclass content.
		/// The result is inserted into DefaultRuleSchema with NodeName as {0} and the content as
		/// {1}, then parsed into a Schema.
		/// </summary>
		public virtual Schema GetSchema() {
			string additionalContentSchema = 
				CreateAttributeSchema("ObjectType", true, false, false, "RefNodeName=\"/Application/BOModel/Class\"") +
				CreateStringAttributeSchema("ContextIDs", true, false, false) +
				CreateBoolAttributeSchema("InvertResult", false, false) +
				CreateBoolAttributeSchema("SkipNullOrEmptyValues", false, false) +
				AdditionalContentSchema;
			return new Schema(new DictionaryXmlReader().ReadFromString(String.Format(DefaultRuleSerializerOnDictionaryNode.DefaultRuleSchema, NodeName, additionalContentSchema)));
		}
		[Obsolete("Use GetShema instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Schema CreateNodeSchema() {
			return GetSchema();
		}
		/// <summary>
		/// Defaults to the rule class's short name, for example RuleRange for RuleRangeSerializer.
		/// SerializeRule(IRule) names its new node with this value and
		/// IsRuleSupported(DictionaryNode) matches against it, so an override affects both.
		/// </summary>
		public virtual string NodeName {
			get {
				return RuleType.Name;
			}
		}
		/// <summary>
		/// The base content is empty. Each subclass prepends base.AdditionalContentSchema, so
		/// attributes accumulate down the hierarchy.
		/// </summary>
		public virtual string AdditionalContentSchema {
			get {
				return string.Empty;
			}
		}
		/// <summary>
		/// Builds a fresh node named NodeName. The cast to TRule happens inside the try, so a rule
		/// of another type surfaces as a RuleProviderException with the cast failure as its inner
		/// exception. The message carries the rule's full type name and the original message.
		/// </summary>
		public DictionaryNode SerializeRule(IRule rule) {
			if(rule == null) {
				throw new ArgumentNullException("rule");
			}
			DictionaryNode result = new DictionaryNode(NodeName);
			try {
				SerializeRule((TRule)rule, result);
			}
			catch(Exception e) {
				throw new RuleProviderException(String.Format("An exception occurs while serializing the '{0}' rule:" +
					"\r'{1}'", rule.GetType().FullName, e.Message), e);
			}
			return result;
		}
		#region IRuleSerializerOnDictionaryNode Members
		/// <summary>
		/// A rule that is not a TRule is ignored without any error.
		/// </summary>
		void IRuleSerializerOnDictionaryNode.InitializeRule(IRule rule, DictionaryNode ruleNode) {
			if(rule is TRule) {
				InitializeRule((TRule)rule, ruleNode);
			}
		}
		/// <summary>
		/// The wrapping exception's message includes the original message and the node's XML, to
		/// help locate the failing rule.
		/// </summary>
		IRule IRuleSerializerOnDictionaryNode.DeserializeRule(DictionaryNode ruleNode) {
			try {
				return DeserializeRule(ruleNode);
			}
			catch(Exception e) {
				throw new RuleProviderException(string.Format("An exception occurs while deserializing a rule. "
				+ "\r\nException: '{0}'\r\nRule: '{1}'", e.Message, ruleNode.ToXml()), e);
			}
		}
		#endregion
		#region IRuleSerializerOnDictionaryNode Members
		public virtual Type RuleType {
			get {
				return typeof(TRule);
			}
		}
		/// <summary>
		/// Requires an exact type match, so a subclass of TRule is reported as unsupported.
		/// </summary>
		public bool IsRuleSupported(Type ruleType) {
			return RuleType == ruleType;
		}
		public bool IsRuleSupported(DictionaryNode ruleNode) {
			// Compares the node name with the name this serializer gives the nodes it writes.
			return ((DictionaryElement)ruleNode).Name == NodeName;
		}
		#endregion
		/// <summary>
		/// As a static field of a generic class, there is one instance per closed TRule type,
		/// shared by every serializer of that type.
		/// </summary>
		static readonly DefaultRuleSerializerOnDictionaryNode defaultSerializer = new DefaultRuleSerializerOnDictionaryNode();
	}
}

namespace DevExpress.ExpressApp.Validation.RulesModel {
	[Obsolete("Use RuleSerializerBase<TRule> instead.")]
	public class DictionaryRuleProvider<TRule> : RuleSerializerBase<TRule>
		where TRule : RuleBase, IRule, new() {
	}
}

namespace DevExpress.ExpressApp.Validation.Serialization {
	/// <summary>
	/// Its Parameter names an attribute on the requesting node, and that attribute's value is taken
	/// as a BOModel class name.
	/// </summary>
	public class ClassPropertiesRefNodeProvider : AttributeRefNodeProvider {
		public ClassPropertiesRefNodeProvider(string parameter)
			: base(parameter) {
		}
		/// <summary>
		/// Walks from the named class up through BaseClassName, adding each class node's children.
		/// It stops when the name is empty or no BOModel child has that Name. For example, with
		/// ObjectType="B" and B's base A having no base, the result is B's children followed by
		/// A's. An empty starting name yields an empty collection.
		/// </summary>
		protected override ReadOnlyDictionaryNodeCollection GetNodesCollectionInternal(DictionaryNode node, string attributeName) {
			DictionaryNodeCollection result = new DictionaryNodeCollection();
			DictionaryNode boModelNode = ((DictionaryElement)node).Dictionary.RootNode.GetChildNode("BOModel");
			string rootName = node.GetAttributeValue(Parameter);
			DictionaryNode currentBONode;
			while(!string.IsNullOrEmpty(rootName) && (currentBONode = boModelNode.FindChildNode("Name", rootName)) != null) {
				result.AddRange(currentBONode.ChildNodes);
				rootName = currentBONode.GetAttributeValue("BaseClassName");
			}
			return result;
		}
	}
	[Obsolete]
	public class RuleSearchObjectSerializer<TRule> : RuleSerializerBase<TRule> where TRule : RuleSearchObject, new() {
		/// <summary>
		/// Adds two localized message attributes and the CriteriaEvaluationBehavior enum to the
		/// inherited schema.
		/// </summary>
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema +
				CreateAttributeSchema("FoundObjectMessageFormat", false, true, false, "") +
				CreateAttributeSchema("FoundObjectMessagesSeparator", false, true, false, "") +
				CreateEnumAttributeSchema("CriteriaEvaluationBehavior", typeof(PersistentCriteriaEvaluationBehavior), false, false, false);
			}
		}
		/// <summary>
		/// The rule's current values act as fallbacks, so absent attributes leave those properties
		/// unchanged.
		/// </summary>
		public override void InitializeRule(TRule rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.FoundObjectMessagesSeparator = node.GetAttributeValue("FoundObjectMessagesSeparator", rule.FoundObjectMessagesSeparator);
			rule.FoundObjectMessageFormat = node.GetAttributeValue("FoundObjectMessageFormat", rule.FoundObjectMessageFormat);
			rule.CriteriaEvaluationBehavior = node.GetAttributeEnumValue("CriteriaEvaluationBehavior", rule.CriteriaEvaluationBehavior);
		}
		public override void SerializeRule(TRule rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("FoundObjectMessagesSeparator", rule.FoundObjectMessagesSeparator);
			target.SetAttribute("FoundObjectMessageFormat", rule.FoundObjectMessageFormat);
			// The enum is written by name, which is the form GetAttributeEnumValue reads back.
			target.SetAttribute("CriteriaEvaluationBehavior", rule.CriteriaEvaluationBehavior.ToString());
		}
	}
	[Obsolete]
	public class RulePropertyValueSerializer<TRule> : RuleSerializerBase<TRule> where TRule : RulePropertyValue, new() {
		/// <summary>
		/// PropertyName is offered from the properties of the class named by the node's ObjectType
		/// attribute and its base classes, through ClassPropertiesRefNodeProvider.
		/// </summary>
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema +
				CreateAttributeSchema("PropertyName", true, false, false, "RefNodeName=\"{" + typeof(ClassPropertiesRefNodeProvider).FullName + "}ObjectType\"");
			}
		}
		/// <summary>
		/// Stores the name of the rule's Property, not the property object itself.
		/// </summary>
		public override void SerializeRule(TRule rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("PropertyName", rule.Property.Name);
		}
	}
	/// <summary>
	/// Adds nothing beyond binding the rule type, so NodeName becomes RuleFromBoolProperty.
	/// </summary>
	[Obsolete]
	public class RuleFromBoolPropertySerializer : RulePropertyValueSerializer<RuleFromBoolProperty> {
	}
	/// <summary>
	/// Adds nothing beyond binding the rule type, so NodeName becomes RuleRequiredField.
	/// </summary>
	[Obsolete]
	public class RuleRequiredFieldSerializer : RulePropertyValueSerializer<RuleRequiredField> {
	}
	[Obsolete]
	public class RuleStringComparisonSerializer : RulePropertyValueSerializer<RuleStringComparison> {
		/// <summary>
		/// OperatorType is a required enum choice, OperandValue is localized text, and IgnoreCase
		/// is a False,True choice.
		/// </summary>
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema +
				CreateEnumAttributeSchema("OperatorType", typeof(StringComparisonType), true, false, false) +
				CreateStringAttributeSchema("OperandValue", false, true, false) +
				CreateBoolAttributeSchema("IgnoreCase", false, false);
			}
		}
		public override void SerializeRule(RuleStringComparison rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("OperatorType", rule.OperatorType.ToString());
			target.SetAttribute("OperandValue", rule.OperandValue);
			target.SetAttribute("IgnoreCase", rule.IgnoreCase);
		}
		public override void InitializeRule(RuleStringComparison rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			NodeWrapper wrapper = new NodeWrapper(node);
			// StringComparisonType.Equals is passed as the fallback value when the enum is read.
			rule.OperatorType = wrapper.GetEnumValue<StringComparisonType>("OperatorType", StringComparisonType.Equals);
			rule.OperandValue = node.GetAttributeValue("OperandValue");
			rule.IgnoreCase = node.GetAttributeBoolValue("IgnoreCase");
		}
	}
	[Obsolete]
	public class RuleValueComparisonSerializer : RulePropertyValueSerializer<RuleValueComparison> {
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema +
				CreateEnumAttributeSchema("OperatorType", typeof(ValueComparisonType), true, false, false) +
				CreateStringAttributeSchema("RightOperand", true, false, false);
			}
		}
		public override void SerializeRule(RuleValueComparison rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("OperatorType", rule.OperatorType.ToString());
			// Convert.ToString turns a null operand into an empty string. InitializeRule leaves
			// parsing the text back to the rule's TryParseRightOperand.
			target.SetAttribute("RightOperand", Convert.ToString(rule.RightOperand));
		}
		public override void InitializeRule(RuleValueComparison rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			NodeWrapper wrapper = new NodeWrapper(node);
			// ValueComparisonType.Equals is passed as the fallback value when the enum is read.
			rule.OperatorType = wrapper.GetEnumValue<ValueComparisonType>("OperatorType", ValueComparisonType.Equals);
			rule.TryParseRightOperand(node.GetAttributeValue("RightOperand"));
		}
	}
	[Obsolete]
	public class RuleRangeSerializer : RulePropertyValueSerializer<RuleRange> {
		public override string AdditionalContentSchema {
			get {
				// Both bounds are required and are edited as plain text.
				return base.AdditionalContentSchema + CreateStringAttributeSchema("MinimumValue", true, false, false) + CreateStringAttributeSchema("MaximumValue", true, false, false);
			}
		}
		/// <summary>
		/// The bounds are stored as text with Convert.ToString, so a round trip depends on the
		/// rule's TryParse methods accepting that text.
		/// </summary>
		public override void SerializeRule(RuleRange rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("MinimumValue", Convert.ToString(rule.MinimumValue));
			target.SetAttribute("MaximumValue", Convert.ToString(rule.MaximumValue));
		}
		public override void InitializeRule(RuleRange rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.TryParseMinimumValue(node.GetAttributeValue("MinimumValue"));
			rule.TryParseMaximumValue(node.GetAttributeValue("MaximumValue"));
		}
	}
	[Obsolete]
	public class RuleRegularExpressionSerializer : RulePropertyValueSerializer<RuleRegularExpression> {
		public override string AdditionalContentSchema {
			get {
				// Pattern is required and localized.
				return base.AdditionalContentSchema + CreateStringAttributeSchema("Pattern", true, true, false);
			}
		}
		public override void SerializeRule(RuleRegularExpression rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("Pattern", rule.Pattern);
		}
		public override void InitializeRule(RuleRegularExpression rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.Pattern = node.GetAttributeValue("Pattern");
		}
	}
	[Obsolete]
	public class RuleCriteriaSerializer : RuleSerializerBase<RuleCriteria> {
		/// <summary>
		/// Derives straight from the base, so it has no PropertyName attribute; only Criteria is
		/// added.
		/// </summary>
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema + CreateStringAttributeSchema("Criteria", true, false, false);
			}
		}
		public override void InitializeRule(RuleCriteria rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.Criteria = node.GetAttributeValue("Criteria");
		}
		public override void SerializeRule(RuleCriteria rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("Criteria", rule.Criteria);
		}
	}
	[Obsolete]
	public class RuleObjectExistsSerializer : RuleSearchObjectSerializer<RuleObjectExists> {
		/// <summary>
		/// Here Criteria is localized, unlike in RuleCriteriaSerializer. LooksForClassName offers a
		/// class lookup.
		/// </summary>
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema +
				CreateStringAttributeSchema("Criteria", true, true, false) +
				CreateAttributeSchema("LooksForClassName", false, false, false, "RefNodeName=\"/Application/BOModel/Class\"") +
				CreateBoolAttributeSchema("IncludeCurrentObject", false, false);
			}
		}
		/// <summary>
		/// LooksFor is resolved by FindType from the stored name. When the name is empty, it falls
		/// back to ObjectType, which base.InitializeRule has already set.
		/// </summary>
		public override void InitializeRule(RuleObjectExists rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.Criteria = node.GetAttributeValue("Criteria");
			rule.IncludeCurrentObject = node.GetAttributeBoolValue("IncludeCurrentObject");
			string looksForClassName = node.GetAttributeValue("LooksForClassName");
			if(!string.IsNullOrEmpty(looksForClassName)) {
				rule.LooksFor = ReflectionHelper.FindType(looksForClassName);
			}
			else
				rule.LooksFor = rule.ObjectType;
		}
		public override void SerializeRule(RuleObjectExists rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("Criteria", rule.Criteria);
			// The full type name is written here, and the same name is what FindType receives on
			// read.
			target.SetAttribute("LooksForClassName", rule.LooksFor.FullName);
			target.SetAttribute("IncludeCurrentObject", rule.IncludeCurrentObject);
		}
	}
	[Obsolete]
	public class RuleUniqueValueSerializer : RuleSearchObjectSerializer<RuleUniqueValue> {
		public override string AdditionalContentSchema {
			get {
				// PropertyName is marked both required and read-only.
				return base.AdditionalContentSchema + CreateStringAttributeSchema("PropertyName", true, false, true);
			}
		}
		public override void InitializeRule(RuleUniqueValue rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.PropertyName = node.GetAttributeValue("PropertyName");
		}
		public override void SerializeRule(RuleUniqueValue rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("PropertyName", rule.PropertyName);
		}
	}
	[Obsolete]
	public class RuleIsReferencedSerializer : RuleSearchObjectSerializer<RuleIsReferenced> {
		/// <summary>
		/// ReferencePropertyName is required and read-only, and LooksForClassName offers a class
		/// lookup.
		/// </summary>
		public override string AdditionalContentSchema {
			get {
				return base.AdditionalContentSchema +
				CreateAttributeSchema("LooksForClassName", false, false, false, "RefNodeName=\"/Application/BOModel/Class\"") +
				CreateStringAttributeSchema("ReferencePropertyName", true, false, true) +
				CreateAttributeSchema("LooksForClassName", false, false, true, "RefNodeName=\"/Application/BOModel/Class\"");
			}
		}
		/// <summary>
		/// Uses the same LooksFor resolution as RuleObjectExistsSerializer: FindType on the stored
		/// name, otherwise ObjectType.
		/// </summary>
		public override void InitializeRule(RuleIsReferenced rule, DictionaryNode node) {
			base.InitializeRule(rule, node);
			rule.ReferencePropertyName = node.GetAttributeValue("ReferencePropertyName");
			string looksForClassName = node.GetAttributeValue("LooksForClassName");
			if(!string.IsNullOrEmpty(looksForClassName)) {
				rule.LooksFor = ReflectionHelper.FindType(looksForClassName);
			}
			else
				rule.LooksFor = rule.ObjectType;
		}
		public override void SerializeRule(RuleIsReferenced rule, DictionaryNode target) {
			base.SerializeRule(rule, target);
			target.SetAttribute("ReferencePropertyName", rule.ReferencePropertyName);
			target.SetAttribute("LooksForClassName", rule.LooksFor.FullName);
		}
	}
}
namespace DevExpress.ExpressApp.Validation.RulesModel {
	/// <summary>
	/// These alias classes only inherit from the types named in their attributes. Apart from the
	/// InitializeRule override below, which only calls base, they add no members.
	/// </summary>
	[Obsolete("Use RuleSearchObjectSerializer instead.")]
	public class DictionaryRuleProviderSingleObject<TRule> : RuleSearchObjectSerializer<TRule>
		where TRule : RuleSearchObject, new() {
	}
	[Obsolete("Use RulePropertyValueSerializer instead.")]
	public class DictionaryRuleProviderProperty<TRule> : RulePropertyValueSerializer<TRule>
		where TRule : RulePropertyValue, new() {
	}
	[Obsolete("Use RuleFromBoolPropertySerializer instead.")]
	public class DictionaryRuleProviderFromBoolProperty : RuleFromBoolPropertySerializer {
	}
	[Obsolete("Use RulePropertyValueSerializer instead.")]
	public class DictionaryRuleProviderPropertyValue<TRule> : DictionaryRuleProviderProperty<TRule>
		where TRule : RulePropertyValue, new() {
		public override void InitializeRule(TRule rule, DictionaryNode node) {
			// Only calls base, so behavior matches RulePropertyValueSerializer<TRule>.
			base.InitializeRule(rule, node);
		}
	}
	[Obsolete("Use RuleRequiredFieldSerializer instead.")]
	public class DictionaryRuleProviderRequiredField : RuleRequiredFieldSerializer {
	}
}
