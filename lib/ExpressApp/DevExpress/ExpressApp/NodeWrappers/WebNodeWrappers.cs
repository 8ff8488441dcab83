/*
 * Adds to the model wrappers the attributes that list and detail views read: captions, bool
 * captions and images, column width, order, sorting, grouping and summaries, and the type a view
 * shows. Each value is read straight from a node attribute, with a default when the attribute is
 * absent; the only writes are Caption and Width. ColumnsInfoNodeWrapper.SortedItems builds the
 * list of shown columns from their Index attributes.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.ExpressApp.DC;
using DevExpress.XtraGrid;

namespace DevExpress.ExpressApp.NodeWrappers {
	public partial class NodeWrapper {
		public string Caption {
			get { return node.GetAttributeValue("Caption"); }
			set { node.SetAttribute("Caption", value); }
		}
		public string CaptionForFalse {
			get { return node.GetAttributeValue("CaptionForFalse"); }
		}
		public string CaptionForTrue {
			get { return node.GetAttributeValue("CaptionForTrue"); }
		}
		public bool IsDefinedBoolCaption {
			// True only when both captions are non-empty; one alone does not count.
			get { return !String.IsNullOrEmpty(CaptionForFalse) && !String.IsNullOrEmpty(CaptionForTrue); }
		}
		public bool ImmediatePostData {
			get { return node.GetAttributeBoolValue("ImmediatePostData", false); }
		}
		public int RowCount {
			get { return node.GetAttributeIntValue("RowCount", 0); }
		}
	}
	public partial class ApplicationNodeWrapper {
		public ApplicationNodeWrapper(DictionaryNode rootNode) : base(rootNode) {
			// Takes the dictionary from the node, so a wrapper made from a root node carries the
			// same Dictionary as one made from the Dictionary itself.
			dictionary = rootNode.Dictionary;
		}
	}
	public partial class BOModelNodeWrapper {
		public ClassInfoNodeWrapper FindClassByName(string name) {
			// Looks up by the class name as stored in the model, while FindClassByType starts from
			// a Type.
			DictionaryNode classNode = Node.FindChildNode(ClassInfoNodeWrapper.NodeName, DictionaryNode.NameAttribute, name);
			return classNode == null ? null : new ClassInfoNodeWrapper(classNode);
		}
	}
	public class BaseViewInfoNodeWrapper : NodeWrapper {
		public BaseViewInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string Id {
			get { return Node.GetAttributeValue("ID"); }
		}
		public ITypeInfo BusinessObjectTypeInfo {
			// Resolves the ClassName attribute through the global XafTypesInfo.Instance; when no
			// type info matches, this and BusinessObjectType are both null.
			get { return XafTypesInfo.Instance.FindTypeInfo(Node.GetAttributeValue("ClassName")); }
		}
		public Type BusinessObjectType {
			get {
				ITypeInfo typeInfo = BusinessObjectTypeInfo;
				return typeInfo == null ? null : typeInfo.Type;
			}
		}
	}
	public partial class ListViewInfoNodeWrapper {
		public bool IsFooterVisible {
			get { return Node.GetAttributeBoolValue("IsFooterVisible", false); }
		}
		public static implicit operator DictionaryNode(ListViewInfoNodeWrapper wrapper) {
			// A null wrapper converts to a null node instead of throwing.
			return wrapper == null ? null : wrapper.Node;
		}
	}
	public partial class ColumnInfoNodeWrapper {
		public string LookupPropertyName {
			get { return Node.GetAttributeValue("LookupProperty"); }
		}
		public string DisplayFormat {
			get { return Node.GetAttributeValue("DisplayFormat"); }
		}
		public int Width {
			get { return Node.GetAttributeIntValue("Width", 0); }
			set { Node.SetAttribute("Width", value); }
		}
		/// <summary>
		/// The column's place among the shown columns (its Index attribute); -1 when hidden.
		/// </summary>
		public int VisibleIndex {
			// An absent Index attribute reads as 0, so such a column counts as shown.
			get { return Node.GetAttributeIntValue("Index", 0); }
		}
		public int SortIndex {
			// An absent SortIndex, like an absent GroupIndex, reads as -1.
			get { return Node.GetAttributeIntValue("SortIndex", -1); }
		}
		public ColumnSortOrder SortOrder {
			get { return Node.GetAttributeEnumValue("SortOrder", ColumnSortOrder.None); }
		}
		public int GroupIndex {
			get { return Node.GetAttributeIntValue("GroupIndex", -1); }
		}
		public ColumnGroupInterval GroupInterval {
			get { return Node.GetAttributeEnumValue("GroupInterval", ColumnGroupInterval.Default); }
		}
		public SummaryItemType SummaryType {
			get { return Node.GetAttributeEnumValue("SummaryType", SummaryItemType.None); }
		}
		public bool IsPassword {
			get { return Node.GetAttributeBoolValue("IsPassword", false); }
		}
		public string ImageForFalse {
			get { return Node.GetAttributeValue("ImageForFalse"); }
		}
		public string ImageForTrue {
			get { return Node.GetAttributeValue("ImageForTrue"); }
		}
		public bool IsDefinedBoolImages {
			get { return !String.IsNullOrEmpty(ImageForFalse) && !String.IsNullOrEmpty(ImageForTrue); }
		}
	}
	public partial class ColumnsInfoNodeWrapper {
		/// <summary>
		/// The shown columns (Index 0 or more) in Index order.
		/// </summary>
		public IList<ColumnInfoNodeWrapper> SortedItems {
			get {
				// Copied so the original document order stays available for breaking ties.
				List<ColumnInfoNodeWrapper> items = new List<ColumnInfoNodeWrapper>(Items);
				List<ColumnInfoNodeWrapper> result = items.FindAll(item => item.VisibleIndex >= 0);
				result.Sort(delegate(ColumnInfoNodeWrapper a, ColumnInfoNodeWrapper b) {
					int compare = a.VisibleIndex.CompareTo(b.VisibleIndex);
					// Equal Index values keep document order, which List.Sort alone does not
					// promise: columns A (Index 1), B (0), C (-1) and D (1) give B, A, D, with C
					// left out.
					return compare != 0 ? compare : items.IndexOf(a).CompareTo(items.IndexOf(b));
				});
				return result;
			}
		}
	}
	public class DetailViewItemInfoNodeWrapper : NodeWrapper {
		public DetailViewItemInfoNodeWrapper(DictionaryNode node) : base(node) { }
		public string PropertyName {
			get { return Node.GetAttributeValue("PropertyName"); }
		}
	}
}
