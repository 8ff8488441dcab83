using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	/// <summary>
	/// A unit of work inside another session: it works on its own copies of the parent's objects,
	/// and CommitChanges hands the changes, new and deleted objects to the parent (which writes
	/// them when it commits itself).
	/// </summary>
	public class NestedUnitOfWork : UnitOfWork {
		readonly Session parent;
		readonly ObjectDictionary<object> nestedByParent = new ObjectDictionary<object>();
		readonly ObjectDictionary<object> parentByNested = new ObjectDictionary<object>();
		public NestedUnitOfWork(Session parent) : base(parent.DataLayer) {
			this.parent = parent;
		}
		public Session Parent { get { return parent; } }
		/// <summary>
		/// This session's copy of a parent's object (made on first request); type records are
		/// shared.
		/// </summary>
		public object GetNestedObject(object parentObject) {
			if(parentObject == null || parentObject is IXPOServiceClass)
				return parentObject;
			object nested;
			if(nestedByParent.TryGetValue(parentObject, out nested))
				return nested;
			XPClassInfo ci = parent.GetClassInfo(parentObject);
			loadingObjects++;
			try {
				nested = CreateCopy(ci, this);
				nestedByParent.Add(parentObject, nested);
				parentByNested.Add(nested, parentObject);
				if(!parent.IsNewObject(parentObject))
					MarkPersisted(nested);
				CopyValues(ci, parentObject, nested, GetNestedObject);
			} finally {
				loadingObjects--;
			}
			return nested;
		}
		public object GetParentObject(object nestedObject) {
			if(nestedObject == null || nestedObject is IXPOServiceClass)
				return nestedObject;
			object result;
			if(!parentByNested.TryGetValue(nestedObject, out result)) {
				result = CreateCopy(GetClassInfo(nestedObject), parent);
				parentByNested.Add(nestedObject, result);
				nestedByParent.Add(result, nestedObject);
			}
			return result;
		}
		object CreateCopy(XPClassInfo ci, Session session) {
			return ci.CreateNewObject(session);
		}
		static void CopyValues(XPClassInfo ci, object source, object target, Func<object, object> mapReference) {
			foreach(XPMemberInfo mi in ci.Members) {
				if(!mi.IsPersistent && mi.Name != XPClassInfo.OptimisticLockFieldInDataLayerName || mi.IsReadOnly)
					continue;
				object value = mi.GetValue(source);
				mi.SetValue(target, mi.ReferenceType != null ? mapReference(value) : value);
			}
		}
		public override object GetObjectByKey(XPClassInfo classInfo, object id) {
			return GetNestedObject(parent.GetObjectByKey(classInfo, id));
		}
		public override object GetLoadedObjectByKey(XPClassInfo classInfo, object id) {
			object loaded = parent.GetLoadedObjectByKey(classInfo, id);
			return loaded == null ? null : GetNestedObject(loaded);
		}
		public override ICollection[] GetObjects(ObjectsQuery[] queries) {
			ICollection[] parentResults = parent.GetObjects(queries);
			ICollection[] results = new ICollection[parentResults.Length];
			for(int i = 0; i < results.Length; i++) {
				List<object> result = new List<object>();
				foreach(object parentObject in parentResults[i])
					result.Add(GetNestedObject(parentObject));
				results[i] = result;
			}
			return results;
		}
		/// <summary>
		/// The parent gets a copy of each new object, the changed values of each saved object and
		/// the deletions; references are mapped to the parent's objects.
		/// </summary>
		public override void CommitChanges() {
			SessionStateStack.Enter(parent, SessionState.ReceivingObjectsFromNestedUow);
			try {
				foreach(object nested in GetObjectsToSave()) {
					object parentObject = GetParentObject(nested);
					CopyValues(GetClassInfo(nested), nested, parentObject, GetParentObject);
				}
			} finally {
				SessionStateStack.Leave(parent, SessionState.ReceivingObjectsFromNestedUow);
			}
			foreach(object nested in GetObjectsToSave())
				parent.MarkToSave(GetParentObject(nested));
			foreach(object nested in GetObjectsToDelete())
				parent.DeleteCore(GetParentObject(nested));
			ClearChanges();
			if(!(parent is UnitOfWork))
				parent.CommitChangesToDataLayer();
		}
	}
}
