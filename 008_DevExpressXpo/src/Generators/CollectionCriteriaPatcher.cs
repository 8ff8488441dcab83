/*
 * Extends the criteria for loading a collection. Unless SelectDeleted is set, it hides rows whose
 * GCRecord field is not null. For typed classes mapped to their own table, it also limits
 * ObjectType to the registered types assignable to the class.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Generators {
	public class CollectionCriteriaPatcher {
		public readonly bool SelectDeleted;
		public readonly XPObjectTypesManager TypesPatchManager;
		public CriteriaOperator PatchCriteria(XPClassInfo classInfo, CriteriaOperator originalCriteria) {
			CriteriaOperator res = originalCriteria;
			// The GCRecord-is-null test is ANDed ahead of the caller's criteria.
			if (!SelectDeleted && classInfo.IsGCRecordObject) {
				res = CriteriaOperator.And(new NullOperator(GCRecordField.StaticName), res);
			}
			if(TypesPatchManager != null) {
				TypesPatchManager.EnsureIsTypedObjectValid();
				if(classInfo.TableMapType == MapInheritanceType.OwnTable && classInfo.IsTypedObject) {
					List<XPObjectType> coutexed = new List<XPObjectType>();
					foreach(XPObjectType theType in TypesPatchManager.AllTypes.Values) {
						if(theType.TypeClassInfo.IsAssignableTo(classInfo))
							coutexed.Add(theType);
					}
					// With no matching types, the result becomes always-false and discards
					// everything built so far. One type gives an equality test. Two or more, such
					// as a base class and one subclass, give an In list.
					switch(coutexed.Count) {
						case 0:
							res = ExpandedCriteriaHolder.AlwaysFalseCriteria;
							break;
						case 1:
							res = CriteriaOperator.And(new BinaryOperator("ObjectType", coutexed[0]), res);
							break;
						default:
							res = CriteriaOperator.And(new InOperator("ObjectType", coutexed), res);
							break;
					}
				}
			}
			return res;
		}

		public CollectionCriteriaPatcher(bool selectDeleted, XPObjectTypesManager typesPatchManager) {
			SelectDeleted = selectDeleted;
			TypesPatchManager = typesPatchManager;
		}
		public static CollectionCriteriaPatcher CloneToAnotherSession(CollectionCriteriaPatcher original, Session targetSession) {
			// A null patcher, or one without a types manager, is returned as the same instance.
			if(original == null || original.TypesPatchManager == null)
				return original;
			return new CollectionCriteriaPatcher(original.SelectDeleted, targetSession.TypesManager);
		}
	}
}
