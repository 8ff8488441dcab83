/*
 * Two grid commands that scroll the grid so a given column or row comes into view. The column
 * command sums the widths of the visible columns before the target, adding one grid line width per
 * column, to get the target's left edge. It then compares that edge with the horizontal scroll
 * window and issues physical-offset scrolls. The row command compares the target's visible index
 * with the top and last visible rows to choose between scrolling up, scrolling down, or checking
 * whether a last row is only partly shown. Scrolling down re-checks the same index after each
 * step, and every property reads the grid's scroll state live.
 */
using DevExpress.AgDataGrid.Localization;
using DevExpress.Utils.Commands;
namespace DevExpress.AgDataGrid.Commands {
    public class MakeColumnVisibleCommand : AgDataGridCommand {
        public MakeColumnVisibleCommand(AgDataGrid grid)
            : base(grid) {
        }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_MakeColumnVisible; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_MakeColumnVisibleDescription; } }
        /// <summary>
        /// Index into Control.VisibleColumns. A value at or beyond the visible column count makes
        /// execution do nothing.
        /// </summary>
        public int ColumnIndex { get; set; }
        public override void ForceExecute(ICommandUIState state) {
            MakeColumnVisible();
        }
        int VisibleColumnsCount { get { return Control.VisibleColumns.Count; } }
        double ColumnWidth(int index) {
            // Each column takes its own width plus one grid line width, so every offset includes
            // the separating lines.
            return Control.VisibleColumns[index].Width + Control.LinesWidth;
        }
        double Left { get { return Control.HorizontalScrollController.Value; } }
        double Width { get { return Control.GetDataPanelWidth(); } }
        /// <summary>
        /// Right edge of the currently scrolled window, in the same units as columnLeft.
        /// </summary>
        double Right { get { return Left + Width; } }
        protected virtual void MakeColumnVisible() {
            if(ColumnIndex >= VisibleColumnsCount)
                return;
            double columnLeft = 0;
            // Left edge of the target column. With widths 100 and 80, a line width of 1 and
            // ColumnIndex 2, columnLeft is 101 + 81 = 182.
            for(int i = 0; i < ColumnIndex; i++) {
                columnLeft += ColumnWidth(i);
            }
            ScrollHorizontallyByPhisicalOffsetCommand command = new ScrollHorizontallyByPhisicalOffsetCommand(Control);
            // If the target's right edge is past the window, the command scrolls so the right
            // edges align. For example, columnLeft 182, column width 120 (121 with the line) and
            // window width 250 give NewValue 182 + 121 - 250 = 53.
            if(columnLeft + ColumnWidth(ColumnIndex) > Right) {
                command.NewValue = columnLeft + ColumnWidth(ColumnIndex) - Width;
                command.Execute();
            }
            // Tested after the right-edge case and reuses the same command object. When both cases
            // apply, this later execution sets the final offset, so the column's left edge is
            // shown.
            if(columnLeft < Left) {
                command.NewValue = columnLeft;
                command.Execute();
            }
        }
    }
    public class MakeRowVisibleCommand : AgDataGridCommand {
        /// <summary>
        /// Sentinel visible index that makes MakeElementVisibleByVisibleIndex return without
        /// scrolling.
        /// </summary>
        const int InvalidVisibleIndex = int.MinValue + 1;
        public MakeRowVisibleCommand(AgDataGrid grid)
            : base(grid) {
        }
        protected internal override AgDataGridStringId MenuCaptionStringId { get { return AgDataGridStringId.MenuCmd_MakeRowVisible; } }
        protected internal override AgDataGridStringId DescriptionStringId { get { return AgDataGridStringId.MenuCmd_MakeRowVisibleDescription; } }
        public int RowVisibleIndex { get; set; }
        /// <summary>
        /// View of RowVisibleIndex in terms of row handles. Setting it stores only the converted
        /// visible index.
        /// </summary>
        public int RowHandle {
            get { return Control.GetRowHandleByVisibleIndex(RowVisibleIndex); }
            set { RowVisibleIndex = Control.GetVisibleIndex(value); }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Nothing is scrolled while the data panel has no height.
            if(PanelHeight == 0)
                return;
            MakeElementVisibleByVisibleIndex(RowVisibleIndex);
            // After scrolling, the vertical scroll controller is set to the grid's current top row
            // through its silent setter.
            Control.VerticalScrollController.SetValueSilent(Control.TopRow);
        }
        int TopVisibleRow { get { return Control.TopRow; } }
        int LastVisibleRow { get { return Control.LastVisibleElementIndex; } }
        double PanelHeight { get { return Control.DataPanelHeight; } }
        double GetRowHeight(int visibleIndex) {
            return Control.GetRowHeight(visibleIndex);
        }
        protected virtual void MakeElementVisibleByVisibleIndex(int visibleIndex) {
            if(visibleIndex == InvalidVisibleIndex)
                return;
            // OperationType.None, meaning the index lies between the top and last visible rows,
            // matches no case, so nothing scrolls.
            switch(OperationTypeSwitcher(visibleIndex)) {
                case OperationType.ScrollUp:
                    ScrollUp(visibleIndex);
                    break;
                case OperationType.ScrollDown:
                    ScrollDown(visibleIndex);
                    break;
                case OperationType.LastLine:
                    LastLine(visibleIndex);
                    break;
            }
        }
        internal void LastLine(int index) {
            double height = 0;
            // Sums row heights from the top row through the target. If the total exceeds the panel
            // height, the last row is cut off and a scroll down follows. For example, top row 10,
            // target 12 and heights of 20 give 60, which is more than a panel of 50, so the grid
            // scrolls.
            for(int i = TopVisibleRow; i <= index; i++) {
                height += GetRowHeight(i);
            }
            if(height > PanelHeight)
                ScrollDown(index);
        }
        internal void ScrollDown(int index) {
            // Counts the rows past the last visible one. When the target is the last visible row,
            // as it is when called from LastLine, the difference is 0, so it is raised to 1 to
            // move at least one row.
            int offset = index - LastVisibleRow;
            if(offset == 0)
                offset = 1;
            ScrollVerticallyByTopRowCommand command = new ScrollVerticallyByTopRowCommand(Control);
            command.SetPhysicalOffset(offset);
            command.Execute();
            // Re-evaluates the same index after scrolling. The scroll-down step repeats while the
            // row is still beyond the view or cut off as the last row.
            MakeElementVisibleByVisibleIndex(index);
        }
        internal void ScrollUp(int index) {
            ScrollVerticallyByTopRowCommand command = new ScrollVerticallyByTopRowCommand(Control);
            // Makes the target row the new top row.
            command.NewValue = index;
            command.Execute();
        }
        /// <summary>
        /// Order matters: above the top is tested first, then beyond the last row, then equal to
        /// the last row. Any other index is already fully in view.
        /// </summary>
        internal OperationType OperationTypeSwitcher(int visibleIndex) {
            if(visibleIndex < TopVisibleRow)
                return OperationType.ScrollUp;
            if(visibleIndex > LastVisibleRow)
                return OperationType.ScrollDown;
            if(visibleIndex == LastVisibleRow)
                return OperationType.LastLine;
            return OperationType.None;
        }
    }
}
