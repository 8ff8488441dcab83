/*
 * Scroll commands that work in two steps. First SetPhysicalOffset computes a target NewValue as
 * the current position plus an offset, then ForceExecute applies NewValue. The abstract base gets
 * its scroll controller from GetScrollController once, in its constructor, and both steps return
 * early when that controller is null. The horizontal and vertical subclasses return the grid's
 * matching scroll controller. ScrollVerticallyByTopRowCommand skips the controller and measures
 * and applies the offset in rows through the grid's TopRow.
 */
using DevExpress.Utils.Commands;
namespace DevExpress.AgDataGrid.Commands {
    public abstract class ScrollByPhisicalOffsetBasedCommand : AgDataGridCommand {
        protected readonly ScrollController ScrollController;
        /// <summary>
        /// This is called from the base constructor before any derived constructor body runs, so an
        /// override must not rely on its own fields being set; the overrides here only read
        /// Control.
        /// </summary>
        protected abstract ScrollController GetScrollController();
        public ScrollByPhisicalOffsetBasedCommand(AgDataGrid grid) : base(grid) {
            ScrollController = GetScrollController();
        }
        /// <summary>
        /// Nothing resets this value after execution, so executing again without a new
        /// SetPhysicalOffset reapplies the last target (0 on a new instance).
        /// </summary>
        public double NewValue { get; set; }
        public virtual void SetPhysicalOffset(double offset) {
            if(ScrollController == null) return;
            // For example, a controller at 120 with an offset of -40 gives NewValue 80; the
            // controller is not touched until ForceExecute.
            NewValue = ScrollController.Value + offset;
        }
        public override void ForceExecute(ICommandUIState state) {
            if(ScrollController == null) return;
            ScrollController.Value = NewValue;
        }
    }
    public class ScrollHorizontallyByPhisicalOffsetCommand : ScrollByPhisicalOffsetBasedCommand {
        public ScrollHorizontallyByPhisicalOffsetCommand(AgDataGrid grid) : base(grid) { }
        protected override ScrollController GetScrollController() {
            return Control.HorizontalScrollController;
        }
        
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollHorizontallyByPhisicalOffset; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollHorizontallyByPhisicalOffsetDescription; }
        }
    }
    public class ScrollVerticallyByPhisicalOffsetCommand : ScrollByPhisicalOffsetBasedCommand {
        public ScrollVerticallyByPhisicalOffsetCommand(AgDataGrid grid) : base(grid) { }
        protected override ScrollController GetScrollController() {
            return Control.VerticalScrollController;
        }
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollVerticallyByPhisicalOffset; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollVerticallyByPhisicalOffsetDescription; }
        }
    }
    public class ScrollVerticallyByTopRowCommand : ScrollVerticallyByPhisicalOffsetCommand {
        public ScrollVerticallyByTopRowCommand(AgDataGrid grid) : base(grid) { }
        public override void ForceExecute(ICommandUIState state) {
            // The cast truncates toward zero, so a target of 3.7 becomes row 3.
            Control.TopRow = (int)NewValue;
        }
        public override void SetPhysicalOffset(double offset) {
            // Here the offset counts rows relative to TopRow. There is no scroll controller
            // involved and no null check, so this works even when GetScrollController returns
            // null.
            NewValue = Control.TopRow + offset;
        }
        protected internal override Localization.AgDataGridStringId MenuCaptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollVerticallyByTopRow; }
        }
        protected internal override Localization.AgDataGridStringId DescriptionStringId {
            get { return Localization.AgDataGridStringId.MenuCmd_ScrollVerticallyByTopRowDescription; }
        }
    }
}
