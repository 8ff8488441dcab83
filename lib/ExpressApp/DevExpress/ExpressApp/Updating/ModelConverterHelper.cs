using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Updating {
	// Old member names mapped to new ones.
	public class NameMap : Dictionary<string, string> {
		public NameMap() { }
	}
	public class TypedNameMap {
		private readonly Dictionary<Type, NameMap> maps = new Dictionary<Type, NameMap>();
		public TypedNameMap() { }
		public NameMap this[Type type] {
			get {
				NameMap result;
				if(!maps.TryGetValue(type, out result)) {
					result = new NameMap();
					maps.Add(type, result);
				}
				return result;
			}
		}
		public IEnumerable<Type> Types {
			get { return maps.Keys; }
		}
	}
	// Helpers that bring model diffs of older versions up to date.
	public static class ModelConverterHelper {
		// Renames the attribute on each child node of the node at the path.
		public static void RenameAttribute(Dictionary diffs, string nodePath, string oldName, string newName) {
			DictionaryNode parent = diffs.RootNode.FindChildNodeByPath(nodePath) as DictionaryNode;
			if(parent == null) {
				return;
			}
			foreach(DictionaryNode node in parent.ChildNodes) {
				DictionaryAttribute attribute = node.FindAttribute(oldName);
				if(attribute != null && node.FindAttribute(newName) == null) {
					attribute.Rename(newName);
				}
			}
		}
		// Renames the members of each class in BOModel and the properties its views show.
		public static void UpdateBOClassPropertyNames(DictionaryNode rootNode, TypedNameMap map) {
			foreach(Type type in map.Types) {
				NameMap names = map[type];
				DictionaryNode boModel = rootNode.FindChildNode("BOModel");
				DictionaryNode classNode = boModel != null ? boModel.FindChildNode("Class", "Name", type.FullName) : null;
				if(classNode != null) {
					foreach(DictionaryNode member in classNode.ChildNodes) {
						string newName;
						if(member.Name == "Member" && names.TryGetValue(member.GetAttributeValue("Name"), out newName)) {
							member.SetAttribute("Name", newName);
						}
					}
				}
				DictionaryNode views = rootNode.FindChildNode("Views");
				if(views == null) {
					continue;
				}
				foreach(DictionaryNode view in views.ChildNodes) {
					if(view.GetAttributeValue("ClassName") != type.FullName) {
						continue;
					}
					foreach(DictionaryNode items in view.ChildNodes) {
						foreach(DictionaryNode item in items.ChildNodes) {
							string newName;
							if(names.TryGetValue(item.GetAttributeValue("PropertyName"), out newName)) {
								item.SetAttribute("PropertyName", newName);
							}
						}
					}
				}
			}
		}
	}
}
