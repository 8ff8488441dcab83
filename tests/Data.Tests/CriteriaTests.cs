/*
 * Checks criteria text both ways: parsing must print back the same text and rebuild an equal tree,
 * and hand-built trees must survive printing and reparsing. Further tests cover precedence,
 * errors, null-tolerant And, evaluation and splitting by column. Evaluation goes through Eval,
 * which parses the criteria anew on each call and evaluates it against an in-memory Customer graph
 * described by the target's runtime type.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Data.Filtering.Helpers;
using Xunit;

namespace Data.Tests {
	public class CriteriaTests {
		/// <summary>
		/// Small object graph for the evaluator: the nullable Rank gives null comparisons, Parent
		/// gives multi-level paths that end in null, and Orders gives collection aggregates.
		/// </summary>
		public class Customer {
			public string Name { get; set; }
			public int? Rank { get; set; }
			public Customer Parent { get; set; }
			public List<Order> Orders { get; } = new List<Order>();
		}
		public class Order {
			public decimal Amount;
		}

		/// <summary>
		/// Every text is already in the printer's own form: bracketed names, doubled quotes inside
		/// strings, L, m, f and c suffixes, #date# literals and braced Guid literals. Any
		/// difference in spacing or spelling fails the exact comparison below.
		/// </summary>
		[Theory]
		[InlineData("[Name] = 'O''Brien'")]
		[InlineData("[Parent.Rank] <> 5L")]
		[InlineData("[A] > 1.5 And [B] < 2.25m Or [C] >= -3")]
		[InlineData("([A] = 1 Or [B] = 2) And Not [C] Like 'x[%]%'")]
		[InlineData("([A] = 1 And [B] = 2) And [C] = 3")]
		[InlineData("[A] + [B] * ([C] - 1) / 2 % 3 = -[D]")]
		[InlineData("[A] - ([B] - [C]) = 0")]
		[InlineData("[Name] Is Null Or Not [Rank] Is Null")]
		[InlineData("[Rank] In (1, 2, null)")]
		[InlineData("[Day] = #2009-03-04# And [At] < #2009-03-04 10:20:30# And [Id] = {6f9619ff-8b86-d011-b42d-00c04fc964ff} And [C] = 'x'c And [F] = 1.5f And [B] = True")]
		[InlineData("Iif(Contains([Name], 'a'), Len([Name]), 0) > 1 And IsNull([Rank], 2) = 2")]
		[InlineData("[Orders][[Amount] > 10].Count() > 1 And [Orders].Sum([Amount]) > 5 And [Orders].Exists() And [][[X] = 1].Count() = 0")]
		public void ParseAndPrintRoundTrip(string text) {
			CriteriaOperator parsed = CriteriaOperator.Parse(text);
			Assert.Equal(text, parsed.ToString());
			Assert.Equal(parsed, CriteriaOperator.Parse(parsed.ToString()));
			CriteriaOperator clone = CriteriaOperator.Clone(parsed);
			Assert.NotSame(parsed, clone);
			Assert.Equal(parsed, clone);
		}
		[Fact]
		public void BuiltTreesPrintToEqualTrees() {
			// These trees are built by hand rather than parsed, such as a comparison used as an
			// operand of another comparison and an Or nested in an Or. Printing must keep enough
			// parentheses for reparsing to rebuild an equal tree.
			CriteriaOperator[] trees = {
				new BinaryOperator(new BinaryOperator("A", 1), new OperandValue(true), BinaryOperatorType.Equal),
				new GroupOperator(GroupOperatorType.Or, new GroupOperator(GroupOperatorType.Or, new BinaryOperator("A", 1), new BinaryOperator("B", 2)), new NullOperator("C")),
				new UnaryOperator(UnaryOperatorType.Not, new GroupOperator(new BinaryOperator("A", 1), new BinaryOperator("B", 2))),
				new InOperator("A", new object[] { "x", 2 }),
			};
			foreach(CriteriaOperator tree in trees)
				Assert.Equal(tree, CriteriaOperator.Parse(tree.ToString()));
		}
		[Fact]
		public void Precedence() {
			// And binds tighter than Or, * binds tighter than +, and ! applies to the whole
			// comparison; bare names and == are accepted as input forms.
			Assert.Equal(CriteriaOperator.Parse("([A] = 1 And [B] = 2) Or [C] = 3"), CriteriaOperator.Parse("[A] = 1 And [B] = 2 Or [C] = 3"));
			Assert.Equal(CriteriaOperator.Parse("[A] + ([B] * [C]) = 7"), CriteriaOperator.Parse("A + B * C == 7"));
			Assert.Equal(CriteriaOperator.Parse("Not ([A] = 1)"), CriteriaOperator.Parse("!A = 1"));
			// Subtraction groups to the left as (A - B) - C, so the right operand is the plain
			// property C.
			BinaryOperator minus = (BinaryOperator)CriteriaOperator.Parse("[A] - [B] - [C]");
			Assert.IsType<OperandProperty>(minus.RightOperand);
		}
		[Fact]
		public void MalformedAndEmptyText() {
			Assert.Throws<CriteriaParserException>(() => CriteriaOperator.Parse("[A] = "));
			Assert.Throws<CriteriaParserException>(() => CriteriaOperator.Parse("[A] = 'x"));
			Assert.Throws<CriteriaParserException>(() => CriteriaOperator.Parse("Frobnicate([A])"));
			// TryParse returns null where Parse would throw, empty or null text parses to null,
			// and each ? takes the extra arguments in order.
			Assert.Null(CriteriaOperator.TryParse("[A] = = 1"));
			Assert.Null(CriteriaOperator.Parse(""));
			Assert.Null(CriteriaOperator.Parse(null));
			Assert.Equal(new BinaryOperator("A", 5), CriteriaOperator.Parse("[A] = ?", 5));
		}
		[Fact]
		public void AndIsNullTolerant() {
			CriteriaOperator a = new BinaryOperator("A", 1);
			// And drops null operands: with none left it gives null, with one left it returns that
			// same instance, and with more it joins them into one group.
			Assert.Null(CriteriaOperator.And(null, null));
			Assert.Same(a, CriteriaOperator.And(null, a));
			Assert.Same(a, CriteriaOperator.And(new List<CriteriaOperator> { a, null }));
			Assert.Equal("[A] = 1 And [B] = 2", CriteriaOperator.And(a, null, new BinaryOperator("B", 2)).ToString());
		}
		static object Eval(string criteria, object target) {
			return new ExpressionEvaluator(new EvaluatorContextDescriptorDefault(target.GetType()), CriteriaOperator.Parse(criteria)).Evaluate(target);
		}
		[Fact]
		public void EvaluatesEachOperatorKind() {
			Customer c = new Customer { Name = "Ann_1", Rank = 3, Parent = new Customer { Name = "Bob" } };
			c.Orders.Add(new Order { Amount = 5 });
			c.Orders.Add(new Order { Amount = 20 });
			Assert.Equal(true, Eval("[Rank] = 3L And [Rank] > 2.5 And [Rank] <= 3m And [Name] <> 'x'", c));
			Assert.Equal(true, Eval("[Parent.Name] = 'Bob' And [Parent.Rank] Is Null And [Parent.Parent.Name] Is Null", c));
			// Parent.Rank is null, so every ordinary comparison with it is false and the whole Or
			// is false, while = null on the next line is true.
			Assert.Equal(false, Eval("[Parent.Rank] = 0 Or [Parent.Rank] < 1 Or [Parent.Rank] >= 1", c));
			Assert.Equal(true, Eval("[Parent.Rank] = null", c));
			// % matches any run, _ matches one character and [_] a literal underscore; the pattern
			// must cover the whole value, so 'Ann' does not match 'Ann_1'.
			Assert.Equal(true, Eval("[Name] Like 'A%' And [Name] Like '_nn[_]1' And Not [Name] Like 'Ann'", c));
			Assert.Equal(true, Eval("[Rank] In (1, 3) And Not [Parent.Rank] In (1, null)", c));
			// With Rank 3: 3 * 2 = 6, 6 / 4 = 1 in integer division, 1 % 5 = 1, then 6 + 1 - 1 + 1
			// = 7.
			Assert.Equal(7, Eval("[Rank] * 2 + 1 - 6 / 4 % 5 + 1", c));
			Assert.Null(Eval("[Parent.Rank] + 1", c));
			Assert.Equal("Ann_1!", Eval("[Name] + '!'", c));
			Assert.Equal(-3, Eval("-[Rank]", c));
			Assert.Equal(2, Eval("[Orders].Count()", c));
			Assert.Equal(25m, Eval("[Orders].Sum([Amount])", c));
			Assert.Equal(true, Eval("[Orders][[Amount] > 10].Exists() And [Orders][[Amount] > 50].Count() = 0 And [Orders].Max([Amount]) = 20", c));
			// Rank 3 is not above 5, so the result is Len('ANN_1') = 5.
			Assert.Equal(5, Eval("Iif([Rank] > 5, 1, Len(Upper([Name])))", c));
			Assert.Equal(true, Eval("StartsWith([Name], 'An') And IsNull([Parent.Rank]) And IsNull([Parent.Rank], 4) = 4", c));
			Assert.True(new ExpressionEvaluator(new EvaluatorContextDescriptorDefault(), null).Fit(c));
			Assert.False(new ExpressionEvaluator(new EvaluatorContextDescriptorDefault(), CriteriaOperator.Parse("[Parent.Rank] > 1")).Fit(c));
			Assert.Throws<InvalidPropertyPathException>(() => Eval("[Parent.Missing] = 1", c));
		}
		[Fact]
		public void ColumnFiltersSplitAndMerge() {
			CriteriaOperator filter = CriteriaOperator.Parse("[A] = 1 And [B] Like 'x%' And [A] < 5 And [A] = [B]");
			IDictionary<OperandProperty, CriteriaOperator> parts = CriteriaColumnAffinityResolver.SplitByColumns(filter);
			Assert.Equal(CriteriaOperator.Parse("[A] = 1 And [A] < 5"), parts[new OperandProperty("A")]);
			Assert.Equal(CriteriaOperator.Parse("[B] Like 'x%'"), parts[new OperandProperty("B")]);
			Assert.Equal(3, parts.Count);
			// The starts-with pattern treats % and _ in the prefix literally, so '50x_off' fails
			// where '50%_off' matches.
			Assert.True(ExpressionEvaluator.Like("50%_off", LikeData.CreateStartsWithPattern("50%_")));
			Assert.False(ExpressionEvaluator.Like("50x_off", LikeData.CreateStartsWithPattern("50%_")));
		}
	}
}
