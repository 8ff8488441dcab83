/*
 * Wraps one model tree: a Dictionary holds a root DictionaryNode and an optional Schema, and sets
 * a back-reference on the root so every attached node can reach the schema through its parents. A
 * Schema is itself a node tree of "Element" and "Attribute" nodes, and each NodeSchema wraps one
 * "Element" node of it. Schema lookups start at the root element and go one child element per path
 * step. Combining and diffing two models only check that the root names agree, then pass the work
 * to the root nodes.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp {
	public class Dictionary {
		public const string ApplicationNodeName = "Application";
		private DictionaryNode rootNode;
		private Schema schema;
		public Dictionary(DictionaryNode rootNode, Schema schema) {
			this.schema = schema;
			// In the constructor rootNode is still null, so nothing is detached. Setting
			// dictionary on the root is what lets DictionaryNode.Dictionary, and so NodeSchema,
			// resolve for the whole tree.
			SetRootNode(rootNode);
		}
		public Dictionary(DictionaryNode rootNode) : this(rootNode, null) { }
		public Dictionary(Schema schema) : this(new DictionaryNode(ApplicationNodeName), schema) { }
		/// <summary>
		/// The cast picks the Schema overload, since a bare null would fit both one-argument
		/// constructors.
		/// </summary>
		public Dictionary() : this((Schema)null) { }
		private void SetRootNode(DictionaryNode node) {
			if(rootNode != null) {
				rootNode.dictionary = null;
			}
			rootNode = node;
			rootNode.dictionary = this;
		}
		public DictionaryNode RootNode {
			get { return rootNode; }
		}
		public Schema Schema {
			get { return schema; }
			set { schema = value; }
		}
		public DictionaryNode GetNode(string path) {
			// The path is resolved from the root node. A path ending in "@Attribute" finds an
			// attribute, which the cast turns into null.
			return rootNode.FindChildNodeByPath(path) as DictionaryNode;
		}
		// Lays a diffs model (user or module changes) over this one.
		public void CombineWith(Dictionary diffs) {
			// A null diffs model, or one whose root has another name, is silently ignored.
			if(diffs != null && diffs.RootNode.Name == rootNode.Name) {
				rootNode.CombineWith(diffs.RootNode);
			}
		}
		// What this model holds beyond the given original: changed attributes and new nodes.
		public Dictionary GetDiffs(Dictionary original) {
			// The original must not be null. The node diff is null when nothing changed, so an
			// empty root of the same name stands in for it, and the result keeps this model's
			// schema.
			DictionaryNode diffs = rootNode.GetDiffs(original.RootNode);
			return new Dictionary(diffs != null ? diffs : new DictionaryNode(rootNode.Name), schema);
		}
		public Dictionary Clone() {
			// The clone gets a fresh node tree but shares the same Schema object.
			return new Dictionary(rootNode.Clone(), schema);
		}
	}
	public class Schema {
		public const string ElementNodeName = "Element";
		public const string AttributeNodeName = "Attribute";
		private readonly DictionaryNode rootNode;
		private readonly Dictionary<DictionaryNode, NodeSchema> nodeSchemas = new Dictionary<DictionaryNode, NodeSchema>();
		public Schema(DictionaryNode rootNode) {
			this.rootNode = rootNode;
		}
		// One NodeSchema per schema element, so the schemas of two nodes compare by reference.
		internal NodeSchema GetNodeSchema(DictionaryNode element) {
			NodeSchema result;
			if(!nodeSchemas.TryGetValue(element, out result)) {
				result = new NodeSchema(this, element);
				nodeSchemas[element] = result;
			}
			return result;
		}
		public DictionaryNode RootNode {
			get { return rootNode; }
		}
		// Joins another module's schema into this one: elements and attributes meet by Name.
		public void CombineWith(Schema schema) {
			// Schemas are matched by the Name attribute of their roots, not by node name. A
			// mismatch leaves this schema unchanged.
			if(schema != null && schema.RootNode.GetAttributeValue("Name") == rootNode.GetAttributeValue("Name")) {
				rootNode.CombineWith(schema.RootNode);
			}
		}
		public NodeSchema GetRootNodeSchema(string nodeName) {
			// Null unless the schema root is an "Element" node whose Name attribute equals the
			// given node name.
			return rootNode.Name == ElementNodeName && rootNode.GetAttributeValue("Name") == nodeName ? GetNodeSchema(rootNode) : null;
		}
		public NodeSchema FindNodeSchema(string path) {
			// Example: "/Application/Views/" trims to "Application/Views", giving the steps
			// "Application" and "Views". The first step must name the root element, and each later
			// step must name a direct child element. The loop stops early once a step has no
			// match, and the result is then null. Steps take no "[@...]" conditions here.
			string[] steps = path.Trim('/', '\\').Split('/', '\\');
			NodeSchema result = GetRootNodeSchema(steps[0]);
			for(int i = 1; i < steps.Length && result != null; i++) {
				result = result.GetChildNodeSchema(steps[i]);
			}
			return result;
		}
	}
	public class NodeSchema {
		private readonly Schema schema;
		private readonly DictionaryNode element;
		internal NodeSchema(Schema schema, DictionaryNode element) {
			this.schema = schema;
			this.element = element;
		}
		public DictionaryNode Node {
			get { return element; }
		}
		public string Name {
			get { return element.GetAttributeValue("Name"); }
		}
		public string KeyAttribute {
			get { return element.GetAttributeValue("KeyAttribute"); }
		}
		public string DisplayAttribute {
			get { return element.GetAttributeValue("DisplayAttribute"); }
		}
		public bool IsMultiple {
			get { return element.GetAttributeBoolValue("Multiple"); }
		}
		public NodeSchema GetChildNodeSchema(string name) {
			// Only direct "Element" children are searched. Going through schema.GetNodeSchema
			// returns the cached wrapper for that element.
			DictionaryNode child = element.FindChildNode(Schema.ElementNodeName, "Name", name);
			return child != null ? schema.GetNodeSchema(child) : null;
		}
		public DictionaryNode FindAttributeSchema(string name) {
			return element.FindChildNode(Schema.AttributeNodeName, "Name", name);
		}
		/// <summary>
		/// Gives the Name of each direct "Attribute" child in child order; child "Element" nodes
		/// are skipped.
		/// </summary>
		public IList<string> GetAttributeNames() {
			List<string> result = new List<string>();
			foreach(DictionaryNode node in element.ChildNodes) {
				if(node.Name == Schema.AttributeNodeName) {
					result.Add(node.GetAttributeValue("Name"));
				}
			}
			return result;
		}
	}
}
