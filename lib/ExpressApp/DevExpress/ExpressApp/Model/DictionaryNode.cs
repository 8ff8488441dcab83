/*
 * A model node holds a name, attributes in insertion order and child nodes in a tree joined by
 * parent links. Only the root holds the Dictionary back-reference. Attribute reads return strings,
 * parse them into bool, int or enum values with a fallback default, and for missing attributes
 * fall back to schema defaults. Paths are read by ResolvePath, and GetPath writes them with
 * key-attribute conditions. Combining and diffing match children through the key attribute named
 * by the NodeSchema, which is found by walking up to the Dictionary's Schema. CombineWith and
 * GetDiffs work as a pair: a diff keeps each node's key so it can later be laid back over a tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.ExpressApp {
	public partial class DictionaryNode : DictionaryElement {
		public const string IdAttribute = "ID";
		public const string NameAttribute = "Name";
		private readonly DictionaryAttributeCollection attributes = new DictionaryAttributeCollection();
		private readonly DictionaryNodeCollection childNodes;
		internal Dictionary dictionary;
		public DictionaryNode(string name) : base(name) {
			childNodes = new DictionaryNodeCollection(this);
		}
		public override Dictionary Dictionary {
			// Only the root has the field set. Every other node asks its parent, and so on upward.
			get { return dictionary != null ? dictionary : base.Dictionary; }
		}
		public DictionaryNode GetRootNode() {
			// For a detached subtree this is the topmost node of that subtree, not the model's
			// root.
			DictionaryNode node = this;
			while(node.Parent != null) {
				node = node.Parent;
			}
			return node;
		}
		#region Attributes
		public DictionaryAttributeCollection Attributes {
			get { return attributes; }
		}
		public DictionaryAttribute AddAttribute(string name, string value) {
			// Works as an upsert: an existing attribute keeps its place in the order and only gets
			// the new value.
			DictionaryAttribute attribute = attributes[name];
			if(attribute == null) {
				attribute = new DictionaryAttribute(name, value);
				// The parent link lets the attribute reach the Dictionary.
				attribute.parent = this;
				attributes.Add(attribute);
			}
			else {
				attribute.Value = value;
			}
			return attribute;
		}
		public DictionaryAttribute AddAttribute(string name) {
			return AddAttribute(name, string.Empty);
		}
		public DictionaryAttribute FindAttribute(string name) {
			return attributes[name];
		}
		public DictionaryAttribute GetAttribute(string name) {
			DictionaryAttribute attribute = FindAttribute(name);
			// A read that can change the node: a missing attribute is added with an empty value
			// and then shows up in ToXml and GetDiffs.
			return attribute != null ? attribute : AddAttribute(name);
		}
		public bool RemoveAttribute(string name) {
			DictionaryAttribute attribute = FindAttribute(name);
			return attribute != null && attributes.Remove(attribute);
		}
		public string GetAttributeValue(string name, string defaultValue) {
			DictionaryAttribute attribute = FindAttribute(name);
			// Unlike the one-argument overload, this one never asks the schema for a default.
			return attribute != null ? attribute.Value : defaultValue;
		}
		// A missing attribute takes the default its schema gives, else an empty string.
		public string GetAttributeValue(string name) {
			DictionaryAttribute attribute = FindAttribute(name);
			if(attribute != null) {
				return attribute.Value;
			}
			// Schema defaults are consulted only while the node is attached to a Dictionary. A
			// detached node with no such attribute reads as an empty string.
			string defaultValue = Dictionary != null ? Core.DictionaryHelpers.DefaultValueHelper.GetDefaultValue(this, name) : null;
			return defaultValue ?? string.Empty;
		}
		public bool GetAttributeBoolValue(string name, bool defaultValue) {
			string value = GetAttributeValue(name);
			bool result;
			// bool.TryParse takes "True" or "false" in any case. Other text, such as "yes", gives
			// the default.
			return !string.IsNullOrEmpty(value) && bool.TryParse(value, out result) ? result : defaultValue;
		}
		public bool GetAttributeBoolValue(string name) {
			return GetAttributeBoolValue(name, false);
		}
		public int GetAttributeIntValue(string name, int defaultValue) {
			string value = GetAttributeValue(name);
			int result;
			// Reads in the invariant culture with an optional sign. Text like "1,000" or a number
			// beyond the int range gives the default.
			return !string.IsNullOrEmpty(value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}
		public int GetAttributeIntValue(string name) {
			return GetAttributeIntValue(name, 0);
		}
		public T GetAttributeEnumValue<T>(string name, T defaultValue) {
			string value = GetAttributeValue(name);
			if(string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			try {
				// Names are matched ignoring case. Text that names no member throws
				// ArgumentException, which is caught and gives the default. A numeric string
				// parses to that number even when no member has it.
				return (T)Enum.Parse(typeof(T), value, true);
			}
			catch(ArgumentException) {
				return defaultValue;
			}
		}
		public void SetAttribute(string name, string value) {
			AddAttribute(name, value);
		}
		public void SetAttribute(string name, bool value) {
			// bool.ToString gives "True" or "False", which GetAttributeBoolValue reads back.
			AddAttribute(name, value.ToString());
		}
		public void SetAttribute(string name, int value) {
			// Written in the invariant culture so GetAttributeIntValue reads it back the same way.
			AddAttribute(name, value.ToString(CultureInfo.InvariantCulture));
		}
		public void CopyValues(DictionaryNode source) {
			// Adds or overwrites only. Attributes that the source lacks stay on this node.
			foreach(DictionaryAttribute attribute in source.Attributes) {
				SetAttribute(attribute.Name, attribute.Value);
			}
		}
		#endregion
		#region Child nodes
		public DictionaryNodeCollection ChildNodes {
			get { return childNodes; }
		}
		public int ChildNodeCount {
			get { return childNodes.Count; }
		}
		public DictionaryNode AddChildNode(DictionaryNode node) {
			if(node.Parent != null) {
				// The node is taken out of its former parent's list first, so it is never in two
				// collections. Re-adding a child to its own parent moves it to the end.
				node.Parent.childNodes.RemoveCore(node);
			}
			node.parent = this;
			childNodes.AddCore(node);
			return node;
		}
		public DictionaryNode AddChildNode(string name) {
			return AddChildNode(new DictionaryNode(name));
		}
		public void RemoveChildNode(DictionaryNode node) {
			if(childNodes.RemoveCore(node)) {
				node.parent = null;
			}
		}
		/// <summary>
		/// The first child with that node name wins; attributes are not looked at.
		/// </summary>
		public DictionaryNode FindChildNode(string name) {
			foreach(DictionaryNode node in childNodes) {
				if(node.Name == name) {
					return node;
				}
			}
			return null;
		}
		public DictionaryNode FindChildNode(string attributeName, string attributeValue) {
			foreach(DictionaryNode node in childNodes) {
				DictionaryAttribute attribute = node.FindAttribute(attributeName);
				// The attribute must be present, so a missing one never matches even an empty
				// value. Unlike the next overloads, the node name is ignored here.
				if(attribute != null && attribute.Value == attributeValue) {
					return node;
				}
			}
			return null;
		}
		public DictionaryNode FindChildNode(string nodeName, string attributeName, string attributeValue) {
			return FindChildNode(nodeName, attributeName, attributeValue, false);
		}
		public DictionaryNode FindChildNode(string nodeName, string attributeName, string attributeValue, bool recursive) {
			foreach(DictionaryNode node in childNodes) {
				// Passing null as the default means a missing attribute matches only a null value
				// and never falls back to a schema default.
				if(node.Name == nodeName && node.GetAttributeValue(attributeName, null) == attributeValue) {
					return node;
				}
			}
			// All direct children are checked before the search goes down into any subtree. Each
			// subtree is then searched in turn, depth first.
			if(recursive) {
				foreach(DictionaryNode node in childNodes) {
					DictionaryNode result = node.FindChildNode(nodeName, attributeName, attributeValue, true);
					if(result != null) {
						return result;
					}
				}
			}
			return null;
		}
		public DictionaryNode GetChildNode(string name) {
			DictionaryNode node = FindChildNode(name);
			return node != null ? node : AddChildNode(name);
		}
		public DictionaryNode GetChildNode(string nodeName, string attributeName, string attributeValue) {
			DictionaryNode node = FindChildNode(nodeName, attributeName, attributeValue);
			if(node == null) {
				node = AddChildNode(nodeName);
				// A newly created node gets the key attribute, so the next call with the same
				// arguments finds it.
				node.SetAttribute(attributeName, attributeValue);
			}
			return node;
		}
		// A path is made of steps divided by '\' or '/'; a step is a node name, optionally with a
		// condition "Name[@Attribute='Value']"; a last step "@Attribute" names an attribute; a leading
		// '/' starts at the root, whose own name is then the first step.
		private DictionaryElement ResolvePath(string path, bool create) {
			DictionaryNode node = this;
			string[] steps = path.Split('\\', '/');
			int start = 0;
			if(path.StartsWith("/") || path.StartsWith("\\")) {
				node = GetRootNode();
				// A leading separator leaves an empty first step, so steps[1] must be the root's
				// own name and the walk starts at steps[2]. Example: "/Application/Views" splits
				// into "", "Application" and "Views".
				start = 2;
				if(steps.Length < 2 || steps[1] != node.Name) {
					return null;
				}
			}
			for(int i = start; i < steps.Length; i++) {
				string step = steps[i];
				// Empty steps from doubled or trailing separators are skipped.
				if(step.Length == 0) {
					continue;
				}
				if(step.StartsWith("@")) {
					// An attribute step ends the walk, and any steps after it are ignored.
					return create ? node.GetAttribute(step.Substring(1)) : node.FindAttribute(step.Substring(1));
				}
				int condition = step.IndexOf('[');
				if(condition >= 0) {
					string nodeName = step.Substring(0, condition);
					// Example: "ListView[@ID='Contact_ListView']" gives the node name "ListView",
					// the attribute "ID" and the value "Contact_ListView". Splitting into at most
					// two parts keeps any later '=' inside the value. With no '=' the value is
					// empty.
					string[] parts = step.Substring(condition + 1).TrimEnd(']').Split(new char[] { '=' }, 2);
					string attributeName = parts[0].TrimStart('@');
					string attributeValue = parts.Length > 1 ? parts[1].Trim('\'', '"') : string.Empty;
					DictionaryNode next = node.FindChildNode(nodeName, attributeName, attributeValue);
					if(next == null && create) {
						// GetChildNode repeats the search, then adds the node and sets its key
						// attribute.
						next = node.GetChildNode(nodeName, attributeName, attributeValue);
					}
					node = next;
				}
				else {
					node = create ? node.GetChildNode(step) : node.FindChildNode(step);
				}
				if(node == null) {
					return null;
				}
			}
			return node;
		}
		public DictionaryElement FindChildNodeByPath(string path) {
			return ResolvePath(path, false);
		}
		public DictionaryNode GetChildNodeByPath(string path) {
			// When the path ends in an attribute, that attribute may be created, but the cast
			// still gives null.
			return ResolvePath(path, true) as DictionaryNode;
		}
		public string GetPath() {
			if(Parent == null) {
				// The root contributes only its bare name, with no leading separator.
				return Name;
			}
			string key = KeyAttributeName;
			// Example: a ListView whose ID is "X" under root "Application" and a "Views" node with
			// no key gives "Application\Views\ListView[@ID='X']".
			string step = key != null ? string.Format("{0}[@{1}='{2}']", Name, key, GetAttributeValue(key)) : Name;
			return Parent.GetPath() + "\\" + step;
		}
		#endregion
		#region Schema, keys and combining
		public NodeSchema NodeSchema {
			get {
				Dictionary owner = Dictionary;
				// Null for a node outside any Dictionary, or when the Dictionary has no schema.
				if(owner == null || owner.Schema == null) {
					return null;
				}
				if(Parent == null) {
					// Resolved by recursion from the root element down, one child-element lookup
					// per level. Schema.GetNodeSchema returns the cached wrapper, so results
					// compare by reference.
					return owner.Schema.GetRootNodeSchema(Name);
				}
				NodeSchema parentSchema = Parent.NodeSchema;
				return parentSchema != null ? parentSchema.GetChildNodeSchema(Name) : null;
			}
		}
		// The attribute that tells this node from its siblings of the same name: the schema's
		// KeyAttribute, else "ID" or "Name" when the node holds one; null for a single node.
		public string KeyAttributeName {
			get {
				NodeSchema schema = NodeSchema;
				if(schema != null && !string.IsNullOrEmpty(schema.KeyAttribute)) {
					return schema.KeyAttribute;
				}
				if(FindAttribute(IdAttribute) != null) {
					return IdAttribute;
				}
				if(FindAttribute(NameAttribute) != null) {
					return NameAttribute;
				}
				return null;
			}
		}
		/// <summary>
		/// Uses this node's schema for the child's name first. That way a sample from a tree with
		/// no schema, such as one read from XML, is still matched by this tree's KeyAttribute
		/// before the sample's own ID or Name is tried.
		/// </summary>
		private string GetChildKeyAttributeName(DictionaryNode child) {
			NodeSchema schema = NodeSchema;
			NodeSchema childSchema = schema != null ? schema.GetChildNodeSchema(child.Name) : null;
			if(childSchema != null && !string.IsNullOrEmpty(childSchema.KeyAttribute)) {
				return childSchema.KeyAttribute;
			}
			return child.KeyAttributeName;
		}
		public DictionaryNode FindMatchingChildNode(DictionaryNode sample) {
			string key = GetChildKeyAttributeName(sample);
			if(key == null) {
				return FindChildNode(sample.Name);
			}
			// The sample's key value may come from a schema default. A child here that lacks the
			// key attribute never matches.
			return FindChildNode(sample.Name, key, sample.GetAttributeValue(key));
		}
		// Lays the given node (a diff or an aspect of the same place in another model) over this
		// one: its attributes overwrite, its child nodes combine with the matching ones, and the
		// rest are added as copies.
		public void CombineWith(DictionaryNode node) {
			CopyValues(node);
			foreach(DictionaryNode child in node.ChildNodes) {
				DictionaryNode target = FindMatchingChildNode(child);
				if(target == null) {
					// A clone is added because adding the child itself would move it out of
					// node.ChildNodes during the loop and change the source tree.
					AddChildNode(child.Clone());
				}
				else {
					target.CombineWith(child);
				}
			}
		}
		public DictionaryNode Clone() {
			// The copy has no parent and no dictionary until it is added somewhere.
			DictionaryNode result = new DictionaryNode(Name);
			result.CopyValues(this);
			foreach(DictionaryNode child in childNodes) {
				result.AddChildNode(child.Clone());
			}
			return result;
		}
		// The difference of this node from the node at its place in the original model: the
		// attributes that are new or changed and the child nodes that are new or hold changes;
		// null when nothing changed. A node missing from the original comes whole.
		public DictionaryNode GetDiffs(DictionaryNode original) {
			if(original == null) {
				return Clone();
			}
			DictionaryNode result = new DictionaryNode(Name);
			// The key is always copied so that CombineWith can later match the diff node. The key
			// alone never counts as a change.
			string key = Parent != null ? Parent.GetChildKeyAttributeName(this) : KeyAttributeName;
			if(key != null) {
				result.SetAttribute(key, GetAttributeValue(key));
			}
			bool changed = false;
			foreach(DictionaryAttribute attribute in attributes) {
				DictionaryAttribute originalAttribute = original.FindAttribute(attribute.Name);
				// Only added or changed values are recorded. An attribute that was removed
				// relative to the original leaves no trace. Example: original Caption=A and
				// current Caption=Alpha gives a diff holding the key and Caption=Alpha.
				if(attribute.Name != key && (originalAttribute == null || originalAttribute.Value != attribute.Value)) {
					result.SetAttribute(attribute.Name, attribute.Value);
					changed = true;
				}
			}
			foreach(DictionaryNode child in childNodes) {
				// A child with no match in the original gets null here and so comes back as a full
				// clone.
				DictionaryNode childDiffs = child.GetDiffs(original.FindMatchingChildNode(child));
				if(childDiffs != null) {
					result.AddChildNode(childDiffs);
					changed = true;
				}
			}
			return changed ? result : null;
		}
		#endregion
		public string ToXml() {
			return new DictionaryXmlWriter().GetXml(this);
		}
		public override string ToString() {
			return GetPath();
		}
	}
}
