/*
 * Builds the model schema for validation as XML text and parses it with DictionaryXmlReader. The
 * string fields are fragments. schemaPrefix opens Application and Validation, a section prefix
 * opens ErrorMessageTemplates or Rules, and schemaPostfix closes the section, Validation and
 * Application. Each public builder must therefore emit exactly one section between them.
 * GetRuleSchema turns the properties of a rule type's property class into attribute declarations,
 * using the same attribute names as RuleNodeAdapter. GetFullSchema merges both sections under one
 * Application root.
 */
namespace DevExpress.ExpressApp.Validation.Serialization {
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using DevExpress.ExpressApp.Core.DictionaryHelpers;
    using DevExpress.Persistent.Base;
    using DevExpress.Persistent.Validation;

#pragma warning disable 1591

    public static class ValidationSchemaProvider {
        static string schemaPrefix = 
"<Element Name=\"Application\">\t<Element Name=\"Validation\">";

        static string templatesShemaPrefix =
"\t    <Element Name=\"ErrorMessageTemplates\">";
        static string ruleTemplatesShemaPrefix =
"\t\t\t<Element Name=\"{0}\">";
        static string attributeSchema =
"\t\t\t\t<Attribute Name=\"{0}\" IsLocalized=\"True\"/>";
        static string ruleTemplatesShemaPostfix =
"\t\t\t</Element>";

        static string schemaPostfix = 
"\t\t</Element>\t</Element></Element>";
        
        static string rulesShemaPrefix =
"\t    <Element Name=\"Rules\">";
        /// <summary>
        /// {0} is the rule type's short name and {1} the attribute declarations from GetRuleSchema.
        /// Rule elements repeat and are keyed by ID.
        /// </summary>
        static string ruleSchemaContent =
"\t\t\t<Element Name=\"{0}\" Multiple=\"True\" KeyAttribute=\"ID\">\t\t\t\t{1}\t\t\t</Element>";


        /// <summary>
        /// Returns the concatenated attribute declarations for one rule type, one per member listed
        /// for its property class, in that order.
        /// </summary>
        static string GetRuleSchema(Type ruleType) {
            if(!typeof(IRule).IsAssignableFrom(ruleType)) {
                throw new ArgumentOutOfRangeException("ruleType", ruleType, "The ruleType must implement the IRule interface");
            }
            string ruleSchema = string.Empty;
            // Computed up front so the loop can decide which properties get the default value
            // calculator.
            IDictionary<string, object> rulePropertiesDefaultValues = RulePropertiesHelper.GetRulePropertiesDefaultValues(ruleType);
            Type ruleParametersType = RulePropertiesHelper.GetRulePropertiesType(ruleType);
            foreach(PropertyInfo propertyInfo in RulePropertiesHelper.GetRulePropertiesMembers(ruleParametersType)) {
                bool isRequired = false;
                bool isLocalized = false;
                bool isReadonly = false;
                string additional = string.Empty;
                string referal = string.Empty;
                // Only attributes declared directly on the property are read, since inherit is
                // false.
                foreach(object attribute in propertyInfo.GetCustomAttributes(false)) {
                    if(attribute is RulePropertiesRequiredAttribute) {
                        isRequired = ((RulePropertiesRequiredAttribute)attribute).IsRequired;
                    }
                    else if(attribute is RulePropertiesLocalizedAttribute) {
                        isLocalized = ((RulePropertiesLocalizedAttribute)attribute).IsLocalized;
                    }
                    else if(attribute is RulePropertiesReadonlyAttribute) {
                        isReadonly = ((RulePropertiesReadonlyAttribute)attribute).IsReadonly;
                    }
                    else if(attribute is RulePropertiesMemberOfAttribute) {
                        string choiceTypeMemberName = ((RulePropertiesMemberOfAttribute)attribute).DeclaringTypeMemberName;
                        // A member-of marker points the attribute's choices at a node named
                        // through ClassPropertiesRefNodeProvider and the declaring member name.
                        // This also keeps the class-list reference below from being applied.
                        referal = "RefNodeName=\"{" + typeof(ClassPropertiesRefNodeProvider).FullName + "}" + choiceTypeMemberName + "\"";
                    }
                }
                // A Type property with no explicit reference offers the model's business classes
                // as choices.
                if(propertyInfo.PropertyType == typeof(Type)) {
                    if(string.IsNullOrEmpty(referal)) {
                        referal = @"RefNodeName=""/Application/BOModel/Class""";
                    }
                }
                if(!string.IsNullOrEmpty(referal)) {
                    if(!string.IsNullOrEmpty(additional)) {
                        additional += " ";
                    }
                    additional += referal;
                }
                // A property with a default message template takes its default from the matching
                // attribute under Validation/ErrorMessageTemplates, in the element named after the
                // rule type, and is marked localized. Otherwise a property with a computed default
                // uses RuleDefaultValuesCalculator. Template defaults win when both apply.
                if(RuleDefaultMessageTemplatesHelper.IsDefaultMessageTemplateExists(ruleType, propertyInfo.Name)) {
                    if(!string.IsNullOrEmpty(additional)) {
                        additional += " ";
                    }
                    const string DefaultValueLookingFor = @"DefaultValueExpr=""SourceNode=Validation\ErrorMessageTemplates\{0}; SourceAttribute=@{1}""";
                    additional += string.Format(DefaultValueLookingFor, ruleType.Name, RuleNodeAdapter.GetRealPropertyName(propertyInfo.Name));
                    isLocalized = true;
                }
                else if(rulePropertiesDefaultValues.ContainsKey(propertyInfo.Name)) {
                    if(!string.IsNullOrEmpty(additional)) {
                        additional += " ";
                    }
                    const string DefaultValueLookingFor = @"DefaultValueExpr=""{DevExpress.ExpressApp.Validation.Serialization.RuleDefaultValuesCalculator}""";
                    additional += DefaultValueLookingFor;
                }

                // Bool properties get a False,True choice and never the localized flag. Enums get
                // their member names as choices. Everything else becomes a plain attribute.
                if(propertyInfo.PropertyType == typeof(bool)) {              
                    ruleSchema += CreateBoolAttributeSchema(
                        RuleNodeAdapter.GetRealPropertyName(propertyInfo.Name),
                        isRequired, isReadonly, additional);
                }
                else if(propertyInfo.PropertyType.IsEnum) {
                    ruleSchema += CreateEnumAttributeSchema(
                        RuleNodeAdapter.GetRealPropertyName(propertyInfo.Name),
                        propertyInfo.PropertyType,
                        isRequired, isLocalized, isReadonly, additional);
                }
                else {
                    ruleSchema += CreateAttributeSchema(
                        RuleNodeAdapter.GetRealPropertyName(propertyInfo.Name),
                        isRequired, isLocalized, isReadonly, additional);
                }
            }
            return ruleSchema;
        }
        /// <summary>
        /// Each flag adds its own leading space. For example, required plus read-only gives '
        /// Required="True" IsReadOnly="True"'.
        /// </summary>
        private static string GetAdditionalFlags(bool isRequired, bool isLocalized, bool isReadonly) {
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
        /// Example: name Foo, required, with additional text Choice="A,B" gives &lt;Attribute
        /// Name="Foo" Required="True" Choice="A,B"/&gt;. With no flags and no additional text, the
        /// tag keeps a space before the closing slash.
        /// </summary>
        private static string CreateAttributeSchema(string name, bool isRequired, bool isLocalized, bool isReadonly, string additional) {
            return string.Format(@"<Attribute Name=""{0}""{1} {2}/>", name, GetAdditionalFlags(isRequired, isLocalized, isReadonly), additional);
        }
        private static string CreateStringAttributeSchema(string name, bool isRequired, bool isLocalized, bool isReadonly) {
            return CreateAttributeSchema(name, isRequired, isLocalized, isReadonly, string.Empty);
        }
        private static string CreateBoolAttributeSchema(string name, bool isRequired, bool isReadonly) {
            return CreateBoolAttributeSchema(name, isRequired, isReadonly, string.Empty);
        }
        private static string CreateBoolAttributeSchema(string name, bool isRequired, bool isReadonly, string additional) {
            // The bool choice list always comes first, and any further text is appended after a
            // space.
            string comletleteAdditional = "Choice=\"False,True\"";
            if(!string.IsNullOrEmpty(additional)) {
                comletleteAdditional = string.Format("{0} {1}", comletleteAdditional, additional);
            }
            // The localized flag is always passed as false here, whatever the property's markers
            // say.
            return CreateAttributeSchema(name, isRequired, false, isReadonly, comletleteAdditional);
        }
        private static string CreateEnumAttributeSchema(string name, Type type, bool isRequired, bool isLocalized, bool isReadonly) {
            return CreateEnumAttributeSchema(name, type, isRequired, isLocalized, isReadonly, string.Empty);
        }
        private static string CreateEnumAttributeSchema(string name, Type type, bool isRequired, bool isLocalized, bool isReadonly, string additional) {
            // For an enum with members A and B this gives Choice="A,B".
            string completeAdditional = string.Format("Choice=\"{0}\"", string.Join(",", Enum.GetNames(type)));
            if(!string.IsNullOrEmpty(additional)) {
                completeAdditional = string.Format("{0} {1}", completeAdditional, additional);
            }
            return CreateAttributeSchema(name, isRequired, isLocalized, isReadonly, completeAdditional);
        }

        /// <summary>
        /// Every listed rule type gets an element, even one with no template properties. Each
        /// template property becomes a localized attribute named without the shared prefix.
        /// </summary>
        public static Schema GetErrorMessageTemplatesSchema(IList<Type> ruleTypes) {
            if(ruleTypes == null) {
                throw new ArgumentNullException("ruleTypes");
            }
            string result = schemaPrefix + templatesShemaPrefix;
            foreach(Type ruleType in ruleTypes) {
                result += string.Format(ruleTemplatesShemaPrefix, ruleType.Name);
                foreach(PropertyInfo propertyInfo in RuleDefaultMessageTemplatesHelper.FindDefaultMessageTemplateProperties(ruleType)) {
                    string propertyName = propertyInfo.Name.Remove(0, RuleDefaultMessageTemplatesHelper.DefaultMessageTemplatePrefix.Length);
                    result += string.Format(attributeSchema, propertyName);
                }
                result += ruleTemplatesShemaPostfix;
            }
            result += schemaPostfix;
            return new Schema(new DictionaryXmlReader().ReadFromString(result));
        }

        /// <summary>
        /// Each type passes through GetRuleSchema, which throws for a type that does not implement
        /// IRule.
        /// </summary>
        public static Schema GetRulesSchema(IList<Type> ruleTypes) {
            string result = schemaPrefix + rulesShemaPrefix;
            foreach(Type ruleType in ruleTypes) {
                result += string.Format(ruleSchemaContent, ruleType.Name, GetRuleSchema(ruleType));
            }
            result += schemaPostfix;
            return new Schema(new DictionaryXmlReader().ReadFromString(result));
        }
        public static Schema GetFullSchema(IList<Type> ruleTypes) {
            // Starts from a bare Application element so both sections can be combined into one
            // schema. ruleTypes is walked once for each section.
            Schema result = new Schema(new DictionaryXmlReader().ReadFromString("<Element Name=\"Application\"/>"));
            result.CombineWith(GetErrorMessageTemplatesSchema(ruleTypes));
            result.CombineWith(GetRulesSchema(ruleTypes));
            return result;
        }
    }
#pragma warning restore 1591
}
