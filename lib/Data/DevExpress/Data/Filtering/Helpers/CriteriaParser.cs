/*
 * Turns criteria text into a CriteriaOperator tree in two passes. The constructor scans the whole
 * text into a token list that ends with an End token. Parse then walks that list by recursive
 * descent, with one method per precedence level from ParseOr down to ParsePrimary. The methods
 * share only two pieces of state: the cursor into the token list and the count of ? parameters
 * already used. Errors carry the character position of the token where reading stopped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>
	/// Reads the criteria text: [Property.Path], 'string', 'c'c, numbers (suffixes L, m, f),
	/// #date#, {guid}, True/False/Null, ? parameters, operators by precedence
	/// (Or &lt; And &lt; Not &lt; comparison, Like, In, Is Null &lt; + - &lt; * / % &lt; unary - +),
	/// functions Name(args) and aggregates [Collection][condition].Count() / .Sum(expression).
	/// </summary>
	internal class CriteriaParser {
		enum TokenKind { End, Property, Value, Parameter, Identifier, Symbol, LBracket }
		/// <summary>
		/// Position is the character offset used in error messages. Text is null for every Value
		/// token except numbers, which keep their digits; ParseUnary relies on that to fold a minus
		/// sign into a number literal and nothing else.
		/// </summary>
		struct Token {
			public TokenKind Kind;
			public string Text;
			public object Value;
			public int Position;
		}
		readonly string text;
		readonly object[] parameters;
		readonly List<Token> tokens = new List<Token>();
		int current;
		/// <summary>
		/// Index of the next entry of parameters to hand out. Each ? in the text takes the next one
		/// in reading order, so "[A] = ? Or [B] = ?" uses parameters[0] and then parameters[1].
		/// </summary>
		int parameterIndex;
		/// <summary>
		/// Tokenizing runs here, so malformed text such as an unterminated string throws
		/// CriteriaParserException from the constructor, before Parse is called; a null parameter
		/// array is treated as empty.
		/// </summary>
		public CriteriaParser(string text, object[] parameters) {
			this.text = text;
			this.parameters = parameters ?? new object[0];
			Tokenize();
		}
		/// <summary>
		/// After the top-level expression, anything other than End is an error. Comparisons do not
		/// chain, so "[A] = 1 = 2" parses [A] = 1 and then fails on the second '='.
		/// </summary>
		public CriteriaOperator Parse() {
			CriteriaOperator result = ParseOr();
			if(Peek.Kind != TokenKind.End)
				throw Error("Unexpected '" + Peek.Text + "'");
			return result;
		}
		Exception Error(string message) {
			return new CriteriaParserException(message, Peek.Position);
		}
		#region Tokenizer
		void Add(TokenKind kind, string tokenText, object value, int position) {
			tokens.Add(new Token { Kind = kind, Text = tokenText, Value = value, Position = position });
		}
		/// <summary>
		/// Scans left to right; the first character chooses the branch, and each branch advances i
		/// past what it consumed. Whitespace only separates tokens.
		/// </summary>
		void Tokenize() {
			int i = 0;
			while(i < text.Length) {
				char c = text[i];
				int start = i;
				if(char.IsWhiteSpace(c)) {
					i++;
				} else if(c == '[') {
					// A '[' opens a property name unless it follows a property or a closing ']'
					// (then it opens an aggregate condition), has no ']' after it, or has another
					// '[' before that ']'. For "[Orders][[Amount] > 5]" the first '[' gives
					// Property Orders, the second follows a property and gives LBracket, the third
					// gives Property Amount, and the last ']' is a Symbol.
					TokenKind prev = tokens.Count == 0 ? TokenKind.End : tokens[tokens.Count - 1].Kind;
					bool afterProperty = prev == TokenKind.Property || (prev == TokenKind.Symbol && tokens[tokens.Count - 1].Text == "]");
					int close = text.IndexOf(']', i + 1);
					int nested = text.IndexOf('[', i + 1);
					if(afterProperty || close < 0 || (nested >= 0 && nested < close)) {
						Add(TokenKind.LBracket, "[", null, start);
						i++;
					} else {
						// The text between the brackets is trimmed, and "[]" yields a property
						// with an empty name, which ParseAggregateTail accepts only in front of an
						// aggregate.
						Add(TokenKind.Property, text.Substring(i + 1, close - i - 1).Trim(), null, start);
						i = close + 1;
					}
				} else if(c == '\'') {
					// Inside quotes, two quotes stand for one, so 'it''s' reads as it's; reaching
					// the end of the text before a lone closing quote throws.
					StringBuilder sb = new StringBuilder();
					i++;
					while(true) {
						if(i >= text.Length)
							throw new CriteriaParserException("Unterminated string", start);
						if(text[i] == '\'') {
							if(i + 1 < text.Length && text[i + 1] == '\'') {
								sb.Append('\'');
								i += 2;
								continue;
							}
							i++;
							break;
						}
						sb.Append(text[i++]);
					}
					// A c or C right after the closing quote makes a char value, but only for a
					// one-character string that is not followed by a letter, digit or underscore:
					// 'x'c is the char x.
					if(i < text.Length && (text[i] == 'c' || text[i] == 'C') && sb.Length == 1 && !IsIdentifierChar(i + 1)) {
						Add(TokenKind.Value, null, sb[0], start);
						i++;
					} else
						Add(TokenKind.Value, null, sb.ToString(), start);
				} else if(c == '#') {
					int close = text.IndexOf('#', i + 1);
					if(close < 0)
						throw new CriteriaParserException("Unterminated date", start);
					DateTime date;
					// Dates are parsed with the invariant culture, whatever the current culture
					// is.
					if(!DateTime.TryParse(text.Substring(i + 1, close - i - 1), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
						throw new CriteriaParserException("Invalid date", start);
					Add(TokenKind.Value, null, date, start);
					i = close + 1;
				} else if(c == '{') {
					int close = text.IndexOf('}', i + 1);
					Guid guid;
					if(close < 0 || !Guid.TryParse(text.Substring(i + 1, close - i - 1), out guid))
						throw new CriteriaParserException("Invalid guid", start);
					Add(TokenKind.Value, null, guid, start);
					i = close + 1;
				} else if(char.IsDigit(c)) {
					i = ReadNumber(i);
				} else if(char.IsLetter(c) || c == '_') {
					// Dots are part of the word, so Customer.Name is one Identifier, which
					// ParsePrimary turns into a single property path.
					while(i < text.Length && (IsIdentifierChar(i) || text[i] == '.'))
						i++;
					string word = text.Substring(start, i - start);
					// True, False and Null match in any case. Null is stored in lower case, which
					// the exact comparison in ParsePrimary relies on, and it stays an Identifier
					// so that IsWord("null") after Is finds it.
					switch(word.ToLowerInvariant()) {
						case "true": Add(TokenKind.Value, null, true, start); break;
						case "false": Add(TokenKind.Value, null, false, start); break;
						case "null": Add(TokenKind.Identifier, "null", null, start); break;
						default: Add(TokenKind.Identifier, word, null, start); break;
					}
				} else if(c == '?') {
					Add(TokenKind.Parameter, "?", null, start);
					i++;
				} else {
					// Two-character operators are tried first so that "<=" is not split into "<"
					// and "="; ']' is a symbol here because it closes an aggregate condition.
					string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
					if(two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "==" || two == "&&" || two == "||") {
						Add(TokenKind.Symbol, two, null, start);
						i += 2;
					} else if("=<>+-*/%(),!.]".IndexOf(c) >= 0) {
						Add(TokenKind.Symbol, c.ToString(), null, start);
						i++;
					} else
						throw new CriteriaParserException("Unexpected character '" + c + "'", start);
				}
			}
			Add(TokenKind.End, "end of text", null, text.Length);
		}
		bool IsIdentifierChar(int i) {
			return i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_');
		}
		/// <summary>
		/// Reads digits, an optional fraction and exponent, then an optional suffix. With no
		/// suffix, "12" gives int 12, "3000000000" gives long because it exceeds int.MaxValue, and
		/// "1.5" or "2e3" give double; "1.5m", "7L" and "2f" give decimal, long and float.
		/// </summary>
		int ReadNumber(int i) {
			int start = i;
			while(i < text.Length && char.IsDigit(text[i]))
				i++;
			bool fraction = false;
			if(i + 1 < text.Length && text[i] == '.' && char.IsDigit(text[i + 1])) {
				fraction = true;
				i++;
				while(i < text.Length && char.IsDigit(text[i]))
					i++;
			}
			// A dot counts as a fraction only when a digit follows it, and the exponent marker
			// needs a digit or sign after it; i += 2 skips the marker and that character.
			if(i < text.Length && (text[i] == 'e' || text[i] == 'E') && i + 1 < text.Length && (char.IsDigit(text[i + 1]) || text[i + 1] == '-' || text[i + 1] == '+')) {
				fraction = true;
				i += 2;
				while(i < text.Length && char.IsDigit(text[i]))
					i++;
			}
			string number = text.Substring(start, i - start);
			char suffix = i < text.Length ? char.ToLowerInvariant(text[i]) : '\0';
			object value;
			try {
				switch(suffix) {
					case 'l': value = long.Parse(number, CultureInfo.InvariantCulture); i++; break;
					case 'm': value = decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture); i++; break;
					case 'f': value = float.Parse(number, CultureInfo.InvariantCulture); i++; break;
					default:
						if(fraction)
							value = double.Parse(number, CultureInfo.InvariantCulture);
						else {
							long l = long.Parse(number, CultureInfo.InvariantCulture);
							value = l <= int.MaxValue ? (object)(int)l : l;
						}
						break;
				}
			} catch(OverflowException) {
				throw new CriteriaParserException("Number out of range", start);
			}
			// A letter, digit or underscore right after the number, such as the x in "12x", makes
			// the whole number invalid.
			if(IsIdentifierChar(i))
				throw new CriteriaParserException("Invalid number", start);
			// The digit text is kept as Text, which marks this Value token as a number literal.
			Add(TokenKind.Value, number, value, start);
			return i;
		}
		#endregion
		Token Peek { get { return tokens[current]; } }
		Token Next() {
			return tokens[current++];
		}
		bool IsSymbol(params string[] symbols) {
			if(Peek.Kind != TokenKind.Symbol)
				return false;
			foreach(string s in symbols)
				if(Peek.Text == s)
					return true;
			return false;
		}
		/// <summary>
		/// Keywords compare without regard to case, so "AND", "and" and "And" are the same
		/// operator.
		/// </summary>
		bool IsWord(string word) {
			return Peek.Kind == TokenKind.Identifier && string.Equals(Peek.Text, word, StringComparison.OrdinalIgnoreCase);
		}
		void Expect(string symbol) {
			if(!IsSymbol(symbol))
				throw Error("'" + symbol + "' expected, found '" + Peek.Text + "'");
			Next();
		}
		/// <summary>
		/// A single operand is returned unwrapped. "a Or b Or c" becomes one Or group with three
		/// operands rather than nested groups, and ParseAnd does the same for And.
		/// </summary>
		CriteriaOperator ParseOr() {
			CriteriaOperator first = ParseAnd();
			if(!(IsWord("or") || IsSymbol("||")))
				return first;
			GroupOperator group = new GroupOperator(GroupOperatorType.Or, first);
			while(IsWord("or") || IsSymbol("||")) {
				Next();
				group.Operands.Add(ParseAnd());
			}
			return group;
		}
		CriteriaOperator ParseAnd() {
			CriteriaOperator first = ParseNot();
			if(!(IsWord("and") || IsSymbol("&&")))
				return first;
			GroupOperator group = new GroupOperator(GroupOperatorType.And, first);
			while(IsWord("and") || IsSymbol("&&")) {
				Next();
				group.Operands.Add(ParseNot());
			}
			return group;
		}
		/// <summary>
		/// Not binds looser than comparisons, so "Not [A] = 1" is Not([A] = 1). It recurses, so
		/// "Not Not [A]" nests two Not nodes.
		/// </summary>
		CriteriaOperator ParseNot() {
			if(IsWord("not") || IsSymbol("!")) {
				Next();
				return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
			}
			return ParseComparison();
		}
		/// <summary>
		/// Accepts at most one comparison after the left operand. Is [Not] Null and In return
		/// directly; the binary operators fall through and read a right operand at the additive
		/// level.
		/// </summary>
		CriteriaOperator ParseComparison() {
			CriteriaOperator left = ParseAdditive();
			BinaryOperatorType type;
			if(IsSymbol("=", "==")) type = BinaryOperatorType.Equal;
			else if(IsSymbol("<>", "!=")) type = BinaryOperatorType.NotEqual;
			else if(IsSymbol("<")) type = BinaryOperatorType.Less;
			else if(IsSymbol("<=")) type = BinaryOperatorType.LessOrEqual;
			else if(IsSymbol(">")) type = BinaryOperatorType.Greater;
			else if(IsSymbol(">=")) type = BinaryOperatorType.GreaterOrEqual;
			else if(IsWord("like")) type = BinaryOperatorType.Like;
			else if(IsWord("is")) {
				Next();
				bool not = IsWord("not");
				if(not)
					Next();
				if(!IsWord("null"))
					throw Error("'Null' expected");
				Next();
				// Is Not Null is built as Not(IsNull(left)) rather than as a separate node.
				CriteriaOperator isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
				return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
			} else if(IsWord("in")) {
				Next();
				InOperator result = new InOperator(left);
				// The In list needs parentheses, and each item may be a full Or expression.
				result.Operands.AddRange(ParseArguments());
				return result;
			} else
				return left;
			Next();
			return new BinaryOperator(left, ParseAdditive(), type);
		}
		/// <summary>
		/// Loops instead of recursing, so operators associate to the left: "1 - 2 - 3" builds (1 -
		/// 2) - 3.
		/// </summary>
		CriteriaOperator ParseAdditive() {
			CriteriaOperator left = ParseMultiplicative();
			while(IsSymbol("+", "-")) {
				BinaryOperatorType type = Next().Text == "+" ? BinaryOperatorType.Plus : BinaryOperatorType.Minus;
				left = new BinaryOperator(left, ParseMultiplicative(), type);
			}
			return left;
		}
		CriteriaOperator ParseMultiplicative() {
			CriteriaOperator left = ParseUnary();
			while(IsSymbol("*", "/", "%")) {
				string op = Next().Text;
				BinaryOperatorType type = op == "*" ? BinaryOperatorType.Multiply : op == "/" ? BinaryOperatorType.Divide : BinaryOperatorType.Modulo;
				left = new BinaryOperator(left, ParseUnary(), type);
			}
			return left;
		}
		CriteriaOperator ParseUnary() {
			if(IsSymbol("-", "+")) {
				UnaryOperatorType type = Next().Text == "-" ? UnaryOperatorType.Minus : UnaryOperatorType.Plus;
				// A minus sign written before a number is part of that number.
				if(type == UnaryOperatorType.Minus && Peek.Kind == TokenKind.Value && Peek.Text != null)
					return new OperandValue(Negate(Next().Value));
				// A plus sign, or a minus before a non-number such as -[A] or -(5), produces a
				// UnaryOperator. Recursion also allows "- -5", which becomes Minus applied to the
				// value -5.
				return new UnaryOperator(type, ParseUnary());
			}
			return ParsePrimary();
		}
		/// <summary>
		/// Only number tokens reach here, so the value is an int, long, decimal, float or double;
		/// anything left after the first four checks is a double.
		/// </summary>
		static object Negate(object value) {
			if(value is int) return -(int)value;
			if(value is long) return -(long)value;
			if(value is decimal) return -(decimal)value;
			if(value is float) return -(float)value;
			return -(double)value;
		}
		/// <summary>
		/// An empty pair of parentheses gives an empty list; otherwise the arguments are separated
		/// by commas and each is parsed from the lowest precedence.
		/// </summary>
		List<CriteriaOperator> ParseArguments() {
			Expect("(");
			List<CriteriaOperator> result = new List<CriteriaOperator>();
			if(!IsSymbol(")")) {
				result.Add(ParseOr());
				while(IsSymbol(",")) {
					Next();
					result.Add(ParseOr());
				}
			}
			Expect(")");
			return result;
		}
		CriteriaOperator ParsePrimary() {
			Token token = Peek;
			switch(token.Kind) {
				case TokenKind.Value:
					Next();
					return new OperandValue(token.Value);
				case TokenKind.Parameter:
					Next();
					// Running out of parameters throws. The message counts from zero, so a third ?
					// with two parameters reports parameter 2.
					if(parameterIndex >= parameters.Length)
						throw new CriteriaParserException("No value for parameter " + parameterIndex, token.Position);
					object parameter = parameters[parameterIndex++];
					// A CriteriaOperator passed as a parameter is spliced into the tree as it is;
					// any other object becomes a constant.
					return parameter as CriteriaOperator ?? new OperandValue(parameter);
				case TokenKind.Property:
					Next();
					return ParseAggregateTail(new OperandProperty(token.Text));
				case TokenKind.Identifier:
					Next();
					if(token.Text == "null")
						return new OperandValue(null);
					if(IsSymbol("(")) {
						FunctionOperatorType function;
						// The name must match a FunctionOperatorType member, ignoring case; dotted
						// paths are never function names.
						if(!Enum.TryParse(token.Text, true, out function) || token.Text.IndexOf('.') >= 0)
							throw new CriteriaParserException("Unknown function '" + token.Text + "'", token.Position);
						return new FunctionOperator(function, ParseArguments().ToArray());
					}
					// A bare keyword in operand position, such as the And in "[A] = And", is an
					// error; any other word becomes a property path.
					if(IsKeyword(token.Text))
						throw new CriteriaParserException("Unexpected '" + token.Text + "'", token.Position);
					return new OperandProperty(token.Text);
				case TokenKind.Symbol:
					if(token.Text == "(") {
						Next();
						CriteriaOperator inner = ParseOr();
						Expect(")");
						return inner;
					}
					break;
			}
			throw Error("Unexpected '" + token.Text + "'");
		}
		static bool IsKeyword(string word) {
			switch(word.ToLowerInvariant()) {
				case "and": case "or": case "not": case "like": case "in": case "is":
					return true;
			}
			return false;
		}
		/// <summary>
		/// Handles what may follow a bracketed property: an optional [condition] and then
		/// .Name(args). "[Orders].Sum([Amount])" gives a Sum aggregate over Amount,
		/// "[Orders][[Paid] = True].Count()" gives a conditional Count, and a plain "[Name]" stays
		/// a property.
		/// </summary>
		CriteriaOperator ParseAggregateTail(OperandProperty property) {
			CriteriaOperator condition = null;
			if(Peek.Kind == TokenKind.LBracket) {
				Next();
				condition = ParseOr();
				Expect("]");
			}
			if(!IsSymbol(".")) {
				// A condition with no aggregate after it, or an empty name, has nothing to attach
				// to.
				if(!ReferenceEquals(condition, null) || string.IsNullOrEmpty(property.PropertyName))
					throw Error("Aggregate expected");
				return property;
			}
			Next();
			Token name = Next();
			Aggregate aggregate;
			if(name.Kind != TokenKind.Identifier || !Enum.TryParse(name.Text, true, out aggregate) || name.Text.IndexOf('.') >= 0)
				throw new CriteriaParserException("Aggregate expected", name.Position);
			List<CriteriaOperator> args = ParseArguments();
			// Exists and Count take no argument and every other aggregate takes exactly one, so
			// "[Orders].Count([Amount])" throws.
			bool needsExpression = aggregate != Aggregate.Exists && aggregate != Aggregate.Count;
			if(args.Count != (needsExpression ? 1 : 0))
				throw new CriteriaParserException("Wrong number of arguments for " + aggregate, name.Position);
			return new AggregateOperand(property, needsExpression ? args[0] : null, aggregate, condition);
		}
	}
}
