/*
 * Describes one grid column as a DependencyObject: its field, header, width, visibility, editor,
 * auto-filter value and totals, plus sort and group positions kept in plain fields. Changes to the
 * registered properties run callbacks that notify the owning grid through Owner.
 * SetVisibilityProperties, SetSortOrder, SetSortIndex, SetGroupIndex and UpdateAutoFilterValue
 * write fields without calling the grid back. The sort and group setters only store the value
 * while the column has no grid; once the column is attached, they ask the grid to sort or group.
 * The header and total-cell controls are created on first use and refreshed when their state
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.AgCore;
using DevExpress.AgData;
using DevExpress.AgDataGrid.Internal;
using DevExpress.AgEditors;
using DevExpress.AgEditors.Settings;
using DevExpress.Data.Filtering;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// A column of the grid: the field it shows, its width, visibility and position, its sorting
    /// and grouping, its editor, its auto-filter value and its totals. Changes made through the
    /// public properties go to the grid; the Set* methods only record what the grid decided.
    /// </summary>
    public class AgDataGridColumn : AgDataGridOwnedObject, IColumnAutoWidth {
        /// <summary>
        /// Each change callback casts d back to the column and runs its handler, so any SetValue
        /// (from code, XAML or a binding) reaches the grid.
        /// </summary>
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(AgDataGridColumn),
            new PropertyMetadata((d, e) => ((AgDataGridColumn)d).OnFieldNameChanged()));
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", typeof(object), typeof(AgDataGridColumn),
            new PropertyMetadata((d, e) => ((AgDataGridColumn)d).OnHeaderContentChanged()));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(AgDataGridColumn),
            new PropertyMetadata(AgDataGrid.DefaultColumnWidth, (d, e) => ((AgDataGridColumn)d).OnWidthChanged()));
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(AgDataGridColumn),
            new PropertyMetadata(true, (d, e) => ((AgDataGridColumn)d).OnVisibleChanged()));
        public static readonly DependencyProperty CellStyleProperty = DependencyProperty.Register("CellStyle", typeof(AgStyle), typeof(AgDataGridColumn),
            new PropertyMetadata((d, e) => ((AgDataGridColumn)d).OnCellStyleChanged()));
        public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(BaseEditSettings), typeof(AgDataGridColumn),
            new PropertyMetadata((d, e) => ((AgDataGridColumn)d).OnEditSettingsChanged()));
        /// <summary>
        /// The auto-filter row binds its text boxes to this property two-way, so typing in a box
        /// arrives in OnAutoFilterValueChanged with the new value.
        /// </summary>
        public static readonly DependencyProperty AutoFilterValueProperty = DependencyProperty.Register("AutoFilterValue", typeof(object), typeof(AgDataGridColumn),
            new PropertyMetadata((d, e) => ((AgDataGridColumn)d).OnAutoFilterValueChanged(e.NewValue)));
        string fieldName;
        /// <summary>
        /// A value of -1 means no place among the visible columns, no sort position or no group
        /// level, depending on the field.
        /// </summary>
        int visibleIndex = -1;
        int sortIndex = -1;
        int groupIndex = -1;
        ColumnSortOrder sortOrder = ColumnSortOrder.None;
        /// <summary>
        /// Stays -1 until an auto-width pass assigns a width through IColumnAutoWidth; while it is
        /// negative, ActualWidth falls back to Width.
        /// </summary>
        int actualWidth = -1;
        AgDataGridColumnHeader headerControl;
        AgDataGridTotalCell totalCellControl;
        public AgDataGridColumn() {
            AllowEditing = true;
            AllowResizing = true;
            AllowFiltering = true;
            MinWidth = (int)AgDataGrid.DefaultColumnMinWidth;
            AutoFilterCondition = AutoFilterCondition.Default;
        }
        public event PrepareCellDisplayElementEventHandler PrepareCellDisplayElement;
        public IAgDataGridColumnOwner Owner { get { return Grid; } }
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public object HeaderContent { get { return GetValue(HeaderContentProperty); } set { SetValue(HeaderContentProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public AgStyle CellStyle { get { return (AgStyle)GetValue(CellStyleProperty); } set { SetValue(CellStyleProperty, value); } }
        public BaseEditSettings EditSettings { get { return (BaseEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public object AutoFilterValue { get { return GetValue(AutoFilterValueProperty); } set { SetValue(AutoFilterValueProperty, value); } }
        public AutoFilterCondition AutoFilterCondition { get; set; }
        /// <summary>
        /// The header's filter popup: a list to pick one value from (Default, List) or check boxes (CheckedList).
        /// </summary>
        public FilterPopupMode FilterPopupMode { get; set; }
        public bool AllowEditing { get; set; }
        public bool AllowResizing { get; set; }
        public bool AllowFiltering { get; set; }
        public bool FixedWidth { get; set; }
        public int MinWidth { get; set; }
        public override string ToString() {
            // Uses the header text if HeaderContent is a string, else the field name, else an
            // empty string. The header content and the drag shape both use this text.
            return HeaderContent as string ?? FieldName ?? string.Empty;
        }
        #region Layout
        /// <summary>
        /// The width the column takes: its auto width when the grid fits the columns into its
        /// width, else Width.
        /// </summary>
        public double ActualWidth {
            // Example: with ColumnsAutoWidth on and actualWidth 120, the column takes 120. If
            // actualWidth is still -1 or auto width is off, it takes Width, which defaults to
            // AgDataGrid.DefaultColumnWidth.
            get { return Owner != null && Owner.ColumnsAutoWidth && actualWidth >= 0 ? actualWidth : Width; }
        }
        int IColumnAutoWidth.ActualWidth {
            // Reads and writes the raw int field, with no fallback to Width.
            get { return actualWidth; }
            set { actualWidth = value; }
        }
        /// <summary>
        /// The position among the visible columns; setting it moves the column there.
        /// </summary>
        public int VisibleIndex {
            // Reports -1 while Visible is false, even though the stored index is kept.
            get { return Visible ? visibleIndex : -1; }
            set {
                // Setting the same index is a no-op, so no visibility change is reported to the
                // grid.
                if(visibleIndex == value) return;
                visibleIndex = value;
                if(Owner != null) Owner.OnColumnVisibilityChanged(this);
            }
        }
        /// <summary>
        /// The column's position in the grid's collection; it orders columns with equal VisibleIndex.
        /// </summary>
        protected internal int VisibleIndexCore { get; set; }
        public static int ColumnVisibleIndexComparision(AgDataGridColumn x, AgDataGridColumn y) {
            // Reads the raw field, not VisibleIndex, so a hidden column keeps its stored index
            // here. Negative indexes count as int.MaxValue and sort after every placed column, and
            // ties fall back to collection order. Example: indexes 2, -1 and 2 with core 0, 1 and
            // 2 sort as core 0, core 2, core 1.
            int xIndex = x.visibleIndex < 0 ? int.MaxValue : x.visibleIndex, yIndex = y.visibleIndex < 0 ? int.MaxValue : y.visibleIndex;
            if(xIndex != yIndex) return xIndex.CompareTo(yIndex);
            return x.VisibleIndexCore.CompareTo(y.VisibleIndexCore);
        }
        /// <summary>
        /// Called when the visible columns are rebuilt: the index is the column's place among them.
        /// </summary>
        protected internal void SetVisibilityProperties(bool visible, int zIndex) {
            // Writes the field directly rather than through the VisibleIndex setter, so recording
            // the grid's layout does not call OnColumnVisibilityChanged again.
            visibleIndex = visible ? zIndex : -1;
            if(headerControl != null) headerControl.SetVisible(visible);
            if(totalCellControl != null) totalCellControl.SetVisible(visible);
        }
        void OnWidthChanged() {
            // Goes through HeaderControl, so the header is created here if it did not exist yet.
            if(HeaderControl != null) HeaderControl.InvalidateMeasure();
            if(Owner != null) Owner.OnColumnWidthChanged(this);
        }
        void OnVisibleChanged() {
            if(Owner != null) Owner.OnColumnVisibilityChanged(this);
        }
        void OnFieldNameChanged() {
            fieldName = FieldName;
            // The header text falls back to FieldName, so a new field name can change the header.
            OnHeaderContentChanged();
            if(Owner != null) Owner.FieldNameChanged();
        }
        void OnHeaderContentChanged() {
            // Only an existing header is updated; a header created later takes ToString() in its
            // constructor.
            if(headerControl != null) headerControl.Content = ToString();
        }
        void OnCellStyleChanged() {
            if(Owner != null) Owner.OnColumnCellStyleChanged(this);
        }
        void OnEditSettingsChanged() {
            if(Owner != null) Owner.EditSettingsChanged();
        }
        public AgDataGridColumnHeader HeaderControl {
            // Created on first access and then kept. The header gets the column so it can read the
            // column's sort and filter state.
            get { return headerControl ?? (headerControl = new AgDataGridColumnHeader(this)); }
        }
        public AgDataGridTotalCell TotalCellControl {
            get {
                if(totalCellControl == null) {
                    totalCellControl = new AgDataGridTotalCell(this);
                    // Applies the grid's total cell style once at creation; later changes come
                    // through TotalCellStyleChanged.
                    TotalCellStyleChanged();
                }
                return totalCellControl;
            }
        }
        protected internal void TotalCellStyleChanged() {
            if(totalCellControl != null && Owner != null)
                totalCellControl.Style = Owner.TotalCellStyle;
        }
        protected internal void UpdateAllowResizing() {
            // Resizing needs permission from both the column and the grid, so a column without an
            // owner cannot be resized.
            HeaderControl.AllowResizing = AllowResizing && Owner != null && Owner.AllowColumnResizing;
        }
        protected internal void UpdateAllowFiltering() {
            HeaderControl.AllowFiltering = AllowFiltering && Owner != null && Owner.AllowColumnFiltering;
        }
        #endregion
        #region Sorting and grouping
        public ColumnSortOrder SortOrder {
            get { return sortOrder; }
            set {
                // Without a grid the value is only stored, and no sorting happens.
                if(Grid == null) {
                    sortOrder = value;
                    return;
                }
                // None removes the column from sorting. A grouped column keeps its group level
                // with the new direction. Otherwise the column keeps its sort position, or if
                // unsorted it is appended: with two sorted columns it gets index 2.
                if(value == ColumnSortOrder.None) Grid.SortBy(this, ColumnSortOrder.None, -1);
                else if(GroupIndex >= 0) Grid.GroupBy(this, value, GroupIndex);
                else Grid.SortBy(this, value, SortIndex >= 0 ? SortIndex : Grid.SortedColumnCount);
            }
        }
        public int SortIndex {
            get { return sortIndex; }
            set {
                // The attached branch goes through Owner, the same grid seen as
                // IAgDataGridColumnOwner.
                if(Grid == null) sortIndex = value;
                else Owner.SortBy(this, value);
            }
        }
        public int GroupIndex {
            get { return groupIndex; }
            set {
                if(Grid == null) groupIndex = value;
                else Owner.GroupBy(this, value);
            }
        }
        /// <summary>
        /// Only records the order and refreshes the sort arrows of an existing header; unlike the
        /// SortOrder setter it never calls the grid.
        /// </summary>
        protected internal void SetSortOrder(ColumnSortOrder value) {
            sortOrder = value;
            if(headerControl != null) headerControl.UpdateSortState();
        }
        protected internal void SetSortIndex(int value) {
            sortIndex = value;
        }
        protected internal void SetGroupIndex(int value) {
            groupIndex = value;
        }
        /// <summary>
        /// Sorts the other way round (ascending for an unsorted column), keeping the column's place
        /// among the grouped or sorted columns.
        /// </summary>
        protected internal void ReverseSort() {
            if(Grid == null) return;
            // Anything other than Ascending, including None, becomes Ascending.
            ColumnSortOrder order = SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            if(GroupIndex >= 0) Grid.GroupBy(this, order, GroupIndex);
            else Grid.SortBy(this, order, SortIndex >= 0 ? SortIndex : Grid.SortedColumnCount);
        }
        #endregion
        #region Editing and cells
        public bool CanUserEditing {
            // Editing needs both the column's flag and the grid's, so a column without an owner is
            // never editable.
            get { return AllowEditing && Owner != null && Owner.AllowEditing; }
        }
        protected internal BaseEditSettings ActualEditSettings {
            get {
                if(EditSettings != null) return EditSettings;
                Type type = Owner != null ? Owner.GetColumnDataType(this) : null;
                // With no explicit EditSettings, a default editor is picked from the column's data
                // type unwrapped from Nullable, so int? gets the same editor as int. An unknown
                // type or a missing owner falls back to string.
                return AgDataGridFieldTypeHelper.CreateDefaultEditSettings(type == null ? typeof(string) : Nullable.GetUnderlyingType(type) ?? type);
            }
        }
        /// <summary>
        /// The cell's editor, shown inactive; its value is the cell's CellValue, written back as it changes.
        /// </summary>
        protected internal FrameworkElement CreateEdit() {
            BaseEdit edit = (BaseEdit)new AgDataGridEditHelper().CreateEdit(ActualEditSettings);
            // Editors start in the inactive in-place mode.
            edit.EditMode = EditMode.InplaceInactive;
            // The PropertyChanged trigger makes the write-back happen on every change instead of
            // waiting for the editor to lose focus.
            edit.SetBinding(BaseEdit.EditValueProperty, new Binding("CellValue") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return edit;
        }
        protected internal void PrepareCell(AgDataGridCell cell) {
            InplaceEditHorizontalContentAlignment alignment = Owner != null ? Owner.GetColumnDefaultHorizontalContentAlignment(this) : InplaceEditHorizontalContentAlignment.Near;
            // Far alignment becomes Right; Near or any other value stretches the content.
            cell.HorizontalContentAlignment = alignment == InplaceEditHorizontalContentAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Stretch;
        }
        protected internal void PrepareEditor(FrameworkElement editor, AgDataGridCell cell) {
            BaseEdit edit = editor as BaseEdit;
            // Selects the whole content so that typing replaces it; editors that are not a
            // BaseEdit are left alone.
            if(edit != null) edit.SelectAll();
        }
        /// <summary>
        /// Writes what the editor holds into the cell's value before the editor goes inactive.
        /// </summary>
        protected internal void BeforeHidingEditor(FrameworkElement editor) {
            BindingExpression binding = editor.GetBindingExpression(BaseEdit.EditValueProperty);
            // UpdateSource pushes the value even if no change has been sent yet; an editor without
            // this binding is skipped.
            if(binding != null) binding.UpdateSource();
        }
        protected internal void OnPrepareCellDisplayElement(AgDataGridCell cell, FrameworkElement displayElement) {
            // Handlers get the cell's DataContext as AgDataGridCellData, which is null if the
            // context is of another type.
            if(PrepareCellDisplayElement != null)
                PrepareCellDisplayElement(this, new PrepareCellDisplayElementEventArgs(cell.DataContext as AgDataGridCellData, displayElement));
        }
        #endregion
        #region Filtering
        void OnAutoFilterValueChanged(object value) {
            // The change is ignored while the handler is suspended, when the column has no owner,
            // or when there is no field name to filter on.
            if(this.IsHandlerSuspended(AutoFilterValueProperty) || Owner == null || string.IsNullOrEmpty(FieldName)) return;
            // Null or empty text clears the column's part of the filter. Any other value becomes
            // one criterion built with AutoFilterCondition and is merged into the grid's filter.
            // Example: typing "ab" merges a criterion on FieldName, and deleting back to "" clears
            // it.
            if(value == null || (value is string && ((string)value).Length == 0))
                Owner.FilterHelper.ClearColumnFilter(this);
            else
                Owner.FilterHelper.MergeColumnFilters(FilterHelper.CreateAutoFilterCriteria(FieldName, AutoFilterCondition, value));
        }
        /// <summary>
        /// Shows the value of the column's part of the grid's filter, without filtering again. The
        /// filter of a Default condition is built as Like's, and read back so.
        /// </summary>
        protected internal void UpdateAutoFilterValue(BinaryOperator filter) {
            AutoFilterCondition condition = AutoFilterCondition == AutoFilterCondition.Default ? AutoFilterCondition.Like : AutoFilterCondition;
            // After the value is shown, the filter button of an existing header is refreshed.
            this.SetValueNoCallback(AutoFilterValueProperty, FilterHelper.GetAutoFilterValue(filter, condition));
            if(headerControl != null) headerControl.UpdateFilterState();
        }
        #endregion
        #region Totals
        /// <summary>
        /// The total summaries shown under the column.
        /// </summary>
        public List<SummaryItemType> TotalSummaryList {
            // A column without an owner returns a new empty list on each read, and a list set
            // without an owner is dropped.
            get { return Owner != null ? Owner.GetTotalList(FieldName) : new List<SummaryItemType>(); }
            set { if(Owner != null) Owner.SetTotalList(FieldName, value); }
        }
        /// <summary>
        /// The totals the column's type does not allow: sums and averages need numbers, minimum
        /// and maximum need values that compare.
        /// </summary>
        public List<SummaryItemType> UnavailableList {
            get {
                var result = new List<SummaryItemType>();
                Type type = Owner != null ? Owner.GetColumnDataType(this) : null;
                // Unwraps Nullable so that int? is judged as int.
                if(type != null) type = Nullable.GetUnderlyingType(type) ?? type;
                // Sum and Average need a far-aligned type other than DateTime, that is, a number.
                // For example, string and DateTime both lose them, while decimal keeps them.
                if(type == null || !DefaultColumnAlignmentHelper.IsColumnFarAlignedByDefault(type) || type == typeof(DateTime)) {
                    result.Add(SummaryItemType.Sum);
                    result.Add(SummaryItemType.Average);
                }
                // Min and Max need IComparable. With no known type, all four summaries are
                // unavailable.
                if(type == null || !typeof(IComparable).IsAssignableFrom(type)) {
                    result.Add(SummaryItemType.Min);
                    result.Add(SummaryItemType.Max);
                }
                return result;
            }
        }
        #endregion
    }
}
