using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.NodeWrappers {
	// A typed view of a model node: its values stay in the node's attributes.
	public partial class NodeWrapper {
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
namespace DevExpress.ExpressApp.NodeWrappers {
	// The model's root.
	public partial class ApplicationNodeWrapper : NodeWrapper {
		private readonly Dictionary dictionary;
		public ApplicationNodeWrapper(Dictionary dictionary) : base(dictionary.RootNode) {
			this.dictionary = dictionary;
		}
		public Dictionary Dictionary {
			get { return dictionary; }
		}
		public ActionDesignNodeWrapper ActionDesign {
			get { return new ActionDesignNodeWrapper(Node.GetChildNode("ActionDesign")); }
		}
	}
	public partial class ActionDesignNodeWrapper : NodeWrapper {
		public ActionDesignNodeWrapper(DictionaryNode node) : base(node) { }
		public ActionsNodeWrapper Actions {
			get { return new ActionsNodeWrapper(Node.GetChildNode("Actions")); }
		}
	}
	public class ActionsNodeWrapper : NodeWrapper {
		public ActionsNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ActionNodeWrapper> List {
			get { return GetChildWrappers<ActionNodeWrapper>(ActionNodeWrapper.NodeName); }
		}
	}
	public class ActionNodeWrapper : NodeWrapper {
		public const string NodeName = "Action";
		public ActionNodeWrapper(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue("ID"); }
		}
		public string Category {
			get { return Node.GetAttributeValue("Category"); }
		}
	}
	// The action containers of the model's ActionDesign node.
	public class ActionContainersActionsNodeWrapper : NodeWrapper {
		public ActionContainersActionsNodeWrapper(ActionDesignNodeWrapper actionDesign) : base(actionDesign.Node) { }
		public ActionContainersNodeWrapper Containers {
			get { return new ActionContainersNodeWrapper(Node.GetChildNode("ActionContainers")); }
		}
	}
	public class ActionContainersNodeWrapper : NodeWrapper {
		public ActionContainersNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ActionContainerNodeWrapper> ActionContainers {
			get { return GetChildWrappers<ActionContainerNodeWrapper>(ActionContainerNodeWrapper.NodeName); }
		}
	}
	public class ActionContainerNodeWrapper : NodeWrapper {
		public const string NodeName = "ActionContainer";
		public ActionContainerNodeWrapper(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue("ID"); }
		}
	}
}
