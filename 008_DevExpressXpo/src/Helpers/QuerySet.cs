/*
 * Criteria nodes that carry query-shape data instead of evaluable criteria: a property with a
 * condition, a projection, or a projection plus a group key. Both classes throw
 * InvalidOperationException from Accept and CloneCommon, so visitors and cloning must never reach
 * them.
 */
using System;
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo.Helpers
{
    public class QuerySet : CriteriaOperator {
        public CriteriaOperator Condition;
        public OperandProperty Property;
        public MemberInitOperator Projection;
        public QuerySet() { }
        /// <summary>
        /// A null name leaves Property null instead of creating an OperandProperty.
        /// </summary>
        public QuerySet(string name) {
            if (name != null) Property = new OperandProperty(name);
        }
        public QuerySet(OperandProperty property, CriteriaOperator condition) {
            Property = property;
            Condition = condition;
        }
        public QuerySet(MemberInitOperator projection) {
            Projection = projection;
        }
        public override object Accept(ICriteriaVisitor visitor)
        {
            throw new InvalidOperationException();
        }
        protected override CriteriaOperator CloneCommon()
        {
            throw new InvalidOperationException();
        }
    }
    public class GroupSet : QuerySet {
        public CriteriaOperator Key;
        public GroupSet() { }
        /// <summary>
        /// The projection is stored through the base constructor; Property and Condition stay null.
        /// </summary>
        public GroupSet(MemberInitOperator projection, CriteriaOperator key) : base(projection) { 
            Key = key;
        }
        public override object Accept(ICriteriaVisitor visitor)
        {
            throw new InvalidOperationException();
        }
        protected override CriteriaOperator CloneCommon()
        {
            throw new InvalidOperationException();
        }
    }
}
