/*
 * Extends ObservableCollection so listeners hear about each insert, remove, replace or non-empty
 * clear before the base collection changes. Every mutating override first rejects reentrant
 * changes, then raises BeforeCollectionChanged with the pending action and items, then calls the
 * base implementation. A handler that throws therefore stops the change, since the base call never
 * runs. While handlers run IsBusy is set, so a handler that modifies the collection gets an
 * InvalidOperationException.
 */
namespace DevExpress.AgDataGrid {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	#region AgDataGridObservableCollection
	public class AgDataGridObservableCollection<T> : ObservableCollection<T> {
		event AgDataGridObservableCollectionBeforeCollectionChangedEventHandler BeforeCollectionChangedImpl;
		public AgDataGridObservableCollection() {
		}
		public event AgDataGridObservableCollectionBeforeCollectionChangedEventHandler BeforeCollectionChanged {
			add { BeforeCollectionChangedImpl += value; }
			remove { BeforeCollectionChangedImpl -= value; }
		}
		protected bool IsBusy { get; set; }
		protected virtual void CheckReentrancy() {
			if(IsBusy)
				throw new InvalidOperationException();
		}
		protected override void ClearItems() {
			CheckReentrancy();
			// Clearing an empty collection raises no before-event, though the base clear still
			// runs.
			if(Count > 0)
				RaiseBefoceCollectionChanged(new AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			base.ClearItems();
		}
		protected override void InsertItem(int index, T item) {
			CheckReentrancy();
			RaiseBefoceCollectionChanged(new AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
			base.InsertItem(index, item);
		}
		protected virtual void RaiseBefoceCollectionChanged(AgDataGridObservableCollectionBeforeCollectionChangedEventArgs e) {
			if(BeforeCollectionChangedImpl != null) {
				IsBusy = true;
				try {
					BeforeCollectionChangedImpl(this, e);
				}
				finally {
					IsBusy = false;
				}
			}
		}
		protected override void RemoveItem(int index) {
			CheckReentrancy();
			// The remove notice carries the item at index, with -1 in place of its position.
			RaiseBefoceCollectionChanged(new AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], -1));
			base.RemoveItem(index);
		}
		protected override void SetItem(int index, T item) {
			CheckReentrancy();
			RaiseBefoceCollectionChanged(new AgDataGridObservableCollectionBeforeCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, this[index], item));
			base.SetItem(index, item);
		}
	}
	#endregion
}
