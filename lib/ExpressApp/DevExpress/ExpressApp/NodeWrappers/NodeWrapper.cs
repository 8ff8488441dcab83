using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.NodeWrappers {
	// A typed view of a model node: its values stay in the node's attributes.
	public class NodeWrapper {
		private readonly DictionaryNode node;
		public NodeWrapper(DictionaryNode node) {
			this.node = node;
		}
		public DictionaryNode Node {
			get { return node; }
		}
		// Wrappers over the child nodes of the given name, in model order.
		public IList<T> GetChildWrappers<T>(string childNodeName) where T : NodeWrapper {
			List<T> result = new List<T>();
			foreach(DictionaryNode child in node.ChildNodes) {
				if(child.Name == childNodeName) {
					result.Add((T)Activator.CreateInstance(typeof(T), child));
				}
			}
			return result;
		}
		public T GetEnumValue<T>(string attributeName, T defaultValue) {
			return node.GetAttributeEnumValue<T>(attributeName, defaultValue);
		}
	}
	public class ListViewInfoNodeWrapper : NodeWrapper {
		public const string NodeName = "ListView";
		public ListViewInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue("ID"); }
		}
	}
}
