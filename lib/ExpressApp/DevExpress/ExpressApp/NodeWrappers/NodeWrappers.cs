/*
 * Gives typed access to the application model, a tree of DictionaryNode objects. Each wrapper
 * class holds one node and knows the name of the child nodes it stands for. Its properties either
 * read an attribute of that node or wrap a child node in the next wrapper class, so code walks
 * from ApplicationNodeWrapper down through BOModel, Views and ActionDesign to classes, views,
 * columns and actions. Wrappers are created on every access and hold nothing but their node, so
 * two wrappers count as equal when they hold the same node. Also here are a base class that visits
 * one kind of view and an assembly attribute naming a module type.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.NodeWrappers {
	// A typed view of a model node: its properties read and write the node's attributes.
	public partial class NodeWrapper {
		/// <summary>
		/// The only state; every property reads or writes through this node.
		/// </summary>
		private readonly DictionaryNode node;
		public NodeWrapper(DictionaryNode node) {
			this.node = node;
		}
		public DictionaryNode Node {
			get { return node; }
		}
		/// <summary>
		/// Wraps each direct child named nodeName in a new T, in document order; no match gives an
		/// empty list. Activator picks the constructor by its DictionaryNode argument, so T needs a
		/// public constructor taking one.
		/// </summary>
		public IList<T> GetChildWrappers<T>(string nodeName) where T : NodeWrapper {
			List<T> result = new List<T>();
			foreach(DictionaryNode child in node.ChildNodes) {
				if(child.Name == nodeName) {
					result.Add((T)Activator.CreateInstance(typeof(T), child));
				}
			}
			return result;
		}
		public T GetEnumValue<T>(string attributeName, T defaultValue) {
			return node.GetAttributeEnumValue<T>(attributeName, defaultValue);
		}
		/// <summary>
		/// Compares node identity, not wrapper type, so a ListViewInfoNodeWrapper and a plain
		/// NodeWrapper on one node are equal; GetHashCode follows the node to match.
		/// </summary>
		public override bool Equals(object obj) {
			NodeWrapper wrapper = obj as NodeWrapper;
			return wrapper != null && wrapper.node == node;
		}
		public override int GetHashCode() {
			return node.GetHashCode();
		}
	}
	public partial class ApplicationNodeWrapper : NodeWrapper {
		private readonly Dictionary dictionary;
		/// <summary>
		/// The dictionary's root node becomes the wrapped node, and the dictionary is kept for the
		/// Dictionary property.
		/// </summary>
		public ApplicationNodeWrapper(Dictionary dictionary) : base(dictionary.RootNode) {
			this.dictionary = dictionary;
		}
		public Dictionary Dictionary {
			get { return dictionary; }
		}
		public BOModelNodeWrapper BOModel {
			// Each access makes a new wrapper around whatever GetChildNode returns for the BOModel
			// name.
			get { return new BOModelNodeWrapper(Node.GetChildNode(BOModelNodeWrapper.NodeName)); }
		}
		public ViewsNodeWrapper Views {
			get { return new ViewsNodeWrapper(Node.GetChildNode(ViewsNodeWrapper.NodeName)); }
		}
		public ActionDesignNodeWrapper ActionDesign {
			get { return new ActionDesignNodeWrapper(Node.GetChildNode(ActionDesignNodeWrapper.NodeName)); }
		}
	}
	public partial class BOModelNodeWrapper : NodeWrapper {
		public const string NodeName = "BOModel";
		public BOModelNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ClassInfoNodeWrapper> Classes {
			get { return GetChildWrappers<ClassInfoNodeWrapper>(ClassInfoNodeWrapper.NodeName); }
		}
		public ClassInfoNodeWrapper FindClassByType(Type type) {
			// Matches the Class child whose Name attribute equals the type's full name, namespace
			// included; no match gives null.
			DictionaryNode node = Node.FindChildNode(ClassInfoNodeWrapper.NodeName, "Name", type.FullName);
			return node != null ? new ClassInfoNodeWrapper(node) : null;
		}
	}
	public partial class ClassInfoNodeWrapper : NodeWrapper {
		public const string NodeName = "Class";
		public ClassInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string Name {
			get { return Node.GetAttributeValue("Name"); }
		}
		public string Caption {
			get { return Node.GetAttributeValue("Caption"); }
		}
		public Type ClassType {
			get {
				// Resolved through the global XafTypesInfo.Instance by the Name attribute; null
				// when no type info has that name.
				DC.ITypeInfo typeInfo = DC.XafTypesInfo.Instance.FindTypeInfo(Name);
				return typeInfo != null ? typeInfo.Type : null;
			}
		}
	}
	public class ViewsNodeWrapper : NodeWrapper {
		public const string NodeName = "Views";
		public ViewsNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ListViewInfoNodeWrapper> ListViews {
			get { return GetChildWrappers<ListViewInfoNodeWrapper>(ListViewInfoNodeWrapper.NodeName); }
		}
		public IList<DetailViewInfoNodeWrapper> DetailViews {
			get { return GetChildWrappers<DetailViewInfoNodeWrapper>(DetailViewInfoNodeWrapper.NodeName); }
		}
	}
	public abstract class ViewInfoNodeWrapper : BaseViewInfoNodeWrapper {
		protected ViewInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue("ID"); }
		}
		public string ClassName {
			get { return Node.GetAttributeValue("ClassName"); }
		}
		public string Caption {
			get { return Node.GetAttributeValue("Caption"); }
		}
	}
	public partial class ListViewInfoNodeWrapper : ViewInfoNodeWrapper {
		public const string NodeName = "ListView";
		public ListViewInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public ColumnsInfoNodeWrapper Columns {
			get { return new ColumnsInfoNodeWrapper(Node.GetChildNode(ColumnsInfoNodeWrapper.NodeName)); }
		}
	}
	public partial class ColumnsInfoNodeWrapper : NodeWrapper {
		public const string NodeName = "Columns";
		public ColumnsInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ColumnInfoNodeWrapper> Items {
			get { return GetChildWrappers<ColumnInfoNodeWrapper>(ColumnInfoNodeWrapper.NodeName); }
		}
		public ColumnInfoNodeWrapper FindColumnInfo(string propertyName) {
			// Finds the ColumnInfo child whose PropertyName attribute equals propertyName; null
			// when there is none.
			DictionaryNode node = Node.FindChildNode(ColumnInfoNodeWrapper.NodeName, "PropertyName", propertyName);
			return node != null ? new ColumnInfoNodeWrapper(node) : null;
		}
	}
	public partial class ColumnInfoNodeWrapper : NodeWrapper {
		public const string NodeName = "ColumnInfo";
		public ColumnInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string PropertyName {
			get { return Node.GetAttributeValue("PropertyName"); }
		}
		public string Caption {
			get { return Node.GetAttributeValue("Caption"); }
		}
	}
	public class DetailViewInfoNodeWrapper : ViewInfoNodeWrapper {
		public const string NodeName = "DetailView";
		public DetailViewInfoNodeWrapper(DictionaryNode node) : base(node) { }
	}
	public class ActionDesignNodeWrapper : NodeWrapper {
		public const string NodeName = "ActionDesign";
		public ActionDesignNodeWrapper(DictionaryNode node) : base(node) { }
		public ActionsNodeWrapper Actions {
			get { return new ActionsNodeWrapper(Node.GetChildNode(ActionsNodeWrapper.NodeName)); }
		}
	}
	public class ActionsNodeWrapper : NodeWrapper {
		public const string NodeName = "Actions";
		public ActionsNodeWrapper(DictionaryNode node) : base(node) { }
		public IList<ActionNodeWrapper> List {
			get { return GetChildWrappers<ActionNodeWrapper>(ActionNodeWrapper.NodeName); }
		}
	}
	public partial class ActionNodeWrapper : NodeWrapper {
		public const string NodeName = "Action";
		public ActionNodeWrapper(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue("ID"); }
		}
		public string Caption {
			get { return Node.GetAttributeValue("Caption"); }
		}
		public string Category {
			get { return Node.GetAttributeValue("Category"); }
		}
	}
	// The action containers of the ActionDesign node.
	public class ActionContainersActionsNodeWrapper : NodeWrapper {
		/// <summary>
		/// Wraps the ActionDesign node itself, not a child of it, so ActionContainers is looked up
		/// as a direct child of ActionDesign, next to Actions.
		/// </summary>
		public ActionContainersActionsNodeWrapper(ActionDesignNodeWrapper actionDesign) : base(actionDesign.Node) { }
		public ActionContainersNodeWrapper Containers {
			get { return new ActionContainersNodeWrapper(Node.GetChildNode(ActionContainersNodeWrapper.NodeName)); }
		}
	}
	public class ActionContainersNodeWrapper : NodeWrapper {
		public const string NodeName = "ActionContainers";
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
namespace DevExpress.ExpressApp.InfoGenerators {
	using DevExpress.ExpressApp.NodeWrappers;
	// Visits the model's views of one kind (list or detail views, by the wrapper type).
	public abstract class ViewCustomizer<T> where T : ViewInfoNodeWrapper {
		protected abstract void OnView(T info);
		public void Customize(Dictionary model) {
			// The node name comes from T: DetailViewInfoNodeWrapper or a subclass of it reads
			// DetailView nodes, and any other T reads ListView nodes.
			string nodeName = typeof(DetailViewInfoNodeWrapper).IsAssignableFrom(typeof(T)) ? DetailViewInfoNodeWrapper.NodeName : ListViewInfoNodeWrapper.NodeName;
			// A model without a Views node ends the walk here without visiting anything.
			DictionaryNode views = model.RootNode.FindChildNode(ViewsNodeWrapper.NodeName);
			if(views == null) {
				return;
			}
			// Each matching child is wrapped in a new T and passed to OnView in document order.
			foreach(T info in new NodeWrapper(views).GetChildWrappers<T>(nodeName)) {
				OnView(info);
			}
		}
	}
}
namespace DevExpress.ExpressApp.Model {
	// Names the module whose model nodes an assembly's modules import.
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class ImportModuleNodesAttribute : Attribute {
		/// <summary>
		/// The module type given to the attribute; AllowMultiple lets one assembly name several.
		/// </summary>
		private readonly Type moduleType;
		public ImportModuleNodesAttribute(Type moduleType) {
			this.moduleType = moduleType;
		}
		public Type ModuleType {
			get { return moduleType; }
		}
	}
}
