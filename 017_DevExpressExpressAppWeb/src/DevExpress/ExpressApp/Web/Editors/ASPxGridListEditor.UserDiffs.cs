using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.Web.ASPxGridView;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// The user's grid settings (the sorting) kept as changes of the list view's model.
	/// </summary>
	public partial class ASPxGridListEditor : ISupportUserDiffsStore {
		DictionaryNode userModel;
		// The model the grid is made from: the view's model with the user's changes, once given.
		ListViewInfoNodeWrapper UserModel {
			get { return userModel != null ? new ListViewInfoNodeWrapper(userModel) : Model; }
		}
		// A column the view's model no longer has (its settings were stored before) is left out.
		public void SetModelWithUserDiffs(DictionaryNode model) {
			DictionaryNode columns = model.FindChildNode("Columns");
			DictionaryNode modelColumns = Info.FindChildNode("Columns");
			if(columns != null) {
				foreach(DictionaryNode column in new System.Collections.Generic.List<DictionaryNode>(columns.ChildNodes)) {
					if(modelColumns == null || modelColumns.FindChildNode("ColumnInfo", "ID", column.GetAttributeValue("ID")) == null) {
						columns.RemoveChildNode(column);
					}
				}
			}
			userModel = model;
		}
		// Each column's sort index and order as they are in the grid.
		public DictionaryNode GetUserDiffs(object control) {
			DictionaryNode result = new DictionaryNode(Info.Name);
			result.SetAttribute("ID", Info.GetAttributeValue("ID"));
			DictionaryNode columns = result.AddChildNode("Columns");
			foreach(GridViewColumn column in ((ASPxGridControl)control).Columns) {
				GridViewDataTextColumnWithInfo dataColumn = column as GridViewDataTextColumnWithInfo;
				if(dataColumn != null) {
					DictionaryNode columnNode = columns.AddChildNode("ColumnInfo");
					columnNode.SetAttribute("ID", dataColumn.Info.Node.GetAttributeValue("ID"));
					columnNode.SetAttribute("SortIndex", dataColumn.SortIndex);
					columnNode.SetAttribute("SortOrder", dataColumn.SortOrder.ToString());
				}
			}
			return result;
		}
	}
}
