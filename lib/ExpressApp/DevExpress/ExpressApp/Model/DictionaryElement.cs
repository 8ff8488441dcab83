/*
 * Holds the building blocks of a model tree: a named element with a parent link, a name/value
 * attribute, and the collections that keep both. Attributes are kept in a list and found by a
 * linear scan on name. Only DictionaryNode adds or removes them, through internal members. Child
 * nodes live in a read-only base collection and a mutable subclass. When that subclass has an
 * owner, its Add goes through the owner's AddChildNode so parent links stay right, while the Core
 * methods change only the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.ExpressApp {
	public abstract class DictionaryElement {
		private string name;
		/// <summary>
		/// Written by DictionaryNode when it adopts a child node or an attribute. It stays null for
		/// a detached element.
		/// </summary>
		internal DictionaryNode parent;
		protected DictionaryElement(string name) {
			this.name = name;
		}
		public string Name {
			get { return name; }
		}
		public DictionaryNode Parent {
			get { return parent; }
		}
		public virtual Dictionary Dictionary {
			// Walks up one parent per call until a node whose own dictionary field is set, which
			// DictionaryNode's override checks. The result is null for a tree that is not attached
			// to any Dictionary.
			get { return parent != null ? parent.Dictionary : null; }
		}
		public virtual void Rename(string newName) {
			// Only the name changes. Lookups scan by name every time, so no index needs updating.
			name = newName;
		}
	}
	public class DictionaryAttribute : DictionaryElement {
		private string value;
		public DictionaryAttribute(string name, string value) : base(name) {
			this.value = value;
		}
		public DictionaryAttribute(string name) : this(name, string.Empty) { }
		public string Value {
			get { return value; }
			// Assigning null stores an empty string instead.
			set { this.value = value ?? string.Empty; }
		}
		public void CopyTo(DictionaryAttribute target) {
			// Copies only the value; the target keeps its own name.
			target.Value = value;
		}
		public override string ToString() {
			return Name + "=" + value;
		}
	}
	public class DictionaryAttributeCollection : IEnumerable<DictionaryAttribute> {
		private readonly List<DictionaryAttribute> items = new List<DictionaryAttribute>();
		internal void Add(DictionaryAttribute attribute) {
			items.Add(attribute);
		}
		internal bool Remove(DictionaryAttribute attribute) {
			return items.Remove(attribute);
		}
		/// <summary>
		/// Linear scan where the first match wins; null when no attribute has the name. The
		/// collection itself does not stop duplicates, but AddAttribute checks before it adds.
		/// </summary>
		public DictionaryAttribute this[string name] {
			get {
				foreach(DictionaryAttribute attribute in items) {
					if(attribute.Name == name) {
						return attribute;
					}
				}
				return null;
			}
		}
		public DictionaryAttribute this[int index] {
			get { return items[index]; }
		}
		public bool ContainsKey(string name) {
			return this[name] != null;
		}
		public int Count {
			get { return items.Count; }
		}
		public IEnumerator<DictionaryAttribute> GetEnumerator() {
			return items.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return items.GetEnumerator();
		}
	}
	public partial class ReadOnlyDictionaryNodeCollection : IEnumerable<DictionaryNode> {
		protected readonly List<DictionaryNode> items = new List<DictionaryNode>();
		public DictionaryNode this[int index] {
			get { return items[index]; }
		}
		public int Count {
			get { return items.Count; }
		}
		public int IndexOf(DictionaryNode node) {
			return items.IndexOf(node);
		}
		public bool Contains(DictionaryNode node) {
			return items.Contains(node);
		}
		// The nodes by their Index attribute; nodes without one keep their order after those
		// with one.
		public IList<DictionaryNode> GetOrderedByIndex() {
			List<KeyValuePair<int, DictionaryNode>> pairs = new List<KeyValuePair<int, DictionaryNode>>();
			for(int i = 0; i < items.Count; i++) {
				pairs.Add(new KeyValuePair<int, DictionaryNode>(i, items[i]));
			}
			pairs.Sort(delegate(KeyValuePair<int, DictionaryNode> a, KeyValuePair<int, DictionaryNode> b) {
				// A missing or unreadable Index counts as int.MaxValue. Ties fall back to the
				// original position, because List.Sort is not stable on its own. Example: A (no
				// Index), B (Index=1), C (Index=0) come out as C, B, A.
				int result = a.Value.GetAttributeIntValue("Index", int.MaxValue).CompareTo(b.Value.GetAttributeIntValue("Index", int.MaxValue));
				return result != 0 ? result : a.Key.CompareTo(b.Key);
			});
			List<DictionaryNode> ordered = new List<DictionaryNode>();
			foreach(KeyValuePair<int, DictionaryNode> pair in pairs) {
				ordered.Add(pair.Value);
			}
			return ordered;
		}
		public IEnumerator<DictionaryNode> GetEnumerator() {
			return items.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return items.GetEnumerator();
		}
	}
	public class DictionaryNodeCollection : ReadOnlyDictionaryNodeCollection {
		private readonly DictionaryNode owner;
		/// <summary>
		/// With no owner, Add only stores the node and never touches its parent link.
		/// </summary>
		public DictionaryNodeCollection() { }
		internal DictionaryNodeCollection(DictionaryNode owner) {
			this.owner = owner;
		}
		public void Add(DictionaryNode node) {
			if(owner != null) {
				// The owner's AddChildNode first takes the node out of its former parent and then
				// sets its parent before storing it.
				owner.AddChildNode(node);
			}
			else {
				items.Add(node);
			}
		}
		/// <summary>
		/// The Core methods change only the list; the caller must keep the node's parent field in
		/// step.
		/// </summary>
		internal void AddCore(DictionaryNode node) {
			items.Add(node);
		}
		internal void InsertCore(int index, DictionaryNode node) {
			items.Insert(index, node);
		}
		internal bool RemoveCore(DictionaryNode node) {
			return items.Remove(node);
		}
		public void AddRange(IEnumerable<DictionaryNode> nodes) {
			// The nodes are copied first, because adding each one to an owned collection takes it
			// out of its old parent. Passing another node's ChildNodes would otherwise change that
			// list while it is being enumerated.
			foreach(DictionaryNode node in new List<DictionaryNode>(nodes)) {
				Add(node);
			}
		}
		public void Clear() {
			if(owner != null) {
				// Parent links are cleared only for an owned collection, since only then were they
				// set through it.
				foreach(DictionaryNode node in items) {
					node.parent = null;
				}
			}
			items.Clear();
		}
	}
}
