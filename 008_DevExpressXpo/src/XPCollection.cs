/*
 * Keeps an in-memory list of persistent objects of one class. The list is filled by a session
 * query the first time any member reads it, then served and changed in memory until Reload or a
 * new Criteria clears it. For an association collection, the criteria becomes "owner reference
 * equals owner", and adding or removing an object also sets or clears that reference. Sorting uses
 * a comparer built over EvaluatorContextDescriptorXpo, which reads property paths through class
 * metadata. XPCollection<T> adds typed access on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo {
	/// <summary>
	/// These sort properties go both to the session query in Load and to the in-memory comparer
	/// used by the Sorting setter and BaseAdd.
	/// </summary>
	public class SortingCollection : List<SortProperty> {
		public SortingCollection() { }
		public SortingCollection(params SortProperty[] sortProperties) : base(sortProperties) { }
	}
	/// <summary>
	/// Bit flags combined with |, so the constructor's default AllowNew | AllowRemove has the value
	/// 3.
	/// </summary>
	[Flags]
	public enum CollectionBindingBehavior { AllowNone = 0, AllowNew = 1, AllowRemove = 2 }
	/// <summary>
	/// The objects of one class that fit a criteria, loaded from the session on first use (unless
	/// LoadingEnabled is off), kept in the order of Sorting. As an association collection it holds
	/// the objects whose reference points to its owner, and adding an object sets that reference.
	/// </summary>
	public abstract class XPBaseCollection : IList {
		readonly Session session;
		readonly XPClassInfo objectClassInfo;
		readonly object owner;
		readonly XPMemberInfo ownerReference;
		readonly List<object> objects = new List<object>();
		CriteriaOperator criteria;
		SortingCollection sorting;
		/// <summary>
		/// This is true once Load has run, or from the start for an association whose owner is new.
		/// Reload sets it back to false, so the next read queries again.
		/// </summary>
		bool isLoaded;
		protected XPBaseCollection(Session session, XPClassInfo objectClassInfo, CriteriaOperator criteria, object owner, XPMemberInfo collectionMember) {
			this.session = session;
			this.objectClassInfo = objectClassInfo;
			this.criteria = criteria;
			this.owner = owner;
			LoadingEnabled = true;
			BindingBehavior = CollectionBindingBehavior.AllowNew | CollectionBindingBehavior.AllowRemove;
			if(collectionMember != null) {
				ownerReference = collectionMember.GetAssociatedMember();
				if(ownerReference == null)
					throw new InvalidOperationException("The association of '" + collectionMember + "' has no reference member in '" + objectClassInfo.FullName + "'");
				// The given criteria is discarded, and the collection holds the objects whose
				// owner reference equals the owner. A new owner's collection is marked loaded, so
				// no query runs for it.
				this.criteria = new BinaryOperator(new OperandProperty(ownerReference.Name), new OperandValue(owner), BinaryOperatorType.Equal);
				if(session.IsNewObject(owner))
					isLoaded = true;
			}
		}
		public Session Session { get { return session; } }
		public XPClassInfo ObjectClassInfo { get { return objectClassInfo; } }
		public CriteriaOperator Criteria {
			get { return criteria; }
			set {
				criteria = value;
				// Reload only clears the list, so the new criteria takes effect on the next read.
				Reload();
			}
		}
		/// <summary>
		/// Setting it re-sorts the objects already loaded, in memory.
		/// </summary>
		public SortingCollection Sorting {
			get { return sorting; }
			set {
				sorting = value;
				// Before loading, there is nothing to sort, because Load passes the sorting to the
				// query. A null or empty sorting leaves the current order.
				if(isLoaded && sorting != null && sorting.Count > 0)
					objects.Sort(GetComparer().Compare);
			}
		}
		public bool CaseSensitive { get; set; }
		public bool LoadingEnabled { get; set; }
		public bool SelectDeleted { get; set; }
		public int TopReturnedObjects { get; set; }
		public CollectionBindingBehavior BindingBehavior { get; set; }
		public bool IsLoaded { get { return isLoaded; } }
		IComparer GetComparer() {
			return XPCollectionCompare.CreateComparer(sorting, CaseSensitive, new EvaluatorContextDescriptorXpo(objectClassInfo), new CriteriaTypeResolver(objectClassInfo));
		}
		public void Reload() {
			isLoaded = false;
			objects.Clear();
		}
		public void Load() {
			// While LoadingEnabled is off, isLoaded stays false and reads see only objects added
			// in memory.
			if(isLoaded || !LoadingEnabled)
				return;
			// The flag is set before the query runs. Objects the session has marked for deletion
			// are left out even when the query returns them.
			isLoaded = true;
			foreach(object theObject in session.GetObjects(objectClassInfo, criteria, sorting, TopReturnedObjects, SelectDeleted, false))
				if(!session.IsObjectToDelete(theObject))
					objects.Add(theObject);
		}
		/// <summary>
		/// Sorted collections put the object where it belongs in the sort order.
		/// </summary>
		public int BaseAdd(object newObject) {
			Load();
			// An object already present is not added again and its reference is not touched; its
			// current index is returned.
			int index = objects.IndexOf(newObject);
			if(index >= 0)
				return index;
			if(ownerReference != null)
				ownerReference.SetValue(newObject, owner);
			// An unsorted collection appends, so with three objects the new one goes to index 3. A
			// sorted one inserts at the position GetPos finds with the same comparer.
			index = sorting != null && sorting.Count > 0 ? XPCollectionCompare.GetPos(GetComparer(), newObject, objects) : objects.Count;
			objects.Insert(index, newObject);
			return index;
		}
		public bool BaseRemove(object theObject) {
			Load();
			if(!objects.Remove(theObject))
				return false;
			// The reference is cleared only if it still points to this owner, so an object already
			// moved to another owner keeps its new reference.
			if(ownerReference != null && ReferenceEquals(ownerReference.GetValue(theObject), owner))
				ownerReference.SetValue(theObject, null);
			return true;
		}
		public int Count {
			get {
				Load();
				return objects.Count;
			}
		}
		protected object GetObject(int index) {
			Load();
			return objects[index];
		}
		public IEnumerator GetEnumerator() {
			Load();
			// This enumerates a copy, so adding or removing during a foreach does not disturb the
			// loop.
			return objects.ToArray().GetEnumerator();
		}
		int IList.Add(object value) { return BaseAdd(value); }
		void IList.Remove(object value) { BaseRemove(value); }
		void IList.Clear() {
			// A copy is walked because each BaseRemove call removes from objects and clears the
			// owner reference.
			foreach(object theObject in objects.ToArray())
				BaseRemove(theObject);
		}
		bool IList.Contains(object value) {
			Load();
			return objects.Contains(value);
		}
		int IList.IndexOf(object value) {
			Load();
			return objects.IndexOf(value);
		}
		/// <summary>
		/// The index is not used; the object goes where BaseAdd places it.
		/// </summary>
		void IList.Insert(int index, object value) { BaseAdd(value); }
		void IList.RemoveAt(int index) { BaseRemove(GetObject(index)); }
		object IList.this[int index] {
			get { return GetObject(index); }
			set { throw new NotSupportedException(); }
		}
		bool IList.IsReadOnly { get { return false; } }
		bool IList.IsFixedSize { get { return false; } }
		void ICollection.CopyTo(Array array, int index) {
			Load();
			((ICollection)objects).CopyTo(array, index);
		}
		object ICollection.SyncRoot { get { return this; } }
		bool ICollection.IsSynchronized { get { return false; } }
	}
	public class XPCollection<T> : XPBaseCollection, IEnumerable<T> {
		public XPCollection(Session session) : this(session, (CriteriaOperator)null) { }
		public XPCollection(Session session, CriteriaOperator criteria, params SortProperty[] sortProperties)
			: base(session, session.GetClassInfo(typeof(T)), criteria, null, null) {
			if(sortProperties != null && sortProperties.Length > 0)
				Sorting = new SortingCollection(sortProperties);
		}
		public XPCollection(Session session, object theOwner, XPMemberInfo collectionMember)
			: base(session, session.GetClassInfo(typeof(T)), null, theOwner, collectionMember) { }
		public T this[int index] { get { return (T)GetObject(index); } }
		public int Add(T newObject) {
			return BaseAdd(newObject);
		}
		public bool Remove(T theObject) {
			return BaseRemove(theObject);
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			foreach(object theObject in this)
				yield return (T)theObject;
		}
	}
}
namespace DevExpress.Xpo.Helpers {
	/// <summary>
	/// Reads property paths of persistent objects through their class metadata (delayed members,
	/// service fields, references and collections).
	/// </summary>
	public class EvaluatorContextDescriptorXpo : DevExpress.Data.Filtering.Helpers.EvaluatorContextDescriptor {
		readonly XPClassInfo classInfo;
		public EvaluatorContextDescriptorXpo(XPClassInfo classInfo) {
			this.classInfo = classInfo;
		}
		public override object GetPropertyValue(object source, string propertyPath) {
			object current = source;
			// A non-null source is read through its own class metadata. With a null source, the
			// first step returns null, and a null value partway along the path (for example,
			// Owner.Name with Owner null) also ends the walk with null.
			XPClassInfo ci = source == null ? classInfo : classInfo.Dictionary.GetClassInfo(source);
			foreach(XPMemberInfo mi in new MemberInfoCollection(ci, propertyPath, true)) {
				if(current == null)
					return null;
				current = mi.GetValue(current);
			}
			return current;
		}
	}
}
