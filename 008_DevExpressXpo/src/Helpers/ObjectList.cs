/*
 * A list of objects backed by a List<object>, in which IndexOf, Contains and Remove match items by
 * reference and not by Equals. Small lists are searched with a linear scan. Once the list holds
 * more than TerminalSize items, IndexOf fills a dictionary that maps items to positions, and it
 * fills this dictionary lazily, only as far as each search needs. Every insert, removal and
 * replacement goes through InvalidateIndexAt, which lowers firstInvalidIndex. Positions at or
 * after that mark are not trusted, so later searches re-record them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace DevExpress.Xpo.Helpers {
	public class ObjectList : IList {
		public IList List;
		public ObjectList() : this(0) {}
		public ObjectList(int suggestedSize) { 
			List = new List<Object>(suggestedSize); 
			ClearIndex();
		}
		/// <summary>
		/// Sizes the backing list to the source count, then adds each item in enumeration order.
		/// </summary>
		public ObjectList(ICollection fillBy) : this(fillBy.Count) {
			foreach(Object o in fillBy) Add(o);
		}
		public int Add(object value) {
			// Adding inserts at the current end, so the invalidation mark falls to the old count
			// and every position recorded before it stays valid.
			int index = Count;
			Insert(index, value);
			return index;
		}
		public void Clear() {
			List.Clear();
			ClearIndex();
		}
		public bool Contains(object value) {
			return IndexOf(value) >= 0;
		}
		/// <summary>
		/// Maps an item to its last recorded position; an entry counts only when that position is
		/// below firstInvalidIndex.
		/// </summary>
		private ObjectDictionary<int> _Index;
		private int firstInvalidIndex;
		private void ClearIndex() {
			_Index = null;
			firstInvalidIndex = 0;
		}
		/// <summary>
		/// Moves the mark down to the changed position. If the mark reaches zero, the whole
		/// dictionary is discarded; otherwise only the removed value's entry is dropped.
		/// </summary>
		private void InvalidateIndexAt(int index, object valueForRemove) {
			if (firstInvalidIndex > index) firstInvalidIndex = index;
			if (firstInvalidIndex <= 0) _Index = null;
			if (_Index != null && valueForRemove != null) _Index.Remove(valueForRemove);
		}
		public const int TerminalSize = 128;
		public int IndexOf(object value) {
			if(value == null || Count <= 0) return -1;
			// The first element is checked before any dictionary is built or consulted.
			if (ReferenceEquals(this[0], value)) return 0;
			// The dictionary is created only above 128 items; a list of 100 items is always
			// scanned linearly.
			if (_Index == null && Count > TerminalSize) {
				_Index = new ObjectDictionary<int>(Count);
				firstInvalidIndex = 0;
			}
			if (_Index == null) {
				for (int i = 0; i < Count; i++) if (ReferenceEquals(this[i], value)) return i;
				return -1;
			}
			int idx;
			if (_Index.TryGetValue(value, out idx) && idx < firstInvalidIndex) return idx;
			// Records each position from the mark onward and stops at the first match, so the next
			// call resumes from there. Example: a replacement at 200 in a 300-item list sets the
			// mark to 200, and finding the item at 250 records positions 200 to 250.
			while (firstInvalidIndex < Count) {
				int i = firstInvalidIndex;
				_Index[this[i]] = i;
				firstInvalidIndex++;
				if (ReferenceEquals(this[i], value)) return i;
			}
			return -1;
		}
		public void Insert(int index,object value) {
			List.Insert(index,value);
			InvalidateIndexAt(index, null);
		}
		public bool IsFixedSize {
			get { return false; }
		}
		public bool IsReadOnly {
			get { return false; }
		}
		public void Remove(object value) {
			int index = IndexOf(value);
			if(index < 0) return;
			RemoveAt(index);
		}
		public void RemoveAt(int index) {
			// The value is read before removal so that its dictionary entry can be dropped
			// afterwards.
			object removedValue = this[index];
			List.RemoveAt(index);
			InvalidateIndexAt(index, removedValue);
		}
		public object this[int index] {
			get { return List[index]; }
			set {
				// The old value's entry is removed and the mark is lowered to this slot, so the
				// new value gets recorded by a later scan.
				object removedValue = this[index];
				List[index] = value;
				InvalidateIndexAt(index, removedValue);
			}
		}
		public void CopyTo(Array array, int index) {
			List.CopyTo(array, index);
		}
		public int Count {
			get { return List.Count; }
		}
		public bool IsSynchronized {
			get { return false; }
		}
		public object SyncRoot {
			get { return this; }
		}
		public IEnumerator GetEnumerator() {
			return List.GetEnumerator();
		}
	}
}
