using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.NodeWrappers {
	// Typed access to a model node.
	public class NodeWrapper {
		private readonly DictionaryNode node;
		public NodeWrapper(DictionaryNode node) {
			this.node = node;
		}
		public DictionaryNode Node {
			get { return node; }
		}
		public T GetEnumValue<T>(string attributeName, T defaultValue) {
			return node.GetAttributeEnumValue<T>(attributeName, defaultValue);
		}
		// A wrapper (with a constructor taking the node) for each child node of the name.
		public IList<T> GetChildWrappers<T>(string nodeName) where T : NodeWrapper {
			List<T> result = new List<T>();
			foreach(DictionaryNode child in node.ChildNodes) {
				if(child.Name == nodeName) {
					result.Add((T)Activator.CreateInstance(typeof(T), child));
				}
			}
			return result;
		}
	}
	public class ApplicationNodeWrapper : NodeWrapper {
		private readonly Dictionary dictionary;
		public ApplicationNodeWrapper(Dictionary dictionary) : base(dictionary.RootNode) {
			this.dictionary = dictionary;
		}
		public Dictionary Dictionary {
			get { return dictionary; }
		}
		public BOModelNodeWrapper BOModel {
			get { return new BOModelNodeWrapper(Node.GetChildNode("BOModel")); }
		}
		public ActionDesignNodeWrapper ActionDesign {
			get { return new ActionDesignNodeWrapper(Node.GetChildNode("ActionDesign")); }
		}
	}
	public class BOModelNodeWrapper : NodeWrapper {
		public BOModelNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ClassInfoNodeWrapper> Classes {
			get { return GetChildWrappers<ClassInfoNodeWrapper>("Class"); }
		}
	}
	public class ClassInfoNodeWrapper : NodeWrapper {
		public ClassInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string Name {
			get { return Node.GetAttributeValue("Name"); }
		}
		public Type ClassType {
			get { return DevExpress.Persistent.Base.ReflectionHelper.FindType(Name); }
		}
	}
	public class ActionDesignNodeWrapper : NodeWrapper {
		public ActionDesignNodeWrapper(DictionaryNode node) : base(node) { }
		public ActionsNodeWrapper Actions {
			get { return new ActionsNodeWrapper(Node.GetChildNode("Actions")); }
		}
	}
	public class ActionsNodeWrapper : NodeWrapper {
		public ActionsNodeWrapper(DictionaryNode node) : base(node) { }
	}
}
