/*
 * Turns a criteria tree back into text by visiting each node and returning its string, with
 * Process as the entry point that handles a null root. Every operand goes through Operand. Operand
 * compares the child's rank from GetPrecedence with the least rank its position allows and adds
 * parentheses only when the child ranks lower. Literal values are written by ValueToString, using
 * the suffixes and delimiters that CriteriaParser recognises for each type.
 */
using System;
using System.Globalization;
using System.Text;

namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>
	/// Writes a criteria as text that CriteriaOperator.Parse reads back to an equal tree: values are
	/// written in place (no parameters), parentheses only where precedence needs them.
	/// </summary>
	public class CriteriaToBasicStyleParameterlessProcessor : IClientCriteriaVisitor {
		/// <summary>
		/// The ranks mirror the parser's method levels, from ParseOr at 1 down to ParsePrimary at
		/// 8.
		/// </summary>
		const int PrecedenceOr = 1, PrecedenceAnd = 2, PrecedenceNot = 3, PrecedenceCompare = 4,
			PrecedenceAdd = 5, PrecedenceMultiply = 6, PrecedenceUnary = 7, PrecedencePrimary = 8;
		public static string ToString(CriteriaOperator criteria) {
			return new CriteriaToBasicStyleParameterlessProcessor().Process(criteria);
		}
		public string Process(CriteriaOperator criteria) {
			return ReferenceEquals(criteria, null) ? string.Empty : (string)criteria.Accept(this);
		}
		/// <summary>
		/// Groups with fewer than two operands rank as primary because Visit(GroupOperator) already
		/// writes them in parentheses. Is Null, In, Like and the relational operators share the
		/// comparison rank; values, properties, functions and aggregates fall to primary.
		/// </summary>
		static int GetPrecedence(CriteriaOperator op) {
			GroupOperator group = op as GroupOperator;
			if(!ReferenceEquals(group, null))
				return group.Operands.Count < 2 ? PrecedencePrimary : group.OperatorType == GroupOperatorType.And ? PrecedenceAnd : PrecedenceOr;
			UnaryOperator unary = op as UnaryOperator;
			if(!ReferenceEquals(unary, null))
				return unary.OperatorType == UnaryOperatorType.Not ? PrecedenceNot
					: unary.OperatorType == UnaryOperatorType.IsNull ? PrecedenceCompare : PrecedenceUnary;
			if(op is InOperator)
				return PrecedenceCompare;
			BinaryOperator binary = op as BinaryOperator;
			if(!ReferenceEquals(binary, null)) {
				switch(binary.OperatorType) {
					case BinaryOperatorType.Plus:
					case BinaryOperatorType.Minus:
						return PrecedenceAdd;
					case BinaryOperatorType.Multiply:
					case BinaryOperatorType.Divide:
					case BinaryOperatorType.Modulo:
						return PrecedenceMultiply;
				}
				return PrecedenceCompare;
			}
			return PrecedencePrimary;
		}
		/// <summary>
		/// Example: Multiply(Plus([a],[b]),[c]) asks for rank 6 on its left, and Plus ranks 5, so
		/// the left side is written "([a] + [b])". A null operand is written as the null literal.
		/// </summary>
		string Operand(CriteriaOperator op, int minPrecedence) {
			if(ReferenceEquals(op, null))
				return "null";
			string result = (string)op.Accept(this);
			return GetPrecedence(op) < minPrecedence ? "(" + result + ")" : result;
		}
		static string BinarySymbol(BinaryOperatorType type) {
			switch(type) {
				case BinaryOperatorType.Equal: return "=";
				case BinaryOperatorType.NotEqual: return "<>";
				case BinaryOperatorType.Greater: return ">";
				case BinaryOperatorType.Less: return "<";
				case BinaryOperatorType.LessOrEqual: return "<=";
				case BinaryOperatorType.GreaterOrEqual: return ">=";
				case BinaryOperatorType.Like: return "Like";
				case BinaryOperatorType.Plus: return "+";
				case BinaryOperatorType.Minus: return "-";
				case BinaryOperatorType.Multiply: return "*";
				case BinaryOperatorType.Divide: return "/";
				default: return "%";
			}
		}
		/// <summary>
		/// For Minus(Minus(a, b), c) the left child needs rank 5 and is written bare, giving "[a] -
		/// [b] - [c]". For Minus(a, Minus(b, c)) the right child needs rank 6, giving "[a] - ([b] -
		/// [c])".
		/// </summary>
		public virtual object Visit(BinaryOperator theOperator) {
			int precedence = GetPrecedence(theOperator);
			// Comparisons do not chain, so an operand that is itself a comparison is enclosed on
			// both sides; arithmetic is left-associative, so only the right operand needs it.
			int leftMin = precedence == PrecedenceCompare ? precedence + 1 : precedence;
			return Operand(theOperator.LeftOperand, leftMin) + " " + BinarySymbol(theOperator.OperatorType) + " "
				+ Operand(theOperator.RightOperand, precedence + 1);
		}
		/// <summary>
		/// Not accepts a Not operand bare, as in "Not Not [A]", but encloses And and Or groups. Is
		/// Null requires an additive operand, so a comparison under it gets parentheses.
		/// </summary>
		public virtual object Visit(UnaryOperator theOperator) {
			switch(theOperator.OperatorType) {
				case UnaryOperatorType.Not:
					return "Not " + Operand(theOperator.Operand, PrecedenceNot);
				case UnaryOperatorType.IsNull:
					return Operand(theOperator.Operand, PrecedenceAdd) + " Is Null";
				case UnaryOperatorType.Minus:
					return "-" + Operand(theOperator.Operand, PrecedenceUnary);
				default:
					return "+" + Operand(theOperator.Operand, PrecedenceUnary);
			}
		}
		public virtual object Visit(InOperator theOperator) {
			// List items are requested at rank 1, which every node meets, so they are never
			// enclosed; the parser reads each item as a full Or expression.
			return Operand(theOperator.LeftOperand, PrecedenceAdd) + " In (" + List(theOperator.Operands) + ")";
		}
		string List(CriteriaOperatorCollection operands) {
			StringBuilder sb = new StringBuilder();
			foreach(CriteriaOperator op in operands) {
				if(sb.Length > 0)
					sb.Append(", ");
				sb.Append(Operand(op, PrecedenceOr));
			}
			return sb.ToString();
		}
		public virtual object Visit(GroupOperator theOperator) {
			if(theOperator.Operands.Count == 0)
				return "()";
			if(theOperator.Operands.Count == 1)
				return "(" + Operand(theOperator.Operands[0], PrecedenceOr) + ")";
			// An And group inside an Or group needs rank 2 and gets no parentheses, so Or(And(a,
			// b), c) is written "[a] And [b] Or [c]"; an Or inside an And needs rank 3 and is
			// enclosed.
			string separator = theOperator.OperatorType == GroupOperatorType.And ? " And " : " Or ";
			int precedence = GetPrecedence(theOperator);
			StringBuilder sb = new StringBuilder();
			foreach(CriteriaOperator op in theOperator.Operands) {
				if(sb.Length > 0)
					sb.Append(separator);
				// A nested group of the same kind keeps its parentheses, so it parses back nested.
				sb.Append(Operand(op, precedence + 1));
			}
			return sb.ToString();
		}
		public virtual object Visit(OperandValue theOperand) {
			return ValueToString(theOperand.Value);
		}
		public virtual object Visit(FunctionOperator theOperator) {
			return theOperator.OperatorType.ToString() + "(" + List(theOperator.Operands) + ")";
		}
		public virtual object Visit(OperandProperty theOperand) {
			return "[" + theOperand.PropertyName + "]";
		}
		public virtual object Visit(AggregateOperand theOperand) {
			StringBuilder sb = new StringBuilder();
			// A top-level aggregate is written with empty brackets "[]", which the parser reads as
			// a property with an empty name followed by the aggregate.
			sb.Append(theOperand.IsTopLevel ? "[]" : "[" + theOperand.CollectionProperty.PropertyName + "]");
			if(!ReferenceEquals(theOperand.Condition, null))
				sb.Append("[").Append(Operand(theOperand.Condition, PrecedenceOr)).Append("]");
			sb.Append(".").Append(theOperand.AggregateType.ToString()).Append("(");
			// Exists and Count are written with empty parentheses, which is the argument count the
			// parser demands for them.
			if(theOperand.AggregateType != Aggregate.Exists && theOperand.AggregateType != Aggregate.Count)
				sb.Append(Operand(theOperand.AggregatedExpression, PrecedenceOr));
			return sb.Append(")").ToString();
		}
		/// <summary>
		/// Enum values are written as their underlying integer. Strings double their quotes, chars
		/// get a c suffix, and long, decimal and float get L, m and f, so each reads back as the
		/// same type.
		/// </summary>
		public static string ValueToString(object value) {
			if(value == null)
				return "null";
			if(value is Enum)
				value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
			switch(Type.GetTypeCode(value.GetType())) {
				case TypeCode.String:
					return "'" + ((string)value).Replace("'", "''") + "'";
				case TypeCode.Char:
					return "'" + (((char)value) == '\'' ? "''" : value.ToString()) + "'c";
				case TypeCode.Boolean:
					return (bool)value ? "True" : "False";
				case TypeCode.Int64:
					return ((long)value).ToString(CultureInfo.InvariantCulture) + "L";
				case TypeCode.Decimal:
					return ((decimal)value).ToString(CultureInfo.InvariantCulture) + "m";
				case TypeCode.Single:
					return ((float)value).ToString("R", CultureInfo.InvariantCulture) + "f";
				case TypeCode.Double:
					string d = ((double)value).ToString("R", CultureInfo.InvariantCulture);
					// A whole double such as 3.0 formats as "3", which would read back as an int,
					// so ".0" is appended; exponent forms like "1E+20" already read as double.
					return d.IndexOfAny(new char[] { '.', 'E' }) < 0 ? d + ".0" : d;
				case TypeCode.DateTime:
					DateTime date = (DateTime)value;
					// A DateTime at midnight is written as a date only. Otherwise the time
					// follows, with up to seven fractional-second digits and trailing zeros
					// dropped.
					return "#" + date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "#";
			}
			if(value is Guid)
				return "{" + value.ToString() + "}";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
