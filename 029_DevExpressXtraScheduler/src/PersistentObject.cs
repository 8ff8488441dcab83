/*
 * Forms the base of storage objects and drives their change notices. Property setters call
 * OnContentChanging before a change and OnContentChanged after it. Outside a batch, these raise
 * StateChanging and StateChanged at once. Inside a batch that defers, each old value is recorded
 * and a single question is asked at the last EndUpdate. A refusal replays the recorded values
 * backwards through reflection while the rollingBack flag mutes the notices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Xml;

namespace DevExpress.XtraScheduler {
	#region PersistentObjectStateChangingEventArgs
	public class PersistentObjectStateChangingEventArgs : CancelEventArgs {
		readonly PersistentObject obj;
		readonly PersistentObjectState state;
		readonly string propertyName;
		readonly object oldValue;
		readonly object newValue;
		public PersistentObjectStateChangingEventArgs(PersistentObject obj, PersistentObjectState state, string propertyName, object oldValue, object newValue) {
			this.obj = obj;
			this.state = state;
			this.propertyName = propertyName;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}
		public PersistentObject Object { get { return obj; } }
		public PersistentObjectState State { get { return state; } }
		public string PropertyName { get { return propertyName; } }
		public object OldValue { get { return oldValue; } }
		public object NewValue { get { return newValue; } }
	}
	public class PersistentObjectStateChangedEventArgs : EventArgs {
		readonly PersistentObject obj;
		readonly PersistentObjectState state;
		public PersistentObjectStateChangedEventArgs(PersistentObject obj, PersistentObjectState state) {
			this.obj = obj;
			this.state = state;
		}
		public PersistentObject Object { get { return obj; } }
		public PersistentObjectState State { get { return state; } }
	}
	public delegate void PersistentObjectStateChangingEventHandler(object sender, PersistentObjectStateChangingEventArgs e);
	public delegate void PersistentObjectStateChangedEventHandler(object sender, PersistentObjectStateChangedEventArgs e);
	#endregion
	#region PersistentObject
	/// <summary>
	/// Base of the objects a storage keeps. Every change, deletion and child change is offered
	/// through StateChanging, where a handler may refuse it, and reported through StateChanged.
	/// Inside an update batch an object that defers its notices (DeferChangingToEndUpdate) asks
	/// once at the last EndUpdate; if that is refused, the changes of the batch are undone in
	/// reverse order. CancelUpdate keeps the changes and raises nothing.
	/// </summary>
	public abstract class PersistentObject : IDisposable, IBatchUpdateable, IBatchUpdateHandler {
		object rowHandle;
		readonly BatchUpdateHelper batchUpdateHelper;
		/// <summary>
		/// True once a non-deferring object has asked StateChanging inside the current batch. It is
		/// reset at the batch's start.
		/// </summary>
		bool onContentChagingWasRaised;
		bool changeCancelled;
		bool changedInBatch;
		bool rollingBack;
		bool isDisposed;
		/// <summary>
		/// Pairs of property name and old value, in the order changed, for rollback. Only deferred
		/// batches fill it.
		/// </summary>
		readonly List<KeyValuePair<string, object>> batchUndo = new List<KeyValuePair<string, object>>();
		PersistentObjectStateChangingEventHandler onStateChanging;
		PersistentObjectStateChangedEventHandler onStateChanged;

		protected PersistentObject() {
			this.batchUpdateHelper = new BatchUpdateHelper(this);
		}
		#region Properties
		[Browsable(false)]
		public object RowHandle { get { return rowHandle; } set { rowHandle = value; } }
		[Browsable(false)]
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		[Browsable(false)]
		public bool IsDisposed { get { return isDisposed; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return batchUpdateHelper; } }
		protected internal bool OnContentChagingWasRaised { get { return onContentChagingWasRaised; } }
		protected internal bool ChangeCancelled { get { return changeCancelled; } set { changeCancelled = value; } }
		/// <summary>
		/// True by default, so changes inside a batch are asked about once at the end rather than
		/// one by one.
		/// </summary>
		internal protected virtual bool DeferChangingToEndUpdate { get { return true; } }
		#endregion
		#region Events
		public event PersistentObjectStateChangingEventHandler StateChanging { add { onStateChanging += value; } remove { onStateChanging -= value; } }
		public event PersistentObjectStateChangedEventHandler StateChanged { add { onStateChanged += value; } remove { onStateChanged -= value; } }
		#endregion
		#region Batch update
		public void BeginUpdate() {
			OnBeginUpdate();
		}
		public void EndUpdate() {
			OnEndUpdate();
		}
		public void CancelUpdate() {
			OnCancelUpdate();
		}
		protected virtual void OnBeginUpdate() {
			batchUpdateHelper.BeginUpdate();
		}
		protected virtual void OnEndUpdate() {
			batchUpdateHelper.EndUpdate();
		}
		protected virtual void OnCancelUpdate() {
			batchUpdateHelper.CancelUpdate();
		}
		/// <summary>
		/// Resets the batch flags and the undo list at the start of the outermost batch, so earlier
		/// batches leave nothing behind.
		/// </summary>
		void IBatchUpdateHandler.OnFirstBeginUpdate() {
			onContentChagingWasRaised = false;
			changeCancelled = false;
			changedInBatch = false;
			batchUndo.Clear();
		}
		void IBatchUpdateHandler.OnBeginUpdate() {
		}
		void IBatchUpdateHandler.OnEndUpdate() {
		}
		/// <summary>
		/// Runs only if something changed. A deferring object with recorded changes asks
		/// StateChanging once, with an empty property name. If refused, it rolls back and raises no
		/// StateChanged. Example: Subject set from A to B inside a batch, then refused, ends as A
		/// with no Changed notice.
		/// </summary>
		void IBatchUpdateHandler.OnLastEndUpdate() {
			bool changed = changedInBatch;
			changedInBatch = false;
			if (!changed)
				return;
			// Changes reported without a recorded old value skip the question and go straight to
			// StateChanged.
			if (DeferChangingToEndUpdate && batchUndo.Count > 0) {
				if (!RaiseStateChanging(this, PersistentObjectState.Changed, String.Empty, null, null)) {
					RollbackObjectState(this);
					return;
				}
			}
			batchUndo.Clear();
			RaiseStateChanged(this, PersistentObjectState.Changed);
		}
		void IBatchUpdateHandler.OnCancelUpdate() {
		}
		/// <summary>
		/// CancelUpdate keeps the changes and forgets the undo list, so they can no longer be
		/// rolled back.
		/// </summary>
		void IBatchUpdateHandler.OnLastCancelUpdate() {
			changedInBatch = false;
			batchUndo.Clear();
		}
		#endregion
		#region Notifications
		/// <summary>
		/// Asks whether a property may change. Outside a batch, or for an object that does not
		/// defer, the notice is raised at once; inside a deferring batch the old value is kept for
		/// a possible rollback and the question waits for the last EndUpdate.
		/// </summary>
		protected internal virtual bool OnContentChanging(string propertyName, object oldValue, object newValue) {
			// During rollback, setters pass through without being recorded or asked about again.
			if (rollingBack)
				return true;
			// Inside a deferring batch the change is always allowed for now; the real answer comes
			// at the last EndUpdate.
			if (IsUpdateLocked && DeferChangingToEndUpdate) {
				batchUndo.Add(new KeyValuePair<string, object>(propertyName, oldValue));
				return true;
			}
			bool result = RaiseStateChanging(this, PersistentObjectState.Changed, propertyName, oldValue, newValue);
			if (IsUpdateLocked)
				onContentChagingWasRaised = true;
			return result;
		}
		protected internal virtual void OnContentChanged() {
			if (rollingBack)
				return;
			if (IsUpdateLocked)
				changedInBatch = true;
			else
				RaiseStateChanged(this, PersistentObjectState.Changed);
		}
		/// <summary>
		/// The sender is always this object, while obj may be a child, as in RaiseChildDeleting.
		/// With no subscribers it returns true.
		/// </summary>
		protected internal bool RaiseStateChanging(PersistentObject obj, PersistentObjectState state, string propertyName, object oldValue, object newValue) {
			if (onStateChanging == null)
				return true;
			PersistentObjectStateChangingEventArgs args = new PersistentObjectStateChangingEventArgs(obj, state, propertyName, oldValue, newValue);
			onStateChanging(this, args);
			return !args.Cancel;
		}
		protected internal void RaiseStateChanged(PersistentObject obj, PersistentObjectState state) {
			if (onStateChanged != null)
				onStateChanged(this, new PersistentObjectStateChangedEventArgs(obj, state));
		}
		protected internal void RaiseStateChanged(PersistentObjectState state) {
			RaiseStateChanged(this, state);
		}
		protected internal bool RaiseDeleting() {
			return RaiseStateChanging(this, PersistentObjectState.Deleted, String.Empty, null, null);
		}
		protected internal bool RaiseChildDeleting(PersistentObject child) {
			return RaiseStateChanging(child, PersistentObjectState.ChildDeleted, String.Empty, null, null);
		}
		#endregion
		#region Delete
		protected internal virtual bool CanDelete() {
			return RaiseDeleting();
		}
		/// <summary>
		/// Does nothing when a StateChanging handler refuses the deletion; otherwise it reports
		/// Deleted.
		/// </summary>
		public virtual void Delete() {
			if (CanDelete())
				DeleteCore();
		}
		protected internal virtual void DeleteCore() {
			RaiseStateChanged(PersistentObjectState.Deleted);
		}
		#endregion
		/// <summary>
		/// Undoes the changes the object recorded in its refused batch, newest first, by setting
		/// each property back to its old value without asking again.
		/// </summary>
		protected internal virtual void RollbackObjectState(PersistentObject objectToRollback) {
			objectToRollback.UndoBatchChanges();
		}
		/// <summary>
		/// Walks the list newest first, so a property changed twice ends at its first old value.
		/// Example: with [(Subject, A), (Subject, B)], Subject is set to B, then to A.
		/// </summary>
		void UndoBatchChanges() {
			rollingBack = true;
			try {
				for (int i = batchUndo.Count - 1; i >= 0; i--) {
					// Looks up the name on the runtime type. Names that are not found and
					// read-only properties are skipped.
					PropertyInfo property = GetType().GetProperty(batchUndo[i].Key);
					if (property != null && property.CanWrite)
						property.SetValue(this, batchUndo[i].Value, null);
				}
			} finally {
				batchUndo.Clear();
				rollingBack = false;
			}
		}
		#region Storage
		public abstract object GetRow(SchedulerStorageBase storage);
		public abstract object GetValue(SchedulerStorageBase storage, string columnName);
		public abstract void SetValue(SchedulerStorageBase storage, string columnName, object val);
		#endregion
		#region Xml
		[Obsolete("You should use the object's XmlPersistenceHelper instead.", false), EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string ToXml() {
			return CreateXmlPersistenceHelper().ToXml();
		}
		[Obsolete("You should use the object's XmlPersistenceHelper instead.", false), EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void FromXml(string val) {
			CreateXmlPersistenceHelper().FromXml(val);
		}
		protected internal abstract XmlPersistenceHelper CreateXmlPersistenceHelper();
		#endregion
		#region IDisposable
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Subscribers are dropped only when disposing is true. The disposed flag is set in both
		/// cases.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				onStateChanging = null;
				onStateChanged = null;
			}
			isDisposed = true;
		}
		#endregion
	}
	#endregion
}
