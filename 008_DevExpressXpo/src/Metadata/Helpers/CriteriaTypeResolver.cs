/*
 * Works out the .NET type that a criteria expression yields, resolving its property paths against
 * one class's metadata.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Xpo.Metadata.Helpers {
	public class CriteriaTypeResolver : CriteriaTypeResolverBase, IClientCriteriaVisitor, ICriteriaTypeResolver {
		XPClassInfo classInfo;
		object IClientCriteriaVisitor.Visit(OperandProperty theOperand) {
			MemberInfoCollection iic = new MemberInfoCollection(classInfo, theOperand.PropertyName, true);
			// The last entry of the resolved member path is the member the operand ends on.
			XPMemberInfo mi = iic[iic.Count - 1];
			// A reference member resolves to the type of its target's key property, not to the
			// referenced class.
			return mi.ReferenceType == null ? mi.MemberType : mi.ReferenceType.KeyProperty.MemberType;
		}
		object IClientCriteriaVisitor.Visit(AggregateOperand theOperand) {
			switch (theOperand.AggregateType) {
				case Aggregate.Exists:
					return typeof(bool);
				case Aggregate.Count:
					return typeof(int);
			}
			if (!theOperand.IsTopLevel) {
				MemberInfoCollection iic = new MemberInfoCollection(classInfo, theOperand.CollectionProperty.PropertyName, true);
				// Nested aggregates resolve with a new resolver over the collection's element
				// class.
				return ResolveType(iic[iic.Count - 1].CollectionElementType, theOperand.AggregatedExpression);
			}
			// A top-level aggregate's expression is resolved against this resolver's own class.
			return Process(theOperand.AggregatedExpression);
		}
		public CriteriaTypeResolver(XPClassInfo info) {
			classInfo = info;
		}
		public Type Resolve(CriteriaOperator criteria) {
			return Process(criteria);
		}
		public static Type ResolveType(XPClassInfo info, CriteriaOperator criteria) {
			return new CriteriaTypeResolver(info).Process(criteria);
		}
	}
}
