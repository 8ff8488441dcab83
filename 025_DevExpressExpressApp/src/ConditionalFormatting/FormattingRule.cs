/*
 * Turns one stored rule, made of a criteria string, target colors and a priority, into an object
 * that tests whether a given business object matches. The criteria is wrapped and parsed once at
 * construction, and an evaluator is built for it against the supplied context descriptor. Fit then
 * only runs that evaluator. ColorRuleComparer orders rules by ascending Priority for the manager.
 */
using System;
using DevExpress.Data.Filtering;
using System.Drawing;
using DevExpress.ExpressApp.Editors;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.ExpressApp.Filtering;

namespace DevExpress.ExpressApp.ConditionalFormatting {
    public class FormattingRule {
        private int priority;
        private ColorSet colorSet;
        private EvaluatorContextDescriptor descriptor;
        private LocalizedCriteriaWrapper wrapper;
        private ExpressionEvaluator evaluator;

        /// <summary>
        /// Shared by both public constructors. No evaluator is created when the criteria is empty,
        /// so Fit may only be called on rules whose IsCriteriaEmpty is false.
        /// </summary>
        private FormattingRule(Type objectsType, EvaluatorContextDescriptor descriptor, string criteria) {
            this.descriptor = descriptor;
            wrapper = new LocalizedCriteriaWrapper(objectsType, criteria);
            wrapper.UpdateParametersValues();
            if (!IsCriteriaEmpty) {
                evaluator = new ExpressionEvaluator(descriptor, Criteria);
            }
        }

        /// <summary>
        /// Text with a "#" or "0x" prefix is read as hex digits. Any other text is looked up as a
        /// color name.
        /// </summary>
        public static Color ParseColor(string colorString) {
            if (colorString.StartsWith("#") || colorString.StartsWith("0x")) {
                // Only the "#" or "0x" prefix is removed, so leading zero digits, such as a zero
                // alpha byte, are kept.
                string argb = colorString.StartsWith("#") ? colorString.Substring(1) : colorString.Substring(2);
                // Six or fewer digits are left-padded from "ff000000" to eight, which gives full
                // alpha. For example, "#FF0000" becomes "ffFF0000", which is opaque red. Eight
                // digits keep their own alpha.
                if (argb.Length <= 6) {
                    argb = "ff000000".Substring(0, 8 - argb.Length) + argb;
                }
                // With a high alpha byte the parsed int is negative, and FromArgb still reads it
                // bit for bit.
                return Color.FromArgb(int.Parse(argb, System.Globalization.NumberStyles.HexNumber));               
            }
            return Color.FromName(colorString);
        }

        /// <summary>
        /// Priority stays 0 for rules built in code.
        /// </summary>
        public FormattingRule(Type objectsType, EvaluatorContextDescriptor descriptor, string criteria, ColorSet colorSet) : this(objectsType, descriptor, criteria) {
            this.colorSet = colorSet;
        }

        /// <summary>
        /// A missing Priority defaults to 0. Every child node is read as a Target with a Name and a
        /// Color.
        /// </summary>
        public FormattingRule(Type objectsType, EvaluatorContextDescriptor descriptor, DictionaryNode info) : this(objectsType, descriptor, info.GetAttributeValue("Criteria")) {
            priority = info.GetAttributeIntValue("Priority", 0);
            colorSet = new ColorSet();
            foreach (DictionaryNode targetNode in info.ChildNodes) {
                colorSet.SetTargetColor(ParseColor(targetNode.GetAttributeValue("Color")), targetNode.GetAttributeValue("Name"));
            }
        }

        public CriteriaOperator Criteria {
            get { return wrapper.CriteriaOperator; }
        }

        public bool IsCriteriaEmpty {
            get { return ReferenceEquals(Criteria, null); }
        }

        /// <summary>
        /// The manager drops rules that are empty in this sense, which also keeps Fit away from
        /// rules without an evaluator.
        /// </summary>
        public bool IsEmpty {
            get { return colorSet.IsEmpty || IsCriteriaEmpty; }
        }

        public bool Fit(object obj) {
            return evaluator.Fit(obj);
        }

        public ColorSet ColorSet {
            get { return colorSet; }
        }

        public int Priority {
            get { return priority; }
        }
    }
    
    public class ColorRuleComparer : System.Collections.Generic.IComparer<FormattingRule> {
        #region IComparer<FormattingRule> Members

        /// <summary>
        /// A null on either side compares as equal. Otherwise a lower Priority sorts first.
        /// </summary>
        public int Compare(FormattingRule x, FormattingRule y) {
            if (x == null || y == null) {
                return 0;
            }
            return x.Priority.CompareTo(y.Priority);
        }
        #endregion
    }
}
