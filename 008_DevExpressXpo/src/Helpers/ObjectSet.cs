/*
 * Holds a set of distinct objects as the keys of an ObjectDictionary<byte>; the byte values are
 * never read. Counting, enumeration and copying all work over the dictionary's keys, and the set
 * holds no state of its own beyond that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections;
namespace DevExpress.Xpo.Helpers {
	public class ObjectSet : ICollection {
		readonly ObjectDictionary<byte> Dict;
		public ObjectSet() : this(0) {
		}
		public ObjectSet(int capacity) {
			Dict = new ObjectDictionary<byte>(capacity);
		}
		public void Add(object item) {
			// Writes through the indexer, so adding an item that is already present leaves Count
			// unchanged.
			Dict[item] = 0;
		}
		public void Clear() {
			Dict.Clear();
		}
		public bool Contains(object item) {
			return Dict.ContainsKey(item);
		}
		public void CopyTo(Array array, int arrayIndex) {
			((ICollection)Dict.Keys).CopyTo(array, arrayIndex);
		}
		public int Count {
			get { return Dict.Count; }
		}
		public bool IsReadOnly {
			get { return false; }
		}
		public bool Remove(object item) {
			// Returns false when the item was not present.
			return Dict.Remove(item);
		}
		public IEnumerator GetEnumerator() {
			return Dict.Keys.GetEnumerator();
		}
		public bool IsSynchronized {
			get { return false; }
		}
		public object SyncRoot {
			get { return this; }
		}
	}
}
