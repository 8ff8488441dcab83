/*
 * Delegates and argument classes for the data controller's events: custom summaries and whether
 * they exist, deleting and editing rows, selection changes and moves of the focused row. Each
 * argument object takes its values in its constructor and keeps them. Cancel, Exists and
 * TotalValue are the only properties a handler can set. The focused-row arguments keep the
 * DataController, so NewRow looks up the row object only when it is read.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace DevExpress.AgData {
	public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);
	public delegate void CustomSummaryExistEventHandler(object sender, CustomSummaryExistEventArgs e);
	public delegate void RowDeletingEventHandler(object sender, RowDeletingEventArgs e);
	public delegate void RowDeletedEventHandler(object sender, RowDeletedEventArgs e);
	public delegate void RowEditingEventHandler(object sender, RowEditingEventArgs e);
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
	public delegate void FocusedRowChangingEventHandler(object sender, FocusedRowChangingEventArgs e);
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
	/// <summary>
	/// A custom summary: the handler reads Rows (the row objects of the group, or all rows for a
	/// total) and sets TotalValue.
	/// </summary>
	public class CustomSummaryEventArgs : EventArgs {
		public CustomSummaryEventArgs(GroupRowInfo groupRow, SummaryItem item, IList rows) {
			GroupRow = groupRow;
			Item = item;
			Rows = rows;
		}
		public GroupRowInfo GroupRow { get; private set; }
		public SummaryItem Item { get; private set; }
		/// <summary>
		/// Null when the summary has no column, as for Count without a column; reads Item, so Item
		/// must not be null here.
		/// </summary>
		public string FieldName { get { return Item.Column != null ? Item.Column.Name : null; } }
		/// <summary>
		/// A null GroupRow marks the total summary over all rows, and GroupLevel is then -1.
		/// </summary>
		public bool IsTotalSummary { get { return GroupRow == null; } }
		public int GroupLevel { get { return GroupRow != null ? GroupRow.Level : -1; } }
		public IList Rows { get; private set; }
		public object TotalValue { get; set; }
	}
	public class CustomSummaryExistEventArgs : EventArgs {
		public CustomSummaryExistEventArgs(GroupRowInfo groupRow, object item) {
			GroupRow = groupRow;
			Item = item;
			// Exists starts true, so the summary counts as present unless a handler sets it to
			// false.
			Exists = true;
		}
		public GroupRowInfo GroupRow { get; private set; }
		public int GroupLevel { get { return GroupRow != null ? GroupRow.Level : -1; } }
		public object Item { get; private set; }
		public bool Exists { get; set; }
	}
	public class RowDeletingEventArgs : EventArgs {
		public RowDeletingEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; }
		public int ListSourceRow { get; private set; }
		public bool Cancel { get; set; }
	}
	public class RowDeletedEventArgs : EventArgs {
		public RowDeletedEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; }
		public int ListSourceRow { get; private set; }
	}
	public class RowEditingEventArgs : EventArgs {
		public RowEditingEventArgs(int rowHandle, int listIndex, object rowObject) {
			RowHandle = rowHandle;
			ListIndex = listIndex;
			RowObject = rowObject;
		}
		public int RowHandle { get; private set; }
		public int ListIndex { get; private set; }
		public object RowObject { get; private set; }
		public bool Cancel { get; set; }
	}
	public class SelectionChangedEventArgs : EventArgs {
		/// <summary>
		/// SelectionController raises this with Add, Replace or Remove for one controller row; its
		/// Clear raises one Remove for each row that was selected.
		/// </summary>
		public SelectionChangedEventArgs(NotifyCollectionChangedAction action, int controllerRow) {
			Action = action;
			ControllerRow = controllerRow;
		}
		public NotifyCollectionChangedAction Action { get; private set; }
		public int ControllerRow { get; private set; }
	}
	public class FocusedRowChangedEventArgs : EventArgs {
		public FocusedRowChangedEventArgs(DataController dataController, int oldControllerRow, int newControllerRow, int oldVisibleIndex, int newVisibleIndex) {
			DataController = dataController;
			OldControllerRow = oldControllerRow;
			NewControllerRow = newControllerRow;
			OldVisibleIndex = oldVisibleIndex;
			NewVisibleIndex = newVisibleIndex;
		}
		/// <summary>
		/// Protected, so only derived classes see the controller; it is kept so NewRow can look up
		/// the row object.
		/// </summary>
		protected DataController DataController { get; private set; }
		public int OldControllerRow { get; private set; }
		public int NewControllerRow { get; private set; }
		public int OldVisibleIndex { get; private set; }
		public int NewVisibleIndex { get; private set; }
		/// <summary>
		/// Calls the controller on each read, so the object returned depends on the data at the
		/// time of reading, not on when these arguments were built.
		/// </summary>
		public object NewRow { get { return DataController.GetRowValue(NewControllerRow); } }
	}
	/// <summary>
	/// Inherits the old and new rows and visible indexes and adds Cancel; being derived, it can be
	/// passed wherever the changed-event arguments are expected.
	/// </summary>
	public class FocusedRowChangingEventArgs : FocusedRowChangedEventArgs {
		public FocusedRowChangingEventArgs(DataController dataController, int oldControllerRow, int newControllerRow, int oldVisibleIndex, int newVisibleIndex)
			: base(dataController, oldControllerRow, newControllerRow, oldVisibleIndex, newVisibleIndex) {
		}
		public bool Cancel { get; set; }
	}
}
