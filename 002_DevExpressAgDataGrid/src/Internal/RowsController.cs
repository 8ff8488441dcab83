/*
 * Keeps the visible window of grid rows in the data panel and recycles row elements. A layout pass
 * maps the visible indexes from TopRowVisibleIndex onward to row handles. Panel rows whose handles
 * have left the window go onto free stacks, one for negative handles and one for the rest. The
 * pass then places existing, free or newly created rows until their summed heights exceed the
 * available height. PerformLayout grows the window by one row per pass until the height is filled
 * or the rows run out. AgRowsControllerRowState records a handle's state and forwards updates to
 * the row only while it is in the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.AgDataGrid.Utils;
using DevExpress.Data;
namespace DevExpress.AgDataGrid.Internal {
    public class AgRowsControllerRowState {
        RowsController Controller;
        public AgRowsControllerRowState(RowsController controller, int handle, AgDataGridRowState state, AgDataGridRowType rowType) {
            Controller = controller;
            State = state;
            RowType = rowType;
            Handle = handle;
        }
        public AgDataGridRowState State { get; private set; }
        public AgDataGridRowType RowType { get; private set; }
        public int Handle { get; private set; }
        /// <summary>
        /// The row is looked up on each access, so it becomes null once the handle leaves the
        /// window.
        /// </summary>
        AgDataGridRowBase Row { get { return Controller.GetVisibleRow(Controller.Owner.GetVisibleIndexByHandle(Handle)); } }
        internal void UpdateCellState(AgDataGridCell cell) {
            if(Row != null) Row.UpdateCellState(cell);
        }
        internal void CalcRowState() { 
            if(Row != null) Row.CalcRowState();
        }
    }
    public class RowsController {
        IRowsControllerOwner owner;
        int topRowVisibleIndex;
        internal List<int> NewHandlersList = new List<int>();
        internal List<int> OldHandlersList = new List<int>();
        Stack<AgDataGridRow> FreeDataRows = new Stack<AgDataGridRow>();
        Stack<AgDataGridGroupRow> FreeGroupRows = new Stack<AgDataGridGroupRow>();
        internal List<AgDataGridRowBase> VisibleRows = new List<AgDataGridRowBase>();
        public RowsController(IRowsControllerOwner owner) {
            this.owner = owner;
        }
        AgDataGridHeightMeasurerControl HeightMeasurerControl { get { return Owner.HeightMeasurerControl; } }
        double MaxAvailableHeight { get { return HeightMeasurerControl.MaxAvailableHeight; } }
        public IRowsControllerOwner Owner { get { return owner; } }
        public virtual Panel DataPanel { get { return Owner.DataPanel; } }
        public int TopRowVisibleIndex {
            get { return topRowVisibleIndex; }
            set {
                if(TopRowVisibleIndex == value) return;
                // Values past the end clamp to the last row, so 12 with 10 rows gives 9, and any
                // value with no rows gives 0. Negative values are kept as given.
                topRowVisibleIndex = value >= Owner.RowCount ? Owner.RowCount - (Owner.RowCount == 0 ? 0 : 1) : value;
                PerformLayout();
                PerformVisibleElementsLayout();
            }
        }
        public bool IsLastRowVisible {
            get {
                double totalHeight = 0;
                if(VisibleRows.Count == 0) return false;
                // Sums the heights of every row in the window, including a partly shown bottom
                // row, so the last row counts as fully visible only if the total fits.
                foreach(var row in VisibleRows) {
                    totalHeight += MeasureRowAfterAnimation(row);
                }
                return totalHeight <= MaxAvailableHeight;
            }
        }
        /// <summary>
        /// Index of the last fully visible row: a top index of 5 with 4 fully visible rows gives 8.
        /// </summary>
        public int LastVisibleElementIndex { get { return TopRowVisibleIndex + GetVisibleRowCount() - 1; } }
        /// <summary>
        /// Returns the total height laid out. Adding stops as soon as the total exceeds the
        /// available height, so the last row may be only partly visible and later handles are not
        /// placed.
        /// </summary>
        internal double PerformVisibleElementsLayout(int count) {
            // The handle list must be built before BuildRowLists, which frees the panel rows whose
            // handles are absent from the new list.
            BuildHandlersList(count);
            BuildRowLists();
            double totalHeight = 0;
            VisibleRows.Clear();
            for(int i = 0; i < NewHandlersList.Count; i++) {
                int handle = NewHandlersList[i];
                AgDataGridRowBase row = GetRow(handle);
                OrderPanelBase.SetVisibleIndex(row, i);
                VisibleRows.Add(row);
                totalHeight += MeasureRow(row);
                if(totalHeight > MaxAvailableHeight) break;
            }
            // The panel is measured at once with unbounded space and then invalidated so the
            // regular layout pass measures it again.
            DataPanel.MeasureEx(new Size(double.PositiveInfinity, double.PositiveInfinity));
            DataPanel.InvalidateMeasure();
            return totalHeight;
        }
        internal void PerformLayout() {           
            if (DataPanel == null)
                return;
            // Starts from the current window size, at least one row, and adds one row per pass
            // until the height is filled. It returns early once the top index plus the window size
            // reaches the row count: 10 rows, top 7 and 3 rows in the window stop it.
            for (double totalHeight = PerformVisibleElementsLayout(VisibleRows.Count == 0 ? 1 : VisibleRows.Count); totalHeight < MaxAvailableHeight;
                                     totalHeight = PerformVisibleElementsLayout(VisibleRows.Count + 1))
            {
                if ((double)Owner.RowCount <= (double)this.TopRowVisibleIndex + (double)VisibleRows.Count)
                    return;
            }
        }
        void BuildHandlersList(int count) {
            OldHandlersList.Clear();
            OldHandlersList.AddRange(NewHandlersList);
            NewHandlersList.Clear();
            for(int i = 0; i < count; i++) {
                int visibleIndex = TopRowVisibleIndex + i;
                int newHandle = Owner.GetRowHandleByVisibleIndex(visibleIndex);
                // Visible indexes past the data give the invalid handle and are dropped, so the
                // list can be shorter than count.
                if(newHandle != DataControlBase.InvalidRowHandle) NewHandlersList.Add(newHandle);
            }
        }
        public void PerformVisibleElementsLayout() {
            for(int i = 0; i < VisibleRows.Count; i++) {
                IElementPerformLayout perf = GetVisibleRow(TopRowVisibleIndex + i);
                if(perf != null) perf.PerformVisualLayout();
            }
        }
        public void Reset() {
            DataPanelClearChildren();
        }
        protected virtual void DataPanelClearChildren() {
            if(DataPanel == null) return;
            foreach(UIElement elem in DataPanel.Children) {
                RaiseBeforeRemove(elem);
            }
            DataPanel.Children.Clear();
        }
        protected virtual void RaiseBeforeRemove(UIElement elem) {
            IElementPerformLayout perf = elem as IElementPerformLayout;
            if(perf == null) return;
            perf.BeforeRemove();
        }
        public int GetVisibleRowCount()
        {
            // A partly visible bottom row is not counted: 6 rows whose total height overflows give
            // 5.
            return VisibleRows.Count - (IsLastRowVisible || VisibleRows.Count == 0 ? 0 : 1);
        }

        public virtual double MeasureRowAfterAnimation(FrameworkElement element) {
            if(element == null) return 0.0;
            IElementPerformLayout perf = element as IElementPerformLayout;
            if(perf != null) {
                double height = perf.HeightAfterAnimation;
                // A nonzero animation target height is used with the grid line width added; zero
                // falls back to a real measure.
                if(height != 0.0)
                    return height + Owner.LinesWidth;
            }
            return MeasureRow(element);
        }
        protected virtual double MeasureRow(FrameworkElement element) {
            // Without a data panel nothing can be measured, so a fixed height of 29 is reported.
            if(DataPanel == null)
                return 29;
            element.InvalidateMeasureEx();
            // A row in the visual tree is measured at panel width with unbounded height, but only
            // if it has no desired height yet. A detached row reports its Height property. The
            // grid line width is added in both cases.
            if(VisualTreeHelper.GetParent(element) != null) {
                if(element.DesiredSize.Height == 0)
                    element.Measure(new Size(Owner.PanelWidth, double.PositiveInfinity));
                return element.DesiredSize.Height + Owner.LinesWidth;
            }
            else return element.Height + Owner.LinesWidth;
        }
        protected internal int FindIndexByHandelInDataPanel(int handle) {
            for(int i = 0; i < DataPanel.Children.Count; i++) {
                var row = DataPanel.Children[i] as AgDataGridRowBase;
                if(row != null && row.Handle == handle) return i;
            }
            return -1;
        }
        void ApplyRowValue(AgDataGridRowBase row, int handle) {
            row.Handle = handle;
        }
        public AgDataGridRowBase GetVisibleRow(int visibleIndex) {
            // The bounds are checked against TopRowVisibleIndex but the list is indexed by
            // Owner.TopRow, so the two are expected to match. With top 5 and 3 rows in the window,
            // visible indexes 5 to 7 map to list positions 0 to 2, and any other index gives null.
            if(VisibleRows.Count > visibleIndex - TopRowVisibleIndex && visibleIndex - TopRowVisibleIndex >= 0)
                return VisibleRows[visibleIndex - Owner.TopRow];
            return null;
        }
        public AgRowsControllerRowState GetRowState(int handle) {
            AgDataGridRowBase row = GetVisibleRow(Owner.GetVisibleIndexByHandle(handle));
            return new AgRowsControllerRowState(this, handle, GetState(row, handle), Owner.GetRowType(handle));
        }
        AgDataGridRowState GetState(AgDataGridRowBase row, int handle) {
            // A row outside the window takes its state from the owner instead.
            if(row == null) return Owner.GetState(handle);
            return row.State; 
        }
        public double GetRowHeight(int visibleIndex) {
            return MeasureRowAfterAnimation(GetVisibleRow(visibleIndex)); 
        }
        internal void BuildRowLists() {
            FreeDataRows.Clear();
            FreeGroupRows.Clear();
            foreach(FrameworkElement elem in DataPanel.Children) {
                AgDataGridRowBase row = elem as AgDataGridRowBase;
                // Rows still wanted by the new handle list stay where they are. The rest get
                // visible index -1 and go to the free stacks: negative handles as group rows and
                // the others as data rows.
                if(row != null && !NewHandlersList.Contains(row.Handle)) {
                    OrderPanelBase.SetVisibleIndex(row, -1);
                    if(row.Handle < 0) {
                        FreeGroupRows.Push((AgDataGridGroupRow)row);
                    } else {
                        FreeDataRows.Push((AgDataGridRow)row);
                    }
                }
            }
        }
        AgDataGridRowBase GetRow(int handle) {
            // A row already showing this handle is reused first, so rows that stay in the window
            // keep their element.
            int index = FindIndexByHandelInDataPanel(handle);
            if(index >= 0) return (AgDataGridRowBase)DataPanel.Children[index];
            return GetFreeRow(handle);
        }
        protected internal AgDataGridRowBase GetFreeRow(int handle) {
            AgDataGridRowBase freeRow = handle < 0 ? GetFreeGroupRow(handle) : GetFreeDataRow(handle);
            if(freeRow == null) {
                // Only newly created rows are added to the panel; recycled rows are already its
                // children and just take the new handle.
                freeRow = Owner.CreateVisibleRow(handle);
                DataPanel.Children.Add(freeRow);
            } else {
                ApplyRowValue(freeRow, handle);
            }
            return freeRow;
        }
        AgDataGridRowBase GetFreeDataRow(int handle) {
            if(FreeDataRows.Count == 0) return null;
            AgDataGridRow row = FreeDataRows.Pop();
            // A recycled data row drops its preview and cached height so it is measured again for
            // its new handle.
            row.HidePreviewWithoutAnimation();
            row.ResetCachedHeight();
            row.UpdateLayout();
            return row;
        }
        AgDataGridRowBase GetFreeGroupRow(int handle) {
            if(FreeGroupRows.Count == 0) return null;
            return FreeGroupRows.Pop();
        }
    }
}
