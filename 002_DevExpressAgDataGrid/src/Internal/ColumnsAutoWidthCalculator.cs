/*
 * Splits a grid's pixel width among its columns. Each column's Width acts as a weight, MinWidth as
 * a floor, and FixedWidth pins a column to its Width. Perform lays out fixed columns first, shares
 * the rest by weight with a largest-remainder split and min-width clamping, then rescales
 * everything so the widths sum exactly to the grid width. ResizeColumn and Unprepare turn pixel
 * widths back into weights and pass the changed ones to SetColumnsWidthOnResize. A snapshot of the
 * inputs and a lock counter, kept in the columns' CalculatorData, let Perform skip work when
 * nothing changed or while a resize is being applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid.Internal {
    /// <summary>
    /// Holds a snapshot of the inputs to the last layout: column count, grid width and per-column
    /// settings. It also holds a nesting counter that blocks Perform while it is above zero.
    /// </summary>
    public class ColumnsAutoWidthCalculatorState {
        public int ColumnCount;
        public List<ColumnsAutoWidthCalculatorColumnState> ColumnStates;
        public int PerformLockCount;
        public int Width;

        public ColumnsAutoWidthCalculatorState() {
        }
    }

    public class ColumnsAutoWidthCalculatorColumnState {
        public bool FixedWidth;
        public int MinWidth;
        public double Width;

        public ColumnsAutoWidthCalculatorColumnState() {
        }
    }

    public class ColumnsAutoWidthCalculator {
        IColumnsAutoWidth columns;
        /// <summary>
        /// Working weights for the current call, keyed by column. They are filled from each
        /// column's Width and then rewritten by resizing. Fixed columns take their pixel width from
        /// here.
        /// </summary>
        Dictionary<IColumnAutoWidth, double> columnWidths;

        /// <summary>
        /// The state lives on the columns object, not on the calculator, so any calculator built
        /// over the same columns sees the same snapshot and lock count. The cast expects
        /// CalculatorData to hold a ColumnsAutoWidthCalculatorState, which Prepare puts there.
        /// </summary>
        ColumnsAutoWidthCalculatorState CalculatorState {
            get { return (ColumnsAutoWidthCalculatorState)Columns.CalculatorData; }
            set { Columns.CalculatorData = value; }
        }

        protected IColumnsAutoWidth Columns { get { return columns; } }
        protected IColumnAutoWidth this[int index] { get { return Columns.GetColumn(index); } }

        public ColumnsAutoWidthCalculator(IColumnsAutoWidth columns) {
            this.columns = columns;
        }

        public void Perform() {
            // Returns early while a resize is being applied, or when the count, the width and
            // every column's settings match the last snapshot.
            if (IsPerformLocked() || IsCalculatorStateActual())
                return;
            UpdateCalculatorState();

            // The snapshot is taken even with zero columns, so a later call with still zero
            // columns and the same width returns early.
            if (Columns.ColumnCount == 0)
                return;
            List<IColumnAutoWidth> columns = GetColumnList();
            int columnIndex = -1;
            int width = Columns.Width;
            InitColumnWidths();
            // Fixed columns get their pixel width and leave the list; width becomes what remains
            // for the others. columnIndex starts at -1 here and stays -1.
            ExcludeFixedWidthColumns(columns, ref width, ref columnIndex);
            PerformLayout(columns, width);
            // A fresh full list is needed because the earlier steps removed fixed and min-clamped
            // columns from the working list. Fixed and clamped columns can push the sum past the
            // grid width, so all columns, fixed ones included, are rescaled to fit exactly.
            FitIntoWidth(GetColumnList(), Columns.Width);
        }
        public void Prepare() {
            // -1 marks a column as not laid out yet; Unprepare skips such columns.
            for (int i = 0; i < Columns.ColumnCount; i++)
                this[i].ActualWidth = -1;
            // Installs a blank snapshot with a zero lock count. The next Perform recomputes unless
            // the grid has no columns and zero width.
            CalculatorState = new ColumnsAutoWidthCalculatorState();
        }
        public void ResizeColumn(int columnIndex, int newColumnActualWidth) {
            // Throws a plain Exception for an index outside the columns or for a negative width.
            if (columnIndex < 0 || columnIndex >= Columns.ColumnCount)
                throw new Exception();
            if (newColumnActualWidth < 0)
                throw new Exception();
            // The last column absorbs whatever width is left, so resizing it does nothing.
            if (columnIndex == Columns.ColumnCount - 1)
                return;
            InitColumnWidths();
            List<IColumnAutoWidth> columns = GetColumnList();
            int width = Columns.Width;
            // The cap is the largest width that still leaves every column to the right at its
            // MinWidth, or at its own width if fixed. Example: grid 500, columns to the left total
            // 100, and to the right sit a fixed column of 80 and a free one with MinWidth 50, so
            // the cap is 500-100-80-50 = 270.
            int maxColumnActualWidth = GetColumnMaxActualWidth(columns, columnIndex, width);
            newColumnActualWidth = Math.Min(newColumnActualWidth, maxColumnActualWidth);
            IColumnAutoWidth column = columns[columnIndex];
            if (column.ActualWidth == newColumnActualWidth)
                return;
            column.ActualWidth = newColumnActualWidth;
            // A fixed column's weight is its pixel width, so the new size is stored where
            // ExcludeFixedWidthColumns will read it.
            if (column.FixedWidth)
                columnWidths[column] = newColumnActualWidth;
            // columnIndex moves down by one for each fixed column removed at or before it. If the
            // resized column is itself fixed, the index ends on the nearest free column to its
            // left, or on -1 if there is none.
            ExcludeFixedWidthColumns(columns, ref width, ref columnIndex);
            // Recomputes the weights of the free columns up to and including columnIndex. With -1
            // no free column lies at or left of the resized one, so only the stored fixed weight
            // has changed.
            if (columnIndex != -1 && !CalcLeftColumnWidths(columns, columnIndex + 1, width))
                return;
            // The snapshot is refreshed, and Perform is locked while the new weights are pushed,
            // so any Perform reached from SetColumnsWidthOnResize returns at once. The finally
            // block keeps the counter balanced if an exception is thrown.
            UpdateCalculatorState();
            LockPerform(true);
            try {
                CheckColumnWidths();
            }
            finally {
                LockPerform(false);
            }
        }
        public void Unprepare() {
            // Turns the current pixel widths back into weights. Columns still at -1 since Prepare
            // get no entry.
            columnWidths = new Dictionary<IColumnAutoWidth, double>();
            for (int i = 0; i < Columns.ColumnCount; i++) {
                if (this[i].ActualWidth >= 0)
                    columnWidths.Add(this[i], this[i].ActualWidth);
            }
            CheckColumnWidths();
        }

        bool AdjustLeftColumnWidths(List<IColumnAutoWidth> columns, int leftColumnCount, double leftColumnsTotalWidth, int width) {
            // colsWidth is the weight of the right-hand columns, so newLeftColsWidth is the total
            // weight of all columns. Each left column gets that total scaled by its share of the
            // total pixels, which keeps one weight-per-pixel ratio across the row.
            double colsWidth = GetColumnsTotalWidth(columns, leftColumnCount, columns.Count - 1);
            double newLeftColsWidth = leftColumnsTotalWidth + colsWidth;
            for (int i = 0; i < leftColumnCount; i++)
                columnWidths[columns[i]] = newLeftColsWidth * columns[i].ActualWidth / width;
            return true;
        }
        int CalcColumnWidth(IColumnAutoWidth column, ref int columnsTotalWidth, ref int width) {
            int newColumnWidth = (int)((columnsTotalWidth * (long)column.ActualWidth + width - 1) / width);
            int deltaW = Math.Sign(width * (long)newColumnWidth / columnsTotalWidth - column.ActualWidth);
            if (deltaW == 0) {
                columnWidths[column] = newColumnWidth;
                width -= column.ActualWidth;
                columnsTotalWidth -= newColumnWidth;
            }
            return deltaW;
        }
        bool CalcLeftColumnWidths(List<IColumnAutoWidth> columns, int leftColumnCount, int width) {
            // Worked example: grid 400, one left column dragged to 150, and two right columns of
            // weight 100 each. The right columns are laid out in the remaining 250 (125 each), so
            // subColsM = 250 and subColsW = 200. The left block's weight is 150*200/250 = 120, and
            // AdjustLeftColumnWidths sets it to (120+200)*150/400 = 120.
            int leftColsM = GetColumnsTotalActualWidth(columns, 0, leftColumnCount - 1);
            List<IColumnAutoWidth> subColumns = new List<IColumnAutoWidth>();
            // Moves every column after the left block into subColumns. i is not advanced because
            // RemoveAt shifts the next column into slot i.
            for (int i = leftColumnCount; i < columns.Count; ) {
                subColumns.Add(columns[i]);
                columns.RemoveAt(i);
            }
            PerformLayout(subColumns, width - leftColsM);
            int subColsM = GetColumnsTotalActualWidth(subColumns, 0, subColumns.Count - 1);
            double subColsW = GetColumnsTotalWidth(subColumns, 0, subColumns.Count - 1);
            // The right columns go back after the left ones, so AdjustLeftColumnWidths can sum
            // their weights from leftColumnCount onward.
            columns.AddRange(subColumns);
            double leftColsWeight = leftColsM * subColsW / subColsM;
            return AdjustLeftColumnWidths(columns, leftColumnCount, leftColsWeight, leftColsM + subColsM);
        }
        /// <summary>
        /// Raises each column below its MinWidth to that minimum, takes that width out of the
        /// budget and drops the column from the list. Returns false if any column was clamped. It
        /// walks from the end so removals do not shift entries not yet visited.
        /// </summary>
        bool CheckColumnActualWidths(List<IColumnAutoWidth> columns, ref int width) {
            bool check = true;
            for (int i = columns.Count - 1; i >= 0; i--) {
                IColumnAutoWidth column = columns[i];
                if (column.ActualWidth < column.MinWidth) {
                    column.ActualWidth = column.MinWidth;
                    width -= column.ActualWidth;
                    columns.RemoveAt(i);
                    check = false;
                }
            }
            return check;
        }
        void CheckColumnWidths() {
            Dictionary<IColumnAutoWidth, double> newColumnValues = new Dictionary<IColumnAutoWidth, double>();
            for (int i = 0; i < Columns.ColumnCount; i++) {
                IColumnAutoWidth column = this[i];
                // Only weights that differ from the column's current Width are reported.
                // columnWidths must hold an entry for every column, or the indexer throws.
                if (columnWidths[column] != column.Width)
                    newColumnValues.Add(column, columnWidths[column]);
            }
            Columns.SetColumnsWidthOnResize(newColumnValues);
        }
        void ExcludeFixedWidthColumns(List<IColumnAutoWidth> columns, ref int width, ref int columnIndex) {
            // Walks from the end so RemoveAt skips no entries. A fixed column's pixel width is its
            // weight truncated to int.
            for (int i = columns.Count - 1; i >= 0; i--) {
                IColumnAutoWidth column = columns[i];
                if (column.FixedWidth) {
                    column.ActualWidth = (int)columnWidths[column];
                    width -= column.ActualWidth;
                    if (columnIndex >= i)
                        columnIndex--;
                    columns.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Spreads the gap between width and the current total over all but the last column, in
        /// proportion to their widths. Each share is computed against the shrinking remaining
        /// total, and the last column takes whatever is left, so the sum comes out exact. Example:
        /// widths 40 and 60 fitted into 110 give the first column 10*40/100 = 4 (44) and the last
        /// the remaining 6 (66). With a single column, that column takes the whole gap.
        /// </summary>
        void FitIntoWidth(List<IColumnAutoWidth> columns, int width) {
            int colsW = GetColumnsTotalActualWidth(columns, 0, columns.Count - 1);
            int deltaW = width - colsW;
            if (deltaW == 0) return;
            IColumnAutoWidth column = null;
            for (int i = 0; i <= columns.Count - 2; i++) {
                column = columns[i];
                int delta = (int)(deltaW * (long)column.ActualWidth / colsW);
                deltaW -= delta;
                colsW -= column.ActualWidth;
                column.ActualWidth += delta;
            }
            column = columns[columns.Count - 1];
            column.ActualWidth += deltaW;
        }
        List<IColumnAutoWidth> GetColumnList() {
            List<IColumnAutoWidth> list = new List<IColumnAutoWidth>();
            for (int i = 0; i < Columns.ColumnCount; i++)
                list.Add(this[i]);
            return list;
        }
        int GetColumnMaxActualWidth(List<IColumnAutoWidth> columns, int columnIndex, int width) {
            // Starts from the width left after the columns before columnIndex, at their current
            // pixel widths.
            int actualWidth = width - GetColumnsTotalActualWidth(columns, 0, columnIndex - 1);
            for (int i = columnIndex + 1; i <= columns.Count - 1; i++) {
                IColumnAutoWidth column = columns[i];
                if (column.FixedWidth)
                    actualWidth -= (int)columnWidths[column];
                else
                    actualWidth -= column.MinWidth;
            }
            return actualWidth;
        }
        int GetColumnsTotalActualWidth(List<IColumnAutoWidth> columns, int firstIndex, int lastIndex) {
            int actualWidth = 0;
            for (int i = firstIndex; i <= lastIndex; i++)
                actualWidth += columns[i].ActualWidth;
            return actualWidth;
        }
        double GetColumnsTotalWidth(List<IColumnAutoWidth> columns, int firstIndex, int lastIndex) {
            double totalWidth = 0;
            for (int i = firstIndex; i <= lastIndex; i++)
                totalWidth += columnWidths[columns[i]];
            return totalWidth;
        }
        void InitColumnWidths() {
            columnWidths = new Dictionary<IColumnAutoWidth, double>();
            for (int i = 0; i < Columns.ColumnCount; i++)
                columnWidths.Add(this[i], this[i].Width);
        }
        /// <summary>
        /// Returns true only if the count, the width and every column's FixedWidth, MinWidth and
        /// Width equal the last snapshot.
        /// </summary>
        bool IsCalculatorStateActual() {
            if (CalculatorState.ColumnCount != Columns.ColumnCount || CalculatorState.Width != Columns.Width)
                return false;
            for (int i = 0; i < Columns.ColumnCount; i++) {
                ColumnsAutoWidthCalculatorColumnState columnState = CalculatorState.ColumnStates[i];
                IColumnAutoWidth column = this[i];
                if (columnState.FixedWidth != column.FixedWidth || columnState.MinWidth != column.MinWidth || columnState.Width != column.Width)
                    return false;
            }
            return true;
        }
        bool IsPerformLocked() {
            return CalculatorState.PerformLockCount > 0;
        }
        /// <summary>
        /// A counter rather than a flag, so nested locks release only when every lock has been
        /// undone.
        /// </summary>
        void LockPerform(bool lockPerform) {
            if (lockPerform)
                CalculatorState.PerformLockCount++;
            else
                CalculatorState.PerformLockCount--;
        }
        void PerformLayout(List<IColumnAutoWidth> columns, int width) {
            if (columns.Count == 0)
                return;
            // The weights must sum above zero; otherwise a plain Exception is thrown.
            double totalWidth = GetColumnsTotalWidth(columns, 0, columns.Count - 1);
            if (totalWidth <= 0)
                throw new Exception();
            double[] columnActualWidths = new double[columns.Count];
            Dictionary<int, double> actualWidthValues = new Dictionary<int, double>();
            for (int i = 0; i < columns.Count; i++) {
                IColumnAutoWidth column = columns[i];
                // The ideal pixel width is the column's share of the weights. Its fractional part
                // is kept to rank columns for the leftover pixels.
                columnActualWidths[i] = width * columnWidths[column] / totalWidth;
                actualWidthValues.Add(i, columnActualWidths[i] - Math.Floor(columnActualWidths[i]));
            }
            // Largest-remainder rounding: after truncation, the missing pixels go one each to the
            // columns with the largest fractions. OrderByDescending is stable, so ties go to the
            // leftmost column. Example: width 100 with three equal weights gives 33.33 each, a
            // truncated total of 99, so the first column gets 34 and the others 33.
            var orderedValues = actualWidthValues.OrderByDescending(element => element.Value);
            int intActualWidthsTotal = 0;
            foreach (double value in columnActualWidths) {
                double intValue = value;
                intActualWidthsTotal += (int)intValue;
            }
            var enumerator = orderedValues.GetEnumerator();
            for (int i = 0; i < width - intActualWidthsTotal; i++) {
                enumerator.MoveNext();
                columnActualWidths[enumerator.Current.Key]++;
            }
            for (int i = 0; i < columns.Count; i++)
                columns[i].ActualWidth = (int)columnActualWidths[i];
            // Any column raised to its MinWidth has left both the list and the budget, so the rest
            // is laid out again in the smaller width. This repeats until no column is clamped.
            if (!CheckColumnActualWidths(columns, ref width))
                PerformLayout(columns, width);
        }
        void UpdateCalculatorState() {
            // Records the inputs that IsCalculatorStateActual compares against, so an unchanged
            // grid skips the next Perform.
            CalculatorState.ColumnCount = Columns.ColumnCount;
            CalculatorState.Width = Columns.Width;
            CalculatorState.ColumnStates = new List<ColumnsAutoWidthCalculatorColumnState>();
            for (int i = 0; i < Columns.ColumnCount; i++) {
                ColumnsAutoWidthCalculatorColumnState columnState = new ColumnsAutoWidthCalculatorColumnState();
                IColumnAutoWidth column = this[i];
                columnState.FixedWidth = column.FixedWidth;
                columnState.MinWidth = column.MinWidth;
                columnState.Width = column.Width;
                CalculatorState.ColumnStates.Add(columnState);
            }
        }
    }
}
