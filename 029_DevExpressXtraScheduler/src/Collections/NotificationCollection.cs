/*
 * Implements a list that asks permission before each insert or removal and then reports it. Add,
 * Insert, RemoveAt and Clear all follow the same order: check uniqueness, ask CollectionChanging
 * (which may refuse), change innerList and the optional hash set, then report. CollectionChanged
 * fires for every item at once. Changed is raised per change, or once when the outermost update
 * batch ends after something changed. NotificationCollectionChangedListener subscribes to one
 * collection and hands an owner just a cancelable Changing event and a Changed event until it is
 * disposed.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;

#endregion

namespace DevExpress.XtraScheduler {
	#region CollectionChangeType
	/// <summary>
	/// Clear is only ever passed to CollectionChanging. The items a clear removes reach
	/// CollectionChanged one by one as Remove.
	/// </summary>
	public enum CollectionChangeType {
		Insert,
		Remove,
		Clear
	}
	#endregion
	#region CollectionChangingEventArgs
	/// <summary>
	/// Describes one change before it happens; setting Cancel refuses it. Element is null for
	/// Clear.
	/// </summary>
	public class CollectionChangingEventArgs<T> : CancelEventArgs {
		readonly CollectionChangeType action;
		readonly T element;
		public CollectionChangingEventArgs(CollectionChangeType action, T element) {
			this.action = action;
			this.element = element;
		}
		public CollectionChangeType Action { get { return action; } }
		public T Element { get { return element; } }
	}
	public class CollectionChangedEventArgs<T> : EventArgs {
		readonly CollectionChangeType action;
		readonly T element;
		public CollectionChangedEventArgs(CollectionChangeType action, T element) {
			this.action = action;
			this.element = element;
		}
		public CollectionChangeType Action { get { return action; } }
		public T Element { get { return element; } }
	}
	public delegate void CollectionChangingEventHandler<T>(object sender, CollectionChangingEventArgs<T> e);
	public delegate void CollectionChangedEventHandler<T>(object sender, CollectionChangedEventArgs<T> e);
	#endregion
	#region NotificationCollection<T>
	/// <summary>
	/// A list that asks before every insert and removal (CollectionChanging, which may refuse),
	/// reports each one done (CollectionChanged) and raises Changed once per change, or once at the
	/// end of an update batch in which something changed. CancelUpdate ends a batch silently.
	/// </summary>
	public class NotificationCollection<T> : ICollection, IEnumerable<T>, IBatchUpdateable, IBatchUpdateHandler {
		readonly List<T> innerList = new List<T>();
		readonly BatchUpdateHelper batchUpdateHelper;
		/// <summary>
		/// The default refuses duplicates by a linear search of the list, and leaves uniqueItems
		/// null.
		/// </summary>
		DXCollectionUniquenessProviderType uniquenessProviderType = DXCollectionUniquenessProviderType.MinimizeMemoryUsage;
		/// <summary>
		/// Non-null only under MaximizePerformance. It mirrors innerList and is kept in step by
		/// Add, Insert, RemoveAtCore and Clear.
		/// </summary>
		HashSet<T> uniqueItems;
		/// <summary>
		/// Set when a change happens inside a batch, so that OnLastEndUpdate raises Changed once
		/// for the whole batch.
		/// </summary>
		bool changedInBatch;
		CollectionChangingEventHandler<T> onCollectionChanging;
		CollectionChangedEventHandler<T> onCollectionChanged;
		EventHandler onChanged;

		public NotificationCollection() {
			this.batchUpdateHelper = new BatchUpdateHelper(this);
		}
		#region Properties
		protected List<T> InnerList { get { return innerList; } }
		public virtual int Count { get { return innerList.Count; } }
		public T this[int index] { get { return GetItem(index); } }
		/// <summary>
		/// MaximizePerformance keeps a hash set of the items; MinimizeMemoryUsage searches the list;
		/// None lets an item be added twice.
		/// </summary>
		public DXCollectionUniquenessProviderType UniquenessProviderType {
			get { return uniquenessProviderType; }
			set {
				if (uniquenessProviderType == value)
					return;
				uniquenessProviderType = value;
				// Switching to MaximizePerformance rebuilds the set from the current contents. Any
				// other mode drops the set and falls back to searching the list.
				uniqueItems = value == DXCollectionUniquenessProviderType.MaximizePerformance ? new HashSet<T>(innerList) : null;
			}
		}
		#endregion
		#region Events
		public event CollectionChangingEventHandler<T> CollectionChanging { add { onCollectionChanging += value; } remove { onCollectionChanging -= value; } }
		public event CollectionChangedEventHandler<T> CollectionChanged { add { onCollectionChanged += value; } remove { onCollectionChanged -= value; } }
		public event EventHandler Changed { add { onChanged += value; } remove { onChanged -= value; } }
		#endregion
		protected virtual T GetItem(int index) {
			return innerList[index];
		}
		/// <summary>
		/// Returns the new item's index, or -1 when a duplicate is skipped or a handler refuses;
		/// neither case raises anything else. Example: adding c to [a, b] returns 2.
		/// </summary>
		public virtual int Add(T item) {
			if (uniquenessProviderType != DXCollectionUniquenessProviderType.None && Contains(item))
				return -1;
			if (!OnCollectionChanging(CollectionChangeType.Insert, item))
				return -1;
			innerList.Add(item);
			if (uniqueItems != null)
				uniqueItems.Add(item);
			OnCollectionChanged(CollectionChangeType.Insert, item);
			return innerList.Count - 1;
		}
		/// <summary>
		/// Adds the items as one update batch.
		/// </summary>
		public virtual void AddRange(ICollection collection) {
			BeginUpdate();
			try {
				AddRangeCore(collection);
			} finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Every item goes through Add, so duplicates and refused items are skipped without notice.
		/// </summary>
		protected void AddRangeCore(ICollection collection) {
			foreach (T item in collection)
				Add(item);
		}
		public virtual void Insert(int index, T item) {
			if (uniquenessProviderType != DXCollectionUniquenessProviderType.None && Contains(item))
				return;
			if (!OnCollectionChanging(CollectionChangeType.Insert, item))
				return;
			innerList.Insert(index, item);
			if (uniqueItems != null)
				uniqueItems.Add(item);
			OnCollectionChanged(CollectionChangeType.Insert, item);
		}
		/// <summary>
		/// Finds the first equal item by searching the list, even when the hash set exists. Returns
		/// false if the item is absent or the removal is refused.
		/// </summary>
		public virtual bool Remove(T item) {
			int index = IndexOf(item);
			if (index < 0)
				return false;
			return RemoveAtCore(index);
		}
		public virtual void RemoveAt(int index) {
			RemoveAtCore(index);
		}
		/// <summary>
		/// The item is read before asking, so Changing handlers see the item that is about to go.
		/// </summary>
		bool RemoveAtCore(int index) {
			T item = innerList[index];
			if (!OnCollectionChanging(CollectionChangeType.Remove, item))
				return false;
			innerList.RemoveAt(index);
			if (uniqueItems != null)
				uniqueItems.Remove(item);
			OnCollectionChanged(CollectionChangeType.Remove, item);
			return true;
		}
		/// <summary>
		/// Asks once for the whole clear, then reports each removed item.
		/// </summary>
		public virtual void Clear() {
			// An empty collection raises nothing at all, not even CollectionChanging.
			if (innerList.Count == 0)
				return;
			if (!OnCollectionChanging(CollectionChangeType.Clear, default(T)))
				return;
			// The snapshot lets each item be reported after the list is emptied, so
			// CollectionChanged handlers already see an empty collection.
			T[] items = innerList.ToArray();
			innerList.Clear();
			if (uniqueItems != null)
				uniqueItems.Clear();
			// The batch turns the per-item reports into a single Changed. Inside an outer batch,
			// that Changed waits for the outer end.
			BeginUpdate();
			try {
				foreach (T item in items)
					OnCollectionChanged(CollectionChangeType.Remove, item);
			} finally {
				EndUpdate();
			}
		}
		public virtual bool Contains(T item) {
			if (uniqueItems != null)
				return uniqueItems.Contains(item);
			return innerList.Contains(item);
		}
		public virtual int IndexOf(T item) {
			return innerList.IndexOf(item);
		}
		/// <summary>
		/// Iterates over a copy, so the action may add or remove items without breaking the loop.
		/// </summary>
		public void ForEach(Action<T> action) {
			foreach (T item in new List<T>(this))
				action(item);
		}
		/// <summary>
		/// Adds through result.Add, so the result's own uniqueness rule and events apply to each
		/// match.
		/// </summary>
		protected void FindAllCore(NotificationCollection<T> result, Predicate<T> match) {
			foreach (T item in innerList)
				if (match(item))
					result.Add(item);
		}
		#region Notifications
		/// <summary>
		/// With no subscribers every change is allowed. All handlers share one args object, so
		/// Cancel holds whatever the last handler left in it.
		/// </summary>
		protected virtual bool OnCollectionChanging(CollectionChangeType action, T item) {
			if (onCollectionChanging == null)
				return true;
			CollectionChangingEventArgs<T> args = new CollectionChangingEventArgs<T>(action, item);
			onCollectionChanging(this, args);
			return !args.Cancel;
		}
		/// <summary>
		/// CollectionChanged is never deferred, even inside a batch; only Changed waits for the
		/// batch to end.
		/// </summary>
		protected virtual void OnCollectionChanged(CollectionChangeType action, T item) {
			if (onCollectionChanged != null)
				onCollectionChanged(this, new CollectionChangedEventArgs<T>(action, item));
			if (IsUpdateLocked)
				changedInBatch = true;
			else
				RaiseChanged();
		}
		protected virtual void RaiseChanged() {
			if (onChanged != null)
				onChanged(this, EventArgs.Empty);
		}
		#endregion
		#region IBatchUpdateable
		public void BeginUpdate() {
			batchUpdateHelper.BeginUpdate();
		}
		public void EndUpdate() {
			batchUpdateHelper.EndUpdate();
		}
		public void CancelUpdate() {
			batchUpdateHelper.CancelUpdate();
		}
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return batchUpdateHelper; } }
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		#endregion
		#region IBatchUpdateHandler
		/// <summary>
		/// Cleared at the start of the outermost batch, so only changes made in this batch count.
		/// </summary>
		void IBatchUpdateHandler.OnFirstBeginUpdate() {
			changedInBatch = false;
		}
		void IBatchUpdateHandler.OnBeginUpdate() {
		}
		void IBatchUpdateHandler.OnEndUpdate() {
		}
		void IBatchUpdateHandler.OnLastEndUpdate() {
			if (changedInBatch) {
				changedInBatch = false;
				RaiseChanged();
			}
		}
		void IBatchUpdateHandler.OnCancelUpdate() {
		}
		/// <summary>
		/// A cancelled batch drops the pending Changed, but the items stay changed.
		/// </summary>
		void IBatchUpdateHandler.OnLastCancelUpdate() {
			changedInBatch = false;
		}
		#endregion
		#region ICollection, IEnumerable
		/// <summary>
		/// Copies through a fresh list built by enumerating the collection.
		/// </summary>
		void ICollection.CopyTo(Array array, int index) {
			((ICollection)new List<T>(this)).CopyTo(array, index);
		}
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return ((ICollection)innerList).SyncRoot; } }
		public virtual IEnumerator<T> GetEnumerator() {
			return innerList.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion
	}
	#endregion
	#region NotificationCollectionChangedListener<T>
	/// <summary>
	/// Turns a collection's notices into the two events an owner needs: Changing (may refuse) and
	/// Changed. Dispose stops listening.
	/// </summary>
	public class NotificationCollectionChangedListener<T> : IDisposable {
		/// <summary>
		/// Set to null by Dispose, which also marks the listener as disposed.
		/// </summary>
		NotificationCollection<T> collection;
		CancelEventHandler onChanging;
		EventHandler onChanged;
		public NotificationCollectionChangedListener(NotificationCollection<T> collection) {
			this.collection = collection;
			collection.CollectionChanging += OnCollectionChanging;
			collection.CollectionChanged += OnCollectionChanged;
			collection.Changed += OnChanged;
		}
		protected NotificationCollection<T> Collection { get { return collection; } }
		public event CancelEventHandler Changing { add { onChanging += value; } remove { onChanging -= value; } }
		public event EventHandler Changed { add { onChanged += value; } remove { onChanged -= value; } }
		protected virtual void OnCollectionChanging(object sender, CollectionChangingEventArgs<T> e) {
			if (onChanging == null)
				return;
			// Seeded with the current Cancel value, so a refusal from an earlier subscriber stands
			// unless this listener's handlers clear it. Their verdict is then written back.
			CancelEventArgs args = new CancelEventArgs(e.Cancel);
			onChanging(this, args);
			e.Cancel = args.Cancel;
		}
		/// <summary>
		/// An empty hook: per-item notices are not forwarded to the listener's subscribers.
		/// </summary>
		protected virtual void OnCollectionChanged(object sender, CollectionChangedEventArgs<T> e) {
		}
		/// <summary>
		/// Re-raised with the listener, not the collection, as sender.
		/// </summary>
		protected virtual void OnChanged(object sender, EventArgs e) {
			if (onChanged != null)
				onChanged(this, e);
		}
		/// <summary>
		/// A second call finds collection null and returns at once.
		/// </summary>
		public virtual void Dispose() {
			if (collection == null)
				return;
			collection.CollectionChanging -= OnCollectionChanging;
			collection.CollectionChanged -= OnCollectionChanged;
			collection.Changed -= OnChanged;
			collection = null;
		}
	}
	#endregion
}
