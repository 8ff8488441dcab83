/*
 * Keeps named boolean reasons in insertion order and folds them into one result with And or Or. It
 * raises Changed on every effective edit and ResultValueChanged only when the folded result flips.
 * BeginUpdate and EndUpdate suspend recalculation, so several edits cost one pass and at most one
 * pair of events.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DevExpress.ExpressApp {
	public enum BoolListOperatorType { And, Or }
	// A set of named reasons, each true or false; the result combines them (And: all true, Or:
	// any true) and is resultWhenEmpty while there is none. Actions and controllers are active or
	// enabled while their lists say so.
	public class BoolList {
		private readonly List<string> keys = new List<string>();
		private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
		private readonly bool resultWhenEmpty;
		private readonly BoolListOperatorType operatorType;
		/// <summary>
		/// Cached result, which goes stale during an update; that is why ResultValue recalculates
		/// while updateCount is above zero.
		/// </summary>
		private bool resultValue;
		private int updateCount;
		public BoolList(bool resultWhenEmpty, BoolListOperatorType operatorType) {
			this.resultWhenEmpty = resultWhenEmpty;
			this.operatorType = operatorType;
			resultValue = resultWhenEmpty;
		}
		public BoolList(bool resultWhenEmpty) : this(resultWhenEmpty, BoolListOperatorType.And) { }
		public BoolList() : this(true) { }
		public event EventHandler<EventArgs> ResultValueChanged;
		public event EventHandler<EventArgs> Changed;
		/// <summary>
		/// Short-circuits: And stops at the first false and Or at the first true. When nothing
		/// short-circuits, And gives true and Or gives false. Example: an And list {A=true,
		/// B=false} returns false at B.
		/// </summary>
		private bool Calculate() {
			if(keys.Count == 0) {
				return resultWhenEmpty;
			}
			foreach(string key in keys) {
				if(operatorType == BoolListOperatorType.And && !values[key]) {
					return false;
				}
				if(operatorType == BoolListOperatorType.Or && values[key]) {
					return true;
				}
			}
			return operatorType == BoolListOperatorType.And;
		}
		/// <summary>
		/// Changed fires before resultValue is stored, so a Changed handler that reads ResultValue
		/// still sees the previous result.
		/// </summary>
		private void OnChanged() {
			if(updateCount > 0) {
				return;
			}
			bool newValue = Calculate();
			if(Changed != null) {
				Changed(this, EventArgs.Empty);
			}
			if(newValue != resultValue) {
				resultValue = newValue;
				if(ResultValueChanged != null) {
					ResultValueChanged(this, EventArgs.Empty);
				}
			}
		}
		public void BeginUpdate() {
			updateCount++;
		}
		/// <summary>
		/// Only the outermost EndUpdate recalculates; nested pairs just unwind the counter.
		/// </summary>
		public void EndUpdate() {
			if(--updateCount == 0) {
				OnChanged();
			}
		}
		public void SetItemValue(string key, bool value) {
			bool oldValue;
			// Writing the value a key already holds raises no events.
			if(values.TryGetValue(key, out oldValue) && oldValue == value) {
				return;
			}
			// A new key goes to the end of keys, which fixes the order used by Calculate and
			// GetLocalizedString.
			if(!values.ContainsKey(key)) {
				keys.Add(key);
			}
			values[key] = value;
			OnChanged();
		}
		public bool this[string key] {
			get {
				bool value;
				// An absent key reads as resultWhenEmpty, not as false.
				return values.TryGetValue(key, out value) ? value : resultWhenEmpty;
			}
			set { SetItemValue(key, value); }
		}
		public bool RemoveItem(string key) {
			if(!values.Remove(key)) {
				return false;
			}
			keys.Remove(key);
			OnChanged();
			return true;
		}
		/// <summary>
		/// Raises events even when the list was already empty. An And list holding only a false key
		/// reads false, and after Clear it reads resultWhenEmpty.
		/// </summary>
		public void Clear() {
			keys.Clear();
			values.Clear();
			OnChanged();
		}
		public bool Contains(string key) {
			return values.ContainsKey(key);
		}
		public IEnumerable<string> GetKeys() {
			// Returns a copy, so callers may add or remove keys while iterating it.
			return keys.ToArray();
		}
		public int Count {
			get { return keys.Count; }
		}
		public bool ResultValue {
			get { return updateCount > 0 ? Calculate() : resultValue; }
		}
		public BoolListOperatorType OperatorType {
			get { return operatorType; }
		}
		// The reasons that spoil the result, for a diagnostic text.
		public string GetLocalizedString() {
			StringBuilder result = new StringBuilder();
			foreach(string key in keys) {
				// For And it lists the keys set to false, and for Or the keys set to true, joined
				// with ", ".
				if(values[key] == (operatorType == BoolListOperatorType.And)) {
					continue;
				}
				if(result.Length > 0) {
					result.Append(", ");
				}
				result.Append(key);
			}
			return result.ToString();
		}
		public override string ToString() {
			return ResultValue.ToString();
		}
		public static implicit operator bool(BoolList list) {
			return list.ResultValue;
		}
	}
}
