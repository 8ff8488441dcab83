/*
 * Scroll commands that move the grid by one step, by one page, or to either end: vertically by
 * top-row index and horizontally by whole columns. ValueBasedCommand exposes an integer Value that
 * Validate clamps into [0, Maximum]. Each concrete ForceExecute reads Value, adjusts it and writes
 * it back, so every change passes through the clamp. The vertical base maps Value to the grid's
 * TopRow and then syncs the vertical scroll controller. The horizontal base derives a left-column
 * index from the horizontal scroll offset in pixels, and turns an index back into pixels by
 * summing column widths plus line widths.
 */
using DevExpress.AgDataGrid;
using DevExpress.Utils.Commands;

namespace DevExpress.AgDataGrid.Commands {
    public abstract class ValueBasedCommand : AgDataGridCommand {
        public ValueBasedCommand(AgDataGrid grid) : base(grid) { }
        protected abstract int Value { get; set; }
        protected abstract int Maximum { get; }
        /// <summary>
        /// Values below 0 become 0 and values above Maximum become Maximum; the upper bound is
        /// checked first, so a negative Maximum yields 0.
        /// </summary>
        protected virtual int Validate(int value) {
            if(Maximum < value) {
                value = Maximum;
            }
            if(value < 0) {
                return 0;
            }
            return value;
        }
    }
    public abstract class ScrollTopRowBasedCommand : ValueBasedCommand {
        public ScrollTopRowBasedCommand(AgDataGrid grid) : base(grid) { }
        protected override int Value {
            get { return Control.TopRow; }
            set {
                // The value is clamped before TopRow is assigned. OnValueChanged runs afterwards
                // so that it reads the TopRow the grid actually holds.
                Control.TopRow = Validate(value);
                OnValueChanged();
            }
        }
        protected override int Maximum {
            get {
                // For example, 100 rows with 20 visible give 80. If there are fewer rows than fit
                // on screen, the result is negative, and Validate then turns every target into 0.
                return Control.RowCount - Control.VisibleRowCount;
            }
        }
        /// <summary>
        /// One page equals the number of visible rows; the page-up and page-down commands move
        /// TopRow by this amount.
        /// </summary>
        protected virtual int Page {
            get {
                return Control.VisibleRowCount;
            }
        }
        protected virtual void OnValueChanged() {
            // Value reads Control.TopRow back here, so the scroll controller receives the clamped
            // row, not the requested one.
            Control.VerticalScrollController.SetValueSilent(Value);
        }
    }
    public abstract class ScrollLeftColumnBasedCommand : ValueBasedCommand {
        public ScrollLeftColumnBasedCommand(AgDataGrid grid) : base(grid) { }
        /// <summary>
        /// The getter returns the first column whose start offset is at or beyond the scroll
        /// position. With three columns of width 100, LinesWidth 1 and a scroll value of 50: index
        /// 0 starts at 0 (&lt; 50), index 1 starts at 101 (&gt;= 50), so the result is 1. A partly
        /// scrolled column counts as already passed. A position past every column start returns
        /// VisibleColumns.Count.
        /// </summary>
        protected override int Value {
            get {
                double scrollOffset = 0;
                for(int i = 0; i < Control.VisibleColumns.Count; i++) {
                    if(scrollOffset >= Control.HorizontalScrollController.Value)
                        return i;
                    scrollOffset += Control.VisibleColumns[i].Width + Control.LinesWidth;
                }
                return Control.VisibleColumns.Count;
            }
            set {
                // No index is stored; the clamped index is turned straight into a pixel offset,
                // and the next read derives Value from that offset again.
                var newValue = Validate(value);
                OnValueChanged(newValue);
            }
        }
        /// <summary>
        /// This is the index of the last column that fits completely when Value is the left column;
        /// the setter shifts Value so that the given column becomes the rightmost one that fits.
        /// </summary>
        int RightColumn {
            get {
                return Value + EntireColumnCount - 1;
            }
            set {
                Value = value - EntireColumnCount + 1;
            }
        }
        int EntireColumnCount {
            get {
                return GetEntireColumnCount();
            }
        }
        /// <summary>
        /// Counts columns from the current left column that fit entirely in the data panel. With a
        /// panel of 250 and columns of 101: 101 gives 1 and 202 gives 2; at 303 the width is &gt;=
        /// 250, so it stops at 2. A column that ends exactly at the panel edge is not counted,
        /// because the test uses &gt;=.
        /// </summary>
        int GetEntireColumnCount() {
            double viewWidth = 0;
            int res = 0;
            for(int i = Value; i < Control.VisibleColumns.Count; i++) {
                viewWidth += Control.VisibleColumns[i].Width + Control.LinesWidth;
                if(viewWidth >= Control.GetDataPanelWidth())
                    break;
                res++;
            }
            return res;
        }
        /// <summary>
        /// Sums the widths plus line widths of the columns before newValue. For example, index 2
        /// with columns of 100 and LinesWidth 1 gives 202. Validate keeps newValue at or below
        /// Maximum, which is at most VisibleColumns.Count, so the indexer stays in range.
        /// </summary>
        protected virtual void OnValueChanged(int newValue) {
            double value = 0;
            for(int i = 0; i < newValue; i++)
                value += Control.VisibleColumns[i].Width + Control.LinesWidth;
            Control.HorizontalScrollController.Value = value;
        }
        /// <summary>
        /// EntireColumnCount is measured from the current left column, so this limit moves with the
        /// scroll position. For example, 10 columns with 3 that fit from here give 7.
        /// </summary>
        protected override int Maximum {
            get {
                return Control.VisibleColumns.Count - EntireColumnCount;
            }
        }
        protected virtual int Page {
            get {
                return Control.VisibleRowCount;
            }
        }
        protected virtual void OnTopRowChanged() {
            Control.VerticalScrollController.SetValueSilent(Value);
        }
    }
    #region Horizontal Scroll
    public class ScrollLeftOneColumnCommand : ScrollLeftColumnBasedCommand {
        public ScrollLeftOneColumnCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollLeftOneColumn; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollLeftOneColumnDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // The getter rounds a partly scrolled column up. From a scroll value of 50 in the
            // example above, Value is 1, this sets 0, and the offset becomes 0.
            Value -= 1;
        }
    }
    public class ScrollLeftFirstColumnCommand : ScrollLeftColumnBasedCommand {
        public ScrollLeftFirstColumnCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollLeftFirstColumn; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollLeftFirstColumnDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Sets the left column to index 0, which means a horizontal scroll offset of 0.
            Value = 0;
        }
    }
    public class ScrollRightOneColumnCommand : ScrollLeftColumnBasedCommand {
        public ScrollRightOneColumnCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollRightOneColumn; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollRightOneColumnDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Past Maximum, Validate holds the index at Maximum, so repeated steps stop there.
            Value += 1;
        }
    }
    public class ScrollRightLastColumnCommand : ScrollLeftColumnBasedCommand {
        public ScrollRightLastColumnCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollRightLastColumn; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollRightLastColumnDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Maximum is read once, based on the columns that fit from the current position, and
            // then assigned through the same clamp.
            Value = Maximum;
        }
    }
    #endregion
    #region Vertical Scroll 
    public class ScrollUpOneRowCommand : ScrollTopRowBasedCommand {
        public ScrollUpOneRowCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollUpOneRow; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollUpOneRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // At TopRow 0 the target of -1 is clamped back to 0.
            Value -= 1;
        }
    }
    public class ScrollDownOneRowCommand : ScrollTopRowBasedCommand {
        public ScrollDownOneRowCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollDownOneRow; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollDownOneRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // At the last scrollable row the target is clamped to Maximum, so TopRow stays where
            // it is.
            Value += 1;
        }
    }
    public class ScrollUpFirstRowCommand : ScrollTopRowBasedCommand {
        public ScrollUpFirstRowCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollUpFirstRow; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollUpFirstRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Moves TopRow to 0 and syncs the vertical scroll controller.
            Value = 0;
        }
    }
    public class ScrollDownLastRowCommand : ScrollTopRowBasedCommand {
        public ScrollDownLastRowCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollDownLastRow; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollDownLastRowDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // Uses RowCount minus VisibleRowCount, or 0 when all rows already fit.
            Value = Maximum;
        }
    }
    public class ScrollUpOnePageCommand : ScrollTopRowBasedCommand {
        public ScrollUpOnePageCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollUpOnePage; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollUpOnePageDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // From TopRow 30 with a page of 20 the target is 10; from TopRow 5 it is -15, which
            // clamps to 0.
            Value -= Page;
        }
    }
    public class ScrollDownOnePageCommand : ScrollTopRowBasedCommand {
        public ScrollDownOnePageCommand(AgDataGrid grid) : base(grid) { }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollDownOnePage; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollDownOnePageDescription; }
        }
        public override void ForceExecute(ICommandUIState state) {
            // From TopRow 70 with a page of 20 and Maximum 80, the target 90 clamps to 80.
            Value += Page;
        }
    }
    #endregion
}
