/*
 * Carries the parameters of an object query: the class to load, the filter criteria, the sort
 * order, a top-records count, a collection criteria patcher and a force flag. It holds these
 * values only and has no behaviour of its own. The constructor is the single place that checks
 * anything, and it checks only classInfo. Every property can still be reassigned afterwards,
 * including ClassInfo, whose setter accepts null.
 */
using System;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo {
	using DevExpress.Xpo.DB;
	using DevExpress.Xpo.Generators;
	public class ObjectsQuery {
        XPClassInfo classInfo;
        CriteriaOperator criteria;
        SortingCollection sorting;
		int topSelectedRecords;
		CollectionCriteriaPatcher collectionCriteriaPatcher;
		/// <summary>
		/// The initializer is overwritten by every constructor call, because the single constructor
		/// assigns force.
		/// </summary>
		bool force = false;

        public XPClassInfo ClassInfo {
            get { return classInfo; }
            set { classInfo = value; }
        }

        public CriteriaOperator Criteria {
            get { return criteria; }
            set { criteria = value; }
        }

        public SortingCollection Sorting {
            get { return sorting; }
            set { sorting = value; }
        }

		public int TopSelectedRecords {
			get {
				return topSelectedRecords;
			}
			set {
				topSelectedRecords = value;
			}
		}

		public CollectionCriteriaPatcher CollectionCriteriaPatcher {
			get { return collectionCriteriaPatcher; }
			set { collectionCriteriaPatcher = value; }
		}

		public bool Force {
			get { return force; }
			set { force = value; }
		}
        public ObjectsQuery(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords,
			CollectionCriteriaPatcher collectionCriteriaPatcher
			, bool force
			) {
            // Only classInfo is checked; criteria, sorting and the patcher may be null.
            if (classInfo == null)
                throw new ArgumentNullException("classInfo");
            this.classInfo = classInfo;
            this.criteria = criteria;
            this.sorting = sorting;
			this.topSelectedRecords = topSelectedRecords;
			this.collectionCriteriaPatcher = collectionCriteriaPatcher;
			this.force = force;
        }
	}
}
