/*
 * Builds the batch of insert and update statements that persist a session's pending objects, then
 * applies the database's results back to the session. The constructor fixes the object order with
 * SaveOrderer.PrepareSaveOrder. Process updates the schema for the objects' classes and emits
 * inserts for new objects first. It then emits deferred updates for references to objects not yet
 * inserted, and finally updates for existing objects. ProcessResults runs after the statements
 * execute: it assigns generated identities, registers inserted objects and unregisters and
 * disposes deleted ones, all taken from the shared BatchWideDataHolder.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Generators;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Exceptions;
using System.Collections;
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo.Helpers {
	class ProcessingSave
	{
		/// <summary>
		/// Objects to save, in the order SaveOrderer produced; Process walks it once to collect
		/// classes and once to build statements.
		/// </summary>
		List<object> processedObjectsList;
		readonly Generators.BatchWideDataHolder BatchWideData;
		Session session;
		private Session Session {
			get { return session; }
		}
		/// <summary>
		/// Pairs a new object with the reference properties left out of its insert, so a later
		/// update can write them once the referenced rows exist.
		/// </summary>
		private class InsertUpdate
		{
			public readonly object TheObject;
			public readonly Metadata.Helpers.MemberInfoCollection Updatable;
			public InsertUpdate(object theObject, Metadata.Helpers.MemberInfoCollection updatable)
			{
				TheObject = theObject;
				Updatable = updatable;
			}
		}
		/// <summary>
		/// New objects whose insert waits on a database identity, in statement order;
		/// ProcessResults matches index i here to result.Identities[i].
		/// </summary>
		List<object> insertList = new List<object>();

		public ProcessingSave(Session session, BatchWideDataHolder batchWideData)
		{
			this.session = session;
			this.BatchWideData = batchWideData;
			processedObjectsList = ListHelper.FromCollection(SaveOrderer.PrepareSaveOrder(session));
		}

		/// <summary>
		/// The insertList parameter shadows the field, so this.insertList is the identity list and
		/// insertList is the statement output.
		/// </summary>
		void InternalInsertObject(List<ModificationStatement> insertList, List<InsertUpdate> updateList, object theObject)
		{
			XPClassInfo ci = Session.GetClassInfo(theObject);
			XPMemberInfo optimisticLockField = ci.OptimisticLockField;
			if(optimisticLockField != null) {
				if(optimisticLockField.GetValue(theObject) == null) {
					optimisticLockField.SetValue(theObject, 0);
				}
			}
			XPMemberInfo key = ci.KeyProperty;
			MemberInfoCollection InsertedProperties = new MemberInfoCollection(ci);
			MemberInfoCollection UpdatedProperties = new MemberInfoCollection(ci);
			foreach(XPMemberInfo fProperty in Session.GetPropertiesListForUpdateInsert(theObject, false)) {
				// Properties sharing the key's column are skipped unless they are the key member
				// itself.
				if(key.MappingField != fProperty.MappingField || (object)key == fProperty) {
					if(fProperty.ReferenceType != null) {
						Object val = fProperty.GetValue(theObject);
						// A reference to another new object not yet inserted in this batch is
						// deferred to an update; for example, A referencing a new B ordered after
						// A.
						if(val != null && Session.IsNewObject(val) && !BatchWideData.IsObjectAlreadyInserted(val))
							UpdatedProperties.Add(fProperty);
						else
							InsertedProperties.Add(fProperty);
					} else
						InsertedProperties.Add(fProperty);
				}
			}
			if(key.IsAutoGenerate) {
				if(key.MemberType == typeof(Guid)) {
					Object val = key.GetValue(theObject);
					if(val == null || (Guid)val == Guid.Empty) {
						key.SetValue(theObject, XpoDefault.NewGuid());
					}
				} else if(!key.IsIdentity) {
					throw new KeysAutogenerationNonSupportedTypeException(ci.FullName);
				}
			} else Session.CheckDuplicateObjectInIdentityMap(theObject);
			// Registered before the insert is generated, so objects later in this batch see it as
			// inserted and write their reference to it directly.
			BatchWideData.RegisterInsertedObject(theObject);
			List<ModificationStatement> insert = InsertQueryGenerator.GenerateInsert(Session.Dictionary, BatchWideData, theObject, InsertedProperties);
			InsertStatement insertStatement = (InsertStatement)insert[0];
			// A non-null identity parameter means the database supplies the key, which
			// ProcessResults later copies back.
			if(!ReferenceEquals(insertStatement.IdentityParameter, null))
				this.insertList.Add(theObject);
			insertList.AddRange(insert);
			if(UpdatedProperties.Count > 0) {
				updateList.Add(new InsertUpdate(theObject, UpdatedProperties));
			}
		}

		void InternalUpdateObject(List<ModificationStatement> updateList, object theObject)
		{
			Session.CheckDuplicateObjectInIdentityMap(theObject);
			XPClassInfo ci = Session.GetClassInfo(theObject);
			XPMemberInfo optimisticLockField = ci.OptimisticLockField;
			MemberInfoCollection updatableProperties = Session.GetPropertiesListForUpdateInsert(theObject, true);
			// Under optimistic locking, the update's criteria use the lock value as last loaded
			// from the data layer, so it matches only an unchanged row version.
			if(optimisticLockField != null && Session.LockingOption == LockingOption.Optimistic) {
				updateList.AddRange(UpdateQueryGenerator.GenerateUpdate(Session.Dictionary, BatchWideData, theObject, updatableProperties, null, BaseObjectQueryGenerator.GetLockingCriteria((int?)ci.OptimisticLockFieldInDataLayer.GetValue(theObject), optimisticLockField)));
			} else {
				updateList.AddRange(UpdateQueryGenerator.GenerateUpdate(Session.Dictionary, BatchWideData, theObject, updatableProperties));
			}
		}

		public List<ModificationStatement> Process()
		{
			// Used as a set so each class appears once in ciList, in first-seen order.
			Dictionary<XPClassInfo, object> processedClassInfos = new Dictionary<XPClassInfo, object>();
			List<XPClassInfo> ciList = new List<XPClassInfo>();
			foreach(object obj in processedObjectsList) {
				XPClassInfo ci = Session.GetClassInfo(obj);
				if(!processedClassInfos.ContainsKey(ci)) {
					processedClassInfos.Add(ci, null);
					ciList.Add(ci);
				}
			}
			Session.UpdateSchema(ciList.ToArray());
			List<ModificationStatement> result = new List<ModificationStatement>();
			List<InsertUpdate> postUpdate = new List<InsertUpdate>();
			List<object> oldObjects = new List<object>();
			foreach(object theObject in processedObjectsList) {
				if(Session.IsNewObject(theObject)) {
					InternalInsertObject(result, postUpdate, theObject);
				} else {
					oldObjects.Add(theObject);
				}
			}
			// Runs after every insert so the referenced rows already exist.
			foreach(InsertUpdate iu in postUpdate) {
				result.AddRange(UpdateQueryGenerator.GenerateUpdate(Session.Dictionary, BatchWideData, iu.TheObject, iu.Updatable));
			}
			foreach(object theObject in oldObjects) {
				InternalUpdateObject(result, theObject);
			}
			return result;
		}

		public void ProcessResults(ModificationResult result)
		{
			if(insertList.Count > 0) {
				// The finally block leaves the ApplyIdentities state even if SetKeyValue throws.
				SessionStateStack.Enter(Session, SessionState.ApplyIdentities);
				try {
					for(int i = 0; i < insertList.Count; i++)
					{
						Session.SetKeyValue(insertList[i], ((OperandValue)result.Identities[i]).Value);
					}
				} finally {
					SessionStateStack.Leave(Session, SessionState.ApplyIdentities);
				}
			}
			if(BatchWideData.InsertedObjects != null) {
			foreach(object o in (IEnumerable)BatchWideData.InsertedObjects) {
					Session.RegisterInsertedObject(o);
				}
			}
			if (BatchWideData.DeletedObjects != null) {
				foreach (object o in (IEnumerable)BatchWideData.DeletedObjects) {
					SessionIdentityMap.UnregisterObject(Session, o);
					IDisposable disposable = o as IDisposable;
					if (disposable != null) { disposable.Dispose(); }
				}
			}
		}
	}
}
