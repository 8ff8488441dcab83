/*
 * Gives typed access to the ribbon layout stored in the application model as a tree of dictionary
 * nodes: RibbonTemplates holds Template nodes, which hold PageCategory, Page, PageGroup and
 * finally Item nodes. Each wrapper reads and writes attributes directly on its node, so changes
 * land in the model at once. At each level, Add methods create a child node, set its ID and attach
 * it. Find methods look a child up by element name and ID and return null when none matches, and
 * list properties wrap all children of the next level. Items tie the layout to actions through
 * their ActionID.
 */
using System;
using DevExpress.ExpressApp.NodeWrappers;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.RibbonUI.Win {
	/// <summary>
	/// Supplies the ID, Caption and Index attributes for every level below RibbonTemplates. Apart
	/// from the node, the wrapper keeps no state.
	/// </summary>
	public abstract class RibbonInfoNodeWrapperBase : NodeWrapper {
		public const string IdAttribute = "ID";
		public const string CaptionAttribute = "Caption";
		public const string IndexAttribute = "Index";
		public RibbonInfoNodeWrapperBase(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue(IdAttribute); }
			set { Node.SetAttribute(IdAttribute, value); }
		}
		public string Caption {
			get { return Node.GetAttributeValue(CaptionAttribute); }
			set { Node.SetAttribute(CaptionAttribute, value); }
		}
		public int Index {
			get { return Node.GetAttributeIntValue(IndexAttribute); }
			set { Node.SetAttribute(IndexAttribute, value); }
		}
	}
	public class RibbonTemplatesInfoNodeWrapper : NodeWrapper {
		public const string NodeName = "RibbonTemplates";
		/// <summary>
		/// The parameterless constructor creates a new node that this class does not attach to any
		/// parent itself.
		/// </summary>
		public RibbonTemplatesInfoNodeWrapper() : base(new DictionaryNode(NodeName)) { }
		public RibbonTemplatesInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public TemplateInfoNodeWrapper AddTemplate(string templateId) {
			TemplateInfoNodeWrapper template = new TemplateInfoNodeWrapper();
			template.Id = templateId;
			Node.AddChildNode(template.Node);
			return template;
		}
		/// <summary>
		/// Attaches an already built template node as it is, without setting its ID, unlike the
		/// overload above.
		/// </summary>
		public TemplateInfoNodeWrapper AddTemplate(TemplateInfoNodeWrapper template) {
			Node.AddChildNode(template.Node);
			return template;
		}
		public TemplateInfoNodeWrapper FindTemplate(string templateId) {
			// This class does not derive from the base wrapper, so the ID attribute name is taken
			// from it explicitly.
			DictionaryNode childNode = Node.FindChildNode(TemplateInfoNodeWrapper.NodeName, RibbonInfoNodeWrapperBase.IdAttribute, templateId);
			if(childNode != null) {
				return new TemplateInfoNodeWrapper(childNode);
			}
			return null;
		}
		public IList<TemplateInfoNodeWrapper> Templates {
			get { return base.GetChildWrappers<TemplateInfoNodeWrapper>(TemplateInfoNodeWrapper.NodeName); }
		}
	}
	public class TemplateInfoNodeWrapper : RibbonInfoNodeWrapperBase {
		public const string NodeName = "Template";
		public TemplateInfoNodeWrapper() : base(new DictionaryNode(NodeName)) { }
		public TemplateInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public PageCategoryInfoNodeWrapper AddPageCategory(string pageCategoryId) {
			PageCategoryInfoNodeWrapper pageCategory = new PageCategoryInfoNodeWrapper();
			pageCategory.Id = pageCategoryId;
			// Caption starts equal to the ID, so a category added as "Main" also shows "Main"
			// until a caption is set. Pages and page groups follow the same rule, while templates
			// and items get no caption.
			pageCategory.Caption = pageCategoryId;
			Node.AddChildNode(pageCategory.Node);
			return pageCategory;
		}
		public PageCategoryInfoNodeWrapper FindPageCategory(string pageCategoryId) {
			DictionaryNode childNode = Node.FindChildNode(PageCategoryInfoNodeWrapper.NodeName, IdAttribute, pageCategoryId);
			if(childNode != null) {
				return new PageCategoryInfoNodeWrapper(childNode);
			} 
			return null;
		}
		public IList<PageCategoryInfoNodeWrapper> PageCategories {
			get { return base.GetChildWrappers<PageCategoryInfoNodeWrapper>(PageCategoryInfoNodeWrapper.NodeName); }
		}
		/// <summary>
		/// Walks categories, pages, groups and items depth first and returns on the first item
		/// whose ActionID equals the argument. An empty layout or no match gives false.
		/// </summary>
		public bool HasAction(string actionId) {
			foreach(PageCategoryInfoNodeWrapper category in PageCategories) {
				foreach(PageInfoNodeWrapper page in category.Pages) {
					foreach(PageGroupInfoNodeWrapper group in page.PageGroups) {
						foreach(ItemInfoNodeWrapper item in group.Items) {
							// String == is an ordinal, case-sensitive comparison, so "Save" and
							// "save" do not match.
							if(item.ActionId == actionId) {
								return true;
							}
						}
					}
				}
			}
			return false;
		}
	}
	public class PageCategoryInfoNodeWrapper :	RibbonInfoNodeWrapperBase {
		public const string NodeName = "PageCategory";
		public const string ColorAttribute = "Color";
		public const string DefaultPageCategoryId = "Default";
		public PageCategoryInfoNodeWrapper() : base(new DictionaryNode(NodeName)) { }
		public PageCategoryInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public PageInfoNodeWrapper AddPage(string pageId) {
			PageInfoNodeWrapper page = new PageInfoNodeWrapper();
			page.Id = pageId;
			page.Caption = pageId;
			Node.AddChildNode(page.Node);
			return page;
		}
		public PageInfoNodeWrapper FindPage(string pageId) {
			DictionaryNode childNode = Node.FindChildNode(PageInfoNodeWrapper.NodeName, IdAttribute, pageId);
			if(childNode != null) {
				return new PageInfoNodeWrapper(childNode);
			} else {
				return null;
			}
		}
		public IList<PageInfoNodeWrapper> Pages {
			get { return base.GetChildWrappers<PageInfoNodeWrapper>(PageInfoNodeWrapper.NodeName); }
		}
		public System.Drawing.KnownColor Color {
			// A category without a Color attribute reads as White. Writing stores the enum member
			// name, for example "Red".
			get { return Node.GetAttributeEnumValue<System.Drawing.KnownColor>(ColorAttribute, System.Drawing.KnownColor.White); }
			set { Node.SetAttribute(ColorAttribute, value.ToString()); }
		}
	}
	public class PageInfoNodeWrapper : RibbonInfoNodeWrapperBase {
		public const string NodeName = "Page";
		public const string RestPageId = "Miscellaneous";
		public PageInfoNodeWrapper() : base(new DictionaryNode(NodeName)) { }
		public PageInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public PageGroupInfoNodeWrapper AddPageGroup(string pageGroupId) {
			PageGroupInfoNodeWrapper pageGroup = new PageGroupInfoNodeWrapper();
			pageGroup.Id = pageGroupId;
			pageGroup.Caption = pageGroupId;
			Node.AddChildNode(pageGroup.Node);
			return pageGroup;
		}
		public PageGroupInfoNodeWrapper FindPageGroup(string pageGroupId) {
			DictionaryNode childNode = Node.FindChildNode(PageGroupInfoNodeWrapper.NodeName, IdAttribute, pageGroupId);
			if(childNode != null) {
				return new PageGroupInfoNodeWrapper(childNode);
			} else {
				return null;
			}
		}
		public IList<PageGroupInfoNodeWrapper> PageGroups {
			get { return base.GetChildWrappers<PageGroupInfoNodeWrapper>(PageGroupInfoNodeWrapper.NodeName); }
		}
	}
	public class PageGroupInfoNodeWrapper : RibbonInfoNodeWrapperBase {
		public const string NodeName = "PageGroup";
		public const string RestPageGroupId = "Miscellaneous";
		public const string RestCategoriesAttribute = "RestCategories";
		public const string ImageNameAttribute = "ImageName";
		public PageGroupInfoNodeWrapper() : base(new DictionaryNode(NodeName)) { }
		public PageGroupInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public ItemInfoNodeWrapper AddItem(string itemId) {
			ItemInfoNodeWrapper item = new ItemInfoNodeWrapper();
			item.Id = itemId;
			Node.AddChildNode(item.Node);
			return item;
		}
		public ItemInfoNodeWrapper AddItem() {
			// Numbers a new item by count plus one: with two items already present, it gets ID
			// Item3 and Index 3.
			int newIndex = Items.Count + 1;
			string newItemId = "Item" + newIndex.ToString();
			ItemInfoNodeWrapper item = AddItem(newItemId);
			item.Index = newIndex;
			return item;
		}
		public ItemInfoNodeWrapper FindItem(string itemId) {
			DictionaryNode childNode = Node.FindChildNode(ItemInfoNodeWrapper.NodeName, IdAttribute, itemId);
			if(childNode != null) {
				return new ItemInfoNodeWrapper(childNode);
			} 
			return null;
		}
		public IList<ItemInfoNodeWrapper> Items {
			get { return base.GetChildWrappers<ItemInfoNodeWrapper>(ItemInfoNodeWrapper.NodeName); }
		}
		public string RestCategories {
			get { return Node.GetAttributeValue(RestCategoriesAttribute); }
			set { Node.SetAttribute(RestCategoriesAttribute, value); }
		}
		public string ImageName {
			get { return Node.GetAttributeValue(ImageNameAttribute); }
			set { Node.SetAttribute(ImageNameAttribute, value); }
		}
	}
	public class ItemInfoNodeWrapper : RibbonInfoNodeWrapperBase {
		public const string NodeName = "Item";
		public const string ActionIdAttributeName = "ActionID";
		public const string RibbonStyleAttributeName = "RibbonStyle";
		public const string BeginGroupAttributeName = "BeginGroup";
		public const string ItemBuilderTypeNameAttributeName = "ItemBuilderTypeName";
		public ItemInfoNodeWrapper() : base(new DictionaryNode(NodeName)) { }
		public ItemInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string ActionId {
			get { return Node.GetAttributeValue(ActionIdAttributeName); }
			set { Node.SetAttribute(ActionIdAttributeName, value); }
		}
		public DevExpress.XtraBars.Ribbon.RibbonItemStyles RibbonStyle {
			// A missing RibbonStyle falls back to the Default item style, and the value is stored
			// as its enum name.
			get { return Node.GetAttributeEnumValue<DevExpress.XtraBars.Ribbon.RibbonItemStyles>(RibbonStyleAttributeName, DevExpress.XtraBars.Ribbon.RibbonItemStyles.Default); }
			set { Node.SetAttribute(RibbonStyleAttributeName, value.ToString()); }
		}
		public bool BeginGroup {
			// BeginGroup reads as false when the attribute is absent.
			get { return Node.GetAttributeBoolValue(BeginGroupAttributeName, false); }
			set { Node.SetAttribute(BeginGroupAttributeName, value); }
		}
		public string ItemBuilderTypeName {
			get { return Node.GetAttributeValue(ItemBuilderTypeNameAttributeName); }
			set { Node.SetAttribute(ItemBuilderTypeNameAttributeName, value); }
		}
		public bool HasItemBuilder {
			// A null or empty type name both count as no builder.
			get { return !string.IsNullOrEmpty(ItemBuilderTypeName); }
		}
	}
}
