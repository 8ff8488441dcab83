/*
 * Provides a nesting lock with deferred calls, and an ordered dictionary. Locker counts Lock calls
 * and raises LockedChanged once when the count leaves zero. It raises it again when the count
 * returns to zero, handing over the distinct names passed to Call meanwhile. LightDictionary keeps
 * a key list beside a Dictionary so that keys and values come back in insertion order.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Utils {
	public class LockedChangedEventArgs : EventArgs {
		public LockedChangedEventArgs(bool locked, IList<string> pendingCalls) {
			Locked = locked;
			PendingCalls = pendingCalls;
		}
		public bool Locked { get; private set; }
		public IList<string> PendingCalls { get; private set; }
	}
	/// <summary>
	/// A nesting lock that records the calls made while it is held (Call) and hands them to
	/// LockedChanged when the last Unlock releases it.
	/// </summary>
	public class Locker {
		int lockCount;
		List<string> pendingCalls = new List<string>();
		public event EventHandler<LockedChangedEventArgs> LockedChanged;
		public bool Locked {
			get { return lockCount > 0; }
		}
		public void Lock() {
			// Example: Lock, Lock, Call("A"), Call("A"), Call("B"), Unlock, Unlock raise two
			// events. The first Lock raises Locked true with an empty list, and the last Unlock
			// raises Locked false with [A, B].
			lockCount++;
			if(lockCount == 1)
				OnLockedChanged(new LockedChangedEventArgs(true, new List<string>()));
		}
		public void Unlock() {
			// Unlocking an unheld lock is ignored, so the count never drops below zero.
			if(lockCount == 0)
				return;
			lockCount--;
			if(lockCount == 0) {
				// The list is swapped out before the event, so a handler that locks and calls
				// again fills a fresh list.
				List<string> calls = pendingCalls;
				pendingCalls = new List<string>();
				OnLockedChanged(new LockedChangedEventArgs(false, calls));
			}
		}
		public void Call(string name) {
			// Calls made while unlocked are dropped, and a repeated name is kept once in its first
			// position.
			if(Locked && !pendingCalls.Contains(name))
				pendingCalls.Add(name);
		}
		void OnLockedChanged(LockedChangedEventArgs e) {
			if(LockedChanged != null)
				LockedChanged(this, e);
		}
	}
	/// <summary>
	/// A dictionary that keeps its keys in the order they were added.
	/// </summary>
	public class LightDictionary<TKey, TValue> {
		readonly List<TKey> keys = new List<TKey>();
		readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();
		public TValue this[TKey key] {
			get { return values[key]; }
			set {
				// Overwriting an existing key keeps its original position in the order.
				if(!values.ContainsKey(key))
					keys.Add(key);
				values[key] = value;
			}
		}
		public int Count {
			get { return keys.Count; }
		}
		public void Add(TKey key, TValue value) {
			// Dictionary.Add throws on a duplicate key before the key list is touched, so both
			// collections stay in step.
			values.Add(key, value);
			keys.Add(key);
		}
		public bool ContainsKey(TKey key) {
			return values.ContainsKey(key);
		}
		public void Clear() {
			keys.Clear();
			values.Clear();
		}
		public IList<TKey> GetKeys() {
			return keys.ToArray();
		}
		public ICollection<TValue> Values {
			get {
				List<TValue> result = new List<TValue>();
				foreach(TKey key in keys)
					result.Add(values[key]);
				return result;
			}
		}
	}
}
