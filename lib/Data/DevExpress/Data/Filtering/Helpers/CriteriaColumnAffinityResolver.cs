using System;
using System.Collections.Generic;

namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>
	/// Splits a filter into the parts that each concern one column: the operands of a top-level
	/// And, keyed by the single property each refers to (parts on the same column are joined with
	/// And). A part that refers to no or several properties is kept under the empty property name.
	/// </summary>
	public static class CriteriaColumnAffinityResolver {
		public static IDictionary<OperandProperty, CriteriaOperator> SplitByColumns(CriteriaOperator criteria) {
			Dictionary<OperandProperty, CriteriaOperator> result = new Dictionary<OperandProperty, CriteriaOperator>();
			if(ReferenceEquals(criteria, null))
				return result;
			GroupOperator group = criteria as GroupOperator;
			IEnumerable<CriteriaOperator> parts = !ReferenceEquals(group, null) && group.OperatorType == GroupOperatorType.And
				? (IEnumerable<CriteriaOperator>)group.Operands : new CriteriaOperator[] { criteria };
			foreach(CriteriaOperator part in parts) {
				if(ReferenceEquals(part, null))
					continue;
				PropertyCollector collector = new PropertyCollector();
				collector.Collect(part);
				OperandProperty key = collector.Properties.Count == 1 ? collector.Properties[0] : new OperandProperty(string.Empty);
				CriteriaOperator existing;
				result[key] = result.TryGetValue(key, out existing) ? CriteriaOperator.And(existing, part) : part;
			}
			return result;
		}
		class PropertyCollector : IClientCriteriaVisitor {
			public readonly List<OperandProperty> Properties = new List<OperandProperty>();
			public void Collect(CriteriaOperator op) {
				if(!ReferenceEquals(op, null))
					op.Accept(this);
			}
			void CollectAll(CriteriaOperatorCollection operands) {
				foreach(CriteriaOperator op in operands)
					Collect(op);
			}
			public object Visit(BinaryOperator theOperator) {
				Collect(theOperator.LeftOperand);
				Collect(theOperator.RightOperand);
				return null;
			}
			public object Visit(UnaryOperator theOperator) {
				Collect(theOperator.Operand);
				return null;
			}
			public object Visit(InOperator theOperator) {
				Collect(theOperator.LeftOperand);
				CollectAll(theOperator.Operands);
				return null;
			}
			public object Visit(GroupOperator theOperator) {
				CollectAll(theOperator.Operands);
				return null;
			}
			public object Visit(OperandValue theOperand) {
				return null;
			}
			public object Visit(FunctionOperator theOperator) {
				CollectAll(theOperator.Operands);
				return null;
			}
			public object Visit(OperandProperty theOperand) {
				if(!Properties.Contains(theOperand))
					Properties.Add(theOperand);
				return null;
			}
			public object Visit(AggregateOperand theOperand) {
				if(!theOperand.IsTopLevel)
					Visit(theOperand.CollectionProperty);
				return null;
			}
		}
	}
	public static class LikeData {
		/// <summary>
		/// A Like pattern matching the text at the start: the wildcard characters of the text are
		/// enclosed in brackets, so they stand for themselves, and % is appended.
		/// </summary>
		public static string CreateStartsWithPattern(string value) {
			return Escape(value) + "%";
		}
		public static string Escape(string value) {
			return value.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
		}
	}
}
