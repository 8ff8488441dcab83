/*
 * Declares the grid's shared types: delegate shapes for before-collection-changed and editor-value
 * callbacks, visual-state enums for column headers, rows and cells, focus and data-preview modes,
 * and the contract a column uses to reach the grid that owns it. Through that contract a column
 * asks the owner to sort, group, ungroup, resize or open an editor for it, and reports changes to
 * its width, visibility, cell style, template, field name, filter or edit settings. The owner also
 * answers layout questions such as indent and header width, and exposes Allow* flags a column can
 * check before starting an operation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgData;
using DevExpress.AgEditors;

namespace DevExpress.AgDataGrid {
	public delegate void AgDataGridObservableCollectionBeforeCollectionChangedEventHandler(object sender, AgDataGridObservableCollectionBeforeCollectionChangedEventArgs e);
	public delegate void CellEditorValueChanged(FrameworkElement editor, object value);

	public enum AgDataGridColumnHeaderState {
		Normal,
		MouseOver,
		Pressed,		
	}
	public enum AgDataGridRowState {
		Normal,
		NormalAlternative,
		MouseOver,
		Focused,
		Selected,
		SelectedFocused,
	}
	public enum AgDataGridCellState {
		Normal,
		Focused,
		FocusedRowFocused,
		FocusedRow,
		SelectedFocusedRow,
		Edit,
		Selected,
		SelectedFocused,
		SelectedFocusedRowFocused,
	}
	public enum DataGridFocusMode {
		None,
		Row,
		RowAndCell,
		Cell,
	}
	public enum DataPreviewVisibility {
		Collapsed,
		ForFocusedRow,
		ForAllRows,
	}

	public enum AgDataGridRowType { Data, Group }
	/// <summary>
	/// Sorting has two entry points: one places the column at a position in the sort sequence, the
	/// other sets an explicit sort direction.
	/// </summary>
	public interface IAgDataGridColumnOwner {
		void SortBy(AgDataGridColumn column, int sortIndex);
		void SortBy(AgDataGridColumn column, DevExpress.AgData.ColumnSortOrder sortOrder);
		void GroupBy(AgDataGridColumn column, int groupIndex);
		void Ungroup(AgDataGridColumn column, int newVisibleIndex);
		void ChangeSortOnClick(AgDataGridColumn column);
		
		int ColumnIndexOf(AgDataGridColumn column);
		void OnColumnWidthChanged(AgDataGridColumn column);
		void OnColumnVisibilityChanged(AgDataGridColumn column);
		bool IsInsideHeaderPanel(double x);
		double ColumnIndent(AgDataGridColumn column);
		double GetColumnHeaderWidth(AgDataGridColumn column);
		void ChangeColumnWidthOnResize(AgDataGridColumn column, double newWidth);
		void OnColumnCellStyleChanged(AgDataGridColumn column);
		void OnColumnCellTemplateChanged(AgDataGridColumn column);

		/// <summary>
		/// Totals and group summaries are keyed by field name rather than by column object, so
		/// getters and setters take the field's string name.
		/// </summary>
		List<SummaryItemType> GetTotalList(string fieldName);
		void SetTotalList(string FieldName, List<SummaryItemType> value);
		List<SummaryItemType> GetSummaryList(string fieldName);
		void SetSummaryList(string FieldName, List<SummaryItemType> value);
		bool ColumnsAutoWidth { get; set; }
		Style GetColumnHeaderStyle(AgDataGridColumnHeaderState state);
		FrameworkElement DragArrows { get; }
		bool IsSortingAllowed(AgDataGridColumn column);
		/// <summary>
		/// Cell is identified by column plus row handle; the boolean result tells the caller
		/// whether an editor was actually activated.
		/// </summary>
		bool ActivateEditor(AgDataGridColumn column, int rowHandle, object initialEditValue);
		bool IsEditorShown { get; }

    bool AllowColumnSorting { get; }
    bool AllowColumnGrouping { get; }
    bool AllowColumnResizing { get; }
    bool AllowColumnMoving { get; }
    bool AllowColumnFiltering { get; }
    bool AllowEditing { get; }
    void EndEdit();
    bool CanStartEdit { get; }
    Style TotalCellStyle { get; }
    
    List<object> GetFilterItems(String columnName);
    void FilterChanged();
    void FieldNameChanged();
    void EditSettingsChanged();
    System.Type GetColumnDataType(AgDataGridColumn column);
    InplaceEditHorizontalContentAlignment GetColumnDefaultHorizontalContentAlignment(AgDataGridColumn column);
    FilterHelper FilterHelper { get; }
    Style AutoFilterRowCellStyle { get; }
	}
}
