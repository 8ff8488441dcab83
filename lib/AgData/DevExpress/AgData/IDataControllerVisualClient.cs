/*
 * Declares the callbacks a data controller makes to the control that shows its rows; the
 * controller may have no client, as SelectionController checks VisualClient for null first.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.AgData {
	/// <summary>
	/// What the data controller asks of and tells the control that shows its rows.
	/// </summary>
	public interface IDataControllerVisualClient {
		void OnDataSourceChanging();
		void OnBeforeRefresh();
		void UpdateLayout();
		bool RowDeleting(int listSourceRow);
		void RowDeleted(int listSourceRow);
		object CalcCustomSummary(object sender, CustomSummaryEventArgs summaryCalculateArgs);
		bool IsCustomSummaryExists(GroupRowInfo groupRow, SummaryItem summaryItem);
		bool RowEditing(int controllerRow);
		void RowEdited(int controllerRow, Dictionary<DataColumn, object> savedValues, bool cancel);
		/// <summary>
		/// SelectionController calls this once per row whose selection changes, with Add, Remove or
		/// Replace; Clear empties the set first and then reports each removed row.
		/// </summary>
		void SelectionChanged(SelectionChangedEventArgs e);
		bool FocusedRowChanging(int oldControllerRow, int newControllerRow);
		void FocusedRowChanged(int oldControllerRow, int newControllerRow);
	}
}
