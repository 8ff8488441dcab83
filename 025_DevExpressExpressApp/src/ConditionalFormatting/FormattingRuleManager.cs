/*
 * Collects the color rules of one view and works out which colors apply to a given object and
 * property. The constructor reads the view's ConditionalFormatting node into view-wide rules. It
 * reads each column's own node into a list for that column's property, skipping empty rules and
 * sorting each list by priority. GetColorSet merges the view-wide rules with those of the
 * requested property, sorts them again, and lets every fitting rule contribute colors, highest
 * priority first.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.ExpressApp.Editors;

namespace DevExpress.ExpressApp.ConditionalFormatting {
    public class FormattingRuleManager {
        protected List<FormattingRule> rules;
        /// <summary>
        /// Keyed by the column's PropertyName. A column gets an entry only if it has at least one
        /// non-empty rule.
        /// </summary>
        protected Dictionary<string, List<FormattingRule>> propertiesRules;

        /// <summary>
        /// The list is sorted ascending, so walking it backwards visits the highest Priority first.
        /// For example, with priorities 0, 2 and 5, rule 5 is passed to AppendOnlyMissingTargets
        /// before rules 2 and 0.
        /// </summary>
        private void ApplyRules(List<FormattingRule> colorRules, object obj, ColorSet colorSet) {
            for (int i = colorRules.Count - 1; i >= 0; i--) {
                if (colorRules[i].Fit(obj)) {
                    colorSet.AppendOnlyMissingTargets(colorRules[i].ColorSet);
                }
            }
        }

        /// <summary>
        /// A null node leaves the list untouched. Rules with no colors or no criteria are not
        /// added.
        /// </summary>
        private void FillRules(List<FormattingRule> targetList, DictionaryNode conditionalFormattingNode, Type objectsType, EvaluatorContextDescriptor descriptor) {
            if (conditionalFormattingNode != null) {
                foreach (DictionaryNode ruleInfo in conditionalFormattingNode.ChildNodes) {
                    FormattingRule rule = new FormattingRule(objectsType, descriptor, ruleInfo);
                    if (!rule.IsEmpty) {
                        targetList.Add(rule);
                    }
                }
                targetList.Sort(new ColorRuleComparer()); 
            }
        }

        public FormattingRuleManager(View view) {
            rules = new List<FormattingRule>();
            propertiesRules = new Dictionary<string, List<FormattingRule>>();

            Type objectType = view.ObjectTypeInfo.Type;
            EvaluatorContextDescriptor descriptor = view.ObjectSpace.GetEvaluatorContextDescriptor(objectType);

            DictionaryNode conditionalFormattingNode = view.Info.FindChildNode("ConditionalFormatting");
            FillRules(rules, conditionalFormattingNode, objectType, descriptor);
            
            DictionaryNode columnsNode = view.Info.FindChildNode("Columns");
            if (columnsNode != null) {
                foreach (DictionaryNode columnInfo in columnsNode.ChildNodes) {
                    DictionaryNode columnConditionalFormattingNode = columnInfo.FindChildNode("ConditionalFormatting");
                    if (columnConditionalFormattingNode != null) {
                        List<FormattingRule> columnRules = new List<FormattingRule>();
                        FillRules(columnRules, columnConditionalFormattingNode, objectType, descriptor);
                        if (columnRules.Count > 0) {
                            // Dictionary.Add throws if two columns with rules share a
                            // PropertyName.
                            propertiesRules.Add(columnInfo.GetAttributeValue("PropertyName"), columnRules);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the empty string as the property name, so normally only the view-wide rules
        /// apply.
        /// </summary>
        public ColorSet GetColorSet(object obj){            
            return GetColorSet(obj, string.Empty);
        }

        public ColorSet GetColorSet(object obj, string propertyName) {
            // The copy leaves the stored lists unchanged. The merged list is sorted again because
            // its two parts were sorted separately. List.Sort is not stable, so rules with equal
            // Priority have no fixed order.
            List<FormattingRule> allRules = new List<FormattingRule>(rules);
            ColorSet result = new ColorSet();
            List<FormattingRule> propRules;
            if (propertiesRules.TryGetValue(propertyName, out propRules)){
                allRules.AddRange(propRules);
            }
            allRules.Sort(new ColorRuleComparer());
            ApplyRules(allRules, obj, result);    
            return result;
        }

        /// <summary>
        /// True when neither the view nor any column has a non-empty rule.
        /// </summary>
        public bool IsEmpty {
            get { return rules.Count == 0 && propertiesRules.Count == 0; }
        }
    }
}
