/*
 * Updates stored model differences to renamed names. NameMap maps old names to new ones, and
 * TypedNameMap keeps one such map per business class type. ModelConverterHelper walks
 * DictionaryNode trees and rewrites matching attribute names or attribute values in place.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Updating {
	public class NameMap : Dictionary<string, string> {
		public new void Add(string oldName, string newName) {
			// Adding a key twice overwrites instead of throwing: Add("A","B") then Add("A","C")
			// leaves A mapped to C.
			base[oldName] = newName;
		}
	}
	public class TypedNameMap : Dictionary<Type, NameMap> {
		public TypedNameMap() { }
		public new NameMap this[Type type] {
			get {
				NameMap result;
				// Reading an unknown type creates and stores an empty map, so a plain read adds an
				// entry to the dictionary.
				if(!TryGetValue(type, out result)) {
					result = new NameMap();
					base[type] = result;
				}
				return result;
			}
		}
	}
	// Moves old model diffs to the names of the current version.
	public static class ModelConverterHelper {
		private static void RenameAttribute(DictionaryNode node, string oldName, string newName) {
			DictionaryAttribute attribute = node.FindAttribute(oldName);
			// The rename is skipped when the node already has newName, which then keeps its own
			// value next to the old attribute. The recursion into child nodes runs either way.
			if(attribute != null && node.FindAttribute(newName) == null) {
				attribute.Rename(newName);
			}
			foreach(DictionaryNode child in node.ChildNodes) {
				RenameAttribute(child, oldName, newName);
			}
		}
		// Renames the attribute in the node at the path and in all nodes under it.
		public static void RenameAttribute(Dictionary diffs, string nodePath, string oldName, string newName) {
			DictionaryNode node = diffs.RootNode.FindChildNodeByPath(nodePath) as DictionaryNode;
			if(node != null) {
				RenameAttribute(node, oldName, newName);
			}
		}
		// Renames the members of the mapped classes and the properties that their views show.
		public static void UpdateBOClassPropertyNames(DictionaryNode rootNode, TypedNameMap map) {
			foreach(KeyValuePair<Type, NameMap> pair in map) {
				DictionaryNode boModel = rootNode.FindChildNode("BOModel");
				DictionaryNode classNode = boModel != null ? boModel.FindChildNode("Class", "Name", pair.Key.FullName) : null;
				if(classNode != null) {
					foreach(DictionaryNode member in classNode.ChildNodes) {
						string newName;
						// Matching is exact on the whole name. Example: with FullName→Name for a
						// Person type, the Person member FullName is renamed, and every column or
						// editor with PropertyName FullName in Person's views becomes Name. A path
						// such as "Owner.FullName" does not match.
						if(pair.Value.TryGetValue(member.GetAttributeValue("Name"), out newName)) {
							member.SetAttribute("Name", newName);
						}
					}
				}
				DictionaryNode views = rootNode.FindChildNode("Views");
				if(views == null) {
					continue;
				}
				foreach(DictionaryNode view in views.ChildNodes) {
					if(view.GetAttributeValue("ClassName") != pair.Key.FullName) {
						continue;
					}
					foreach(DictionaryNode items in view.ChildNodes) {
						// Views are searched two levels down, from each view through its Columns,
						// Items or Layout child to their children, where only nodes whose
						// PropertyName is in the map change.
						foreach(DictionaryNode item in items.ChildNodes) {
							string newName;
							if(pair.Value.TryGetValue(item.GetAttributeValue("PropertyName"), out newName)) {
								item.SetAttribute("PropertyName", newName);
							}
						}
					}
				}
			}
		}
	}
}
