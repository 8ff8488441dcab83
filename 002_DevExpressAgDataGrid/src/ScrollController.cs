/*
 * Connects the grid's scroll bars to its view. The base class takes the bar on Activate, clamps
 * assigned values into the bar's range and turns ValueChanged events into a value difference for
 * subclasses. The horizontal controller sizes its bar from the rows width against the data panel
 * width and shifts content by the pixel value. The vertical controller scrolls by whole rows, sets
 * its range from row counts, moves the grid's top row and can delay thumb drags.
 */
using DevExpress.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid {
    public abstract class ScrollController {
        protected readonly AgDataGrid Control;
        protected abstract ScrollBar GetScrollBar();
        public abstract void PerformLayout();
        protected abstract void OnValueChanged(double diff);
        protected internal ScrollBar Scroll { get; private set; }
        public ScrollController(AgDataGrid control) {
            this.Control = control;
        }
        public virtual double Value {
            get {
                return Scroll == null ? 0 : Scroll.Value;
            }
            set { SetValue(value); }
        }
        public double Width {
            get {
                // An absent or hidden bar takes no width.
                if(Scroll == null || !Scroll.IsReallyVisible()) return 0;
                return Scroll.ActualWidth;
            }
        }
        protected virtual void SubscribeEvents() {
			Scroll.ValueChanged += Scroll_ValueChanged;
        }
        protected virtual void UnsubscribeEvents() {
			Scroll.ValueChanged -= Scroll_ValueChanged;
        }
        void Scroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            OnValueChanged(e.NewValue - e.OldValue);
        }
        protected virtual void SetScrollBarVisibility(bool value) {
            if(Scroll.IsReallyVisible() == value) return;
            Scroll.SetVisible(value);
        }
        protected virtual void ResetScrollParameters() {
			Scroll.Value = 0;
			Scroll.Maximum = 0;
            Scroll.ViewportSize = 1;
			Scroll.LargeChange = 0;
            SetScrollBarVisibility(false);
        }
 
        protected void SetValue(double value) {
            if(Scroll == null) return;
            // Out-of-range values are clamped, so -5 becomes Minimum. An unchanged value assigns
            // nothing.
            value = value < Scroll.Minimum ? Scroll.Minimum : value;
            value = value > Scroll.Maximum ? Scroll.Maximum : value;
            if(System.Object.Equals(Value, value)) return;
			Scroll.Value = value;
        }
        public virtual void Activate() {
            // Until this runs Scroll is null: Value reports 0 and SetValue does nothing.
            Scroll = GetScrollBar();
        }
    }
    public class HorizontalScrollController : ScrollController
    {
        public HorizontalScrollController(AgDataGrid control) : base(control) { }
        protected override ScrollBar GetScrollBar()
        {
            return Control.GetHorizontalScrollBar();
        }
        public override void Activate()
        {
            base.Activate();
            if (Scroll == null) return;
            Scroll.IsTabStop = false;
            Scroll.Orientation = Orientation.Horizontal;
            Scroll.SmallChange = 10;
            SubscribeEvents();
        }
        public override void PerformLayout()
        {
            if (Scroll == null) return;
            // With auto-width columns the bar is reset and hidden.
            if (Control.ColumnsAutoWidth)
            {
                ResetScrollParameters();
            }
            else
            {
                double dataPanelWidth = Control.GetDataPanelWidth();
                double rowsWidth = Control.GetRowsWidth();
                Scroll.Visibility = rowsWidth <= dataPanelWidth ? Visibility.Collapsed : Visibility.Visible;
                // Maximum is the overflow in pixels: rows 800 wide in a 600-wide panel give 200. A
                // value beyond a reduced maximum is pulled back.
                Scroll.Maximum = rowsWidth - dataPanelWidth;
                if (Scroll.Value > Scroll.Maximum) Scroll.Value = Scroll.Maximum;

                Scroll.LargeChange = dataPanelWidth > 0 ? dataPanelWidth : 0;
                Scroll.ViewportSize = dataPanelWidth > 0 ? dataPanelWidth : 0;
            }
        }
        protected override void OnValueChanged(double diff)
        {
            Control.UpdateHorizontalTransforms(Value);
        }
    }
    public class VerticalScrollController : ScrollController
    {
        public VerticalScrollController(AgDataGrid control) : base(control) { }
        protected override ScrollBar GetScrollBar()
        {
            return Control.GetVerticalScrollBar();
        }
        int FullyVisibleRowCount { get { return Control.RowsController.GetVisibleRowCount(); } }
        int VisibleRowCount { get { return Control.RowsController.VisibleRows.Count; } }
        int RowCount { get { return Control.DataController.VisibleRowCount; } }

        public virtual void SetValueSilent(double value)
        {
            if (Scroll == null) return;
            // The events are detached so these value changes do not move the top row. The value
            // passes through 0 with a layout update before it takes the rounded target.
            UnsubscribeEvents();
            Scroll.Value = 0;
            Scroll.UpdateLayout();
            Scroll.Value = Math.Round(value);
            SubscribeEvents();
        }
        public override void Activate()
        {
            base.Activate();
            if (Scroll == null) return;
            Scroll.IsTabStop = false;
            Scroll.Orientation = Orientation.Vertical;
            Scroll.SmallChange = 1;
            SubscribeEvents();
        }
        bool IsThumbTrack(double diff)
        {
            diff = Math.Abs(diff);
            // A jump larger than 1 that matches neither the small nor the large change counts as a
            // thumb drag, for example 7 with LargeChange 5.
            return diff > 1 && diff != Scroll.LargeChange && diff != Scroll.SmallChange;
        }
        protected override void OnValueChanged(double diff)
        {
            // When delayed scrolling is on, thumb drags are deferred by ScrollDelay; other changes
            // apply at once.
            if (Control.DelayScrolling && IsThumbTrack(diff) && Control.ScrollDelay > TimeSpan.Zero)
                Scroll.DelayedExecute((int)Control.ScrollDelay.TotalMilliseconds, () => { DoVerticalScrolBarValueChanged(); });
            else
                DoVerticalScrolBarValueChanged();
        }
        void DoVerticalScrolBarValueChanged()
        {
            double value = Math.Round(this.Value);
            // A fractional value is rounded and written back. That write raises ValueChanged
            // again, and the rounded value is applied then.
            if (value != this.Value)
            {
                Scroll.Value = value;
                return;
            }
            var intValue = (int)value;
            if (Control.TopRow == intValue) return;
            // Editing ends before the top row changes.
            Control.EndEdit();
            Control.TopRow = intValue;
        }
        public override void PerformLayout()
        {
            if (Scroll == null) return;
            int visibleCount = FullyVisibleRowCount;
            // When no row is fully visible and the last row does not fit, the range runs to the
            // last row. Otherwise it is the row count minus the fully visible rows: 100 rows with
            // 20 visible give 80.
            int maximum = RowCount > 0 && visibleCount == 0 && !Control.RowsController.IsLastRowVisible
                        ? RowCount - 1 : RowCount - visibleCount;
            // The thumb size scales with the visible share using integer division, so 80 * 20 /
            // 100 gives 16, and it is never below 1.
            int viewportSize = RowCount == 0 ? 1 : Math.Max(1, maximum * FullyVisibleRowCount / RowCount);
            if (maximum == 0)
            {
                ResetScrollParameters();
            }
            else if (visibleCount >= RowCount)
            {
                // All rows fit, so the view goes back to the first row and the bar is hidden.
                Control.TopRow = 0;
                ResetScrollParameters();
            }
            else
            {
                SetScrollBarVisibility(true);
                if (Scroll.ViewportSize != viewportSize || Scroll.Maximum != maximum)
                {
                    Scroll.Maximum = maximum;
                    Scroll.ViewportSize = viewportSize;
                    Scroll.LargeChange = viewportSize;
                    // After a range change, the current value is reapplied silently so the top row
                    // does not move.
                    if (Scroll.Value != 0)
                        SetValueSilent(Scroll.Value);
                }
            }
        }
    }
}
