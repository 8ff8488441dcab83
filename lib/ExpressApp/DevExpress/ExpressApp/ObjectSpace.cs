/*
 * Wraps an XPO UnitOfWork so views work on business objects through one object. It creates, finds,
 * changes and deletes objects, tracks whether anything is unsaved, raises events when that flag or
 * an object changes, and commits or rolls back the whole unit. Collection sources sit on top of an
 * object space and give a view its list of objects: CollectionSource queries the store by type and
 * combined criteria, while PropertyCollectionSource shows one master object's list member and
 * filters it in memory. Each source builds its collection on first use and rebuilds it on Reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.ExpressApp.DC;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.ExpressApp {
	// A unit of work of the ORM for one view or window: objects are read, created, changed and
	// deleted in it and saved together by CommitChanges.
	public partial class ObjectSpace : IDisposable {
		private readonly UnitOfWork session;
		private readonly ITypesInfo typesInfo;
		private bool isModified;
		private bool isDisposed;
		public ObjectSpace(UnitOfWork session, ITypesInfo typesInfo) {
			this.session = session;
			this.typesInfo = typesInfo;
		}
		public event EventHandler ModifiedChanged;
		public event EventHandler Committed;
		public event EventHandler<ObjectChangedEventArgs> ObjectChanged;
		public event EventHandler<ObjectsDeletedEventArgs> ObjectDeleted;
		public Session Session {
			get { return session; }
		}
		public ITypesInfo TypesInfo {
			get { return typesInfo; }
		}
		public bool IsModified {
			get { return isModified; }
		}
		public bool IsDisposed {
			get { return isDisposed; }
		}
		/// <summary>
		/// Raises ModifiedChanged only when the flag actually flips, so repeated edits raise it
		/// once until a commit or rollback clears it.
		/// </summary>
		private void SetIsModified(bool value) {
			if(isModified != value) {
				isModified = value;
				if(ModifiedChanged != null) {
					ModifiedChanged(this, EventArgs.Empty);
				}
			}
		}
		public void SetModified(object obj) {
			if(obj != null) {
				// Save registers the object with the unit of work so CommitChanges writes it; a
				// null object still marks the space modified and raises ObjectChanged.
				session.Save(obj);
			}
			SetIsModified(true);
			if(ObjectChanged != null) {
				ObjectChanged(this, new ObjectChangedEventArgs(obj));
			}
		}
		public object CreateObject(Type type) {
			// The type needs a constructor that accepts the UnitOfWork; a new object counts as a
			// modification at once.
			object result = Activator.CreateInstance(type, session);
			SetModified(result);
			return result;
		}
		public T CreateObject<T>() {
			return (T)CreateObject(typeof(T));
		}
		// Reads the objects again from the store, so those already loaded show what other object
		// spaces saved.
		public void ReloadObjects(Type type, CriteriaOperator criteria) {
			session.GetObjects(session.GetClassInfo(type), criteria, null, 0, false, true);
		}
		public IList CreateCollection(Type type, CriteriaOperator criteria) {
			// Builds XPCollection<type> by reflection with this session, the criteria and no
			// sorting; the overload without criteria passes null.
			XPBaseCollection result = (XPBaseCollection)Activator.CreateInstance(typeof(XPCollection<>).MakeGenericType(type), session, criteria, new SortProperty[0]);
			return result;
		}
		public IList CreateCollection(Type type) {
			return CreateCollection(type, null);
		}
		public void Delete(object obj) {
			session.Delete(obj);
			SetIsModified(true);
			if(ObjectDeleted != null) {
				ObjectDeleted(this, new ObjectsDeletedEventArgs(new object[] { obj }));
			}
		}
		public void Delete(IList objects) {
			// Iterates over a copy, so the loop is not disturbed if a deletion changes the passed
			// list; one ObjectDeleted event is raised per object.
			foreach(object obj in new ArrayList(objects)) {
				Delete(obj);
			}
		}
		public void CommitChanges() {
			// If the commit throws, IsModified stays true and Committed is not raised.
			session.CommitChanges();
			SetIsModified(false);
			if(Committed != null) {
				Committed(this, EventArgs.Empty);
			}
		}
		public void Rollback() {
			// Rollback has no event of its own; listeners learn of it only through
			// ModifiedChanged.
			session.RollbackTransaction();
			SetIsModified(false);
		}
		public bool IsNewObject(object obj) {
			// Null is reported as not new.
			return obj != null && session.IsNewObject(obj);
		}
		public bool IsDeletedObject(object obj) {
			return session.IsObjectMarkedDeleted(obj);
		}
		public object GetKeyValue(object obj) {
			// Reads the key property from the object's class metadata; null in gives null out, and
			// GetKeyValueAsString then returns an empty string.
			return obj == null ? null : session.GetClassInfo(obj).KeyProperty.GetValue(obj);
		}
		public string GetKeyValueAsString(object obj) {
			object key = GetKeyValue(obj);
			return key != null ? key.ToString() : string.Empty;
		}
		public object GetObjectByKey(Type type, object key) {
			return session.GetObjectByKey(session.GetClassInfo(type), key);
		}
		// The same object as seen in this object space.
		public object GetObject(object obj) {
			if(obj == null) {
				return null;
			}
			// An object already owned by this session is returned as is; any other is fetched
			// again by its type and key, so the result belongs to this unit of work.
			if(obj is PersistentBase && ((PersistentBase)obj).Session == session) {
				return obj;
			}
			return GetObjectByKey(obj.GetType(), GetKeyValue(obj));
		}
		public object FindObject(Type type, CriteriaOperator criteria) {
			return session.FindObject(session.GetClassInfo(type), criteria);
		}
		public EvaluatorContextDescriptor GetEvaluatorContextDescriptor(Type type) {
			return new EvaluatorContextDescriptorXpo(session.GetClassInfo(type));
		}
		public ObjectSpace CreateNestedObjectSpace() {
			// A separate unit of work over the same data layer and types info; its uncommitted
			// changes are not visible in this space.
			return new ObjectSpace(new UnitOfWork(session.DataLayer), typesInfo);
		}
		public virtual void Dispose() {
			// The flag turns a second Dispose into a no-op.
			if(!isDisposed) {
				isDisposed = true;
				session.Dispose();
			}
		}
	}
	// An object space on its own in-memory store, for objects that live only while it does.
	public class ObjectSpaceInMemory : ObjectSpace {
		public ObjectSpaceInMemory(UnitOfWork session) : base(session, XafTypesInfo.Instance) { }
		public static ObjectSpaceInMemory CreateNew() {
			// Each call makes its own in-memory store, so two such spaces share no objects.
			return new ObjectSpaceInMemory(new UnitOfWork(new SimpleDataLayer(new DevExpress.Xpo.DB.InMemoryDataStore())));
		}
	}
	public class ObjectChangedEventArgs : EventArgs {
		private readonly object obj;
		public ObjectChangedEventArgs(object obj) {
			this.obj = obj;
		}
		public object Object {
			get { return obj; }
		}
	}
	public class ObjectsDeletedEventArgs : EventArgs {
		private readonly IList objects;
		public ObjectsDeletedEventArgs(IList objects) {
			this.objects = objects;
		}
		public IList Objects {
			get { return objects; }
		}
	}
	public abstract partial class CollectionSourceBase : IDisposable {
		private readonly ObjectSpace objectSpace;
		/// <summary>
		/// Named parts of the filter; they are And-combined when Reload runs or when Collection is
		/// first read.
		/// </summary>
		private readonly Dictionary<string, CriteriaOperator> criteria = new Dictionary<string, CriteriaOperator>();
		private IList collection;
		private bool allowAdd = true;
		private bool allowRemove = true;
		protected CollectionSourceBase(ObjectSpace objectSpace) {
			this.objectSpace = objectSpace;
		}
		public event EventHandler CollectionChanged;
		public abstract ITypeInfo ObjectTypeInfo { get; }
		public ObjectSpace ObjectSpace {
			get { return objectSpace; }
		}
		public IDictionary<string, CriteriaOperator> Criteria {
			get { return criteria; }
		}
		public bool AllowAdd {
			get { return allowAdd; }
			set { allowAdd = value; }
		}
		public bool AllowRemove {
			get { return allowRemove; }
			set { allowRemove = value; }
		}
		protected abstract IList RecreateCollection(CriteriaOperator criteria, SortingCollection sorting);
		protected virtual void ApplyCriteriaCore(CriteriaOperator criteria) {
			// Replaces the collection and notifies listeners; the lazy first build in Collection
			// raises no CollectionChanged.
			collection = RecreateCollection(criteria, null);
			OnCollectionChanged();
		}
		public CriteriaOperator GetTotalCriteria() {
			List<CriteriaOperator> operands = new List<CriteriaOperator>();
			foreach(CriteriaOperator item in criteria.Values) {
				// Null parts are skipped so only real conditions enter the And group.
				if(!ReferenceEquals(item, null)) {
					operands.Add(item);
				}
			}
			return GroupOperator.Combine(GroupOperatorType.And, operands.ToArray());
		}
		public void Reload() {
			// Changes to Criteria take effect only through this call or before Collection is first
			// read.
			ApplyCriteriaCore(GetTotalCriteria());
		}
		protected void OnCollectionChanged() {
			if(CollectionChanged != null) {
				CollectionChanged(this, EventArgs.Empty);
			}
		}
		public IList Collection {
			get {
				if(collection == null) {
					// Built on first access with the current combined criteria.
					collection = RecreateCollection(GetTotalCriteria(), null);
				}
				return collection;
			}
		}
		public virtual void Add(object obj) {
			// An object already in the collection is not added twice.
			if(!Collection.Contains(obj)) {
				Collection.Add(obj);
			}
		}
		public virtual void Remove(object obj) {
			Collection.Remove(obj);
		}
		public virtual void Dispose() { }
	}
	public class CollectionSource : CollectionSourceBase {
		private readonly ITypeInfo objectTypeInfo;
		public CollectionSource(ObjectSpace objectSpace, Type objectType) : base(objectSpace) {
			objectTypeInfo = objectSpace.TypesInfo.FindTypeInfo(objectType);
		}
		public override ITypeInfo ObjectTypeInfo {
			get { return objectTypeInfo; }
		}
		protected override IList RecreateCollection(CriteriaOperator criteria, SortingCollection sorting) {
			// Reloading first refreshes objects the session already holds, so the new collection
			// shows values saved elsewhere.
			ObjectSpace.ReloadObjects(objectTypeInfo.Type, criteria);
			return ObjectSpace.CreateCollection(objectTypeInfo.Type, criteria);
		}
	}
	// The objects of a master object's list member, shown in a nested list view.
	public partial class PropertyCollectionSource : CollectionSourceBase {
		private readonly Type masterObjectType;
		private readonly IMemberInfo memberInfo;
		private object masterObject;
		public PropertyCollectionSource(ObjectSpace objectSpace, Type masterObjectType, object masterObject, IMemberInfo memberInfo) : base(objectSpace) {
			this.masterObjectType = masterObjectType;
			this.masterObject = masterObject;
			this.memberInfo = memberInfo;
		}
		public override ITypeInfo ObjectTypeInfo {
			// The element type of the list member, looked up again on every access.
			get { return ObjectSpace.TypesInfo.FindTypeInfo(memberInfo.ListElementType); }
		}
		public Type MasterObjectType {
			get { return masterObjectType; }
		}
		public IMemberInfo MemberInfo {
			get { return memberInfo; }
		}
		public object MasterObject {
			get { return masterObject; }
			set {
				masterObject = value;
				// Setting a master rebuilds the collection at once and raises CollectionChanged.
				Reload();
			}
		}
		private IList MasterCollection {
			get {
				// Without a master, or when the member value is not an IList, a new empty
				// ArrayList is returned on each access.
				IList result = masterObject != null ? memberInfo.GetValue(masterObject) as IList : null;
				return result != null ? result : new ArrayList();
			}
		}
		// With criteria (Find on the list), the master's objects that fit them.
		protected override IList RecreateCollection(CriteriaOperator criteria, SortingCollection sorting) {
			// Without criteria the master's own list is returned, so the source and the master
			// share one list.
			if(ReferenceEquals(criteria, null)) {
				return MasterCollection;
			}
			// Each element is tested in memory by an ExpressionEvaluator built on the element
			// type's metadata; the store is not queried.
			ExpressionEvaluator evaluator = new ExpressionEvaluator(ObjectSpace.GetEvaluatorContextDescriptor(ObjectTypeInfo.Type), criteria);
			ArrayList result = new ArrayList();
			foreach(object obj in MasterCollection) {
				if(evaluator.Fit(obj)) {
					result.Add(obj);
				}
			}
			return result;
		}
		// A filtered list holds a copy: what is linked into it or unlinked from it goes to the master's collection too.
		public override void Add(object obj) {
			base.Add(obj);
			IList masterCollection = MasterCollection;
			// Without criteria the collection is the master's list itself, so base.Add has already
			// added the object and this check stops a second copy.
			if(!masterCollection.Contains(obj)) {
				masterCollection.Add(obj);
			}
		}
		public override void Remove(object obj) {
			base.Remove(obj);
			MasterCollection.Remove(obj);
		}
	}
}
