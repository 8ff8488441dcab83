/*
 * Builds the model in a fixed order, and each step can see and change what the earlier steps
 * wrote. GenerateModel starts a Dictionary from the combined module schemas. For each business
 * class, GenerateClass writes a BOModel class node, a list view with columns, a detail view with
 * items and layout, and possibly a navigation item. GenerateActions then creates every controller
 * type to record its actions and containers, and lets it update the model. Last, each module's
 * UpdateModel runs. Nodes are always reached through GetChildNode with a key attribute, so running
 * a step again on the same model updates nodes in place instead of duplicating them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Model.NodeGenerators {
	// Builds the application model: the schema of every module, the nodes generated from the
	// business classes and controllers, each module's UpdateModel, then the diffs laid over it.
	public class ModelGenerator {
		private readonly ApplicationModulesManager modulesManager;
		private readonly ITypesInfo typesInfo;
		public ModelGenerator(ApplicationModulesManager modulesManager, ITypesInfo typesInfo) {
			this.modulesManager = modulesManager;
			this.typesInfo = typesInfo;
		}
		public static string SplitCamelCase(string name) {
			StringBuilder result = new StringBuilder();
			for(int i = 0; i < name.Length; i++) {
				// A space goes only before an upper-case letter that follows a non-upper-case one.
				// "FirstName" becomes "First Name", "myURL" becomes "my URL", and "HTMLPage" stays
				// unchanged.
				if(i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1])) {
					result.Append(' ');
				}
				result.Append(name[i]);
			}
			return result.ToString();
		}
		public Schema CreateSchema() {
			Schema result = null;
			foreach(ModuleBase module in modulesManager.Modules) {
				Schema schema = module.GetSchema();
				if(schema == null) {
					continue;
				}
				if(result == null) {
					// The first schema is cloned, so combining later schemas into it leaves that
					// module's own schema tree unchanged. The result is null when no module has a
					// schema.
					result = new Schema(schema.RootNode.Clone());
				}
				else {
					result.CombineWith(schema);
				}
			}
			return result;
		}
		public static string GetListViewId(Type type) {
			return type.Name + "_ListView";
		}
		public static string GetDetailViewId(Type type) {
			return type.Name + "_DetailView";
		}
		private static string GetCaption(IMemberInfo member) {
			return string.IsNullOrEmpty(member.DisplayName) ? SplitCamelCase(member.Name) : member.DisplayName;
		}
		private static void ApplyCustomAttributes(DictionaryNode node, IEnumerable<CustomAttribute> attributes) {
			foreach(CustomAttribute attribute in attributes) {
				node.SetAttribute(attribute.Name, attribute.Value);
			}
		}
		internal static IList<IMemberInfo> GetVisibleMembers(ITypeInfo typeInfo) {
			List<IMemberInfo> result = new List<IMemberInfo>();
			foreach(IMemberInfo member in typeInfo.Members) {
				if(member.IsVisible && !IsServiceMember(member)) {
					result.Add(member);
				}
			}
			return result;
		}
		// The ORM's own members (session, class info, key, deleted flag) are not shown.
		private static bool IsServiceMember(IMemberInfo member) {
			XafMemberInfo memberInfo = member as XafMemberInfo;
			// Matched on the declaring type's exact namespace. Members declared elsewhere, or not
			// given as XafMemberInfo, count as ordinary members.
			return memberInfo != null && memberInfo.DeclaringType.Namespace == "DevExpress.Xpo";
		}
		private void GenerateClass(DictionaryNode boModel, DictionaryNode views, DictionaryNode navigationItems, ITypeInfo typeInfo) {
			Type type = typeInfo.Type;
			// Keyed by the type's full name, so a second call for the same type reuses its class
			// node.
			DictionaryNode classNode = boModel.GetChildNode("Class", "Name", type.FullName);
			classNode.SetAttribute("Caption", SplitCamelCase(type.Name));
			ImageNameAttribute imageName = typeInfo.FindAttribute<ImageNameAttribute>();
			if(imageName != null) {
				classNode.SetAttribute("ImageName", imageName.ImageName);
			}
			IMemberInfo defaultMember = typeInfo.DefaultMember;
			if(defaultMember != null) {
				classNode.SetAttribute("DefaultProperty", defaultMember.Name);
			}
			classNode.SetAttribute("DefaultListView", GetListViewId(type));
			classNode.SetAttribute("DefaultDetailView", GetDetailViewId(type));
			ApplyCustomAttributes(classNode, typeInfo.FindAttributes<CustomAttribute>());
			IList<IMemberInfo> members = GetVisibleMembers(typeInfo);
			foreach(IMemberInfo member in members) {
				DictionaryNode memberNode = classNode.GetChildNode("Member", "Name", member.Name);
				memberNode.SetAttribute("Caption", GetCaption(member));
				ApplyCustomAttributes(memberNode, member.FindAttributes<CustomAttribute>());
			}
			DictionaryNode listView = views.GetChildNode("ListView", "ID", GetListViewId(type));
			listView.SetAttribute("ClassName", type.FullName);
			listView.SetAttribute("Caption", SplitCamelCase(type.Name));
			DictionaryNode columns = listView.GetChildNode("Columns");
			int index = 0;
			foreach(IMemberInfo member in members) {
				VisibleInListViewAttribute visible = member.FindAttribute<VisibleInListViewAttribute>();
				// Collection members and those marked not visible in list views get no column.
				if(member.IsList || (visible != null && !visible.Value)) {
					continue;
				}
				DictionaryNode column = columns.GetChildNode("ColumnInfo", "ID", member.Name);
				column.SetAttribute("PropertyName", member.Name);
				column.SetAttribute("Caption", GetCaption(member));
				// Index counts only the columns written, so they run 0, 1, 2 and so on with no
				// gaps.
				column.SetAttribute("Index", index++);
			}
			DictionaryNode detailView = views.GetChildNode("DetailView", "ID", GetDetailViewId(type));
			detailView.SetAttribute("ClassName", type.FullName);
			detailView.SetAttribute("Caption", SplitCamelCase(type.Name));
			DictionaryNode items = detailView.GetChildNode("Items");
			foreach(IMemberInfo member in members) {
				VisibleInDetailViewAttribute visible = member.FindAttribute<VisibleInDetailViewAttribute>();
				if(visible != null && !visible.Value) {
					continue;
				}
				DictionaryNode item = items.GetChildNode("PropertyEditor", "ID", member.Name);
				item.SetAttribute("PropertyName", member.Name);
				item.SetAttribute("Caption", GetCaption(member));
			}
			// One main group with the simple items, then a group per list.
			DictionaryNode layout = detailView.GetChildNode("Layout");
			DictionaryNode mainGroup = layout.GetChildNode("LayoutGroup", "ID", "Main");
			int itemIndex = 0;
			int groupIndex = 1;
			// Reads back the detail view's items node. Items already there from earlier calls are
			// laid out too, each matched to a member through its PropertyName.
			foreach(DictionaryNode item in items.ChildNodes) {
				IMemberInfo member = typeInfo.FindMember(item.GetAttributeValue("PropertyName"));
				if(member != null && member.IsList) {
					// Example: a list member "Orders" gets group "Orders_Group" with Index 1 and
					// its caption shown. The layout item inside hides its own caption, since the
					// group already shows it.
					DictionaryNode group = layout.GetChildNode("LayoutGroup", "ID", item.GetAttributeValue("ID") + "_Group");
					group.SetAttribute("Index", groupIndex++);
					group.SetAttribute("Caption", item.GetAttributeValue("Caption"));
					group.SetAttribute("ShowCaption", true);
					DictionaryNode listItem = group.GetChildNode("LayoutItem", "ID", item.GetAttributeValue("ID"));
					listItem.SetAttribute("ShowCaption", false);
				}
				else {
					mainGroup.GetChildNode("LayoutItem", "ID", item.GetAttributeValue("ID")).SetAttribute("Index", itemIndex++);
				}
			}
			// The main group sorts ahead of the list groups, which are numbered from 1.
			mainGroup.SetAttribute("Index", 0);
			NavigationItemAttribute navigationItem = typeInfo.FindAttribute<NavigationItemAttribute>();
			if(typeInfo.FindAttribute<DefaultClassOptionsAttribute>() != null || (navigationItem != null && navigationItem.IsNavigationItem)) {
				// With a GroupName, the item goes under
				// NavigationItems/Items/Item[ID=group]/Items; otherwise it goes straight under
				// NavigationItems/Items.
				DictionaryNode group = navigationItem != null && !string.IsNullOrEmpty(navigationItem.GroupName) ? navigationItems.GetChildNode("Items").GetChildNode("Item", "ID", navigationItem.GroupName) : navigationItems;
				DictionaryNode item = group.GetChildNode("Items").GetChildNode("Item", "ID", type.Name);
				item.SetAttribute("ViewID", GetListViewId(type));
				item.SetAttribute("Caption", SplitCamelCase(type.Name));
				if(imageName != null) {
					item.SetAttribute("ImageName", imageName.ImageName);
				}
			}
		}
		public void AddClass(Dictionary model, ITypeInfo typeInfo) {
			DictionaryNode root = model.RootNode;
			GenerateClass(root.GetChildNode("BOModel"), root.GetChildNode("Views"), root.GetChildNode("NavigationItems"), typeInfo);
		}
		private void GenerateActions(DictionaryNode actionDesign, Dictionary model) {
			DictionaryNode actionsNode = actionDesign.GetChildNode("Actions");
			DictionaryNode containersNode = actionDesign.GetChildNode("ActionContainers");
			foreach(Type controllerType in modulesManager.ControllerTypes) {
				// Each controller type needs a public parameterless constructor. The instance is
				// disposed once its actions are recorded and its UpdateModel has run.
				using(Controller controller = (Controller)Activator.CreateInstance(controllerType)) {
					foreach(ActionBase action in controller.Actions) {
						DictionaryNode actionNode = actionsNode.GetChildNode("Action", "ID", action.Id);
						actionNode.SetAttribute("Caption", action.Caption);
						actionNode.SetAttribute("Category", action.Category);
						if(!string.IsNullOrEmpty(action.ImageName)) {
							actionNode.SetAttribute("ImageName", action.ImageName);
						}
						if(!string.IsNullOrEmpty(action.ToolTip)) {
							actionNode.SetAttribute("ToolTip", action.ToolTip);
						}
						// An action's container is named by its Category. The ActionLink is keyed
						// by ActionID, so it is added only once.
						containersNode.GetChildNode("ActionContainer", "ID", action.Category).GetChildNode("ActionLink", "ActionID", action.Id);
					}
					// Runs after this controller's own actions are written, but before later
					// controllers and before the modules.
					controller.UpdateModel(model);
				}
			}
		}
		public Dictionary GenerateModel(string title) {
			Dictionary model = new Dictionary(CreateSchema());
			DictionaryNode root = model.RootNode;
			root.SetAttribute("Title", title);
			DictionaryNode boModel = root.GetChildNode("BOModel");
			DictionaryNode views = root.GetChildNode("Views");
			DictionaryNode navigationItems = root.GetChildNode("NavigationItems");
			foreach(Type type in modulesManager.BusinessClasses) {
				GenerateClass(boModel, views, navigationItems, typesInfo.FindTypeInfo(type));
			}
			GenerateActions(root.GetChildNode("ActionDesign"), model);
			foreach(ModuleBase module in modulesManager.Modules) {
				// Modules run last, in the manager's order, so they see and can change every
				// generated node.
				module.UpdateModel(model);
			}
			return model;
		}
	}
}
