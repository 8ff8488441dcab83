/*
 * Forms the base of the filter criteria tree. Each node dispatches to a visitor through Accept,
 * and client visitors also handle property and aggregate operands. Static helpers parse text into
 * a tree and combine operands with And or Or through GroupOperator.Combine. Null-aware equality
 * and hashing support the operand collection. The XmlInclude list lets XmlSerializer write the
 * derived node types where a CriteriaOperator member is declared.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering {
	public interface ICriteriaVisitor {
		object Visit(BinaryOperator theOperator);
		object Visit(UnaryOperator theOperator);
		object Visit(InOperator theOperator);
		object Visit(GroupOperator theOperator);
		object Visit(OperandValue theOperand);
		object Visit(FunctionOperator theOperator);
	}
	public interface IClientCriteriaVisitor : ICriteriaVisitor {
		object Visit(OperandProperty theOperand);
		object Visit(AggregateOperand theOperand);
	}
	[XmlInclude(typeof(OperandProperty)), XmlInclude(typeof(OperandValue)), XmlInclude(typeof(ParameterValue)),
	XmlInclude(typeof(BinaryOperator)), XmlInclude(typeof(UnaryOperator)), XmlInclude(typeof(NullOperator)),
	XmlInclude(typeof(GroupOperator)), XmlInclude(typeof(InOperator)), XmlInclude(typeof(FunctionOperator)),
	XmlInclude(typeof(AggregateOperand)), XmlInclude(typeof(MemberInitOperator))]
	public abstract class CriteriaOperator {
		public abstract object Accept(ICriteriaVisitor visitor);
		protected abstract CriteriaOperator CloneCommon();
		/// <summary>
		/// Null gives null; otherwise the node's own CloneCommon produces the copy.
		/// </summary>
		public static CriteriaOperator Clone(CriteriaOperator op) {
			return ReferenceEquals(op, null) ? null : op.CloneCommon();
		}
		/// <summary>
		/// Null or empty text gives null; text that is not a criteria raises CriteriaParserException.
		/// Each '?' in the text takes the next of the given parameters.
		/// </summary>
		public static CriteriaOperator Parse(string criteria, params object[] parameters) {
			// Because empty text gives null, the implicit string conversion also maps "" to null.
			if(string.IsNullOrEmpty(criteria))
				return null;
			return new CriteriaParser(criteria, parameters).Parse();
		}
		/// <summary>
		/// Like Parse, but text that is not a criteria gives null instead of an exception.
		/// </summary>
		public static CriteriaOperator TryParse(string criteria, params object[] parameters) {
			try {
				return Parse(criteria, parameters);
			} catch(CriteriaParserException) {
				return null;
			}
		}
		public static CriteriaOperator And(params CriteriaOperator[] operands) {
			return GroupOperator.Combine(GroupOperatorType.And, operands);
		}
		public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) {
			return GroupOperator.Combine(GroupOperatorType.And, operands);
		}
		public static CriteriaOperator Or(params CriteriaOperator[] operands) {
			return GroupOperator.Combine(GroupOperatorType.Or, operands);
		}
		public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands) {
			return GroupOperator.Combine(GroupOperatorType.Or, operands);
		}
		/// <summary>
		/// Parses with no parameters and throws whatever Parse throws.
		/// </summary>
		public static implicit operator CriteriaOperator(string criteria) {
			return Parse(criteria);
		}
		public override string ToString() {
			return CriteriaToBasicStyleParameterlessProcessor.ToString(this);
		}
		/// <summary>
		/// Two nulls are equal, and null never equals a node; otherwise the node's Equals decides.
		/// </summary>
		internal static bool NodesEqual(CriteriaOperator a, CriteriaOperator b) {
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}
		internal static int NodeHash(CriteriaOperator a) {
			return ReferenceEquals(a, null) ? 0 : a.GetHashCode();
		}
	}
	public class CriteriaOperatorCollection : List<CriteriaOperator> {
		public CriteriaOperatorCollection() { }
		public CriteriaOperatorCollection(int capacity) : base(capacity) { }
		/// <summary>
		/// Nulls stay null, and the capacity is preset to the current count.
		/// </summary>
		internal CriteriaOperatorCollection CloneAll() {
			CriteriaOperatorCollection result = new CriteriaOperatorCollection(Count);
			foreach(CriteriaOperator op in this)
				result.Add(CriteriaOperator.Clone(op));
			return result;
		}
		/// <summary>
		/// Compares element by element, so order matters.
		/// </summary>
		internal bool SameAs(CriteriaOperatorCollection other) {
			if(other == null || other.Count != Count)
				return false;
			for(int i = 0; i < Count; i++)
				if(!CriteriaOperator.NodesEqual(this[i], other[i]))
					return false;
			return true;
		}
		internal int Hash() {
			// Starts from Count and folds in each element's hash times 31, so order matters; null
			// elements add 0.
			int h = Count;
			foreach(CriteriaOperator op in this)
				h = h * 31 + CriteriaOperator.NodeHash(op);
			return h;
		}
	}
}
