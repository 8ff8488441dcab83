/*
 * Defines the concrete rule kinds, each paired with a properties class that stores its settings
 * and message template. Property rules derive from RulePropertyValue, which reads the named
 * property of the target by reflection, skips it when empty if asked, and passes the value to the
 * kind's IsValueValid. Whole-object rules implement IsValidInternal themselves. Those deriving
 * from RuleSearchObject scan the target's ORM session and keep the matches, so the {FoundObjects}
 * placeholder can list them in the message formatted right after. Each message template falls back
 * to its kind's static default while unset or empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Persistent.Validation {
	#region Rules on one property
	public class RulePropertyValueProperties : RuleBaseProperties {
		/// <summary>
		/// Null is stored as empty; an empty name finds no property, so GetPropertyValue throws at
		/// validation.
		/// </summary>
		private string targetPropertyName = string.Empty;
		[RulePropertiesRequired]
		[RulePropertiesMemberOf("TargetType")]
		public string TargetPropertyName {
			get { return targetPropertyName; }
			set { targetPropertyName = value ?? string.Empty; }
		}
	}
	public abstract class RulePropertyValue : RuleBase {
		protected RulePropertyValue(RulePropertyValueProperties properties) : base(properties) { }
		public new RulePropertyValueProperties Properties {
			get { return (RulePropertyValueProperties)base.Properties; }
		}
		public PropertyInfo Property {
			get {
				// Resolved on TargetType rather than on the target's runtime type. The result is
				// null when TargetType is unset or has no such public instance property.
				Type type = base.Properties.TargetType;
				return type != null ? type.GetProperty(Properties.TargetPropertyName, BindingFlags.Public | BindingFlags.Instance) : null;
			}
		}
		protected object GetPropertyValue(object target) {
			PropertyInfo property = Property;
			// Called from both HasEmptyValue and IsValidInternal, so a missing property fails on
			// the first Validate that gets past the type check, with a message naming the rule,
			// property and class.
			if(property == null) {
				throw new InvalidOperationException(string.Format("The '{0}' rule targets the '{1}' property that the '{2}' class lacks", Id, Properties.TargetPropertyName, base.Properties.TargetType));
			}
			return property.GetValue(target, null);
		}
		protected override bool HasEmptyValue(object target) {
			// For a property rule, empty means the property is null or blank text; what counts as
			// valid is left to IsValueValid.
			return IsNullOrEmpty(GetPropertyValue(target));
		}
		protected override bool IsValidInternal(object target, out string errorMessageTemplate) {
			return IsValueValid(GetPropertyValue(target), out errorMessageTemplate);
		}
		protected abstract bool IsValueValid(object value, out string errorMessageTemplate);
		// Text of the model or an attribute as a value of the target property's type.
		protected bool TryParse(string text, out object value) {
			// Set before any check, so a failed parse hands the caller the raw text, which the
			// TryParse setters then store.
			value = text;
			PropertyInfo property = Property;
			if(property == null || text == null) {
				return false;
			}
			// Nullable types parse as their underlying type: "42" for an int? property gives a
			// boxed 42.
			Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
			try {
				// Enums parse by member name; other types use the invariant culture, so "1.5"
				// reads the same on every machine.
				value = type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch(Exception e) {
				// Only conversion failures mean false: "abc" for int (FormatException),
				// "99999999999" for int (OverflowException), or an unknown enum name
				// (ArgumentException). Any other exception propagates.
				if(e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException) {
					return false;
				}
				throw;
			}
		}
		protected static int CompareValues(object value, object operand) {
			// Example: an int value 5 with a long operand 10 converts the operand to int 10, and
			// Compare gives a negative number. An enum value with the operand "Active" parses the
			// text as that enum. Failed conversions throw to the caller.
			if(operand != null && value != null && operand.GetType() != value.GetType()) {
				operand = value is Enum ? Enum.Parse(value.GetType(), operand.ToString()) : Convert.ChangeType(operand, value.GetType(), CultureInfo.InvariantCulture);
			}
			// Comparer.Default orders null before everything and gives zero for equal references;
			// when neither side implements IComparable it throws ArgumentException.
			return Comparer.Default.Compare(value, operand);
		}
	}
	public class RuleRequiredFieldProperties : RulePropertyValueProperties {
		private string messageTemplate;
		public RuleRequiredFieldProperties() {
			// Turned off because this rule exists to report empty values; with the inherited
			// default, an empty value would come out Skipped and never Invalid.
			SkipNullOrEmptyValues = false;
		}
		[RulePropertiesLocalized]
		public string MessageTemplateMustNotBeEmpty {
			// Assigning null or empty brings back the static default, which is read anew at each
			// access.
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleRequiredField.DefaultMessageTemplateMustNotBeEmpty : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	public class RuleRequiredField : RulePropertyValue {
		/// <summary>
		/// Static and settable, so a new text applies to every rule of this kind whose own template
		/// is unset; the other kinds below follow the same pattern.
		/// </summary>
		public static string DefaultMessageTemplateMustNotBeEmpty { get; set; } = "\"{TargetPropertyName}\" must not be empty.";
		public RuleRequiredField() : base(new RuleRequiredFieldProperties()) { }
		public new RuleRequiredFieldProperties Properties {
			get { return (RuleRequiredFieldProperties)base.Properties; }
		}
		protected override bool IsValueValid(object value, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustNotBeEmpty;
			// Example: null, "", "  " and default(DateTime) are invalid; 0 and false are valid.
			return !IsNullOrEmpty(value) && !(value is DateTime && (DateTime)value == DateTime.MinValue);
		}
	}
	public class RuleFromBoolPropertyProperties : RulePropertyValueProperties {
		private string messageTemplate;
		[RulePropertiesLocalized]
		public string MessageTemplateMustBeTrue {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleFromBoolProperty.DefaultMessageTemplateMustBeTrue : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	// The target's bool property tells whether the target is valid.
	public class RuleFromBoolProperty : RulePropertyValue {
		public static string DefaultMessageTemplateMustBeTrue { get; set; } = "\"{TargetPropertyName}\" must be true.";
		public RuleFromBoolProperty() : base(new RuleFromBoolPropertyProperties()) { }
		public new RuleFromBoolPropertyProperties Properties {
			get { return (RuleFromBoolPropertyProperties)base.Properties; }
		}
		protected override bool IsValueValid(object value, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustBeTrue;
			// Only a boxed true passes; false or a non-bool value fails. A null bool? comes out
			// Skipped rather than failed, since this kind keeps the default of skipping empty
			// values.
			return value is bool && (bool)value;
		}
	}
	public class RuleStringComparisonProperties : RulePropertyValueProperties {
		private string operandValue = string.Empty;
		private string messageTemplate;
		public StringComparisonType OperatorType { get; set; }
		[RulePropertiesLocalized]
		public string OperandValue {
			get { return operandValue; }
			set { operandValue = value ?? string.Empty; }
		}
		public bool IgnoreCase { get; set; }
		[RulePropertiesLocalized]
		public string MessageTemplateMustSatisfyComparison {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleStringComparison.DefaultMessageTemplateMustSatisfyComparison : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	public class RuleStringComparison : RulePropertyValue {
		public static string DefaultMessageTemplateMustSatisfyComparison { get; set; } = "\"{TargetPropertyName}\" must satisfy: {OperatorType} \"{OperandValue}\".";
		public RuleStringComparison() : base(new RuleStringComparisonProperties()) { }
		public new RuleStringComparisonProperties Properties {
			get { return (RuleStringComparisonProperties)base.Properties; }
		}
		public StringComparisonType OperatorType {
			get { return Properties.OperatorType; }
			set { Properties.OperatorType = value; }
		}
		public string OperandValue {
			get { return Properties.OperandValue; }
			set { Properties.OperandValue = value; }
		}
		public bool IgnoreCase {
			get { return Properties.IgnoreCase; }
			set { Properties.IgnoreCase = value; }
		}
		protected override bool IsValueValid(object value, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustSatisfyComparison;
			string text = Convert.ToString(value) ?? string.Empty;
			// Comparisons use the current culture, so results can differ between user cultures;
			// IgnoreCase picks the case-insensitive variant.
			StringComparison comparison = IgnoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
			switch(OperatorType) {
				case StringComparisonType.Equals: return string.Equals(text, OperandValue, comparison);
				case StringComparisonType.NotEquals: return !string.Equals(text, OperandValue, comparison);
				// An empty OperandValue is found at index 0, so Contains always passes and
				// NotContains always fails.
				case StringComparisonType.Contains: return text.IndexOf(OperandValue, comparison) >= 0;
				case StringComparisonType.NotContains: return text.IndexOf(OperandValue, comparison) < 0;
				case StringComparisonType.StartsWith: return text.StartsWith(OperandValue, comparison);
				// Every OperatorType value not listed above, EndsWith included, ends up here.
				default: return text.EndsWith(OperandValue, comparison);
			}
		}
	}
	public class RuleValueComparisonProperties : RulePropertyValueProperties {
		private string messageTemplate;
		public ValueComparisonType OperatorType { get; set; }
		[RulePropertiesRequired]
		public object RightOperand { get; set; }
		[RulePropertiesLocalized]
		public string MessageTemplateMustBeCompared {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleValueComparison.DefaultMessageTemplateMustBeCompared : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	public class RuleValueComparison : RulePropertyValue {
		public static string DefaultMessageTemplateMustBeCompared { get; set; } = "\"{TargetPropertyName}\" must satisfy: {OperatorType} {RightOperand}.";
		public RuleValueComparison() : base(new RuleValueComparisonProperties()) { }
		public new RuleValueComparisonProperties Properties {
			get { return (RuleValueComparisonProperties)base.Properties; }
		}
		public ValueComparisonType OperatorType {
			get { return Properties.OperatorType; }
			set { Properties.OperatorType = value; }
		}
		public object RightOperand {
			get { return Properties.RightOperand; }
			set { Properties.RightOperand = value; }
		}
		/// <summary>
		/// TargetType and TargetPropertyName must be set first, because parsing uses the property's
		/// type. The operand is overwritten either way, and gets the raw text when false is
		/// returned.
		/// </summary>
		public bool TryParseRightOperand(string text) {
			object value;
			bool result = TryParse(text, out value);
			RightOperand = value;
			return result;
		}
		protected override bool IsValueValid(object value, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustBeCompared;
			// compared has the sign of value minus operand: value 3 against RightOperand 5 gives a
			// negative number, so GreaterThan fails and LessThan passes.
			int compared = CompareValues(value, RightOperand);
			switch(OperatorType) {
				case ValueComparisonType.Equals: return compared == 0;
				case ValueComparisonType.NotEquals: return compared != 0;
				case ValueComparisonType.GreaterThan: return compared > 0;
				case ValueComparisonType.GreaterThanOrEqual: return compared >= 0;
				case ValueComparisonType.LessThan: return compared < 0;
				// Covers LessThanOrEqual and any other operator value.
				default: return compared <= 0;
			}
		}
	}
	public class RuleRangeProperties : RulePropertyValueProperties {
		private string messageTemplate;
		[RulePropertiesRequired]
		public object MinimumValue { get; set; }
		[RulePropertiesRequired]
		public object MaximumValue { get; set; }
		[RulePropertiesLocalized]
		public string MessageTemplateMustBeInRange {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleRange.DefaultMessageTemplateMustBeInRange : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	public class RuleRange : RulePropertyValue {
		public static string DefaultMessageTemplateMustBeInRange { get; set; } = "\"{TargetPropertyName}\" must be from {MinimumValue} to {MaximumValue}.";
		public RuleRange() : base(new RuleRangeProperties()) { }
		public new RuleRangeProperties Properties {
			get { return (RuleRangeProperties)base.Properties; }
		}
		public object MinimumValue {
			get { return Properties.MinimumValue; }
			set { Properties.MinimumValue = value; }
		}
		public object MaximumValue {
			get { return Properties.MaximumValue; }
			set { Properties.MaximumValue = value; }
		}
		public bool TryParseMinimumValue(string text) {
			object value;
			bool result = TryParse(text, out value);
			MinimumValue = value;
			return result;
		}
		public bool TryParseMaximumValue(string text) {
			object value;
			bool result = TryParse(text, out value);
			MaximumValue = value;
			return result;
		}
		protected override bool IsValueValid(object value, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustBeInRange;
			// Both ends are inclusive: with bounds 1 and 10, 10 passes and 11 fails. A null
			// MinimumValue lets every non-null value past the lower bound, while a null
			// MaximumValue fails every non-null value, since Comparer.Default orders null first.
			return CompareValues(value, MinimumValue) >= 0 && CompareValues(value, MaximumValue) <= 0;
		}
	}
	public class RuleRegularExpressionProperties : RulePropertyValueProperties {
		private string pattern = string.Empty;
		private string messageTemplate;
		[RulePropertiesRequired]
		[RulePropertiesLocalized]
		public string Pattern {
			get { return pattern; }
			set { pattern = value ?? string.Empty; }
		}
		[RulePropertiesLocalized]
		public string MessageTemplateMustMatchPattern {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleRegularExpression.DefaultMessageTemplateMustMatchPattern : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	// The whole text of the value must match the pattern.
	public class RuleRegularExpression : RulePropertyValue {
		public static string DefaultMessageTemplateMustMatchPattern { get; set; } = "\"{TargetPropertyName}\" must match the \"{Pattern}\" pattern.";
		public RuleRegularExpression() : base(new RuleRegularExpressionProperties()) { }
		public new RuleRegularExpressionProperties Properties {
			get { return (RuleRegularExpressionProperties)base.Properties; }
		}
		public string Pattern {
			get { return Properties.Pattern; }
			set { Properties.Pattern = value; }
		}
		protected override bool IsValueValid(object value, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustMatchPattern;
			// Wrapping the pattern in ^(?: and )$ anchors all of it, alternations included: \d+
			// fails on "12a", which an unanchored match would accept. Matching is case-sensitive,
			// and an invalid pattern throws ArgumentException during validation.
			return Regex.IsMatch(Convert.ToString(value) ?? string.Empty, "^(?:" + Pattern + ")$");
		}
	}
	#endregion
	#region Rules on the whole object
	public class RuleCriteriaProperties : RuleBaseProperties {
		private string criteria = string.Empty;
		private string messageTemplate;
		[RulePropertiesRequired]
		public string Criteria {
			get { return criteria; }
			set { criteria = value ?? string.Empty; }
		}
		[RulePropertiesLocalized]
		public string MessageTemplateMustSatisfyCriteria {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleCriteria.DefaultMessageTemplateMustSatisfyCriteria : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	// The target must fit the criteria (its properties by name, as the ORM reads them).
	public class RuleCriteria : RuleBase {
		public static string DefaultMessageTemplateMustSatisfyCriteria { get; set; } = "\"{TargetObject}\" must satisfy the \"{Criteria}\" criteria.";
		public RuleCriteria() : base(new RuleCriteriaProperties()) { }
		public new RuleCriteriaProperties Properties {
			get { return (RuleCriteriaProperties)base.Properties; }
		}
		public string Criteria {
			get { return Properties.Criteria; }
			set { Properties.Criteria = value; }
		}
		internal static EvaluatorContextDescriptor GetDescriptor(object target) {
			ISessionProvider provider = target as ISessionProvider;
			if(provider != null && provider.Session != null) {
				// An object with a session is described through the session's class metadata, so
				// persistent members resolve as the ORM maps them; any other object is described
				// through its runtime type.
				return new EvaluatorContextDescriptorXpo(provider.Session.GetClassInfo(target));
			}
			return new EvaluatorContextDescriptorDefault(target.GetType());
		}
		protected override bool IsValidInternal(object target, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustSatisfyCriteria;
			// The criteria text is parsed on every check, so malformed criteria throw at
			// validation time.
			return new ExpressionEvaluator(GetDescriptor(target), CriteriaOperator.Parse(Criteria)).Fit(target);
		}
	}
	public class RuleSearchObjectProperties : RuleBaseProperties {
		/// <summary>
		/// By default each found object shows through string.Format with "{0}", that is its
		/// ToString, and the entries are joined with "; ".
		/// </summary>
		private string foundObjectMessageFormat = "{0}";
		private string foundObjectMessagesSeparator = "; ";
		public RuleSearchObjectProperties() {
			// By default the session's unsaved objects are searched too.
			CriteriaEvaluationBehavior = PersistentCriteriaEvaluationBehavior.InTransaction;
		}
		public PersistentCriteriaEvaluationBehavior CriteriaEvaluationBehavior { get; set; }
		[RulePropertiesLocalized]
		public string FoundObjectMessageFormat {
			get { return foundObjectMessageFormat; }
			set { foundObjectMessageFormat = value ?? string.Empty; }
		}
		[RulePropertiesLocalized]
		public string FoundObjectMessagesSeparator {
			get { return foundObjectMessagesSeparator; }
			set { foundObjectMessagesSeparator = value ?? string.Empty; }
		}
	}
	// A rule that looks for other objects in the target's session: the stored ones, and with
	// InTransaction also the unsaved ones (objects to delete left out), as they are now.
	public abstract class RuleSearchObject : RuleBase {
		/// <summary>
		/// Holds the matches of the latest check only. It is cleared at the start of
		/// IsValidInternal and read by GetTemplateValue when Validate formats the message right
		/// after.
		/// </summary>
		private readonly List<object> foundObjects = new List<object>();
		protected RuleSearchObject(RuleSearchObjectProperties properties) : base(properties) { }
		public new RuleSearchObjectProperties Properties {
			get { return (RuleSearchObjectProperties)base.Properties; }
		}
		public PersistentCriteriaEvaluationBehavior CriteriaEvaluationBehavior {
			get { return Properties.CriteriaEvaluationBehavior; }
			set { Properties.CriteriaEvaluationBehavior = value; }
		}
		public string FoundObjectMessageFormat {
			get { return Properties.FoundObjectMessageFormat; }
			set { Properties.FoundObjectMessageFormat = value; }
		}
		public string FoundObjectMessagesSeparator {
			get { return Properties.FoundObjectMessagesSeparator; }
			set { Properties.FoundObjectMessagesSeparator = value; }
		}
		protected IList<object> FindObjects(object target, Type objectType, Predicate<object> match) {
			List<object> result = new List<object>();
			ISessionProvider provider = target as ISessionProvider;
			// Without a session provider or a type to look for there is nothing to search, so no
			// object is found; that fails RuleObjectExists and passes the uniqueness and reference
			// rules.
			if(provider == null || objectType == null) {
				return result;
			}
			Session session = provider.Session;
			XPClassInfo classInfo = session.GetClassInfo(objectType);
			List<object> candidates = new List<object>();
			foreach(object obj in session.GetObjects(classInfo, null, null, 0, false, false)) {
				candidates.Add(obj);
			}
			// Objects waiting to be saved join the candidates once each, and only when they are of
			// the searched type.
			if(CriteriaEvaluationBehavior == PersistentCriteriaEvaluationBehavior.InTransaction) {
				foreach(object obj in session.GetObjectsToSave()) {
					if(objectType.IsInstanceOfType(obj) && !candidates.Contains(obj)) {
						candidates.Add(obj);
					}
				}
			}
			foreach(object obj in candidates) {
				// Deleted objects never match; with InTransaction, objects queued for deletion in
				// the session count as deleted too.
				bool deleted = session.IsObjectMarkedDeleted(obj) || (CriteriaEvaluationBehavior == PersistentCriteriaEvaluationBehavior.InTransaction && session.IsObjectToDelete(obj));
				if(!deleted && match(obj)) {
					result.Add(obj);
				}
			}
			return result;
		}
		protected override bool IsValidInternal(object target, out string errorMessageTemplate) {
			// Cleared first, so matches from an earlier target never appear in this target's
			// message.
			foundObjects.Clear();
			return IsValidInternal(target, foundObjects, out errorMessageTemplate);
		}
		protected abstract bool IsValidInternal(object target, List<object> foundObjects, out string errorMessageTemplate);
		protected override string GetTemplateValue(string name, object target) {
			if(name == "FoundObjects") {
				// Example: found objects whose ToString gives A and B become "A; B" with the
				// default format and separator.
				return string.Join(FoundObjectMessagesSeparator, foundObjects.ConvertAll<string>(delegate(object obj) { return string.Format(FoundObjectMessageFormat, obj); }).ToArray());
			}
			return base.GetTemplateValue(name, target);
		}
	}
	public class RuleObjectExistsProperties : RuleSearchObjectProperties {
		private string criteria = string.Empty;
		private string messageTemplate;
		[RulePropertiesLocalized]
		public string Criteria {
			get { return criteria; }
			set { criteria = value ?? string.Empty; }
		}
		public Type LooksFor { get; set; }
		public bool IncludeCurrentObject { get; set; }
		[RulePropertiesLocalized]
		public string MessageTemplateMustExist {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleObjectExists.DefaultMessageTemplateMustExist : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	// Valid when an object of LooksFor (the target itself only with IncludeCurrentObject) fits the criteria.
	public class RuleObjectExists : RuleSearchObject {
		public static string DefaultMessageTemplateMustExist { get; set; } = "An object of {LooksFor} that satisfies the \"{Criteria}\" criteria must exist.";
		public RuleObjectExists() : base(new RuleObjectExistsProperties()) { }
		public new RuleObjectExistsProperties Properties {
			get { return (RuleObjectExistsProperties)base.Properties; }
		}
		public string Criteria {
			get { return Properties.Criteria; }
			set { Properties.Criteria = value; }
		}
		public Type LooksFor {
			get { return Properties.LooksFor; }
			set { Properties.LooksFor = value; }
		}
		public bool IncludeCurrentObject {
			get { return Properties.IncludeCurrentObject; }
			set { Properties.IncludeCurrentObject = value; }
		}
		protected override bool IsValidInternal(object target, List<object> foundObjects, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustExist;
			// Falls back to the rule's own TargetType; if both are null, FindObjects finds nothing
			// and the rule fails.
			Type looksFor = LooksFor ?? base.Properties.TargetType;
			// Parsed once per check and evaluated on each candidate with that candidate's own
			// descriptor.
			CriteriaOperator criteria = CriteriaOperator.Parse(Criteria);
			foundObjects.AddRange(FindObjects(target, looksFor, delegate(object obj) {
				return (IncludeCurrentObject || obj != target) && new ExpressionEvaluator(RuleCriteria.GetDescriptor(obj), criteria).Fit(obj);
			}));
			// Valid as soon as one match exists; the matches also feed {FoundObjects}.
			return foundObjects.Count > 0;
		}
	}
	public class RuleUniqueValueProperties : RuleSearchObjectProperties {
		private string targetPropertyName = string.Empty;
		private string messageTemplate;
		[RulePropertiesRequired]
		[RulePropertiesMemberOf("TargetType")]
		public string TargetPropertyName {
			get { return targetPropertyName; }
			set { targetPropertyName = value ?? string.Empty; }
		}
		[RulePropertiesLocalized]
		public string MessageTemplateMustBeUnique {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleUniqueValue.DefaultMessageTemplateMustBeUnique : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	// No other object of the target's type may hold the same value of the property.
	public class RuleUniqueValue : RuleSearchObject {
		public static string DefaultMessageTemplateMustBeUnique { get; set; } = "\"{TargetPropertyName}\" must be unique; the value is already used by: {FoundObjects}.";
		public RuleUniqueValue() : base(new RuleUniqueValueProperties()) { }
		public new RuleUniqueValueProperties Properties {
			get { return (RuleUniqueValueProperties)base.Properties; }
		}
		public string PropertyName {
			get { return Properties.TargetPropertyName; }
			set { Properties.TargetPropertyName = value; }
		}
		private object GetValue(object obj) {
			// Read through each object's own runtime type, so candidates of derived types use
			// their own property.
			return obj.GetType().GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance).GetValue(obj, null);
		}
		protected override bool HasEmptyValue(object target) {
			// With the default skip switch an empty value on the target is not checked, so many
			// objects may share an empty value.
			return IsNullOrEmpty(GetValue(target));
		}
		protected override bool IsValidInternal(object target, List<object> foundObjects, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustBeUnique;
			object value = GetValue(target);
			foundObjects.AddRange(FindObjects(target, base.Properties.TargetType, delegate(object obj) {
				// object.Equals handles null and uses the value's own Equals: "abc" and "ABC"
				// differ, and a boxed int 5 does not equal a boxed long 5.
				return obj != target && Equals(GetValue(obj), value);
			}));
			// Valid only when no other object holds the value.
			return foundObjects.Count == 0;
		}
	}
	public class RuleIsReferencedProperties : RuleSearchObjectProperties {
		private string referencePropertyName = string.Empty;
		private string messageTemplate;
		[RulePropertiesRequired]
		public Type LooksFor { get; set; }
		[RulePropertiesRequired]
		[RulePropertiesMemberOf("LooksFor")]
		public string ReferencePropertyName {
			get { return referencePropertyName; }
			set { referencePropertyName = value ?? string.Empty; }
		}
		[RulePropertiesLocalized]
		public string MessageTemplateMustNotBeReferenced {
			get { return string.IsNullOrEmpty(messageTemplate) ? RuleIsReferenced.DefaultMessageTemplateMustNotBeReferenced : messageTemplate; }
			set { messageTemplate = value; }
		}
	}
	// Broken while an object of LooksFor points at the target through ReferencePropertyName.
	public class RuleIsReferenced : RuleSearchObject {
		public static string DefaultMessageTemplateMustNotBeReferenced { get; set; } = "\"{TargetObject}\" is referenced by: {FoundObjects}.";
		public RuleIsReferenced() : base(new RuleIsReferencedProperties()) { }
		public new RuleIsReferencedProperties Properties {
			get { return (RuleIsReferencedProperties)base.Properties; }
		}
		public Type LooksFor {
			get { return Properties.LooksFor; }
			set { Properties.LooksFor = value; }
		}
		public string ReferencePropertyName {
			get { return Properties.ReferencePropertyName; }
			set { Properties.ReferencePropertyName = value; }
		}
		protected override bool IsValidInternal(object target, List<object> foundObjects, out string errorMessageTemplate) {
			errorMessageTemplate = Properties.MessageTemplateMustNotBeReferenced;
			foundObjects.AddRange(FindObjects(target, LooksFor, delegate(object obj) {
				// The reference must be the very same instance as the target (reference equality),
				// read through a public property of that name on each candidate's runtime type.
				return obj != target && obj.GetType().GetProperty(ReferencePropertyName).GetValue(obj, null) == target;
			}));
			// Valid when nothing refers to the target.
			return foundObjects.Count == 0;
		}
	}
	#endregion
}
