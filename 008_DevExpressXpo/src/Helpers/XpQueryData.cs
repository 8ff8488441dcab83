/*
 * A serializable bundle of one query's parts: filter criteria, group key, group criteria,
 * projection, sorting, object type name and row limit. The XmlInclude list lets XmlSerializer
 * write and read the custom operator subclasses when they appear in the CriteriaOperator-typed
 * properties. The type name and Top are written as attributes.
 */
using System.Xml.Serialization;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo.Helpers
{
    [XmlInclude(typeof(ConstantValue))]
    [XmlInclude(typeof(InOperatorCompiler))]
    [XmlInclude(typeof(ConstantCompiler))]
    [XmlInclude(typeof(QuerySet))]
    [XmlInclude(typeof(GroupSet))]
    public class XPQueryData
    {
        CriteriaOperator criteria;
        public CriteriaOperator Criteria { get { return criteria; } set { criteria = value; } }
        CriteriaOperator groupKey;
        CriteriaOperator groupCriteria;
        MemberInitOperator projection;
        SortingCollection sorting;
        public CriteriaOperator GroupKey { get { return groupKey; } set { groupKey = value; } }
        public CriteriaOperator GroupCriteria { get { return groupCriteria; } set { groupCriteria = value; } }
        public MemberInitOperator Projection { get { return projection; } set { projection = value; } }
        public SortingCollection Sorting { get { return sorting; } set { sorting = value; } }
        string objectTypeName;
        [XmlAttribute()]
        public string ObjectTypeName { get { return objectTypeName; } set { objectTypeName = value; } }
        int top;
        [XmlAttribute()]
        public int Top { get { return top; } set { top = value; } }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; every field starts null, and
        /// Top starts at zero.
        /// </summary>
        public XPQueryData()
        {
        }
    }
}
