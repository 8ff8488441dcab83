/*
 * Declares the contracts for validation rules: their base properties, validation of a target,
 * sources that create rules at run time, and access to properties by name. It also defines
 * attributes that mark how individual rule properties are treated. None of these types contains
 * validation logic of its own.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Persistent.Validation {
	public interface IRuleBaseProperties {
		string Id { get; set; }
		ContextIdentifiers TargetContextIDs { get; set; }
		string CustomMessageTemplate { get; set; }
		Type TargetType { get; set; }
		bool SkipNullOrEmptyValues { get; set; }
		bool InvertResult { get; set; }
	}
	public interface IRule {
		string Id { get; }
		IRuleBaseProperties Properties { get; }
		/// <summary>
		/// Returns a RuleValidationResult for the given object.
		/// </summary>
		RuleValidationResult Validate(object target);
	}
	// Supplies rules made at run time (for example, rules stored as objects).
	public interface IRuleSource {
		string Name { get; }
		ICollection<IRule> CreateRules();
	}
	// Rule properties read and written by name (a model node, for example).
	public interface IRuleNamedProperties {
		/// <summary>
		/// valueType and objectType tell the source what type of value to return and for which
		/// object type.
		/// </summary>
		object GetPropertyValue(string propertyName, Type valueType, Type objectType);
		void SetPropertyValue(string propertyName, object value);
		string GetRealPropertyName(string propertyName);
	}
	/// <summary>
	/// The parameterless constructor marks the property as required; passing false clears the mark.
	/// The Localized and Readonly attributes below follow the same pattern.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RulePropertiesRequiredAttribute : Attribute {
		private readonly bool isRequired;
		public RulePropertiesRequiredAttribute() : this(true) { }
		public RulePropertiesRequiredAttribute(bool isRequired) {
			this.isRequired = isRequired;
		}
		public bool IsRequired {
			get { return isRequired; }
		}
	}
	[AttributeUsage(AttributeTargets.Property)]
	public class RulePropertiesLocalizedAttribute : Attribute {
		private readonly bool isLocalized;
		public RulePropertiesLocalizedAttribute() : this(true) { }
		public RulePropertiesLocalizedAttribute(bool isLocalized) {
			this.isLocalized = isLocalized;
		}
		public bool IsLocalized {
			get { return isLocalized; }
		}
	}
	[AttributeUsage(AttributeTargets.Property)]
	public class RulePropertiesReadonlyAttribute : Attribute {
		private readonly bool isReadonly;
		public RulePropertiesReadonlyAttribute() : this(true) { }
		public RulePropertiesReadonlyAttribute(bool isReadonly) {
			this.isReadonly = isReadonly;
		}
		public bool IsReadonly {
			get { return isReadonly; }
		}
	}
	// The property names a member of the class that another rule property (DeclaringTypeMemberName) holds.
	[AttributeUsage(AttributeTargets.Property)]
	public class RulePropertiesMemberOfAttribute : Attribute {
		private readonly string declaringTypeMemberName;
		/// <summary>
		/// Takes the name of another rule property whose value is the class the marked property
		/// belongs to.
		/// </summary>
		public RulePropertiesMemberOfAttribute(string declaringTypeMemberName) {
			this.declaringTypeMemberName = declaringTypeMemberName;
		}
		public string DeclaringTypeMemberName {
			get { return declaringTypeMemberName; }
		}
	}
}
