/*
 * Defines the nodes of a criteria expression tree, from property references and values up to
 * binary, unary, group, in, function and aggregate nodes. Accept sends each node to the visitor's
 * matching Visit overload. CloneCommon rebuilds a node from its own fields and children. Equals
 * compares structure, and GetHashCode mixes the operator type with child hashes by multiplying by
 * 31. OperandProperty's == and != build BinaryOperator nodes instead of returning bool, so null
 * tests on nodes here use ReferenceEquals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DevExpress.Data.Filtering {
	/// <summary>
	/// The hash codes below multiply these enum values, so reordering members changes hashes, while
	/// XmlSerializer writes the attributes by member name, so renaming a member breaks stored XML.
	/// </summary>
	public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like, Plus, Minus, Multiply, Divide, Modulo }
	public enum UnaryOperatorType { Not, IsNull, Minus, Plus }
	public enum GroupOperatorType { And, Or }
	public enum Aggregate { Exists, Count, Max, Min, Avg, Sum }
	public enum FunctionOperatorType { Iif, IsNull, IsNullOrEmpty, Len, Upper, Lower, Trim, Concat, Contains, StartsWith, EndsWith, Now, Today }

	/// <summary>
	/// A reference to a property by name; the name may be null, which hashes to 0.
	/// </summary>
	public class OperandProperty : CriteriaOperator {
		string propertyName;
		public OperandProperty() { }
		public OperandProperty(string propertyName) {
			this.propertyName = propertyName;
		}
		[XmlAttribute]
		public string PropertyName {
			get { return propertyName; }
			set { propertyName = value; }
		}
		/// <summary>
		/// Casts to IClientCriteriaVisitor, so a visitor that implements only ICriteriaVisitor gets
		/// an InvalidCastException here.
		/// </summary>
		public override object Accept(ICriteriaVisitor visitor) {
			return ((IClientCriteriaVisitor)visitor).Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			return new OperandProperty(propertyName);
		}
		public override bool Equals(object obj) {
			OperandProperty other = obj as OperandProperty;
			// ReferenceEquals is needed because == on this type builds a BinaryOperator; names
			// compare with string ==, which is ordinal, so case matters.
			return !ReferenceEquals(other, null) && other.propertyName == propertyName;
		}
		public override int GetHashCode() {
			return propertyName == null ? 0 : propertyName.GetHashCode();
		}
		/// <summary>
		/// Builds a node, not a bool: prop == 5 gives BinaryOperator(prop, OperandValue(5), Equal),
		/// a right side that is already a CriteriaOperator is used unwrapped, and prop == null
		/// compares against OperandValue(null) instead of testing for null.
		/// </summary>
		public static BinaryOperator operator ==(OperandProperty property, object value) {
			return new BinaryOperator(property, value as CriteriaOperator ?? new OperandValue(value), BinaryOperatorType.Equal);
		}
		public static BinaryOperator operator !=(OperandProperty property, object value) {
			return new BinaryOperator(property, value as CriteriaOperator ?? new OperandValue(value), BinaryOperatorType.NotEqual);
		}
	}
	public class OperandValue : CriteriaOperator {
		object value;
		public OperandValue() { }
		public OperandValue(object value) {
			this.value = value;
		}
		public virtual object Value {
			get { return value; }
			set { this.value = value; }
		}
		public override object Accept(ICriteriaVisitor visitor) {
			return visitor.Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			// MemberwiseClone keeps the runtime type, so a ParameterValue clone keeps its Tag; the
			// value is then read through the virtual Value so a subclass override is what gets
			// stored. The value object itself is shared, not copied.
			OperandValue result = (OperandValue)MemberwiseClone();
			result.value = Value;
			return result;
		}
		public override bool Equals(object obj) {
			OperandValue other = obj as OperandValue;
			// Compares Value alone with object.Equals, so two nodes holding a boxed 5 are equal; a
			// ParameterValue's Tag takes no part, so it equals an OperandValue with the same
			// value.
			return !ReferenceEquals(other, null) && object.Equals(Value, other.Value);
		}
		public override int GetHashCode() {
			object v = Value;
			return v == null ? 0 : v.GetHashCode();
		}
	}
	/// <summary>
	/// A value that goes to the data store as the statement parameter numbered Tag.
	/// </summary>
	public class ParameterValue : OperandValue {
		/// <summary>
		/// Carried into clones by the memberwise copy in OperandValue.CloneCommon.
		/// </summary>
		int tag;
		public ParameterValue() { }
		public ParameterValue(int tag) {
			this.tag = tag;
		}
		[XmlAttribute]
		public int Tag {
			get { return tag; }
			set { tag = value; }
		}
	}
	public class BinaryOperator : CriteriaOperator {
		CriteriaOperator leftOperand, rightOperand;
		BinaryOperatorType operatorType;
		public BinaryOperator() { }
		public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type) {
			this.leftOperand = leftOperand;
			this.rightOperand = rightOperand;
			this.operatorType = type;
		}
		public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
			: this(new OperandProperty(propertyName), new OperandValue(value), type) { }
		public BinaryOperator(string propertyName, string value, BinaryOperatorType type)
			: this(new OperandProperty(propertyName), new OperandValue(value), type) { }
		/// <summary>
		/// BinaryOperator("Age", 30) means Age equal to 30.
		/// </summary>
		public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }
		public CriteriaOperator LeftOperand {
			get { return leftOperand; }
			set { leftOperand = value; }
		}
		public CriteriaOperator RightOperand {
			get { return rightOperand; }
			set { rightOperand = value; }
		}
		[XmlAttribute]
		public BinaryOperatorType OperatorType {
			get { return operatorType; }
			set { operatorType = value; }
		}
		public override object Accept(ICriteriaVisitor visitor) {
			return visitor.Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			return new BinaryOperator(Clone(leftOperand), Clone(rightOperand), operatorType);
		}
		public override bool Equals(object obj) {
			BinaryOperator other = obj as BinaryOperator;
			return !ReferenceEquals(other, null) && other.operatorType == operatorType
				&& NodesEqual(leftOperand, other.leftOperand) && NodesEqual(rightOperand, other.rightOperand);
		}
		public override int GetHashCode() {
			// Operand order matters: Greater (2) with operand hashes 5 and 7 gives (2*31+5)*31+7 =
			// 2084, while swapped operands give (2*31+7)*31+5 = 2144.
			return ((int)operatorType * 31 + NodeHash(leftOperand)) * 31 + NodeHash(rightOperand);
		}
	}
	public class UnaryOperator : CriteriaOperator {
		CriteriaOperator operand;
		UnaryOperatorType operatorType;
		public UnaryOperator() { }
		public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand) {
			this.operatorType = operatorType;
			this.operand = operand;
		}
		public UnaryOperator(UnaryOperatorType operatorType, string propertyName) : this(operatorType, new OperandProperty(propertyName)) { }
		public CriteriaOperator Operand {
			get { return operand; }
			set { operand = value; }
		}
		[XmlAttribute]
		public UnaryOperatorType OperatorType {
			get { return operatorType; }
			set { operatorType = value; }
		}
		public override object Accept(ICriteriaVisitor visitor) {
			return visitor.Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			return new UnaryOperator(operatorType, Clone(operand));
		}
		public override bool Equals(object obj) {
			UnaryOperator other = obj as UnaryOperator;
			// The as cast accepts subclasses, so a NullOperator equals a UnaryOperator of type
			// IsNull with the same operand.
			return !ReferenceEquals(other, null) && other.operatorType == operatorType && NodesEqual(operand, other.operand);
		}
		public override int GetHashCode() {
			return (int)operatorType * 31 + NodeHash(operand);
		}
	}
	public class NullOperator : UnaryOperator {
		/// <summary>
		/// The cast picks the CriteriaOperator constructor; a bare null fits both that one and the
		/// string one, and the call would not compile.
		/// </summary>
		public NullOperator() : base(UnaryOperatorType.IsNull, (CriteriaOperator)null) { }
		public NullOperator(CriteriaOperator operand) : base(UnaryOperatorType.IsNull, operand) { }
		public NullOperator(string propertyName) : base(UnaryOperatorType.IsNull, propertyName) { }
	}
	public class GroupOperator : CriteriaOperator {
		GroupOperatorType operatorType;
		/// <summary>
		/// Made with the object and exposed without a setter, so callers change operands in place
		/// through Operands.
		/// </summary>
		CriteriaOperatorCollection operands = new CriteriaOperatorCollection();
		public GroupOperator() { }
		public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands) {
			this.operatorType = type;
			this.operands.AddRange(operands);
		}
		/// <summary>
		/// The cast routes to the IEnumerable constructor; without it this call would bind to
		/// itself.
		/// </summary>
		public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }
		public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }
		[XmlAttribute]
		public GroupOperatorType OperatorType {
			get { return operatorType; }
			set { operatorType = value; }
		}
		public CriteriaOperatorCollection Operands { get { return operands; } }
		/// <summary>
		/// Null operands are dropped; nothing left gives null, one operand is returned as it is.
		/// </summary>
		public static CriteriaOperator Combine(GroupOperatorType type, IEnumerable<CriteriaOperator> operands) {
			List<CriteriaOperator> list = new List<CriteriaOperator>();
			// A null sequence acts as an empty one; ReferenceEquals skips null items without going
			// through any == overload a node type defines.
			if(operands != null)
				foreach(CriteriaOperator op in operands)
					if(!ReferenceEquals(op, null))
						list.Add(op);
			// For example Or over [a, null, b] gives a new Or group of a and b, [null, a] gives a
			// itself, and [null] gives null.
			if(list.Count == 0)
				return null;
			if(list.Count == 1)
				return list[0];
			return new GroupOperator(type, list);
		}
		public override object Accept(ICriteriaVisitor visitor) {
			return visitor.Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			return new GroupOperator(operatorType, operands.CloneAll());
		}
		public override bool Equals(object obj) {
			GroupOperator other = obj as GroupOperator;
			return !ReferenceEquals(other, null) && other.operatorType == operatorType && operands.SameAs(other.operands);
		}
		public override int GetHashCode() {
			// For And (0) this is just operands.Hash(); for Or (1) it is 31 plus that hash.
			return (int)operatorType * 31 + operands.Hash();
		}
	}
	public class InOperator : CriteriaOperator {
		CriteriaOperator leftOperand;
		CriteriaOperatorCollection operands = new CriteriaOperatorCollection();
		public InOperator() { }
		public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands) {
			this.leftOperand = leftOperand;
			if(operands != null)
				this.operands.AddRange(operands);
		}
		/// <summary>
		/// Chains with an empty params array, so the list starts empty. Values that are already
		/// CriteriaOperator are added unwrapped, others are wrapped, so ("Id", new[] {1, 2}) adds
		/// OperandValue(1) and OperandValue(2). A null values collection throws when enumerated.
		/// </summary>
		public InOperator(string propertyName, ICollection values) : this(new OperandProperty(propertyName)) {
			foreach(object value in values)
				operands.Add(value as CriteriaOperator ?? new OperandValue(value));
		}
		public CriteriaOperator LeftOperand {
			get { return leftOperand; }
			set { leftOperand = value; }
		}
		/// <summary>
		/// Virtual, and CloneCommon, Equals and GetHashCode read through it, while the constructors
		/// add to the field directly.
		/// </summary>
		public virtual CriteriaOperatorCollection Operands { get { return operands; } }
		public override object Accept(ICriteriaVisitor visitor) {
			return visitor.Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			// The single-argument call leaves the clone with no operands, so the copies added next
			// are its whole list.
			InOperator result = new InOperator(Clone(leftOperand));
			result.operands.AddRange(Operands.CloneAll());
			return result;
		}
		public override bool Equals(object obj) {
			InOperator other = obj as InOperator;
			return !ReferenceEquals(other, null) && NodesEqual(leftOperand, other.leftOperand) && Operands.SameAs(other.Operands);
		}
		public override int GetHashCode() {
			return NodeHash(leftOperand) * 31 + Operands.Hash();
		}
	}
	public class FunctionOperator : CriteriaOperator {
		FunctionOperatorType operatorType;
		CriteriaOperatorCollection operands = new CriteriaOperatorCollection();
		public FunctionOperator() { }
		public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) {
			this.operatorType = type;
			if(operands != null)
				this.operands.AddRange(operands);
		}
		[XmlAttribute]
		public FunctionOperatorType OperatorType {
			get { return operatorType; }
			set { operatorType = value; }
		}
		public CriteriaOperatorCollection Operands { get { return operands; } }
		public override object Accept(ICriteriaVisitor visitor) {
			return visitor.Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			return new FunctionOperator(operatorType, operands.CloneAll().ToArray());
		}
		public override bool Equals(object obj) {
			FunctionOperator other = obj as FunctionOperator;
			return !ReferenceEquals(other, null) && other.operatorType == operatorType && operands.SameAs(other.operands);
		}
		public override int GetHashCode() {
			return (int)operatorType * 31 + operands.Hash();
		}
	}
	/// <summary>
	/// An aggregate over the objects of a collection property, or, with no collection property
	/// (IsTopLevel), over the objects the whole criteria runs on.
	/// </summary>
	public class AggregateOperand : CriteriaOperator {
		OperandProperty collectionProperty;
		CriteriaOperator aggregatedExpression, condition;
		Aggregate aggregateType;
		public AggregateOperand() { }
		public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate aggregateType, CriteriaOperator condition) {
			this.collectionProperty = collectionProperty;
			this.aggregatedExpression = aggregatedExpression;
			this.aggregateType = aggregateType;
			this.condition = condition;
		}
		/// <summary>
		/// Leaves AggregatedExpression null; only the collection, aggregate type and condition are
		/// set.
		/// </summary>
		public AggregateOperand(string collectionProperty, Aggregate aggregateType, CriteriaOperator condition)
			: this(new OperandProperty(collectionProperty), null, aggregateType, condition) { }
		public OperandProperty CollectionProperty {
			get { return collectionProperty; }
			set { collectionProperty = value; }
		}
		public CriteriaOperator AggregatedExpression {
			get { return aggregatedExpression; }
			set { aggregatedExpression = value; }
		}
		public CriteriaOperator Condition {
			get { return condition; }
			set { condition = value; }
		}
		[XmlAttribute]
		public Aggregate AggregateType {
			get { return aggregateType; }
			set { aggregateType = value; }
		}
		[XmlIgnore]
		public bool IsTopLevel {
			// A null property and a property with a null or empty name both count as top level.
			get { return ReferenceEquals(collectionProperty, null) || string.IsNullOrEmpty(collectionProperty.PropertyName); }
		}
		public override object Accept(ICriteriaVisitor visitor) {
			return ((IClientCriteriaVisitor)visitor).Visit(this);
		}
		protected override CriteriaOperator CloneCommon() {
			// The cast holds because OperandProperty.CloneCommon returns an OperandProperty.
			return new AggregateOperand((OperandProperty)Clone(collectionProperty), Clone(aggregatedExpression), aggregateType, Clone(condition));
		}
		public override bool Equals(object obj) {
			AggregateOperand other = obj as AggregateOperand;
			// Two top-level aggregates match whether CollectionProperty is null or has an empty
			// name, since the property is compared only when not top level.
			return !ReferenceEquals(other, null) && other.aggregateType == aggregateType && other.IsTopLevel == IsTopLevel
				&& (IsTopLevel || NodesEqual(collectionProperty, other.collectionProperty))
				&& NodesEqual(aggregatedExpression, other.aggregatedExpression) && NodesEqual(condition, other.condition);
		}
		public override int GetHashCode() {
			// CollectionProperty is left out so that top-level nodes Equals treats as equal also
			// hash alike; Sum (5) with expression hash 4 and condition hash 2 gives (5*31+4)*31+2
			// = 4931.
			return ((int)aggregateType * 31 + NodeHash(aggregatedExpression)) * 31 + NodeHash(condition);
		}
	}
	/// <summary>
	/// The projection of a query (a new object built from member expressions); it has no text form
	/// and is not visited, the query translation replaces it first.
	/// </summary>
	public class MemberInitOperator : CriteriaOperator {
		string declaringTypeName;
		bool createNewObject;
		public MemberInitOperator() { }
		public MemberInitOperator(string declaringTypeName, bool createNewObject) {
			this.declaringTypeName = declaringTypeName;
			this.createNewObject = createNewObject;
		}
		[XmlAttribute]
		public string DeclaringTypeName {
			get { return declaringTypeName; }
			set { declaringTypeName = value; }
		}
		[XmlAttribute]
		public bool CreateNewObject {
			get { return createNewObject; }
			set { createNewObject = value; }
		}
		public override object Accept(ICriteriaVisitor visitor) {
			// Any visitor walking a tree that still holds this node stops here with
			// NotSupportedException.
			throw new NotSupportedException();
		}
		protected override CriteriaOperator CloneCommon() {
			// Copies both settings; this node has no children.
			return new MemberInitOperator(declaringTypeName, createNewObject);
		}
	}
}
