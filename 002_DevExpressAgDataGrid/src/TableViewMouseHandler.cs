/*
 * Mouse handling for the grid. The handler turns wheel movement into a vertical physical-offset
 * scroll by the negated wheel delta and creates the grid's own auto scroller. Triple clicks are
 * switched off, while office scrolling, hit-info saving and the click timer are empty or return
 * null. State classes reach the grid through their handler.
 */
using System.Drawing;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.AgDataGrid.Commands;
namespace DevExpress.AgDataGrid {
    public class AgDataGridMouseHandler : MouseHandler {
        readonly AgDataGrid control;
        public AgDataGridMouseHandler(AgDataGrid control) {
            // A null grid is rejected at construction, so Control stays non-null afterwards.
            Guard.ArgumentNotNull(control, "control");
            this.control = control;
        }
        protected override bool SupportsTripleClick { get { return false; } }
        public AgDataGrid Control { get { return control; } }
        public override void SwitchToDefaultState() {
            MouseHandlerState state = new DefaultMouseHandlerState(this);
            // Enters a new default state, with Point.Empty as the position.
            SwitchStateCore(state, Point.Empty);
        }
        protected override void CalculateAndSaveHitInfo(Point point) {
        }
        protected override AutoScroller CreateAutoScroller() {
            return new AgDataGridAutoScroller(this);
        }
        protected override OfficeScroller CreateOfficeScroller() {
            return null;
        }
        protected override void HandleClickTimerTick() {
        }
        protected override void HandleMouseWheel(MouseEventArgs e) {
            ScrollVerticallyByPhisicalOffsetCommand command = new ScrollVerticallyByPhisicalOffsetCommand(Control);
            // The delta is negated, so a wheel delta of 120 requests a physical offset of -120.
            command.SetPhysicalOffset(-e.Delta);
            command.Execute();
        }
        protected override void StartOfficeScroller(Point clientPoint) {
        }
    }
    public class AgDataGridMouseHandlerState : MouseHandlerState {
        protected AgDataGridMouseHandlerState(AgDataGridMouseHandler mouseHandler)
            : base(mouseHandler) {
        }
        /// <summary>
        /// This cast holds because the only constructor accepts an AgDataGridMouseHandler.
        /// </summary>
        public AgDataGridMouseHandler MouseHandler { get { return (AgDataGridMouseHandler)base.MouseHandler; } }
        public AgDataGrid Control { get { return MouseHandler.Control; } }
    }
}
