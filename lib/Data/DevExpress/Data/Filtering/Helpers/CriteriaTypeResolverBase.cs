/*
 * Infers the result type of a criteria tree by visiting each node and returning a Type. Logical
 * and comparison nodes give bool, arithmetic nodes combine their operand types through
 * NumericResult, and values report their runtime type. Process maps a null operand to object,
 * which NumericResult treats as taking the other side's type.
 */
using System;

namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>
	/// Gives the type a criteria evaluates to. Properties and aggregates depend on the objects'
	/// metadata: a subclass handles them by implementing IClientCriteriaVisitor.
	/// </summary>
	public abstract class CriteriaTypeResolverBase : ICriteriaVisitor {
		protected Type Process(CriteriaOperator criteria) {
			return ReferenceEquals(criteria, null) ? typeof(object) : (Type)criteria.Accept(this);
		}
		/// <summary>
		/// Nullable types count as their underlying types. A string on either side gives string;
		/// otherwise decimal wins over double and float (both give double), which win over long,
		/// ulong and uint (all give long), and any other primitive pair gives int: short + byte is
		/// int, int + float is double.
		/// </summary>
		static Type NumericResult(Type left, Type right) {
			left = Nullable.GetUnderlyingType(left) ?? left;
			right = Nullable.GetUnderlyingType(right) ?? right;
			if(left == typeof(string) || right == typeof(string)) return typeof(string);
			if(left == typeof(object)) return right;
			if(right == typeof(object)) return left;
			if(left == typeof(decimal) || right == typeof(decimal)) return typeof(decimal);
			if(left == typeof(double) || right == typeof(double) || left == typeof(float) || right == typeof(float)) return typeof(double);
			if(left == typeof(long) || right == typeof(long) || left == typeof(ulong) || right == typeof(ulong) || left == typeof(uint) || right == typeof(uint)) return typeof(long);
			if(left.IsPrimitive && right.IsPrimitive) return typeof(int);
			return left;
		}
		public virtual object Visit(BinaryOperator theOperator) {
			switch(theOperator.OperatorType) {
				case BinaryOperatorType.Plus:
				case BinaryOperatorType.Minus:
				case BinaryOperatorType.Multiply:
				case BinaryOperatorType.Divide:
				case BinaryOperatorType.Modulo:
					return NumericResult(Process(theOperator.LeftOperand), Process(theOperator.RightOperand));
			}
			return typeof(bool);
		}
		public virtual object Visit(UnaryOperator theOperator) {
			if(theOperator.OperatorType == UnaryOperatorType.Not || theOperator.OperatorType == UnaryOperatorType.IsNull)
				return typeof(bool);
			return Process(theOperator.Operand);
		}
		public virtual object Visit(InOperator theOperator) {
			return typeof(bool);
		}
		public virtual object Visit(GroupOperator theOperator) {
			return typeof(bool);
		}
		public virtual object Visit(OperandValue theOperand) {
			object value = theOperand.Value;
			return value == null ? typeof(object) : value.GetType();
		}
		/// <summary>
		/// Iif reports the type of its first result operand. IsNull with one argument is a test,
		/// and with two it takes the type of its first argument. Functions not listed, such as
		/// Contains or StartsWith, are taken to give bool.
		/// </summary>
		public virtual object Visit(FunctionOperator theOperator) {
			switch(theOperator.OperatorType) {
				case FunctionOperatorType.Iif:
					return theOperator.Operands.Count > 1 ? Process(theOperator.Operands[1]) : typeof(object);
				case FunctionOperatorType.IsNull:
					return theOperator.Operands.Count == 1 ? typeof(bool) : Process(theOperator.Operands[0]);
				case FunctionOperatorType.Len:
					return typeof(int);
				case FunctionOperatorType.Upper:
				case FunctionOperatorType.Lower:
				case FunctionOperatorType.Trim:
				case FunctionOperatorType.Concat:
					return typeof(string);
				case FunctionOperatorType.Now:
				case FunctionOperatorType.Today:
					return typeof(DateTime);
			}
			return typeof(bool);
		}
	}
}
