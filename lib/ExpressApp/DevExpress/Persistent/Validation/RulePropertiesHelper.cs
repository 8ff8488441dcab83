/*
 * Reflection helpers over rule types. RulePropertiesHelper finds the properties class a rule type
 * exposes and lists that class's settable members. It reads the defaults a fresh instance holds
 * and copies settings both ways between a properties object and an IRuleNamedProperties store,
 * converting incoming values to each member's type. RuleDefaultMessageTemplatesHelper locates a
 * rule type's static default message texts by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.Persistent.Validation {
	// A rule's settings are the public read-write properties of its Properties object.
	public static class RulePropertiesHelper {
		public static Type GetRulePropertiesType(Type ruleType) {
			PropertyInfo result = null;
			// Rule types redeclare Properties with a narrower type, so several members named
			// Properties can come back. The loop keeps the one declared deepest in the hierarchy,
			// e.g. RuleRequiredFieldProperties for RuleRequiredField, and the return falls back to
			// RuleBaseProperties when none qualifies.
			foreach(PropertyInfo property in ruleType.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				if(property.Name == "Properties" && typeof(IRuleBaseProperties).IsAssignableFrom(property.PropertyType)
					&& (result == null || result.DeclaringType.IsAssignableFrom(property.DeclaringType))) {
					result = property;
				}
			}
			return result != null ? result.PropertyType : typeof(RuleBaseProperties);
		}
		public static IEnumerable<PropertyInfo> GetRulePropertiesMembers(Type rulePropertiesType) {
			List<PropertyInfo> result = new List<PropertyInfo>();
			foreach(PropertyInfo property in rulePropertiesType.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				// Indexers and read-only or write-only members are left out, since Assign must
				// both read and write each member.
				if(property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0) {
					result.Add(property);
				}
			}
			return result;
		}
		// The values a new rule of the type holds: the switches, enums and non-empty texts.
		public static IDictionary<string, object> GetRulePropertiesDefaultValues(Type ruleType) {
			Dictionary<string, object> result = new Dictionary<string, object>();
			Type propertiesType = GetRulePropertiesType(ruleType);
			if(propertiesType.IsAbstract || propertiesType.GetConstructor(Type.EmptyTypes) == null) {
				return result;
			}
			object properties = Activator.CreateInstance(propertiesType);
			foreach(PropertyInfo property in GetRulePropertiesMembers(propertiesType)) {
				object value = property.GetValue(properties, null);
				// Example for RuleRequiredField: SkipNullOrEmptyValues false, InvertResult false
				// and the message template (which returns the static default) are kept. A null
				// TargetType, an empty Id and an empty TargetPropertyName are left out, as is a
				// non-string reference value such as ContextIdentifiers.
				if(value != null && (value.GetType().IsValueType || (value is string && ((string)value).Length > 0))) {
					result.Add(property.Name, value);
				}
			}
			return result;
		}
		private static object ConvertValue(object value, Type type) {
			// Null and values already of the member's type pass unchanged; a member of type object
			// takes any value.
			if(value == null || type.IsInstanceOfType(value)) {
				return value;
			}
			if(type == typeof(ContextIdentifiers)) {
				return (ContextIdentifiers)Convert.ToString(value);
			}
			if(type == typeof(object)) {
				return value;
			}
			// Enums are parsed by member name, and other types go through Convert.ChangeType with
			// the invariant culture, so "1.5" becomes 1.5 whatever the current culture; failed
			// conversions throw.
			return type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static void Assign(IRuleBaseProperties target, IRuleNamedProperties source) {
			foreach(PropertyInfo property in GetRulePropertiesMembers(target.GetType())) {
				// target.TargetType is read on each pass, so members handled after TargetType see
				// the value just assigned.
				object value = source.GetPropertyValue(property.Name, property.PropertyType, target.TargetType);
				// A null from the source leaves the member's current value, so this path cannot
				// clear a setting.
				if(value != null) {
					property.SetValue(target, ConvertValue(value, property.PropertyType), null);
				}
			}
		}
		public static void Assign(IRuleNamedProperties target, IRuleBaseProperties source) {
			foreach(PropertyInfo property in GetRulePropertiesMembers(source.GetType())) {
				object value = property.GetValue(source, null);
				// ContextIdentifiers are stored as their text, which ConvertValue turns back into
				// ContextIdentifiers on the way in.
				target.SetPropertyValue(property.Name, value is ContextIdentifiers ? value.ToString() : value);
			}
		}
	}
	// A rule type's default message templates are its public static text properties named
	// DefaultMessageTemplatePrefix + the name of the Properties member they fill.
	public static class RuleDefaultMessageTemplatesHelper {
		public const string DefaultMessageTemplatePrefix = "Default";
		private static PropertyInfo FindTemplateProperty(Type ruleType, string propertyName) {
			if(ruleType == null) {
				return null;
			}
			// DeclaredOnly keeps the search to the rule type's own statics; e.g. RuleRequiredField
			// with MessageTemplateMustNotBeEmpty finds DefaultMessageTemplateMustNotBeEmpty. A
			// non-string member of that name counts as missing.
			PropertyInfo result = ruleType.GetProperty(DefaultMessageTemplatePrefix + propertyName, BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
			return result != null && result.PropertyType == typeof(string) ? result : null;
		}
		public static IEnumerable<PropertyInfo> FindDefaultMessageTemplateProperties(Type ruleType) {
			List<PropertyInfo> result = new List<PropertyInfo>();
			foreach(PropertyInfo property in ruleType.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)) {
				if(property.PropertyType == typeof(string) && property.Name.StartsWith(DefaultMessageTemplatePrefix + "MessageTemplate", StringComparison.Ordinal)) {
					result.Add(property);
				}
			}
			return result;
		}
		public static bool IsDefaultMessageTemplateExists(Type ruleType, string propertyName) {
			return FindTemplateProperty(ruleType, propertyName) != null;
		}
		public static string FindDefaultMessageTemplate(Type ruleType, string propertyName) {
			PropertyInfo property = FindTemplateProperty(ruleType, propertyName);
			return property != null ? (string)property.GetValue(null, null) : null;
		}
	}
}
