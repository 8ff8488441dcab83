/*
 * A horizontal scroll command that counts in whole columns instead of pixels. SetPhysicalOffset
 * treats the offset as a number of columns added to the stored left column, and ForceExecute
 * truncates that target to an int and assigns it. The setter clamps the index and, when it
 * changes, asks the grid to make the new left column and the rightmost fully fitting column
 * visible.
 */
using DevExpress.Utils.Commands;

namespace DevExpress.AgDataGrid.Commands {
    public abstract class ScrollHorizontallyByLeftColumnComand : ScrollHorizontallyByPhisicalOffsetCommand {
        public ScrollHorizontallyByLeftColumnComand(AgDataGrid grid) : base(grid) { }
        int scrollBarSinchronizationLockCounter;
        /// <summary>
        /// Starts at 0 and changes only through this command's own LeftColumn setter; it is not
        /// read back from the grid's scroll position.
        /// </summary>
        int leftColumn;
        int LeftColumn {
            get { return leftColumn; }
            set {
                var res = value;
                if(value < 0)
                    res = 0;
                // The upper limit uses EntireColumnCount measured from the old left column,
                // because leftColumn has not been updated yet.
                if(Control.VisibleColumns.Count - EntireColumnCount <= value)
                    res = Control.VisibleColumns.Count - EntireColumnCount;
                // An unchanged index returns early, so the grid is not asked to make columns
                // visible again.
                if(LeftColumn == res)
                    return;
                leftColumn = res;
                OnLeftColumnChanged();
            }
        }
        int RightColumn {
            get {
                return LeftColumn + EntireColumnCount - 1;
            }
            set {
                LeftColumn = value - EntireColumnCount + 1;
            }
        }
        int EntireColumnCount {
            get {
                double viewWidth = 0;
                int res = 0;
                for(int i = LeftColumn; i < Control.VisibleColumns.Count; i++) {
                    viewWidth += Control.VisibleColumns[i].Width + Control.LinesWidth;
                    if(viewWidth >= Control.GetDataPanelWidth())
                        break;
                    res++;
                }
                return res;
            }
        }
        void OnLeftColumnChanged() {
            scrollBarSinchronizationLockCounter++;
            // The left column is brought into view first. RightColumn is then computed from the
            // new leftColumn.
            Control.MakeColumnVisible(LeftColumn);
            Control.MakeColumnVisible(RightColumn);
            scrollBarSinchronizationLockCounter--;
        }
        public override void SetPhysicalOffset(double offset) {
            NewValue = LeftColumn + offset;
        }
        public override void ForceExecute(ICommandUIState state) {
            LeftColumn = (int)NewValue;
        }
    }
}
