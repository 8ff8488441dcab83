using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;

namespace DevExpress.ExpressApp.Filtering {
	// A criteria text of the model, parsed. A value written as '@Name' stands for a read-only
	// parameter; UpdateParametersValues puts the parameter's current value in its place.
	public class LocalizedCriteriaWrapper {
		private readonly CriteriaOperator criteriaOperator;
		private readonly List<KeyValuePair<OperandValue, string>> parameters = new List<KeyValuePair<OperandValue, string>>();
		public LocalizedCriteriaWrapper(Type objectType, string criteria) {
			criteriaOperator = CriteriaOperator.Parse(criteria);
			CollectParameters(criteriaOperator);
		}
		private void CollectParameters(CriteriaOperator op) {
			if(ReferenceEquals(op, null)) {
				return;
			}
			OperandValue value = op as OperandValue;
			if(!ReferenceEquals(value, null)) {
				string text = value.Value as string;
				if(text != null && text.StartsWith("@") && GetParameterValue(text.Substring(1)) != null) {
					parameters.Add(new KeyValuePair<OperandValue, string>(value, text.Substring(1)));
				}
			}
			else if(op is BinaryOperator) {
				CollectParameters(((BinaryOperator)op).LeftOperand);
				CollectParameters(((BinaryOperator)op).RightOperand);
			}
			else if(op is UnaryOperator) {
				CollectParameters(((UnaryOperator)op).Operand);
			}
			else if(op is GroupOperator) {
				CollectAll(((GroupOperator)op).Operands);
			}
			else if(op is InOperator) {
				CollectParameters(((InOperator)op).LeftOperand);
				CollectAll(((InOperator)op).Operands);
			}
			else if(op is FunctionOperator) {
				CollectAll(((FunctionOperator)op).Operands);
			}
			else if(op is AggregateOperand) {
				CollectParameters(((AggregateOperand)op).Condition);
				CollectParameters(((AggregateOperand)op).AggregatedExpression);
			}
		}
		private void CollectAll(IEnumerable<CriteriaOperator> operands) {
			foreach(CriteriaOperator operand in operands) {
				CollectParameters(operand);
			}
		}
		private static object GetParameterValue(string name) {
			switch(name) {
				case "CurrentDate":
					return DateTime.Today;
				case "CurrentDateTime":
					return DateTime.Now;
			}
			return null;
		}
		public void UpdateParametersValues() {
			foreach(KeyValuePair<OperandValue, string> pair in parameters) {
				pair.Key.Value = GetParameterValue(pair.Value);
			}
		}
		public CriteriaOperator CriteriaOperator {
			get { return criteriaOperator; }
		}
	}
}
