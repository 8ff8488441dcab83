/*
 * Holds the machinery every rule kind shares. RuleBaseProperties stores the common settings, and
 * RuleBase's own members read and write through it, so a rule and its Properties object never
 * disagree. Validate runs a fixed sequence: it skips null or foreign targets, skips empty values
 * when asked, asks the descendant, and applies InvertResult. On failure it formats the template,
 * whose {Name} placeholders are filled by reflection over the properties object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DevExpress.Persistent.Validation {
	public class RuleBaseProperties : IRuleBaseProperties {
		/// <summary>
		/// Null assignments are stored as empty text or a new ContextIdentifiers, so readers never
		/// meet null in these fields.
		/// </summary>
		private string id = string.Empty;
		private ContextIdentifiers targetContextIDs = new ContextIdentifiers();
		private string customMessageTemplate = string.Empty;
		public RuleBaseProperties() {
			// Rules skip empty values unless a descendant's properties turn this off, as
			// RuleRequiredFieldProperties does.
			SkipNullOrEmptyValues = true;
		}
		[RulePropertiesRequired]
		public string Id {
			get { return id; }
			set { id = value ?? string.Empty; }
		}
		[RulePropertiesRequired]
		public ContextIdentifiers TargetContextIDs {
			get { return targetContextIDs; }
			set { targetContextIDs = value ?? new ContextIdentifiers(); }
		}
		[RulePropertiesLocalized]
		public string CustomMessageTemplate {
			get { return customMessageTemplate; }
			set { customMessageTemplate = value ?? string.Empty; }
		}
		[RulePropertiesRequired]
		public Type TargetType { get; set; }
		public bool SkipNullOrEmptyValues { get; set; }
		public bool InvertResult { get; set; }
	}
	public class RuleValidationResult {
		public RuleValidationResult(IRule rule, object target, ValidationState state, string errorMessage) {
			Rule = rule;
			Target = target;
			State = state;
			ErrorMessage = errorMessage;
		}
		public IRule Rule { get; private set; }
		public object Target { get; private set; }
		public ValidationState State { get; private set; }
		public string ErrorMessage { get; private set; }
	}
	// A rule checks a target object of its TargetType. The descendant tells whether the target is
	// valid and which message template tells otherwise; InvertResult turns the answer round.
	public abstract class RuleBase : IRule {
		private readonly RuleBaseProperties properties;
		protected RuleBase(RuleBaseProperties properties) {
			this.properties = properties;
		}
		public IRuleBaseProperties Properties {
			get { return properties; }
		}
		public string Id {
			get { return properties.Id; }
		}
		public bool InvertResult {
			get { return properties.InvertResult; }
			set { properties.InvertResult = value; }
		}
		public bool SkipNullOrEmptyValues {
			get { return properties.SkipNullOrEmptyValues; }
			set { properties.SkipNullOrEmptyValues = value; }
		}
		[Obsolete("Use Properties.TargetContextIDs instead.")]
		public ContextIdentifiers ContextIDs {
			get { return properties.TargetContextIDs; }
			set { properties.TargetContextIDs = value; }
		}
		[Obsolete("Use Properties.TargetType instead.")]
		public Type ObjectType {
			get { return properties.TargetType; }
			set { properties.TargetType = value; }
		}
		[Obsolete("Use SkipNullOrEmptyValues instead.")]
		public CheckBehaviour EmptyUsedPropertyBehaviour {
			// Maps the old two-valued enum onto the bool: NotOnTarget means skip empty values.
			get { return SkipNullOrEmptyValues ? CheckBehaviour.NotOnTarget : CheckBehaviour.OnTarget; }
			set { SkipNullOrEmptyValues = value == CheckBehaviour.NotOnTarget; }
		}
		/// <summary>
		/// Example: null, "" and "   " count as empty; 0, false and DateTime.MinValue do not.
		/// </summary>
		public static bool IsNullOrEmpty(object value) {
			return value == null || (value is string && ((string)value).Trim().Length == 0);
		}
		// The value the rule looks at; a rule on the whole object has none to skip.
		protected virtual bool HasEmptyValue(object target) {
			return false;
		}
		protected abstract bool IsValidInternal(object target, out string errorMessageTemplate);
		public RuleValidationResult Validate(object target) {
			if(target == null || (properties.TargetType != null && !properties.TargetType.IsInstanceOfType(target))) {
				return new RuleValidationResult(this, target, ValidationState.Skipped, string.Empty);
			}
			// Checked before IsValidInternal, so a skipped rule never runs its check and never
			// reports a message.
			if(SkipNullOrEmptyValues && HasEmptyValue(target)) {
				return new RuleValidationResult(this, target, ValidationState.Skipped, string.Empty);
			}
			string template;
			// The template is returned even when the value passes, because an inverted rule fails
			// on a passing value and still needs a message.
			bool isValid = IsValidInternal(target, out template);
			if(InvertResult) {
				isValid = !isValid;
			}
			if(isValid) {
				return new RuleValidationResult(this, target, ValidationState.Valid, string.Empty);
			}
			// A custom template wins over the kind's own, also for inverted rules.
			if(!string.IsNullOrEmpty(properties.CustomMessageTemplate)) {
				template = properties.CustomMessageTemplate;
			}
			return new RuleValidationResult(this, target, ValidationState.Invalid, FormatMessage(template, target));
		}
		// Fills "{Name}" in a template: {TargetObject} is the target, other names are the rule's
		// properties (a type gives its name).
		protected virtual string GetTemplateValue(string name, object target) {
			if(name == "TargetObject") {
				return Convert.ToString(target);
			}
			// Looked up on the runtime type of the properties object, so descendant settings such
			// as TargetPropertyName or MinimumValue can be named in a template.
			PropertyInfo property = properties.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			// An unknown name returns null, which FormatMessage treats as a signal to leave the
			// placeholder as written.
			if(property == null) {
				return null;
			}
			object value = property.GetValue(properties, null);
			// Example: LooksFor = typeof(Customer) fills in Customer; a null value gives an empty
			// string through Convert.ToString.
			return value is Type ? ((Type)value).Name : Convert.ToString(value);
		}
		public string FormatMessage(string template, object target) {
			// Example: the template {TargetPropertyName} must not be empty, with
			// TargetPropertyName set to Name, becomes Name must not be empty. A {Foo} that no
			// property matches stays as {Foo}, and a null template gives an empty message.
			return Regex.Replace(template ?? string.Empty, @"\{(\w+)\}", delegate(Match match) {
				string value = GetTemplateValue(match.Groups[1].Value, target);
				return value != null ? value : match.Value;
			});
		}
		public override string ToString() {
			return GetType().Name + " " + Id;
		}
	}
}
