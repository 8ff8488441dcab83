/*
 * Loads, saves and deletes persistent objects through one data layer, and keeps each loaded object
 * once per class and key in an identity map. Loading runs GetObjects, which splits each query over
 * the class's table and its stored subclass tables, then LoadObjects, LoadObject, FillObject and
 * SetLoadedValue. Reference columns are only collected during the fill and resolved afterwards by
 * LoadReferences, which calls GetObjects again, and OnLoaded runs last. Saving and deleting fill
 * the shared objectsToSave and objectsToDelete lists, and CommitChangesToDataLayer writes both in
 * one ModifyData call. A plain Session commits at each Save or Delete, while UnitOfWork only
 * collects until CommitChanges. The loadingObjects counter keeps constructors and setters run
 * during a load from being counted as new or changed objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Generators;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo {
	/// <summary>
	/// Loads objects through a data layer (one object per key), and saves and deletes them. A
	/// plain session writes each Save and Delete at once; a UnitOfWork collects them until
	/// CommitChanges.
	/// </summary>
	public class Session : IDisposable, ISessionProvider, IDataLayerProvider, IXPDictionaryProvider {
		/// <summary>
		/// Static, so one table serves every session; a key's presence alone means persisted, and
		/// the weak keys do not keep objects alive.
		/// </summary>
		static readonly ConditionalWeakTable<object, object> persistedObjects = new ConditionalWeakTable<object, object>();
		/// <summary>
		/// Shared by all sessions and locked at its single use; it supplies the deletion-mark
		/// values written by GenerateDelete.
		/// </summary>
		static readonly Random gcRecordValues = new Random();
		readonly IDataLayer dataLayer;
		ObjectIdentityMap identityMap;
		XPObjectTypesManager typesManager;
		internal SessionState _StateStack;
		/// <summary>
		/// Pending work, cleared only by ClearChanges; objectsToDelete holds stored objects only,
		/// since new ones are just dropped from objectsToSave.
		/// </summary>
		readonly ObjectList objectsToSave = new ObjectList();
		readonly ObjectList objectsToDelete = new ObjectList();
		/// <summary>
		/// Objects whose delete this session has written; IsObjectMarkedDeleted relies on it for
		/// classes without a deletion mark.
		/// </summary>
		readonly ObjectSet deletedObjects = new ObjectSet();
		/// <summary>
		/// A counter, not a flag, because loads nest: LoadObject and LoadReferences each raise it
		/// around their own work.
		/// </summary>
		internal int loadingObjects;
		public Session(IDataLayer layer) {
			this.dataLayer = layer;
			this.identityMap = new StrongObjectIdentityMap(layer);
			// GenerateDelete adds a lock-value condition only while this stays Optimistic.
			LockingOption = LockingOption.Optimistic;
		}
		public IDataLayer DataLayer { get { return dataLayer; } }
		public XPDictionary Dictionary { get { return dataLayer.Dictionary; } }
		Session ISessionProvider.Session { get { return this; } }
		public LockingOption LockingOption { get; set; }
		public bool IsDisposed { get; private set; }
		public XPObjectTypesManager TypesManager {
			get {
				// Built on first use, so sessions that never touch typed classes never create it.
				if(typesManager == null)
					typesManager = new XPObjectTypesManager(this);
				return typesManager;
			}
		}
		internal ObjectIdentityMap IdentityMap { get { return identityMap; } }
		/// <summary>
		/// Only sets the flag; nothing here releases the data layer or the identity map.
		/// </summary>
		public virtual void Dispose() {
			IsDisposed = true;
		}
		public XPClassInfo GetClassInfo(object theObject) {
			return Dictionary.GetClassInfo(theObject);
		}
		public XPClassInfo GetClassInfo(Type classType) {
			return Dictionary.GetClassInfo(classType);
		}
		public XPClassInfo GetClassInfo<T>() {
			return Dictionary.GetClassInfo(typeof(T));
		}
		#region Object state
		/// <summary>
		/// ConditionalWeakTable.Add throws when the key is already present, so removing first lets
		/// an object be marked again without error.
		/// </summary>
		internal static void MarkPersisted(object theObject) {
			persistedObjects.Remove(theObject);
			persistedObjects.Add(theObject, null);
		}
		/// <summary>
		/// An object is new until it is saved to, or loaded from, the data store.
		/// </summary>
		public bool IsNewObject(object theObject) {
			// Only whether the key exists matters; the stored value is always null.
			object dummy;
			return !persistedObjects.TryGetValue(theObject, out dummy);
		}
		internal void OnObjectConstructed(object theObject) {
			// Objects built by FillObject during a load are not new, so the hook fires only for
			// objects the caller constructs.
			if(loadingObjects == 0)
				OnNewObjectCreated(theObject);
		}
		/// <summary>
		/// Empty in a plain Session; UnitOfWork overrides both hooks to queue objects.
		/// </summary>
		protected virtual void OnNewObjectCreated(object theObject) { }
		internal virtual void OnObjectChanged(object theObject) { }
		public ICollection GetObjectsToSave() {
			return ListHelper.FromCollection(objectsToSave);
		}
		public ICollection GetObjectsToDelete() {
			return ListHelper.FromCollection(objectsToDelete);
		}
		public bool IsObjectToSave(object theObject) {
			return objectsToSave.Contains(theObject);
		}
		public bool IsObjectToDelete(object theObject) {
			return objectsToDelete.Contains(theObject);
		}
		/// <summary>
		/// True for an object whose deletion is written: its deletion mark is set, or this session
		/// deleted its row.
		/// </summary>
		public bool IsObjectMarkedDeleted(object theObject) {
			PersistentBase persistent = theObject as PersistentBase;
			// && binds tighter than ||: a PersistentBase with its deletion mark set, or any object
			// whose row this session deleted.
			return persistent != null && persistent.gcRecord != null || deletedObjects.Contains(theObject);
		}
		internal bool IsLoading { get { return loadingObjects > 0; } }
		protected internal void MarkToSave(object theObject) {
			// Re-marking is a no-op, and an object already marked deleted is never queued for save
			// again.
			if(objectsToSave.Contains(theObject) || IsObjectMarkedDeleted(theObject))
				return;
			// The finally makes sure Leave runs even when Add throws, so the state entered here is
			// always left.
			SessionStateStack.Enter(this, SessionState.SessionObjectsToSaveOrDeleteChanging);
			try {
				objectsToSave.Add(theObject);
			} finally {
				SessionStateStack.Leave(this, SessionState.SessionObjectsToSaveOrDeleteChanging);
			}
		}
		/// <summary>
		/// Only the pending lists are emptied; deletedObjects and values already on the objects
		/// stay.
		/// </summary>
		protected void ClearChanges() {
			objectsToSave.Clear();
			objectsToDelete.Clear();
		}
		#endregion
		#region Saving
		/// <summary>
		/// Writes the object, and the new objects it refers to, at once.
		/// </summary>
		public virtual void Save(object theObject) {
			// Commits everything pending in this session, not only this object and its new
			// references.
			MarkToSaveWithNewReferences(theObject);
			CommitChangesToDataLayer();
		}
		void MarkToSaveWithNewReferences(object theObject) {
			// Stops the recursion on cycles: when A refers to B and B back to A, B's walk finds A
			// already queued and returns.
			if(objectsToSave.Contains(theObject))
				return;
			MarkToSave(theObject);
			foreach(XPMemberInfo mi in GetClassInfo(theObject).ObjectProperties) {
				// An unloaded delayed reference is skipped so saving never forces it to load.
				if(mi.IsDelayed && !XPDelayedProperty.GetDelayedPropertyContainer(theObject, mi).IsLoaded)
					continue;
				object value = mi.GetValue(theObject);
				// Only referenced objects that are still new get queued; stored references are
				// left as they are.
				if(value != null && IsNewObject(value))
					MarkToSaveWithNewReferences(value);
			}
		}
		/// <summary>
		/// Deletes the object and the objects of its aggregated members; the objects of its other
		/// association collections lose their reference to it (saved with the delete). A new object
		/// is only forgotten; a stored one is marked deleted (when its class has a deletion mark) or
		/// its row is deleted.
		/// </summary>
		public virtual void Delete(object theObject) {
			DeleteCore(theObject);
			CommitChangesToDataLayer();
		}
		protected internal void DeleteCore(object theObject) {
			// Repeated deletion is ignored, which also ends the recursion when aggregated members
			// lead back to an object already handled.
			if(objectsToDelete.Contains(theObject) || IsObjectMarkedDeleted(theObject))
				return;
			// OnDeleting runs before any pending list changes, and OnDeleted only after the
			// cascade below.
			IXPObject xpObject = theObject as IXPObject;
			if(xpObject != null)
				xpObject.OnDeleting();
			SessionStateStack.Enter(this, SessionState.SessionObjectsToSaveOrDeleteChanging);
			try {
				objectsToSave.Remove(theObject);
				// A new object has no row, so it is only removed from the save list and forgotten.
				if(!IsNewObject(theObject))
					objectsToDelete.Add(theObject);
			} finally {
				SessionStateStack.Leave(this, SessionState.SessionObjectsToSaveOrDeleteChanging);
			}
			XPClassInfo ci = GetClassInfo(theObject);
			foreach(XPMemberInfo mi in ci.Members) {
				// For a non-aggregated association collection each item loses its link to this
				// object and is queued for save, so the change is written with the delete.
				if(mi.IsCollection && !mi.IsAggregated && mi.GetAssociatedMember() != null) {
					XPBaseCollection collection = (XPBaseCollection)mi.GetValue(theObject);
					// Walks a list built from the collection, because BaseRemove changes the
					// collection being walked.
					foreach(object item in ListHelper.FromCollection(collection)) {
						collection.BaseRemove(item);
						MarkToSave(item);
					}
				}
				// Only aggregated members cascade: each item of an aggregated collection, or the
				// single aggregated reference when set, is deleted through DeleteCore.
				if(!mi.IsAggregated)
					continue;
				if(mi.IsCollection) {
					foreach(object item in ListHelper.FromCollection((ICollection)mi.GetValue(theObject)))
						DeleteCore(item);
				} else if(mi.ReferenceType != null && mi.GetValue(theObject) != null)
					DeleteCore(mi.GetValue(theObject));
			}
			// In a UnitOfWork this runs before anything is written to the store.
			if(xpObject != null)
				xpObject.OnDeleted();
		}
		/// <summary>
		/// Writes the objects to save and to delete in one batch of statements. When the store
		/// refuses the batch, the objects keep their lock values and deletion marks as before.
		/// </summary>
		protected internal void CommitChangesToDataLayer() {
			// With nothing pending there is no batch and no OnSaving or OnSaved call.
			if(objectsToSave.Count == 0 && objectsToDelete.Count == 0)
				return;
			SessionStateStack.Enter(this, SessionState.CommitChangesToDataLayer);
			// Snapshots, so clearing the lists and callbacks that touch them later do not disturb
			// the loops below.
			List<object> toSave = ListHelper.FromCollection(objectsToSave);
			List<object> toDelete = ListHelper.FromCollection(objectsToDelete);
			// Per object, the lock value and deletion mark as they were before statement
			// generation, which GenerateDelete changes.
			ObjectDictionary<int?[]> savedState = new ObjectDictionary<int?[]>();
			try {
				foreach(object theObject in toSave) {
					IXPObject xpObject = theObject as IXPObject;
					if(xpObject != null)
						xpObject.OnSaving();
				}
				// States are taken after OnSaving, so a failed batch restores the values OnSaving
				// left, not older ones.
				foreach(object theObject in toSave)
					SaveState(savedState, theObject);
				foreach(object theObject in toDelete)
					SaveState(savedState, theObject);
				BatchWideDataHolder batch = new BatchWideDataHolder(this);
				ProcessingSave processing = new ProcessingSave(this, batch);
				// Insert and update statements come first and the deletes are appended after them,
				// so within the batch deletes follow saves.
				List<ModificationStatement> statements = processing.Process();
				foreach(object theObject in toDelete)
					statements.AddRange(GenerateDelete(batch, theObject));
				ModificationResult result;
				try {
					// All statements go to the store in one ModifyData call.
					result = DataLayer.ModifyData(statements.ToArray());
				} catch {
					// On any failure the saved lock values and deletion marks go back on the
					// objects and the exception is rethrown; the pending lists are left as they
					// were, so a later commit can retry.
					foreach(KeyValuePair<object, int?[]> state in savedState) {
						PersistentBase persistent = (PersistentBase)state.Key;
						persistent.optimisticLockField = state.Value[0];
						persistent.gcRecord = state.Value[1];
					}
					throw;
				}
				processing.ProcessResults(result);
				// Records the lock value now in the store; the next delete's locking condition
				// compares against it.
				foreach(object theObject in toSave) {
					PersistentBase persistent = theObject as PersistentBase;
					if(persistent != null)
						persistent.optimisticLockFieldInDataLayer = persistent.optimisticLockField;
				}
				// From here IsObjectMarkedDeleted is true for these objects even when their class
				// has no deletion mark.
				foreach(object theObject in toDelete)
					deletedObjects.Add(theObject);
				// Cleared before OnSaved, so changes made in OnSaved start a new pending set
				// instead of being dropped.
				ClearChanges();
				foreach(object theObject in toSave) {
					IXPObject xpObject = theObject as IXPObject;
					if(xpObject != null)
						xpObject.OnSaved();
				}
			} finally {
				SessionStateStack.Leave(this, SessionState.CommitChangesToDataLayer);
			}
		}
		/// <summary>
		/// Index 0 holds the lock value and index 1 the deletion mark, the order the restore in
		/// CommitChangesToDataLayer reads them.
		/// </summary>
		static void SaveState(ObjectDictionary<int?[]> savedState, object theObject) {
			PersistentBase persistent = theObject as PersistentBase;
			if(persistent != null)
				savedState[persistent] = new int?[] { persistent.optimisticLockField, persistent.gcRecord };
		}
		List<ModificationStatement> GenerateDelete(BatchWideDataHolder batch, object theObject) {
			XPClassInfo ci = GetClassInfo(theObject);
			// The locking condition uses the lock value last recorded as stored, so a row changed
			// elsewhere since then does not match.
			batch.RegisterDeletedObject(theObject);
			CriteriaOperator lockingCriteria = null;
			if(ci.OptimisticLockField != null && LockingOption == LockingOption.Optimistic)
				lockingCriteria = BaseObjectQueryGenerator.GetLockingCriteria((int?)ci.OptimisticLockFieldInDataLayer.GetValue(theObject), ci.OptimisticLockField);
			// Without a deletion mark the row is really deleted.
			if(!ci.IsGCRecordObject)
				return DeleteQueryGenerator.GenerateDelete(Dictionary, batch, theObject, lockingCriteria);
			XPMemberInfo gcRecord = ci.GetMember(GCRecordField.StaticName);
			// Next(1, int.MaxValue) never returns 0 or a negative number, so the mark is always
			// set, and the update writes only that one field.
			lock(gcRecordValues)
				gcRecord.SetValue(theObject, gcRecordValues.Next(1, int.MaxValue));
			return UpdateQueryGenerator.GenerateUpdate(Dictionary, batch, theObject, new MemberInfoCollection(ci, new XPMemberInfo[] { gcRecord }), null, lockingCriteria);
		}
		/// <summary>
		/// The members an insert (isUpdate false) or update writes: the persistent ones, less an
		/// identity key, the key of an update and delayed members not loaded. A typed object gets
		/// its type record here.
		/// </summary>
		public MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate) {
			XPClassInfo ci = GetClassInfo(theObject);
			MemberInfoCollection result = new MemberInfoCollection(ci);
			foreach(XPMemberInfo mi in ci.PersistentProperties) {
				// An update never writes the key; an insert skips it only when the store generates
				// it.
				if(mi.IsKey && (isUpdate || mi.IsIdentity))
					continue;
				// Unloaded delayed members are left out so their stored values are not
				// overwritten.
				if(mi.IsDelayed && !XPDelayedProperty.GetDelayedPropertyContainer(theObject, mi).IsLoaded)
					continue;
				// Only on insert and only when unset does the object get the type record of its
				// class, which LoadObject later reads to build the right class.
				if(!isUpdate && mi.Name == XPObjectType.ObjectTypePropertyName && mi.GetValue(theObject) == null)
					mi.SetValue(theObject, TypesManager.GetObjectType(ci));
				result.Add(mi);
			}
			return result;
		}
		public void CheckDuplicateObjectInIdentityMap(object theObject) {
			XPClassInfo ci = GetClassInfo(theObject);
			// Throws when a different instance already holds this class and key in the identity
			// map; the same instance passes.
			object existing = identityMap.Get(ci, ci.GetId(theObject));
			if(existing != null && !ReferenceEquals(existing, theObject))
				throw new DifferentObjectsWithSameKeyException();
		}
		public void SetKeyValue(object theObject, object value) {
			XPMemberInfo key = GetClassInfo(theObject).KeyProperty;
			// The store's key value is converted to the member's type first, for example a long
			// from the store into an int key.
			key.SetValue(theObject, FromStorage(key, value));
		}
		public void RegisterInsertedObject(object theObject) {
			// Marked persisted first, then added to the identity map unless that exact instance is
			// already mapped.
			MarkPersisted(theObject);
			XPClassInfo ci = GetClassInfo(theObject);
			if(!ReferenceEquals(identityMap.Get(ci, ci.GetId(theObject)), theObject))
				identityMap.Add(theObject, ci.GetId(theObject));
		}
		public UpdateSchemaResult UpdateSchema(params XPClassInfo[] types) {
			return DataLayer.UpdateSchema(false, types);
		}
		#endregion
		#region Loading
		public T GetObjectByKey<T>(object id) {
			return (T)GetObjectByKey(GetClassInfo(typeof(T)), id);
		}
		public virtual object GetObjectByKey(XPClassInfo classInfo, object id) {
			// A null key returns null without a query.
			if(id == null)
				return null;
			// The identity map is checked first, so an object already loaded costs no query.
			object loaded = GetLoadedObjectByKey(classInfo, id);
			if(loaded != null)
				return loaded;
			// No criteria patcher is passed, so the patching GetObjects(classInfo, ...) adds is
			// not applied here.
			ICollection[] result = GetObjects(new ObjectsQuery[] { new ObjectsQuery(classInfo, new BinaryOperator(classInfo.KeyProperty.Name, id), null, 0, null, false) });
			// The first object found, or null when the query returns none.
			foreach(object theObject in result[0])
				return theObject;
			return null;
		}
		public virtual object GetLoadedObjectByKey(XPClassInfo classInfo, object id) {
			// The key is converted the same way LoadObject converts it, so an id of another
			// numeric type still finds the mapped object.
			return identityMap.Get(classInfo, FromStorage(classInfo.KeyProperty, id));
		}
		public T FindObject<T>(CriteriaOperator criteria) {
			return (T)FindObject(GetClassInfo(typeof(T)), criteria);
		}
		public object FindObject(XPClassInfo classInfo, CriteriaOperator criteria) {
			// At most one row, excluding deleted objects, without forcing a reload.
			foreach(object theObject in GetObjects(classInfo, criteria, null, 1, false, false))
				return theObject;
			return null;
		}
		public ICollection GetObjects(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords, bool selectDeleted, bool force) {
			// The types manager is passed only for typed classes.
			CollectionCriteriaPatcher patcher = new CollectionCriteriaPatcher(selectDeleted, classInfo.IsTypedObject ? TypesManager : null);
			return GetObjects(new ObjectsQuery[] { new ObjectsQuery(classInfo, criteria, sorting, topSelectedRecords, patcher, force) })[0];
		}
		/// <summary>
		/// A reference column read during a fill but not yet resolved: the owner, its member and
		/// the stored key.
		/// </summary>
		class ReferenceToLoad {
			public object Owner;
			public XPMemberInfo Member;
			public object Key;
		}
		/// <summary>
		/// Runs the queries in one select batch. A query on a class also reads the tables of its
		/// stored subclasses that keep their own tables; their objects join the class's objects
		/// in the query's order. Criteria with aggregates are evaluated in memory on the loaded
		/// objects.
		/// </summary>
		public virtual ICollection[] GetObjects(ObjectsQuery[] queries) {
			List<ObjectsQuery> tableQueries = new List<ObjectsQuery>();
			List<int> owners = new List<int>();
			CriteriaOperator[] inMemory = new CriteriaOperator[queries.Length];
			// Flattens the queries into per-table queries; owners maps each back to its query,
			// e.g. queries A and B where A has one stored subclass table S give tableQueries A, S,
			// B and owners 0, 0, 1.
			for(int i = 0; i < queries.Length; i++) {
				ObjectsQuery query = queries[i];
				// When the criteria cannot be translated (NotSupportedException), the class is
				// read without criteria or row limit and filtered afterwards.
				if(IsEvaluatedInMemory(query.ClassInfo, query.Criteria)) {
					inMemory[i] = query.Criteria;
					query = new ObjectsQuery(query.ClassInfo, null, query.Sorting, 0, query.CollectionCriteriaPatcher, query.Force);
				}
				List<XPClassInfo> tables = GetStoredSubclassTables(query.ClassInfo);
				// The class's own table comes first, so its objects lead the merged list.
				tables.Insert(0, query.ClassInfo);
				foreach(XPClassInfo ci in tables) {
					// Each table query keeps the sorting and row limit, so the limit applies per
					// table and again after the merge.
					tableQueries.Add(new ObjectsQuery(ci, query.Criteria, query.Sorting, query.TopSelectedRecords, query.CollectionCriteriaPatcher, query.Force));
					owners.Add(i);
				}
			}
			ICollection[] tableResults = LoadObjects(tableQueries.ToArray());
			ICollection[] results = new ICollection[queries.Length];
			for(int i = 0; i < queries.Length; i++) {
				ObjectsQuery query = queries[i];
				List<object> result = new List<object>();
				int tables = 0;
				// Results are appended in table order; the cast holds because LoadObjects always
				// builds List<object>.
				for(int t = 0; t < owners.Count; t++)
					if(owners[t] == i) {
						result.AddRange((List<object>)tableResults[t]);
						tables++;
					}
				// Filters the loaded objects with the untranslated criteria evaluated in memory.
				if(!ReferenceEquals(inMemory[i], null))
					result = result.FindAll(new ExpressionEvaluator(new EvaluatorContextDescriptorXpo(query.ClassInfo), inMemory[i]).Fit);
				// Re-sorted only when several tables contributed; a single table already comes
				// back in the store's order.
				if(tables > 1 && query.Sorting != null && query.Sorting.Count > 0)
					result.Sort(XPCollectionCompare.CreateComparer(query.Sorting, false, new EvaluatorContextDescriptorXpo(query.ClassInfo), new CriteriaTypeResolver(query.ClassInfo)).Compare);
				// Example: a limit of 10 with two tables returning 10 rows each merges 20 objects,
				// sorts them and keeps the first 10.
				if(query.TopSelectedRecords > 0 && result.Count > query.TopSelectedRecords)
					result.RemoveRange(query.TopSelectedRecords, result.Count - query.TopSelectedRecords);
				results[i] = result;
			}
			return results;
		}
		/// <summary>
		/// Runs the queries in one select batch, each on its class's table. Objects already in the
		/// session are returned as they are (unless the query forces a reload); references are
		/// loaded afterwards, each referenced class in one query.
		/// </summary>
		ICollection[] LoadObjects(ObjectsQuery[] queries) {
			List<ReferenceToLoad> references = new List<ReferenceToLoad>();
			List<object> loaded = new List<object>();
			ICollection[] results = new ICollection[queries.Length];
			// The state is left before LoadReferences, which calls GetObjects and so enters it
			// again.
			SessionStateStack.Enter(this, SessionState.GetObjectsNonReenterant);
			try {
				SelectStatement[] selects = new SelectStatement[queries.Length];
				List<XPMemberInfo>[] columns = new List<XPMemberInfo>[queries.Length];
				for(int i = 0; i < queries.Length; i++) {
					XPClassInfo ci = queries[i].ClassInfo;
					// Each class's schema is updated before its select.
					UpdateSchema(ci);
					CriteriaOperator criteria = queries[i].Criteria;
					if(queries[i].CollectionCriteriaPatcher != null)
						criteria = queries[i].CollectionCriteriaPatcher.PatchCriteria(ci, criteria);
					// With parent-table mapping several classes share the table, so rows are
					// limited to the stored types assignable to this class.
					if(ci.TableMapType == MapInheritanceType.ParentTable && ci.IsTypedObject)
						criteria = CriteriaOperator.And(criteria, GetStoredTypesCriteria(ci));
					// columns lines up with the select's operands, so a row's values are read by
					// the same index.
					selects[i] = CreateSelect(ci, criteria, out columns[i]);
					if(queries[i].Sorting != null)
						foreach(SortProperty sort in queries[i].Sorting)
							selects[i].SortProperties.Add(new SortingColumn(BaseObjectQueryGenerator.TranslateCriteria(ci, sort.Property), sort.Direction));
					selects[i].TopSelectedRecords = queries[i].TopSelectedRecords;
				}
				// All selects go to the store in one SelectData call.
				SelectedData data = DataLayer.SelectData(selects);
				for(int i = 0; i < queries.Length; i++) {
					List<object> result = new List<object>();
					foreach(SelectStatementResultRow row in data.ResultSet[i].Rows)
						result.Add(LoadObject(queries[i], columns[i], row.Values, references, loaded));
					results[i] = result;
				}
			} finally {
				SessionStateStack.Leave(this, SessionState.GetObjectsNonReenterant);
			}
			// References are resolved only after every row is filled, one query per referenced
			// class.
			LoadReferences(references);
			// OnLoaded runs after references are set, and only for objects filled in this call,
			// not ones returned unchanged from the identity map.
			foreach(object theObject in loaded) {
				IXPObject xpObject = theObject as IXPObject;
				if(xpObject != null)
					xpObject.OnLoaded();
			}
			return results;
		}
		/// <summary>
		/// Any exception other than NotSupportedException propagates to the caller.
		/// </summary>
		static bool IsEvaluatedInMemory(XPClassInfo ci, CriteriaOperator criteria) {
			try {
				BaseObjectQueryGenerator.TranslateCriteria(ci, criteria);
				return false;
			} catch(NotSupportedException) {
				return true;
			}
		}
		List<XPClassInfo> GetStoredSubclassTables(XPClassInfo ci) {
			List<XPClassInfo> tables = new List<XPClassInfo>();
			// Each stored table whose class is assignable to ci and differs from ci's table,
			// listed once; non-typed classes get none.
			if(ci.IsTypedObject)
				foreach(XPObjectType type in TypesManager.AllTypes.Values)
					if(type.IsValidType && type.TypeClassInfo.IsAssignableTo(ci) && type.TypeClassInfo.TableClass != ci.TableClass && !tables.Contains(type.TypeClassInfo.TableClass))
						tables.Add(type.TypeClassInfo.TableClass);
			return tables;
		}
		CriteriaOperator GetStoredTypesCriteria(XPClassInfo ci) {
			List<XPObjectType> types = new List<XPObjectType>();
			foreach(XPObjectType type in TypesManager.AllTypes.Values)
				if(type.IsValidType && type.TypeClassInfo.IsAssignableTo(ci))
					types.Add(type);
			// No stored types gives an always-false condition, so the query returns nothing rather
			// than every row.
			return types.Count == 0 ? ExpandedCriteriaHolder.AlwaysFalseCriteria : new InOperator(XPObjectType.ObjectTypePropertyName, types);
		}
		SelectStatement CreateSelect(XPClassInfo ci, CriteriaOperator criteria, out List<XPMemberInfo> columns) {
			SelectStatement select = new SelectStatement(ci.TableName);
			select.Condition = BaseObjectQueryGenerator.TranslateCriteria(ci, criteria);
			columns = new List<XPMemberInfo>();
			foreach(XPMemberInfo mi in ci.PersistentProperties) {
				// Delayed plain members are not selected; delayed references stay, since their key
				// column feeds XPDelayedProperty.Init.
				if(mi.IsDelayed && mi.ReferenceType == null)
					continue;
				columns.Add(mi);
				select.Operands.Add(new OperandProperty(mi.MappingField));
			}
			return select;
		}
		object LoadObject(ObjectsQuery query, List<XPMemberInfo> columns, object[] values, List<ReferenceToLoad> references, List<object> loaded) {
			XPClassInfo ci = query.ClassInfo;
			int keyIndex = columns.IndexOf(ci.KeyProperty);
			object id = FromStorage(ci.KeyProperty, values[keyIndex]);
			XPClassInfo objectClass = ci;
			// A non-null type column gives the row's real class, so a query on a base class builds
			// subclass objects and the identity map is searched under that class.
			int typeIndex = columns.FindIndex(mi => mi.Name == XPObjectType.ObjectTypePropertyName);
			if(typeIndex >= 0 && values[typeIndex] != null)
				objectClass = TypesManager.GetObjectType(Convert.ToInt32(values[typeIndex])).GetClassInfo();
			object theObject = identityMap.Get(objectClass, id);
			// An object already loaded is returned without refilling unless the query forces it.
			if(theObject != null && !query.Force)
				return theObject;
			// Raised so construction and setters during the fill are not treated as new or
			// changed.
			loadingObjects++;
			try {
				return FillObject(theObject, objectClass, ci, id, columns, values, references, loaded);
			} finally {
				loadingObjects--;
			}
		}
		object FillObject(object theObject, XPClassInfo objectClass, XPClassInfo ci, object id, List<XPMemberInfo> columns, object[] values, List<ReferenceToLoad> references, List<object> loaded) {
			// A new instance gets its key, its identity-map entry and its persisted mark before
			// values are set.
			if(theObject == null) {
				theObject = objectClass.CreateNewObject(this);
				ci.KeyProperty.SetValue(theObject, id);
				identityMap.Add(theObject, id);
				MarkPersisted(theObject);
			}
			IXPObject xpObject = theObject as IXPObject;
			if(xpObject != null)
				xpObject.OnLoading();
			// Values are matched to members of the real class by name.
			for(int c = 0; c < columns.Count; c++)
				SetLoadedValue(theObject, objectClass.GetMember(columns[c].Name), values[c], references);
			// When the real class differs, one more select by key reads its table, and only the
			// members the queried class lacks are set from the first row.
			if(objectClass != ci) {
				List<XPMemberInfo> own;
				SelectStatement select = CreateSelect(objectClass, new BinaryOperator(objectClass.KeyProperty.Name, id), out own);
				SelectStatementResultRow[] rows = DataLayer.SelectData(select).ResultSet[0].Rows;
				for(int c = 0; c < own.Count; c++)
					if(ci.GetMember(own[c].Name) == null)
						SetLoadedValue(theObject, own[c], rows[0].Values[c], references);
			}
			// Copies the loaded lock value to the stored-lock field used by later locking
			// conditions.
			XPMemberInfo lockInDataLayer = objectClass.OptimisticLockFieldInDataLayer;
			if(lockInDataLayer != null)
				lockInDataLayer.SetValue(theObject, objectClass.OptimisticLockField.GetValue(theObject));
			loaded.Add(theObject);
			return theObject;
		}
		void SetLoadedValue(object theObject, XPMemberInfo mi, object value, List<ReferenceToLoad> references) {
			// The key is already set by FillObject.
			if(mi.IsKey)
				return;
			// Delayed members receive the stored value through XPDelayedProperty.Init, not through
			// the member.
			if(mi.IsDelayed) {
				XPDelayedProperty.Init(this, theObject, mi, value);
				return;
			}
			if(mi.ReferenceType != null) {
				// References to the type-record class resolve through the types manager without a
				// query; null stays null; others wait for LoadReferences.
				if(mi.ReferenceType.IdClass == GetClassInfo(typeof(XPObjectType)).IdClass && value != null)
					mi.SetValue(theObject, TypesManager.GetObjectType(Convert.ToInt32(value)));
				else if(value == null)
					mi.SetValue(theObject, null);
				else
					references.Add(new ReferenceToLoad { Owner = theObject, Member = mi, Key = value });
				return;
			}
			object converted = FromStorage(mi, value);
			// A null is not written into a non-nullable value member, which keeps its current
			// value; reference and Nullable members do receive it.
			if(converted != null || !mi.MemberType.IsValueType || Nullable.GetUnderlyingType(mi.MemberType) != null)
				mi.SetValue(theObject, converted);
		}
		void LoadReferences(List<ReferenceToLoad> references) {
			Dictionary<XPClassInfo, List<object>> keysByClass = new Dictionary<XPClassInfo, List<object>>();
			foreach(ReferenceToLoad reference in references) {
				XPClassInfo ci = reference.Member.ReferenceType;
				// Keys already in the identity map are skipped, and each remaining key is queried
				// once per class.
				if(GetLoadedObjectByKey(ci, reference.Key) != null)
					continue;
				List<object> keys;
				if(!keysByClass.TryGetValue(ci, out keys))
					keysByClass.Add(ci, keys = new List<object>());
				if(!keys.Contains(reference.Key))
					keys.Add(reference.Key);
			}
			// Recurses through GetObjects, and stops once every referenced key is already loaded.
			foreach(KeyValuePair<XPClassInfo, List<object>> pair in keysByClass)
				GetObjects(new ObjectsQuery[] { new ObjectsQuery(pair.Key, new InOperator(pair.Key.KeyProperty.Name, pair.Value), null, 0, null, false) });
			// Raised so setting references does not mark owners as changed in a UnitOfWork; a key
			// never found sets whatever the identity map returns for it.
			loadingObjects++;
			try {
				foreach(ReferenceToLoad reference in references)
					reference.Member.SetValue(reference.Owner, GetLoadedObjectByKey(reference.Member.ReferenceType, reference.Key));
			} finally {
				loadingObjects--;
			}
		}
		/// <summary>
		/// A stored value as the member holds it: an enum from its number, numbers converted to
		/// the member's numeric type.
		/// </summary>
		internal static object FromStorage(XPMemberInfo mi, object value) {
			// Both null and DBNull become null.
			if(value == null || value is DBNull)
				return null;
			// A member converter takes precedence over the conversion below.
			if(mi.Converter != null)
				return mi.Converter.ConvertFromStorageType(value);
			// A Nullable member is converted to its underlying type, e.g. int? to int; a reference
			// member uses its storage type.
			Type type = Nullable.GetUnderlyingType(mi.MemberType) ?? mi.MemberType;
			if(mi.ReferenceType != null)
				type = mi.StorageType;
			// Converted with the invariant culture only when both sides are IConvertible and the
			// types differ, e.g. a long 5 for an int member becomes int 5.
			if(type != value.GetType() && value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
				return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}
		/// <summary>
		/// Loads the named delayed members of all the objects in one query per member (references:
		/// one query for all the referenced objects).
		/// </summary>
		public void PreFetch(IEnumerable objects, params string[] propertyNames) {
			Dictionary<XPClassInfo, List<object>> byClass = new Dictionary<XPClassInfo, List<object>>();
			foreach(object theObject in objects) {
				XPClassInfo ci = GetClassInfo(theObject);
				List<object> list;
				if(!byClass.TryGetValue(ci, out list))
					byClass.Add(ci, list = new List<object>());
				list.Add(theObject);
			}
			// Each class is handled with its own member lookup.
			foreach(KeyValuePair<XPClassInfo, List<object>> pair in byClass)
				foreach(string name in propertyNames) {
					XPMemberInfo mi = pair.Key.GetMember(name);
					// Names that are unknown or not delayed are skipped silently.
					if(mi == null || !mi.IsDelayed)
						continue;
					if(mi.ReferenceType != null)
						XPDelayedProperty.PreFetchRefProps(this, pair.Value, mi);
					else
						XPDelayedProperty.PreFetchGenericProps(this, pair.Value, mi);
				}
		}
		public ObjectDictionary<object> LoadDelayedProperties(IList objects, XPMemberInfo property) {
			XPClassInfo ci = property.Owner;
			ObjectDictionary<object> result = new ObjectDictionary<object>();
			Dictionary<object, object> byKey = new Dictionary<object, object>();
			// Keyed by id, so duplicate objects with the same key leave only the last one.
			foreach(object theObject in objects)
				byKey[ci.GetId(theObject)] = theObject;
			SelectStatement select = new SelectStatement(ci.TableName);
			select.Operands.Add(new OperandProperty(ci.KeyProperty.MappingField));
			select.Operands.Add(new OperandProperty(property.MappingField));
			// One select reads the key and the member column for all keys at once; objects with no
			// row are left out of the result.
			select.Condition = new InOperator(ci.KeyProperty.MappingField, new List<object>(byKey.Keys));
			// The key is converted before lookup so it matches the ids collected above.
			foreach(SelectStatementResultRow row in DataLayer.SelectData(select).ResultSet[0].Rows)
				result[byKey[FromStorage(ci.KeyProperty, row.Values[0])]] = FromStorage(property, row.Values[1]);
			return result;
		}
		public object[] LoadDelayedProperties(object theObject, MemberPathCollection members) {
			XPClassInfo ci = GetClassInfo(theObject);
			SelectStatement select = new SelectStatement(ci.TableName);
			foreach(MemberInfoCollection path in members)
				select.Operands.Add(new OperandProperty(path[path.Count - 1].MappingField));
			select.Condition = new BinaryOperator(ci.KeyProperty.MappingField, ci.GetId(theObject));
			SelectStatementResultRow[] rows = DataLayer.SelectData(select).ResultSet[0].Rows;
			object[] result = new object[members.Count];
			// With no row every result stays null; otherwise value i comes from operand i, in the
			// order of members.
			for(int i = 0; i < result.Length && rows.Length > 0; i++)
				result[i] = FromStorage(members[i][members[i].Count - 1], rows[0].Values[i]);
			return result;
		}
		#endregion
	}
	/// <summary>
	/// A session that collects new, changed and deleted objects and writes them together on
	/// CommitChanges.
	/// </summary>
	public class UnitOfWork : Session {
		public UnitOfWork(IDataLayer layer) : base(layer) { }
		/// <summary>
		/// Objects created by the caller are queued at construction; FillObject's objects are
		/// filtered out by OnObjectConstructed.
		/// </summary>
		protected override void OnNewObjectCreated(object theObject) {
			MarkToSave(theObject);
		}
		internal override void OnObjectChanged(object theObject) {
			// Setters run during a load do not queue the object.
			if(!IsLoading)
				MarkToSave(theObject);
		}
		/// <summary>
		/// Only this object is queued; new objects created with this unit of work were already
		/// queued at construction.
		/// </summary>
		public override void Save(object theObject) {
			MarkToSave(theObject);
		}
		public override void Delete(object theObject) {
			// Cascades and queues without writing; the store sees the delete only at
			// CommitChanges.
			DeleteCore(theObject);
		}
		public virtual void CommitChanges() {
			CommitChangesToDataLayer();
		}
		/// <summary>
		/// Forgets the collected changes; changed objects keep their values until reloaded.
		/// </summary>
		public virtual void RollbackTransaction() {
			// Only the pending lists are cleared; lock values, deletion marks set by DeleteCore's
			// cascade and deletedObjects are unchanged.
			ClearChanges();
		}
	}
}
