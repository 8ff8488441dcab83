/*
 * Pairs a member with a criteria operator, and the collection is a plain list of these pairs. Only
 * the name is an XML attribute; the MemberInfo is resolved lazily from a supplied type, so an
 * instance rebuilt from just its name can still find its member.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo.Helpers
{
    public class XPMemberAssignmentCollection : List<XPMemberAssignment>
    {
        public XPMemberAssignmentCollection() { }
    }
    public class XPMemberAssignment
    {
        private MemberInfo member;
        private string memberName;
        private CriteriaOperator property;
        public MemberInfo GetMember(Type type)
        {
            // Takes the first member with that name and caches it; an unknown name makes the index
            // throw, and a null name makes Type.GetMember throw.
            if (member == null && type != null)
                member = type.GetMember(memberName)[0];
            // Reached when nothing is cached and the type is null.
            if (member == null)
                throw new InvalidOperationException();
            return member;
        }
        [XmlAttribute()]
        public string MemberName { get { return memberName; } set { memberName = value; } }
        public CriteriaOperator Property { get { return property; } set { property = value; } }
        public XPMemberAssignment() {	}
        public XPMemberAssignment(MemberInfo member, CriteriaOperator property)
        {
            this.member = member;
            this.memberName = member.Name;
            this.property = property;
        }
        public XPMemberAssignment(XPMemberAssignment source, CriteriaOperator property)
        {
            // Copies the source's cached member, which may be null, and its name, then pairs them
            // with the new operator.
            this.member = source.member;
            this.memberName = source.memberName;
            Property = property;
        }
        /// <summary>
        /// Sets no member or name, so GetMember fails whatever type is passed.
        /// </summary>
        public XPMemberAssignment(CriteriaOperator property)
        {
            this.property = property;
        }
    }
}
