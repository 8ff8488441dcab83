/*
 * Internal contract mapping a CriteriaOperator to a System.Type.
 */
using System;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo.Metadata.Helpers {
	interface ICriteriaTypeResolver {
		Type Resolve(CriteriaOperator criteria);
	}
}
