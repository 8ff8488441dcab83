/*
 * Orders a session's new objects so that each is saved after the new objects it references, then
 * appends the modified ones. The constructor builds a reference graph among the new objects only.
 * Do drains objects with no outgoing edges, cascading to the referrers they free, then breaks each
 * remaining cycle by saving one object on it anyway. MarkObjectAsSaved removes an object from the
 * graph and appends it to Result, which holds the final order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Helpers {
	public class SaveOrderer {
		public readonly XPDictionary Dictionary;
		/// <summary>
		/// Outgoing and incoming edges between still-unsaved new objects; MarkObjectAsSaved keeps
		/// the two maps mirror images.
		/// </summary>
		public readonly Dictionary<object, ObjectSet> References;
		public readonly Dictionary<object, ObjectSet> ReferredBy;
		public readonly List<object> Result;
		public readonly IDictionary NonSavedObjects;
		/// <summary>
		/// Work list of objects left without outgoing edges; MarkObjectAsSaved ignores duplicates.
		/// </summary>
		List<object> NonReferencedObjects;
		private SaveOrderer(XPDictionary dictionary, ICollection newObjectsToSave) {
			Dictionary = dictionary;
			Result = new List<object>(newObjectsToSave.Count);
			ReferredBy = new Dictionary<object, ObjectSet>(newObjectsToSave.Count);
			References = new Dictionary<object, ObjectSet>(newObjectsToSave.Count);
			// ReferredBy is filled first so the loop below can skip references to objects outside
			// the set; duplicate input makes Add throw.
			foreach (object obj in newObjectsToSave) {
				ReferredBy.Add(obj, new ObjectSet());
			}
			object otherObj;
			foreach (object obj in newObjectsToSave) {
				ObjectSet refs = new ObjectSet();
				References.Add(obj, refs);
				XPClassInfo ci = Dictionary.GetClassInfo(obj);
				foreach (XPMemberInfo mi in ci.ObjectProperties) {
					// Unloaded delayed references are not read and so add no edge.
					if (mi.IsDelayed && !XPDelayedProperty.GetDelayedPropertyContainer(obj, mi).IsLoaded) continue;
					otherObj = mi.GetValue(obj);
					if (otherObj == null) continue;
					if (!ReferredBy.ContainsKey(otherObj)) continue;
					refs.Add(otherObj);
					ReferredBy[otherObj].Add(obj);
				}
			}
			NonReferencedObjects = new List<object>();
			foreach (object obj in References.Keys) {
				if (References[obj].Count == 0) {
					NonReferencedObjects.Add(obj);
				}
			}
		}
		public void MarkObjectAsSaved(object obj) {
			ObjectSet refBy;
			if (!ReferredBy.TryGetValue(obj, out refBy)) return;
			ObjectSet refs;
			foreach (object i in refBy) {
				refs = References[i];
				refs.Remove(obj);
				if (refs.Count == 0) NonReferencedObjects.Add(i);
			}
			foreach (object i in References[obj]) {
				ReferredBy[i].Remove(obj);
			}
			ReferredBy.Remove(obj);
			References.Remove(obj);
			Result.Add(obj);
		}
		public void Do() {
			// optimization: add all objects with no references, straightly
			ProcessGoodObjects();
			// The enumerator is fetched again after each pass because EleminateLoop removes
			// entries; the loop ends once no object is left.
			Dictionary<object, ObjectSet>.Enumerator enumerator = References.GetEnumerator();
			while (enumerator.MoveNext()) {
				EleminateLoop(enumerator.Current.Key);
				enumerator = References.GetEnumerator();
			}
		}
		void ProcessGoodObjects() {
			// Count is rechecked on each pass, so referrers freed by a save are processed in the
			// same loop.
			for (int i = 0 ; i < NonReferencedObjects.Count ; i++) {
				MarkObjectAsSaved(NonReferencedObjects[i]);
			}
			NonReferencedObjects.Clear();
		}
		void EleminateLoop(object nextObject) {
			List<object> traceVector = new List<object>();
			ObjectDictionary<int> knownVectorPositions = new ObjectDictionary<int>();
			int curPosition = 0;
			while (true) {
				// add object
				knownVectorPositions[nextObject] = curPosition;
				traceVector.Add(nextObject);
				// get next
				ObjectSet nextObjects = References[nextObject];
				IEnumerator enumerator = nextObjects.GetEnumerator();
				// Objects whose edges reached zero were already saved through the work list, so
				// each remaining object is expected to have an edge.
				if (!enumerator.MoveNext()) {
					throw new InvalidOperationException("internal XPO error");
				}
				nextObject = enumerator.Current;
				if (knownVectorPositions.ContainsKey(nextObject)) {
					// got loop
					NonReferencedObjects.Add(nextObject);
					for (int i = 0 ; i < NonReferencedObjects.Count ; i += 1) {
						object obj = NonReferencedObjects[i];
						MarkObjectAsSaved(obj);
						int pos;
						// The walk resumes just before the earliest saved trace entry, because the
						// entries before it are still unsaved.
						if (knownVectorPositions.TryGetValue(obj, out pos) && pos < curPosition) {
							curPosition = pos;
						}
					}
					NonReferencedObjects.Clear();
					curPosition--;
					if (curPosition < 0) return;
					nextObject = traceVector[curPosition];
					traceVector.RemoveRange(curPosition, traceVector.Count - curPosition);
					curPosition--;
				}
				curPosition++;
			}
		}
		private static List<object> DoOrder(XPDictionary dictionary, ICollection newObjectsToSave) {
			SaveOrderer s = new SaveOrderer(dictionary, newObjectsToSave);
			s.Do();
			return s.Result;
		}
		public static IList PrepareSaveOrder(Session session) {
			List<object> newObjects = new List<object>();
			List<object> modifiedObjects = new List<object>();
			foreach (object obj in session.GetObjectsToSave()) {
				if (session.IsObjectToDelete(obj)) continue;
				if (session.IsNewObject(obj)) {
					newObjects.Add(obj);
				} else {
					modifiedObjects.Add(obj);
				}
			}
			List<object> toSave = new List<object>();
			// Save changes to object references in another object
			toSave.AddRange(DoOrder(session.Dictionary, newObjects));
			// Modified objects won't refer new objects and hence can be safetly added to the end of the stream
			toSave.AddRange(modifiedObjects);
			return toSave;
		}		
	}
}
