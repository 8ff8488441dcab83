/*
 * Gathers the objects a session must validate for a context. The current object is merged with the
 * session's pending deletes and saves. Intermediate link objects are expanded into their two ends,
 * duplicates are dropped, and only objects the subclass accepts are kept. In a nested unit of work
 * with a current object, the result narrows to that object plus its already selected aggregated
 * members.
 */
using System;
using System.Collections;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.DC;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Validation {
	public class AggregatedMembersHelper {
		/// <summary>
		/// Returns the values of the owner's visible aggregated members, flattening collections
		/// into their items and skipping nulls. An owner whose type is unknown yields an empty
		/// list.
		/// </summary>
		public static ICollection FindAggregatedObjects(object owner) {
			Guard.ArgumentNotNull(owner, "owner");
			DevExpress.ExpressApp.DC.ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(owner.GetType());
			if(typeInfo == null) {
				return new ArrayList();
			}
			ArrayList result = new ArrayList();
			foreach(DevExpress.ExpressApp.DC.IMemberInfo member in typeInfo.Members) {
				if(member.IsAggregated && member.IsVisible) {
					object value = member.GetValue(owner);
					if(value is ICollection) {
						result.AddRange((ICollection)value);
					} else if(value != null) {
						result.Add(value);
					}
				}
			}
			return result;
		}
	}
	public class ContextValidatingEventArgs : EventArgs {
		private ArrayList targetObjects;
		private DevExpress.Persistent.Validation.ContextIdentifier context;		
		public ContextValidatingEventArgs(DevExpress.Persistent.Validation.ContextIdentifier context, ArrayList targetObjects) {
			this.targetObjects = targetObjects;
			this.context = context;
		}
		public ArrayList TargetObjects {
			get { return targetObjects; }
		}
		public DevExpress.Persistent.Validation.ContextIdentifier Context {
			get { return context; }
		}
	}
	public abstract class ValidationTargetObjectSelector {
		protected abstract bool NeedToValidateObject(Session session, object targetObject);
		/// <summary>
		/// Recursive: an IntermediateObject is never added itself; its left and right sides are
		/// registered in its place.
		/// </summary>
		private void RegisterObjectToValidate(Session session, ArrayList resultList, object obj) {
			if(resultList.Contains(obj)) {
				return;
			}
			IntermediateObject intermediateObject = obj as IntermediateObject;
			if(intermediateObject != null) {
				RegisterObjectToValidate(session, resultList, intermediateObject.LeftIntermediateObjectField);
				RegisterObjectToValidate(session, resultList, intermediateObject.RightIntermediateObjectField);
			} else {
				if(NeedToValidateObject(session, obj)) {
					resultList.Add(obj);
				}
			}
		}
		public ArrayList GetObjectsToValidate(Session session, object currentObject) {
			ArrayList result = new ArrayList();
			ArrayList objectsToValidate = new ArrayList();
			if(currentObject != null) {
				objectsToValidate.Add(currentObject);
			}
			// The current object comes first, then deletes, then saves, and the result keeps that
			// order.
			objectsToValidate.AddRange(session.GetObjectsToDelete());
			objectsToValidate.AddRange(session.GetObjectsToSave());
			foreach(object obj in objectsToValidate) {
				RegisterObjectToValidate(session, result, obj);
			}
			// Example: a nested session with current O and pending saves O, its aggregated L and
			// an unrelated X gives O, L. If O was filtered out, the result is empty.
			if((session is NestedUnitOfWork) && (currentObject != null)) {
				bool currentObjectExistsInResult = result.Contains(currentObject);
				ArrayList unfilteredObjectsList = new ArrayList(result);
				result.Clear();
				if(currentObjectExistsInResult) {
					result.Add(currentObject);
					foreach(object aggregatedObject in AggregatedMembersHelper.FindAggregatedObjects(currentObject)) {
						if(unfilteredObjectsList.Contains(aggregatedObject)) {
							result.Add(aggregatedObject);
						}
					}
				}
			}
			return result;
		}
	}
}
