/*
 * Evaluates a criteria tree against one object at a time by visiting each node and returning its
 * value; property nodes are read through the descriptor from the current context object. Evaluate
 * and the aggregate visitor both swap the context field and put the previous value back in finally
 * blocks. As a result, nested aggregates read properties of the item being iterated, and the
 * evaluator is left as it was afterwards. Static helpers for comparison, equality, arithmetic and
 * Like are shared by the visitors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>
	/// Computes a criteria on an object, reading its properties through the descriptor. A
	/// comparison with a null side is false (except null = null), arithmetic on null gives null,
	/// numbers of different types are compared by value.
	/// </summary>
	public class ExpressionEvaluator : IClientCriteriaVisitor {
		readonly EvaluatorContextDescriptor descriptor;
		readonly CriteriaOperator criteria;
		/// <summary>
		/// The object that property nodes read from: set by Evaluate and replaced by each
		/// collection item inside an aggregate.
		/// </summary>
		object context;
		public ExpressionEvaluator(EvaluatorContextDescriptor descriptor, CriteriaOperator criteria) {
			this.descriptor = descriptor;
			this.criteria = criteria;
		}
		public object Evaluate(object theObject) {
			if(ReferenceEquals(criteria, null))
				return null;
			// Saving and restoring the previous context keeps the field unchanged even when
			// evaluation throws or Evaluate is entered again from inside an evaluation.
			object saved = context;
			context = theObject;
			try {
				return Eval(criteria);
			} finally {
				context = saved;
			}
		}
		/// <summary>
		/// True when the criteria gives True for the object; no criteria fits every object.
		/// </summary>
		public bool Fit(object theObject) {
			// Only a boolean true fits; null, DBNull or a non-boolean result such as a number
			// counts as a miss.
			return ReferenceEquals(criteria, null) || IsTrue(Evaluate(theObject));
		}
		object Eval(CriteriaOperator op) {
			return ReferenceEquals(op, null) ? null : op.Accept(this);
		}
		static bool IsTrue(object value) {
			return value is bool && (bool)value;
		}
		static bool IsNull(object value) {
			return value == null || value is DBNull;
		}
		#region Values
		static bool IsNumeric(object value) {
			switch(Type.GetTypeCode(value.GetType())) {
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
			}
			return false;
		}
		/// <summary>
		/// Picks the type both operands are widened to. TypeCode order puts UInt32, Int64 and
		/// UInt64 above Int32, so int with uint or long gives Int64, while two smaller integers
		/// give Int32: byte + short computes as int.
		/// </summary>
		static TypeCode NumericKind(object a, object b) {
			TypeCode ta = Type.GetTypeCode(a.GetType()), tb = Type.GetTypeCode(b.GetType());
			if(ta == TypeCode.Decimal || tb == TypeCode.Decimal) return TypeCode.Decimal;
			if(ta == TypeCode.Double || tb == TypeCode.Double || ta == TypeCode.Single || tb == TypeCode.Single) return TypeCode.Double;
			if(ta >= TypeCode.UInt32 || tb >= TypeCode.UInt32) return TypeCode.Int64;
			return TypeCode.Int32;
		}
		/// <summary>
		/// Enums become their underlying integer so that they compare and compute with numbers.
		/// </summary>
		static object Unwrap(object value) {
			if(value is Enum)
				return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
			return value;
		}
		/// <summary>
		/// Orders two non-null values; numbers by value, other types after converting the second to
		/// the type of the first.
		/// </summary>
		public static int CompareValues(object a, object b) {
			// Example: int 5 and decimal 5.0 compare as decimals and are equal. For "10" and int
			// 9, the 9 is converted to the string "9", and string ordering puts "10" first, giving
			// a negative result. Conversion failures throw FormatException or
			// InvalidCastException, which ValuesEqual catches and the ordering operators do not.
			a = Unwrap(a);
			b = Unwrap(b);
			if(IsNumeric(a) && IsNumeric(b)) {
				switch(NumericKind(a, b)) {
					case TypeCode.Decimal: return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
					case TypeCode.Double: return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
					default: return Convert.ToInt64(a).CompareTo(Convert.ToInt64(b));
				}
			}
			if(a.GetType() != b.GetType() && a is IConvertible && b is IConvertible)
				b = Convert.ChangeType(b, a.GetType(), CultureInfo.InvariantCulture);
			return Comparer.Default.Compare(a, b);
		}
		/// <summary>
		/// Null and DBNull equal each other and nothing else. 1 and 1L are equal because numbers
		/// compare by value, and a failed conversion between other types means not equal.
		/// </summary>
		static bool ValuesEqual(object a, object b) {
			if(IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			object ua = Unwrap(a), ub = Unwrap(b);
			if(IsNumeric(ua) && IsNumeric(ub))
				return CompareValues(ua, ub) == 0;
			if(ua.GetType() != ub.GetType() && ua is IConvertible && ub is IConvertible) {
				try {
					return CompareValues(ua, ub) == 0;
				} catch(FormatException) {
					return false;
				} catch(InvalidCastException) {
					return false;
				}
			}
			return object.Equals(ua, ub);
		}
		/// <summary>
		/// Any null operand gives null, and Plus with a string on either side concatenates, so "a"
		/// + 1 is "a1". Integer division truncates, so 7 / 2 gives 3; integer or decimal division
		/// by zero throws DivideByZeroException, while double division gives infinity.
		/// </summary>
		static object Arithmetic(BinaryOperatorType type, object a, object b) {
			if(IsNull(a) || IsNull(b))
				return null;
			if(type == BinaryOperatorType.Plus && (a is string || b is string))
				return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
			a = Unwrap(a);
			b = Unwrap(b);
			switch(NumericKind(a, b)) {
				case TypeCode.Decimal: {
						decimal x = Convert.ToDecimal(a), y = Convert.ToDecimal(b);
						switch(type) {
							case BinaryOperatorType.Plus: return x + y;
							case BinaryOperatorType.Minus: return x - y;
							case BinaryOperatorType.Multiply: return x * y;
							case BinaryOperatorType.Divide: return x / y;
							default: return x % y;
						}
					}
				case TypeCode.Double: {
						double x = Convert.ToDouble(a), y = Convert.ToDouble(b);
						switch(type) {
							case BinaryOperatorType.Plus: return x + y;
							case BinaryOperatorType.Minus: return x - y;
							case BinaryOperatorType.Multiply: return x * y;
							case BinaryOperatorType.Divide: return x / y;
							default: return x % y;
						}
					}
				case TypeCode.Int64: {
						long x = Convert.ToInt64(a), y = Convert.ToInt64(b);
						switch(type) {
							case BinaryOperatorType.Plus: return x + y;
							case BinaryOperatorType.Minus: return x - y;
							case BinaryOperatorType.Multiply: return x * y;
							case BinaryOperatorType.Divide: return x / y;
							default: return x % y;
						}
					}
				default: {
						int x = Convert.ToInt32(a), y = Convert.ToInt32(b);
						switch(type) {
							case BinaryOperatorType.Plus: return x + y;
							case BinaryOperatorType.Minus: return x - y;
							case BinaryOperatorType.Multiply: return x * y;
							case BinaryOperatorType.Divide: return x / y;
							default: return x % y;
						}
					}
			}
		}
		/// <summary>
		/// Regexes built from Like patterns, keyed by pattern and shared by every evaluator; being
		/// static, the dictionary is read and written only under its lock.
		/// </summary>
		static readonly Dictionary<string, Regex> likeCache = new Dictionary<string, Regex>();
		/// <summary>
		/// Like pattern: % any text, _ one character, [...] one of the characters (so [%] is a
		/// literal percent sign).
		/// </summary>
		public static bool Like(string value, string pattern) {
			Regex regex;
			lock(likeCache) {
				if(!likeCache.TryGetValue(pattern, out regex)) {
					// Translates the pattern to an anchored regex: "A%_" becomes ^A.*.$, so it
					// must match the whole value. Singleline lets % and _ match line breaks, and
					// matching is case-sensitive.
					StringBuilder sb = new StringBuilder("^");
					for(int i = 0; i < pattern.Length; i++) {
						char c = pattern[i];
						int close;
						if(c == '%')
							sb.Append(".*");
						else if(c == '_')
							sb.Append('.');
						else if(c == '[' && (close = pattern.IndexOf(']', i + 2)) > 0) {
							// A set needs a ']' at least two characters on, so "[]]" is the
							// one-character set ]. The set's characters are escaped and a leading
							// ^ negates it; a '[' without such a ']' is matched literally.
							string set = pattern.Substring(i + 1, close - i - 1);
							sb.Append('[').Append(set[0] == '^' ? "^" + Regex.Escape(set.Substring(1)) : Regex.Escape(set)).Append(']');
							i = close;
						} else
							sb.Append(Regex.Escape(c.ToString()));
					}
					regex = new Regex(sb.Append('$').ToString(), RegexOptions.Singleline);
					likeCache[pattern] = regex;
				}
			}
			return regex.IsMatch(value);
		}
		#endregion
		/// <summary>
		/// Both operands are evaluated before the operator is chosen. Like and the ordering
		/// comparisons give false, not null, when either side is null.
		/// </summary>
		public object Visit(BinaryOperator theOperator) {
			object left = Eval(theOperator.LeftOperand);
			object right = Eval(theOperator.RightOperand);
			switch(theOperator.OperatorType) {
				case BinaryOperatorType.Equal:
					return ValuesEqual(left, right);
				case BinaryOperatorType.NotEqual:
					return !ValuesEqual(left, right);
				case BinaryOperatorType.Like:
					return !IsNull(left) && !IsNull(right) && Like(left.ToString(), right.ToString());
				case BinaryOperatorType.Greater:
				case BinaryOperatorType.Less:
				case BinaryOperatorType.GreaterOrEqual:
				case BinaryOperatorType.LessOrEqual:
					if(IsNull(left) || IsNull(right))
						return false;
					int c = CompareValues(left, right);
					switch(theOperator.OperatorType) {
						case BinaryOperatorType.Greater: return c > 0;
						case BinaryOperatorType.Less: return c < 0;
						case BinaryOperatorType.GreaterOrEqual: return c >= 0;
						default: return c <= 0;
					}
				default:
					return Arithmetic(theOperator.OperatorType, left, right);
			}
		}
		public object Visit(UnaryOperator theOperator) {
			object value = Eval(theOperator.Operand);
			switch(theOperator.OperatorType) {
				case UnaryOperatorType.IsNull:
					return IsNull(value);
				case UnaryOperatorType.Not:
					// Not passes null through, and a non-boolean operand makes the cast throw
					// InvalidCastException. Minus is computed as 0 - value, so its type follows
					// NumericKind: minus a decimal stays decimal.
					return IsNull(value) ? null : (object)!(bool)value;
				case UnaryOperatorType.Minus:
					return IsNull(value) ? null : Arithmetic(BinaryOperatorType.Minus, 0, value);
				default:
					return value;
			}
		}
		public object Visit(InOperator theOperator) {
			object left = Eval(theOperator.LeftOperand);
			// A null left side matches nothing, not even a null item, and then no item is
			// evaluated; otherwise items are evaluated in order only until one equals the left
			// side.
			foreach(CriteriaOperator op in theOperator.Operands)
				if(!IsNull(left) && ValuesEqual(left, Eval(op)))
					return true;
			return false;
		}
		public object Visit(GroupOperator theOperator) {
			bool and = theOperator.OperatorType == GroupOperatorType.And;
			// Stops at the first operand that decides: for And, one that is not true; for Or, one
			// that is true. Null and non-boolean results count as not true, so the result is
			// always a bool; an empty And is true and an empty Or is false.
			foreach(CriteriaOperator op in theOperator.Operands)
				if(IsTrue(Eval(op)) != and)
					return !and;
			return and;
		}
		public object Visit(OperandValue theOperand) {
			return theOperand.Value;
		}
		public object Visit(OperandProperty theOperand) {
			return descriptor.GetPropertyValue(context, theOperand.PropertyName);
		}
		public object Visit(FunctionOperator theOperator) {
			CriteriaOperatorCollection args = theOperator.Operands;
			switch(theOperator.OperatorType) {
				// Arguments are condition/result pairs with an optional final default: Iif(c1, v1,
				// c2, v2, d) returns v1 or v2 for the first true condition, else d. With an even
				// count and no true condition it gives null.
				case FunctionOperatorType.Iif:
					for(int i = 0; i + 1 < args.Count; i += 2)
						if(IsTrue(Eval(args[i])))
							return Eval(args[i + 1]);
					return args.Count % 2 == 1 ? Eval(args[args.Count - 1]) : null;
				case FunctionOperatorType.IsNull: {
						object value = Eval(args[0]);
						if(args.Count == 1)
							return IsNull(value);
						// With two arguments IsNull acts as a coalesce, and the second argument is
						// evaluated only when the first is null.
						return IsNull(value) ? Eval(args[1]) : value;
					}
				case FunctionOperatorType.Now:
					return DateTime.Now;
				case FunctionOperatorType.Today:
					return DateTime.Today;
				case FunctionOperatorType.Concat: {
						StringBuilder sb = new StringBuilder();
						// Null arguments add nothing, since Convert.ToString(null) returns an
						// empty string.
						foreach(CriteriaOperator op in args)
							sb.Append(Convert.ToString(Eval(op), CultureInfo.InvariantCulture));
						return sb.ToString();
					}
			}
			// The remaining functions start from their first argument as an invariant-culture
			// string, which is null when the value is null or DBNull.
			object first = Eval(args[0]);
			string s = IsNull(first) ? null : Convert.ToString(first, CultureInfo.InvariantCulture);
			switch(theOperator.OperatorType) {
				case FunctionOperatorType.IsNullOrEmpty: return string.IsNullOrEmpty(s);
				case FunctionOperatorType.Len: return s == null ? null : (object)s.Length;
				// ToUpper and ToLower without a culture argument follow the current culture's
				// casing rules.
				case FunctionOperatorType.Upper: return s == null ? null : s.ToUpper();
				case FunctionOperatorType.Lower: return s == null ? null : s.ToLower();
				case FunctionOperatorType.Trim: return s == null ? null : s.Trim();
			}
			object second = Eval(args[1]);
			// The last group takes two string arguments and compares them ordinally; a null on
			// either side gives false.
			if(s == null || IsNull(second))
				return false;
			string t = Convert.ToString(second, CultureInfo.InvariantCulture);
			switch(theOperator.OperatorType) {
				case FunctionOperatorType.Contains: return s.IndexOf(t, StringComparison.Ordinal) >= 0;
				case FunctionOperatorType.StartsWith: return s.StartsWith(t, StringComparison.Ordinal);
				default: return s.EndsWith(t, StringComparison.Ordinal);
			}
		}
		public object Visit(AggregateOperand theOperand) {
			// For a top-level aggregate, the context object itself is iterated; a context that is
			// not IEnumerable iterates nothing.
			IEnumerable items = theOperand.IsTopLevel ? context as IEnumerable
				: descriptor.GetCollectionContexts(context, theOperand.CollectionProperty.PropertyName);
			object saved = context;
			int count = 0;
			object result = null;
			try {
				if(items != null) {
					foreach(object item in items) {
						// Each item becomes the context so that the condition and the aggregated
						// expression read its properties; the finally block restores the outer
						// object, also when Exists returns early.
						context = item;
						if(!ReferenceEquals(theOperand.Condition, null) && !IsTrue(Eval(theOperand.Condition)))
							continue;
						if(theOperand.AggregateType == Aggregate.Exists)
							return true;
						if(theOperand.AggregateType == Aggregate.Count) {
							count++;
							continue;
						}
						object value = Eval(theOperand.AggregatedExpression);
						// Null values are skipped and not counted, so Avg of 1, 2, null, 4 divides
						// 7 by 3.
						if(IsNull(value))
							continue;
						count++;
						switch(theOperand.AggregateType) {
							case Aggregate.Max:
								if(result == null || CompareValues(value, result) > 0) result = value;
								break;
							case Aggregate.Min:
								if(result == null || CompareValues(value, result) < 0) result = value;
								break;
							default:
								// Sum and Avg add through Arithmetic, so the running total widens
								// as needed: int + decimal becomes decimal.
								result = result == null ? value : Arithmetic(BinaryOperatorType.Plus, result, value);
								break;
						}
					}
				}
			} finally {
				context = saved;
			}
			switch(theOperand.AggregateType) {
				case Aggregate.Exists: return false;
				case Aggregate.Count: return count;
				// Avg converts the total to double before dividing, so 7 and 3 give about 2.333,
				// and it gives null when no value was counted. Sum, Min and Max over nothing give
				// null, Count gives 0 and Exists gives false.
				case Aggregate.Avg: return count == 0 ? null : Arithmetic(BinaryOperatorType.Divide, Convert.ToDouble(result), count);
				default: return result;
			}
		}
	}
}
