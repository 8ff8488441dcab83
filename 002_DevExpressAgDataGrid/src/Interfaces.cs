/*
 * Declares the contracts through which grid rows, row controllers, selection, filter boxes,
 * drag-and-drop, resizing and column auto-width reach the object that owns them, plus shared event
 * handler delegates and small enums. Rows are addressed by an int handle, while display order uses
 * a separate visible index that IRowsControllerOwner and ISelectionOwner convert between. Public
 * contracts sit in DevExpress.AgDataGrid; layout, drag, sizing and selection contracts sit in the
 * Internal namespace.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgDataGrid.Internal;
using DevExpress.AgData;

namespace DevExpress.AgDataGrid
{
    /// <summary>
    /// Supplies a grid row with its data, state flags and templates; the per-row queries take an
    /// int row handle rather than a row object.
    /// </summary>
    public interface IAgDataGridRowOwner
    {
        PanelColumnElementsBuilderBase CreateElementsBuilder(AgDataGridRow row, Panel cellsPanel);

        /// <summary>
        /// cachedCellValue is passed by ref, so an implementation can read the caller's previous
        /// value and also assign a new one that the caller then sees.
        /// </summary>
        AgDataGridCellData GetCellValue(int rowHandle, string columnName, ref AgDataGridCellData cachedCellValue);
        object GetRowDataContext(int rowHandle);

        bool IsPreviewRow(int handle);
        bool IsPreviewAnimationBlocked { get; }
        DataTemplate PreviewTemplate { get; }


        int GetLevel(int rowHandle);
        bool IsFocused(int rowHandle);
        bool IsMouseOver(int rowHandle);
        bool IsRowExpanded(int rowHandle);
        void ChangeExpandState(int rowHandle);
        bool IsSelected(int rowHandle);
        /// <summary>
        /// Overload for cell-level selection: the first form asks about the whole row, this one
        /// about one column within it.
        /// </summary>
        bool IsSelected(int rowHandle, AgDataGridColumn column);

        double CalculatedRowWidth { get; }
        double CalculatedGroupRowWidth { get; }

        AgDataGridColumn FocusedColumn { get; }
        bool ChangeOddRowsAppearance { get; }

        /// <summary>
        /// PreviewVisibility is the only settable member of this interface; every other property is
        /// read-only.
        /// </summary>
        DataPreviewVisibility PreviewVisibility { get; set; }

        void RaisePreviewNewRowEvents(AgDataGridRow row, int newRow);
        void RaisePreviewOldRowEvents(AgDataGridRow row, int oldRow);

        void UpdateVerticalScrollBar();

        void ApplyCellStyle(AgDataGridCell cell);

        bool IsEditorShown { get; }

        object GetGroupDisplayText(int handle);
        AgDataGridGroupSummaryItemList GetGroupSummaryList(int handle);
        DataTemplate GroupSummaryTemplate { get; }
        DataTemplate GroupValueTemplate { get; }

        /// <summary>
        /// These four flags are read-only, so a row can check whether focus, selection and
        /// hot-track states should be drawn but cannot switch them here.
        /// </summary>
        bool FocusedRowVisible { get; }
        bool FocusedCellVisible { get; }
        bool SelectedRowsVisible { get; }
        bool HotTrackRow { get; }
    }

    public interface IAgDataGridSummaryOwner
    {
        void OnSummaryItemChanged();
    }


    /// <summary>
    /// Layout contract for elements that measure themselves, report a height for after an
    /// animation, and get hooks around being added and removed.
    /// </summary>
    public interface IElementPerformLayout
    {
        void PerformVisualLayout();
        double HeightAfterAnimation { get; }
        Size Measure(Size availableSize);
        void BeforeRemove();
        void AfterAdd();
    }

    /// <summary>
    /// Every property is read-write, Owner included and typed as object, so the filter box is
    /// configured from outside and reports back through its two events.
    /// </summary>
    public interface IFilterBox
    {
        double MaxHeight
        {
            get;
            set;
        }
        string FilterCriteriaOperand
        {
            get;
            set;
        }
        List<object> FilterItems
        {
            get;
            set;
        }
        DevExpress.Data.Filtering.CriteriaOperator FilterCriteria
        {
            get;
            set;
        }
        object Owner
        {
            get;
            set;
        }
        event FilterBoxSelectionChangedEventHandler SelectedItemsChanged;
        event EventHandler CancelClick;
    }
	/// <summary>
	/// Declared without an access modifier, so it is internal to the assembly; beside Measure it
	/// adds a measure invalidation hook.
	/// </summary>
	interface IFrameworkElement
	{
		Size Measure(Size availableSize);
		void InvalidateMeasureEx();
	}

    /// <summary>
    /// AcceptDragHeader is the only method; the count, default width and arrows element are
    /// read-only.
    /// </summary>
    public interface IGroupPanelDropElementOwner
    {
        void AcceptDragHeader(IDragableObject dragObject);
        int GroupedColumnCount { get; }
        double DefaultGroupPanelWidth { get; }
        FrameworkElement DragArrows { get; }
    }

    public enum ImageSourceKind
    {
        Data,
        Uri
    }


    /// <summary>
    /// Each delegate follows the sender-plus-args pattern with its own grid-specific args type.
    /// </summary>
    public delegate void MouseOverRowEventHandler(object sender, MouseOverRowEventArgs e);
    public delegate void MouseWheelEventHandler(object sender, MouseWheelHandlerEventArgs e);
    public delegate void PrepareCellDisplayElementEventHandler(object sender, PrepareCellDisplayElementEventArgs e);
    public delegate void PreviewStatusEventHandler(object sender, PreviewStatusEventArgs e);
    public delegate void RowEditedEventHandler(object sender, RowEditedEventArgs e);
    public delegate void NewDataRowEventHandler(object sender, NewDataRowEventArgs e);

	/// <summary>
	/// Internal because no access modifier is given; RowSelect is the first member and thus the
	/// default value.
	/// </summary>
	enum SelectMode
	{
		RowSelect,
		CellSelect,
	}

	public delegate void ShowLineEventHandler(object sender, ShowLineEventArgs e);
	public delegate void SortGroupPropertiesChangedEventHandler(object sender, SortGroupPropertiesChangedEventArgs e);
}

namespace DevExpress.AgDataGrid.Internal
{
    /// <summary>
    /// Chooses what a separator line is stretched against: the preceding element, the elements on
    /// both sides, or the whole panel.
    /// </summary>
    public enum AgStretchLine
    {
        ByPreviousElement,
        ByPreviousAndNextElements,
        ByPanel
    }

    /// <summary>
    /// IsLine takes a Rectangle, so whatever counts as a line is tested as a Rectangle taken from
    /// Children.
    /// </summary>
    public interface IAgStackPanelChildrenOwner
    {
        UIElementCollection Children { get; }
        bool IsLine(System.Windows.Shapes.Rectangle rect);
    }

    /// <summary>
    /// Width is a double while ActualWidth and MinWidth are ints; ActualWidth is the only writable
    /// member, so a computed width is stored there as a whole number.
    /// </summary>
    public interface IColumnAutoWidth
    {
        int ActualWidth { get; set; }
        bool FixedWidth { get; }
        int MinWidth { get; }
        double Width { get; }
    }
    public interface IColumnsAutoWidth
    {
        /// <summary>
        /// Typed as object and settable, so any calculator state can be attached to the owner
        /// without this interface knowing its type.
        /// </summary>
        object CalculatorData { get; set; }
        int ColumnCount { get; }
        int Width { get; }
        IColumnAutoWidth GetColumn(int index);
        /// <summary>
        /// New widths arrive keyed by column object, so each column appears at most once; the
        /// values are doubles, unlike the int ActualWidth.
        /// </summary>
        void SetColumnsWidthOnResize(Dictionary<IColumnAutoWidth, double> newColumnsWidth);
    }
    public interface IDragableObject
    {
        FrameworkElement CreateDragShape();
    }

    /// <summary>
    /// CanAccept has a parameterless form and one that checks a given drag object at a point; the
    /// thumb rect and thumb object describe the drop marker.
    /// </summary>
    public interface IDropableObject
    {
        bool CanAccept();
        bool CanAccept(IDragableObject dragObject, Point position);
        Rect GetThumbRect(Point position);
        void AcceptDrag(IDragableObject dragObject, Point position);
        FrameworkElement GetThumbObject();
    }
    /// <summary>
    /// Size is the only writable member; MinSize and MaxSize are read-only.
    /// </summary>
    public interface IResizableObject
    {
        double Size { get; set; }
        double MinSize { get; }
        double MaxSize { get; }
    }
    /// <summary>
    /// GetRowHandleByVisibleIndex and GetVisibleIndexByHandle convert between display position and
    /// row handle; TopRow is the one settable row property.
    /// </summary>
    public interface IRowsControllerOwner
    {
        System.Windows.Controls.Panel DataPanel { get; }
		AgDataGridHeightMeasurerControl HeightMeasurerControl { get; }
        int TopRow { get; set; }
		double PanelWidth { get; }
		int RowCount { get; }
		double LinesWidth { get; }

        AgDataGridRowBase CreateVisibleRow(int handle);
        int GetRowHandleByVisibleIndex(int visibleIndex);
        int GetVisibleIndexByHandle(int handle);
        AgDataGridRowType GetRowType(int handle);
        AgDataGridRowState GetState(int handle);
    }

    public interface IScrollOnDragging
    {
        bool IsInScrollArea(Point position);
        void DoScroll();
    }
    /// <summary>
    /// Selection works in visible indices for rows and columns and turns them into row handles
    /// through GetControllerRowHandle; SelectionChanged takes the args type from DevExpress.AgData,
    /// written fully qualified.
    /// </summary>
    public interface ISelectionOwner
    {
		int GetControllerRowHandle(int visibleIndex);
		int GetColumnVisibleIndex(AgDataGridColumn column);
		int GetVisibleIndex(int rowHandle);
		SelectionController SelectionController { get; }
		AgDataGridColumn GetVisibleColumn(int visibleIndex);
		void SelectionChanged(DevExpress.AgData.SelectionChangedEventArgs e);
    }
}
