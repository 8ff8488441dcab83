/*
 * Builds and refreshes the grid's data rows and group rows from their control templates, and
 * reuses each row for other handles. A data row reads its cells panel and preview panel from the
 * template, applies the vertical-line settings and lets the owner's elements builder fill the
 * cells. It then shows or hides the preview and computes its state. When a data row gets a new
 * handle, it raises the owner's preview events for the old and new handle and points every cell at
 * the new handle. Cell looks come from CalcCellState, which reads focus, selection and editor
 * state from the owner. A group row takes its text, summaries and expansion from the owner, both
 * at construction and on each handle change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DevExpress.AgCore;
using DevExpress.AgDataGrid.Internal;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// A data row: one cell per visible column in its cells panel, and below them the preview
    /// (the owner's PreviewTemplate over the row object) when the owner shows one for the row.
    /// </summary>
    [TemplatePart(Name = CellsPanelName, Type = typeof(Panel))]
    [TemplatePart(Name = PreviewPanelName, Type = typeof(ContentControl))]
    public class AgDataGridRow : AgDataGridRowBase {
        const string CellsPanelName = "CellsPanel";
        const string PreviewPanelName = "PreviewPanel";
        /// <summary>
        /// Null until the template is applied, or when the template has no Panel named CellsPanel;
        /// every member that uses it checks for null first.
        /// </summary>
        Panel cellsPanel;
        /// <summary>
        /// The line settings live in fields so that values set before the template is applied are
        /// kept, then pushed to the panel by UpdateLines in OnApplyTemplate.
        /// </summary>
        bool showVerticalLines = true;
        Brush verticalLinesBrush;
        double verticalLinesThickness = 1;
        public AgDataGridRow(int handle, IAgDataGridRowOwner owner)
            : base(handle, owner) {
            // Makes the default style be looked up for this row type rather than for the base row.
            DefaultStyleKey = typeof(AgDataGridRow);
        }
        public override AgDataGridRowType RowType { get { return AgDataGridRowType.Data; } }
        public ContentControl PreviewPanel { get; private set; }
        protected Panel CellsPanel { get { return cellsPanel; } }
        /// <summary>
        /// Each setter stores the value and pushes it to the panel at once; before the template is
        /// applied only the field changes.
        /// </summary>
        public bool ShowVerticalLines { get { return showVerticalLines; } set { showVerticalLines = value; UpdateLines(); } }
        public Brush VerticalLinesBrush { get { return verticalLinesBrush; } set { verticalLinesBrush = value; UpdateLines(); } }
        public double VerticalLinesThickness { get { return verticalLinesThickness; } set { verticalLinesThickness = value; UpdateLines(); } }
        public override void OnApplyTemplate() {
            // The template parts must be read before the steps below, since UpdateLines and
            // BuildCells need the cells panel and ShowPreviewWithNoAnimation needs the preview
            // panel; the row state is computed last, once cells and preview are in place.
            base.OnApplyTemplate();
            cellsPanel = GetTemplateChild(CellsPanelName) as Panel;
            PreviewPanel = GetTemplateChild(PreviewPanelName) as ContentControl;
            UpdateLines();
            BuildCells();
            ShowPreviewWithNoAnimation();
            CalcRowState();
        }
        void UpdateLines() {
            // Only an AgLineStackPanel draws the vertical lines; with any other panel type the
            // settings stay stored in the fields and nothing is drawn.
            AgLineStackPanel panel = cellsPanel as AgLineStackPanel;
            if(panel == null) return;
            panel.ShowLines = ShowVerticalLines;
            panel.LinesWidth = VerticalLinesThickness;
            // A null brush leaves the panel's current brush as it is, so the lines keep whatever
            // brush the panel already has until one is set here.
            if(VerticalLinesBrush != null) panel.LinesBrush = VerticalLinesBrush;
        }
        protected virtual void BuildCells() {
            if(cellsPanel == null) return;
            // The row does not create its cells itself: the owner's builder fills the cells panel
            // for this row. Being virtual, a derived row can fill it differently.
            Owner.CreateElementsBuilder(this, cellsPanel).BuildElements();
        }
        IEnumerable<AgDataGridCell> Cells {
            get {
                // Yields nothing when there is no cells panel, and skips children of the panel
                // that are not cells, so every caller sees only AgDataGridCell elements.
                if(cellsPanel == null) yield break;
                foreach(UIElement element in cellsPanel.Children) {
                    AgDataGridCell cell = element as AgDataGridCell;
                    if(cell != null) yield return cell;
                }
            }
        }
        /// <summary>
        /// Cells whose column width changed measure again.
        /// </summary>
        protected override void InvalidateMeasureEx() {
            // Every cell currently in the panel is invalidated, through its IFrameworkElement
            // implementation.
            foreach(AgDataGridCell cell in Cells)
                ((IFrameworkElement)cell).InvalidateMeasureEx();
        }
        public AgDataGridCell GetCell(AgDataGridColumn column) {
            // Linear search over the cells; returns the first cell bound to the column, or null
            // when no cell has it, including when the template has no cells panel.
            foreach(AgDataGridCell cell in Cells)
                if(cell.Column == column) return cell;
            return null;
        }
        public AgDataGridColumn GetColumnByCell(AgDataGridCell cell) {
            return cell == null ? null : cell.Column;
        }
        /// <summary>
        /// A reused row moves its cells and preview to the new row.
        /// </summary>
        protected override void OnHandleUpdate() {
            // previousHandle holds the handle from the last call, and int.MinValue means there was
            // none, so the first call raises no old-row events. For example, a first update to
            // handle 5 raises only new-row events for 5; a later update to 9 raises old-row events
            // for 5, then new-row events for 9.
            int oldHandle = previousHandle;
            previousHandle = Handle;
            if(oldHandle != int.MinValue && Owner != null) Owner.RaisePreviewOldRowEvents(this, oldHandle);
            base.OnHandleUpdate();
            // Repointing the cells makes them refer to the new row; this happens after the old-row
            // events, so those handlers still see the cells on the old handle.
            foreach(AgDataGridCell cell in Cells)
                cell.RowHandle = Handle;
            if(Owner != null) {
                // The preview is rebuilt or hidden for the new handle before the new-row events
                // are raised, so their handlers see the preview of the new row.
                ShowPreviewWithNoAnimation();
                Owner.RaisePreviewNewRowEvents(this, Handle);
            }
        }
        int previousHandle = int.MinValue;
        #region Cell states
        /// <summary>
        /// Recomputes the state of each cell from the current focus, selection and editor state.
        /// </summary>
        public override void AnimateCells() {
            foreach(AgDataGridCell cell in Cells)
                UpdateCellState(cell);
        }
        protected internal override void UpdateCellState(AgDataGridCell cell) {
            cell.State = CalcCellState(cell.Column);
        }
        /// <summary>
        /// The cell's look from the row's focus and selection, the cell's own focus and selection,
        /// and whether its editor is open.
        /// </summary>
        AgDataGridCellState CalcCellState(AgDataGridColumn column) {
            // Row focus counts only when the owner also shows the focused row; cell focus
            // additionally needs the column to be the owner's focused column and the focused cell
            // to be shown.
            bool rowFocused = IsFocused && Owner.FocusedRowVisible;
            bool cellFocused = IsFocused && column == Owner.FocusedColumn && Owner.FocusedCellVisible;
            // An open editor in the focused cell wins over every other state.
            if(cellFocused && Owner.IsEditorShown) return AgDataGridCellState.Edit;
            // Cell selection checked next, before any row-level state. For example, a selected
            // cell in a focused, selected row that is not the focused cell gives Selected, not
            // SelectedFocusedRow.
            if(Owner.IsSelected(Handle, column))
                return cellFocused ? AgDataGridCellState.SelectedFocused : AgDataGridCellState.Selected;
            bool rowSelected = IsSelected && Owner.SelectedRowsVisible;
            // A row that is both selected and focused gives SelectedFocusedRow, or
            // SelectedFocusedRowFocused for its focused cell.
            if(rowSelected && rowFocused)
                return cellFocused ? AgDataGridCellState.SelectedFocusedRowFocused : AgDataGridCellState.SelectedFocusedRow;
            if(rowFocused)
                return cellFocused ? AgDataGridCellState.FocusedRowFocused : AgDataGridCellState.FocusedRow;
            // A selected row that is not focused falls through to here, so its cells look Normal.
            return cellFocused ? AgDataGridCellState.Focused : AgDataGridCellState.Normal;
        }
        #endregion
        #region Preview
        public void BuildPreview() {
            // Without a preview panel or a preview template there is nothing to build.
            if(PreviewPanel == null || Owner.PreviewTemplate == null) return;
            // The template is loaded only once per row and the content is reused across handles;
            // only its DataContext is swapped for the current handle.
            if(PreviewPanel.Content == null)
                PreviewPanel.Content = Owner.PreviewTemplate.LoadContent();
            FrameworkElement content = PreviewPanel.Content as FrameworkElement;
            // Content that is not a FrameworkElement gets no data context.
            if(content != null) content.DataContext = Owner.GetRowDataContext(Handle);
        }
        /// <summary>
        /// Shows the preview when the owner has one for this row, else hides it.
        /// </summary>
        public void ShowPreviewWithNoAnimation() {
            if(PreviewPanel == null) return;
            if(Owner.IsPreviewRow(Handle)) {
                BuildPreview();
                PreviewPanel.SetVisible(true);
            } else
                HidePreviewWithoutAnimation();
            // Runs on both branches: showing or hiding the preview changes the row's height, so
            // the row is measured again.
            ResetCachedHeight();
        }
        public void HidePreview() {
            HidePreviewWithoutAnimation();
        }
        public void HidePreviewWithoutAnimation() {
            if(PreviewPanel != null) PreviewPanel.SetVisible(false);
        }
        public void ResetCachedHeight() {
            InvalidateMeasure();
        }
        #endregion
    }
    /// <summary>
    /// A group row: the expand button, the group's text (column: value) and its summaries.
    /// </summary>
    [TemplatePart(Name = ExpandButtonName, Type = typeof(ToggleButton))]
    public class AgDataGridGroupRow : AgDataGridRowBase {
        const string ExpandButtonName = "ExpandButton";
        /// <summary>
        /// Dependency properties, so that the group row's template can bind to the text, the
        /// summaries and the expansion.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(object), typeof(AgDataGridGroupRow), null);
        public static readonly DependencyProperty SummaryListProperty = DependencyProperty.Register("SummaryList", typeof(AgDataGridGroupSummaryItemList), typeof(AgDataGridGroupRow), null);
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(AgDataGridGroupRow), null);
        ToggleButton expandButton;
        public AgDataGridGroupRow(int handle, IAgDataGridRowOwner owner, object displayText, AgDataGridGroupSummaryItemList summaryList)
            : base(handle, owner) {
            DefaultStyleKey = typeof(AgDataGridGroupRow);
            DisplayText = displayText;
            SummaryList = summaryList;
            // The initial expansion comes from the owner for this handle.
            IsExpanded = owner.IsRowExpanded(handle);
        }
        public override AgDataGridRowType RowType { get { return AgDataGridRowType.Group; } }
        public object DisplayText { get { return GetValue(DisplayTextProperty); } set { SetValue(DisplayTextProperty, value); } }
        public AgDataGridGroupSummaryItemList SummaryList { get { return (AgDataGridGroupSummaryItemList)GetValue(SummaryListProperty); } set { SetValue(SummaryListProperty, value); } }
        public bool IsExpanded { get { return (bool)GetValue(IsExpandedProperty); } set { SetValue(IsExpandedProperty, value); } }
        public DataTemplate GroupValueTemplate { get { return Owner.GroupValueTemplate; } }
        public DataTemplate GroupSummaryTemplate { get { return Owner.GroupSummaryTemplate; } }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            expandButton = GetTemplateChild(ExpandButtonName) as ToggleButton;
            if(expandButton != null) {
                // Syncs the button with IsExpanded. The click only asks the owner to toggle the
                // group; the row does not change IsExpanded itself here.
                expandButton.IsChecked = IsExpanded;
                expandButton.Click += (d, e) => Owner.ChangeExpandState(Handle);
            }
            CalcRowState();
        }
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            // Only a double click toggles the group; a single click is left to the base row.
            if(e.ClickCount == 2) Owner.ChangeExpandState(Handle);
        }
        /// <summary>
        /// A reused group row shows the new group.
        /// </summary>
        protected override void OnHandleUpdate() {
            base.OnHandleUpdate();
            // Without an owner there is nothing to read the new group from, so the properties keep
            // their old values.
            if(Owner == null) return;
            DisplayText = Owner.GetGroupDisplayText(Handle);
            SummaryList = Owner.GetGroupSummaryList(Handle);
            // The expansion is set without animation, since the row now shows a different group.
            SetExpandProperties(Owner.IsRowExpanded(Handle), false);
        }
        public void SetExpandProperties(bool expanded, bool animate) {
            IsExpanded = expanded;
            // Keeps the button in step with the property; before the template is applied there is
            // no button and only IsExpanded changes.
            if(expandButton != null) expandButton.IsChecked = expanded;
        }
        protected override void SetIndentWidth() {
            base.SetIndentWidth();
            // The group row spans the owner's group row width less its indent, clamped at zero.
            // For example, a width of 500 with an indent of 40 gives 460, and an indent of 600
            // gives 0.
            Width = Math.Max(0, Owner.CalculatedGroupRowWidth - LevelIndent);
        }
    }
}
