/*
 * Keeps a list of non-null elements with no duplicates, and raises one event for each add or
 * remove. After Dispose the list reference is null, and every public member then acts as on an
 * empty list that ignores changes, instead of throwing.
 */
namespace DevExpress.Wpf.Layout.Core.Base {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	/// <summary>
	/// A list that raises CollectionChanged for each element added or removed. Disposing it drops
	/// the list first and then disposes the elements it held.
	/// </summary>
	public class BaseChangeableList<T> : IChangeableCollection<T>, IDisposable where T : class {
		List<T> listCore = new List<T>();
		bool isDisposingCore;
		public void Dispose() {
			if(isDisposingCore) return;
			isDisposingCore = true;
			T[] elements = listCore.ToArray();
			// The list is nulled before OnDispose runs. An element whose Dispose tries to remove
			// itself from this list then gets false from Remove, so no ElementRemoved events fire
			// during disposal.
			listCore = null;
			OnDispose(elements);
		}
		protected virtual void OnDispose(T[] elements) {
			foreach(T element in elements) {
				IDisposable disposable = element as IDisposable;
				if(disposable != null) disposable.Dispose();
			}
			CollectionChanged = null;
		}
		protected List<T> List { get { return listCore; } }
		public int Count { get { return listCore != null ? listCore.Count : 0; } }
		public bool Contains(T element) {
			return listCore != null && listCore.Contains(element);
		}
		public void Add(T element) {
			// Null elements, duplicates and adds after Dispose are ignored silently, with no
			// event.
			if(element == null || listCore == null || listCore.Contains(element)) return;
			listCore.Add(element);
			OnElementAdded(element);
		}
		public void AddRange(T[] elements) {
			foreach(T element in elements) Add(element);
		}
		public bool Remove(T element) {
			if(listCore == null || !listCore.Remove(element)) return false;
			OnElementRemoved(element);
			return true;
		}
		public void CopyTo(T[] array, int index) {
			if(listCore != null) listCore.CopyTo(array, index);
		}
		public void Clear() {
			if(listCore == null) return;
			T[] elements = listCore.ToArray();
			// This removes from a snapshot, last to first, so each element raises its own
			// ElementRemoved event, and a handler that changes the list cannot disturb the loop.
			for(int i = elements.Length - 1; i >= 0; i--) Remove(elements[i]);
		}
		protected virtual void OnElementAdded(T element) {
			RaiseCollectionChanged(new CollectionChangedEventArgs<T>(element, CollectionChangedType.ElementAdded));
		}
		protected virtual void OnElementRemoved(T element) {
			RaiseCollectionChanged(new CollectionChangedEventArgs<T>(element, CollectionChangedType.ElementRemoved));
		}
		protected void RaiseCollectionChanged(CollectionChangedEventArgs<T> ea) {
			if(CollectionChanged != null) CollectionChanged(ea);
		}
		public event CollectionChangedHandler<T> CollectionChanged;
		public void Accept(IVisitor<T> visitor) {
			if(visitor != null) Accept(new VisitDelegate<T>(visitor.Visit));
		}
		public void Accept(VisitDelegate<T> visit) {
			if(visit == null || listCore == null) return;
			// The loop visits a snapshot, so a visitor may add or remove elements without breaking
			// it.
			foreach(T element in listCore.ToArray()) visit(element);
		}
		public IEnumerator<T> GetEnumerator() {
			return (listCore ?? new List<T>()).GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
