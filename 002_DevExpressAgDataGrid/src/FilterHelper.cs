/*
 * Reads and edits the grid's filter one column at a time. Each operation splits the grid's whole
 * FilterCriteria into per-column parts keyed by the column's property operand and works on that
 * map. Edits write back the AND of the parts that remain. The static helpers build the criteria an
 * auto-filter uses for a typed value and turn such criteria back into the value to display, using
 * Like patterns with % wildcards for contains and starts-with matching.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using System.Linq;
namespace DevExpress.AgDataGrid {
    public class FilterHelper {
        AgDataGrid Grid { get; set; }
        /// <summary>
        /// Reads and writes go straight to the grid, so each call works on the grid's current
        /// filter.
        /// </summary>
        CriteriaOperator FilterCriteria {
            get { return Grid.FilterCriteria; }
            set { Grid.FilterCriteria = value; }
        }
        public FilterHelper(AgDataGrid grid) {
            this.Grid = grid;
        }
        public CriteriaOperator GetColumnFilterCriteria(string fieldName) {
            CriteriaOperator result;
            // If the field has no filter part, TryGetValue leaves result null, and the method
            // returns null.
            CriteriaColumnAffinityResolver.SplitByColumns(FilterCriteria).TryGetValue(new OperandProperty(fieldName), out result);
            return result;
        }
        public CriteriaOperator GetColumnFilterCriteria(AgDataGridColumn column) {
            return GetColumnFilterCriteria(column.FieldName);
        }
        public string GetColumnFilterString(string fieldName) {
            CriteriaOperator criteria = GetColumnFilterCriteria(fieldName);
            // Returns null when the column has no filter part, otherwise the criteria's text form.
            return ReferenceEquals(criteria, null) ? null : criteria.ToString();
        }
        public string GetColumnFilterString(AgDataGridColumn column) {
            return GetColumnFilterString(column.FieldName);
        }
        public void MergeColumnFilters(CriteriaOperator filterCriteria) {
            // Copied into a new dictionary so entries can be replaced.
            var baseFilters = new System.Collections.Generic.Dictionary<OperandProperty,
                CriteriaOperator>(CriteriaColumnAffinityResolver.SplitByColumns(FilterCriteria));
            System.Collections.Generic.IDictionary<OperandProperty, CriteriaOperator> newFilters =
                CriteriaColumnAffinityResolver.SplitByColumns(filterCriteria);
            // A column present in the new criteria replaces that column's old part, and columns
            // only in the old filter stay. For example, [A] > 1 AND [B] = 'x' merged with [B] =
            // 'y' gives [A] > 1 AND [B] = 'y'.
            foreach(var newFilter in newFilters) {
                baseFilters[newFilter.Key] = newFilter.Value;
            }
            FilterCriteria = CriteriaOperator.And(baseFilters.Values);
        }
        public void MergeColumnFilters(string filterString) {
            MergeColumnFilters(CriteriaOperator.TryParse(filterString));
        }
        public void ClearColumnFilter(string fieldName) {
            var filters = CriteriaColumnAffinityResolver.SplitByColumns(FilterCriteria);
            // Removing a field that has no filter part leaves the other parts as they were. The
            // remaining parts are ANDed back.
            filters.Remove(new OperandProperty(fieldName));
            FilterCriteria = CriteriaOperator.And(filters.Values);
        }
        public void ClearColumnFilter(AgDataGridColumn column) {
            ClearColumnFilter(column.FieldName);
        }
        public static CriteriaOperator CreateAutoFilterCriteria(string fieldName,
            AutoFilterCondition condition, object value) {
            // Equals compares against the raw value. Every other condition becomes a Like on the
            // value's text, and a null value would throw in ToString.
            if(condition == AutoFilterCondition.Equals) {
                return new BinaryOperator(fieldName, value, BinaryOperatorType.Equal);
            }
            return new BinaryOperator(fieldName, CreateAutoFilterLike(value.ToString(), condition), BinaryOperatorType.Like);
        }
        static string CreateAutoFilterLike(string value, AutoFilterCondition condition) {
            // Empty or null text becomes a lone %, which matches any text.
            if(string.IsNullOrEmpty(value))
                return "%";
            if(condition == AutoFilterCondition.Contains) {
                // Contains puts a leading % before the starts-with pattern of the whole text.
                return "%" + LikeData.CreateStartsWithPattern(value);
            }
            // For the other conditions, a leading % or _ is kept as a wildcard, and only the rest
            // of the text goes through the starts-with pattern builder.
            switch(value[0]) {
                case '%':
                    return "%" + LikeData.CreateStartsWithPattern(value.Substring(1));
                case '_':
                    return "_" + LikeData.CreateStartsWithPattern(value.Substring(1));
            }
            return LikeData.CreateStartsWithPattern(value);
        }
        public static object GetAutoFilterValue(BinaryOperator op, AutoFilterCondition condition) {
            var value = GetOperandValue(op);
            if(value == null)
                return null;
            // Equal-operator criteria return their value only for the Equals condition. Like
            // criteria are unpacked to the typed text, and any other combination gives null.
            if(condition == AutoFilterCondition.Equals && op.OperatorType == BinaryOperatorType.Equal)
                return value;
            if(op.OperatorType == BinaryOperatorType.Like)
                return GetAutoFilterString(value, condition);
            return null;
        }
        static object GetOperandValue(BinaryOperator op) {
            if(ReferenceEquals(op, null))
                return null;
            // Only a constant right operand carries a value; any other right operand yields null.
            OperandValue opValue = op.RightOperand as OperandValue;
            if(ReferenceEquals(opValue, null))
                return null;
            return opValue.Value;
        }
        static string GetAutoFilterString(object value, AutoFilterCondition condition) {
            string strValue = value as string;
            if(string.IsNullOrEmpty(strValue))
                return null;
            if(condition == AutoFilterCondition.Contains) {
                // Contains expects % at both ends and strips them, so '%ab%' gives 'ab'. A single
                // '%' gives empty text, which is the form CreateAutoFilterLike produces for empty
                // input.
                if(strValue[0] != '%' ||
                    strValue[strValue.Length - 1] != '%')
                    return null;
                return strValue.Length == 1 ? string.Empty : strValue.Substring(1, strValue.Length - 2);
            }
            if(condition == AutoFilterCondition.Like || condition == AutoFilterCondition.StartsWith) {
                // Like and StartsWith strip one trailing %, so 'ab%' gives 'ab'. Text without a
                // trailing % gives null.
                if(strValue[strValue.Length - 1] != '%')
                    return null;
                return strValue.Substring(0, strValue.Length - 1);
            }
            return null;
        }
    }
}
