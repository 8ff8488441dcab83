using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.AgData.Filter {
	/// <summary>
	/// Decides which rows of the data source a filter criteria lets through; the criteria names
	/// the rows' properties.
	/// </summary>
	public class RowFilter {
		readonly ExpressionEvaluator evaluator;
		public RowFilter(CriteriaOperator criteria) {
			if(!ReferenceEquals(criteria, null))
				evaluator = new ExpressionEvaluator(new EvaluatorContextDescriptorDefault(), criteria);
		}
		public bool IsEmpty { get { return evaluator == null; } }
		public bool Fit(object row) {
			return evaluator == null || evaluator.Fit(row);
		}
		/// <summary>
		/// The criteria without the part that is about one column (for the values a column's
		/// filter popup offers).
		/// </summary>
		public static CriteriaOperator RemoveColumn(CriteriaOperator criteria, string columnName) {
			if(ReferenceEquals(criteria, null)) return null;
			IDictionary<OperandProperty, CriteriaOperator> parts = CriteriaColumnAffinityResolver.SplitByColumns(criteria);
			parts.Remove(new OperandProperty(columnName));
			return CriteriaOperator.And(parts.Values);
		}
	}
}
