/*
 * Defines the names of occasions on which validation rules are checked, and ordered sets of them.
 * A set can be built from text, joined with +, and compared by its text form. Empty and duplicate
 * contexts are dropped on every path into a set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.Persistent.Validation {
	public enum CheckBehaviour { OnTarget, NotOnTarget }
	public enum ValidationState { Valid, Invalid, Skipped }
	public enum StringComparisonType { Equals, NotEquals, Contains, NotContains, StartsWith, EndsWith }
	public enum ValueComparisonType { Equals, NotEquals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual }
	// The name of an occasion on which rules are checked: "Save", "Delete" or an action's ID.
	public class ContextIdentifier {
		private readonly string id;
		public ContextIdentifier(string id) {
			// Null becomes empty and surrounding spaces are trimmed, so " Save " equals "Save";
			// the comparison is case-sensitive.
			this.id = id == null ? string.Empty : id.Trim();
		}
		public string Id {
			get { return id; }
		}
		public override bool Equals(object obj) {
			ContextIdentifier other = obj as ContextIdentifier;
			return other != null && other.id == id;
		}
		public override int GetHashCode() {
			return id.GetHashCode();
		}
		public override string ToString() {
			return id;
		}
		public static implicit operator ContextIdentifier(string id) {
			return new ContextIdentifier(id);
		}
	}
	// A set of contexts, written as their IDs divided by ';' (or ',').
	public class ContextIdentifiers : IEnumerable<ContextIdentifier> {
		private readonly List<ContextIdentifier> items = new List<ContextIdentifier>();
		public ContextIdentifiers() { }
		public ContextIdentifiers(IEnumerable<ContextIdentifier> contexts) {
			foreach(ContextIdentifier context in contexts) {
				Add(context);
			}
		}
		private void Add(ContextIdentifier context) {
			// Null, empty and duplicate contexts are skipped, and first-seen order is kept.
			if(context != null && context.Id.Length > 0 && !items.Contains(context)) {
				items.Add(context);
			}
		}
		public int Count {
			get { return items.Count; }
		}
		public bool Contains(ContextIdentifier context) {
			return items.Contains(context);
		}
		/// <summary>
		/// True if at least one context appears in both sets; an empty set intersects nothing.
		/// </summary>
		public bool Intersects(ContextIdentifiers contexts) {
			foreach(ContextIdentifier context in contexts) {
				if(Contains(context)) {
					return true;
				}
			}
			return false;
		}
		public IEnumerator<ContextIdentifier> GetEnumerator() {
			return items.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return items.GetEnumerator();
		}
		public override string ToString() {
			return string.Join(";", items.ConvertAll<string>(delegate(ContextIdentifier context) { return context.Id; }).ToArray());
		}
		/// <summary>
		/// Compares joined text, so order matters: "Save;Delete" is not equal to "Delete;Save".
		/// </summary>
		public override bool Equals(object obj) {
			ContextIdentifiers other = obj as ContextIdentifiers;
			return other != null && other.ToString() == ToString();
		}
		public override int GetHashCode() {
			return ToString().GetHashCode();
		}
		public static bool operator ==(ContextIdentifiers left, ContextIdentifiers right) {
			return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
		}
		public static bool operator !=(ContextIdentifiers left, ContextIdentifiers right) {
			return !(left == right);
		}
		/// <summary>
		/// Left's contexts come first, then right's new ones; a null side is skipped, so null +
		/// null gives an empty set.
		/// </summary>
		public static ContextIdentifiers operator +(ContextIdentifiers left, ContextIdentifiers right) {
			ContextIdentifiers result = new ContextIdentifiers();
			foreach(ContextIdentifiers part in new ContextIdentifiers[] { left, right }) {
				if(!ReferenceEquals(part, null)) {
					foreach(ContextIdentifier context in part) {
						result.Add(context);
					}
				}
			}
			return result;
		}
		public static explicit operator ContextIdentifiers(string contextIDs) {
			ContextIdentifiers result = new ContextIdentifiers();
			if(!string.IsNullOrEmpty(contextIDs)) {
				// "Save, Delete;;" yields Save and Delete: the pieces are trimmed and the empty
				// ones dropped.
				foreach(string id in contextIDs.Split(';', ',')) {
					result.Add(new ContextIdentifier(id));
				}
			}
			return result;
		}
		public static implicit operator ContextIdentifiers(ContextIdentifier context) {
			ContextIdentifiers result = new ContextIdentifiers();
			result.Add(context);
			return result;
		}
	}
}
