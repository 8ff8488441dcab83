/*
 * Presents a fixed list of T, handed in at construction, as a collection source. Criteria are
 * ignored, and every recreation returns that same list. The type info for T is looked up once, in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections;
using DevExpress.ExpressApp.DC;

namespace DevExpress.ExpressApp.Validation.AllContextsView {
	[Obsolete]
	public class SimpleCollectionSource<T> : CollectionSourceBase {
		private ITypeInfo objectTypeInfo;
		private List<T> list;
		protected override void ApplyCriteriaCore(CriteriaOperator criteria) {
		}
		protected override IList RecreateCollection(CriteriaOperator criteria, SortingCollection sortings) {
			return list;
		}
		public SimpleCollectionSource(ObjectSpace space, List<T> list)
			: base(space) {
			this.list = list;
			objectTypeInfo = XafTypesInfo.Instance.FindTypeInfo(typeof(T));
		}
		public override ITypeInfo ObjectTypeInfo {
			get {
				return objectTypeInfo;
			}
		}
	}
}
