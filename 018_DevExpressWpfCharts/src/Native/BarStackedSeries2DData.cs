/*
 * Supplies stacked-bar geometry to the BarSeries2DData base, read from fixed slots of
 * pointInfo.Values. Slot 0 holds the low value, slot 1 the high value, slot 2 a marker compared
 * against 1, and slot 3 the maximum. When the model overlaps stacked bars, IsBarStretched picks
 * the stretched segments using the stacked drawing order that matches the sign of the high value.
 * BuildFirstDrawingTree and BuildLastDrawingTree add a visual to the first or the last container.
 * They choose between appending it and inserting it at index 0 based on the series DrawingOrder
 * and its positive and negative stacked orders.
 */
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
    public class BarStackedSeries2DData : BarSeries2DData {
        protected BarStackedSeries2D BarSeries {
            get { return (BarStackedSeries2D)base.BarSeries; }
        }
        public BarStackedSeries2DData(BarStackedSeries2D series)
            : base(series) {
        }
        /// <summary>
        /// A segment counts as first only when its low value is exactly 0.
        /// </summary>
        bool IsFirstPoint(SeriesPointInfo pointInfo) {
            return GetLowValue(pointInfo) == 0;
        }
        bool IsLastPoint(SeriesPointInfo pointInfo) {
            // A segment counts as last only when Values[2] equals 1 exactly.
            return pointInfo.Values[2] == 1;
        }
        protected override double GetLowValue(SeriesPointInfo pointInfo) {
            return pointInfo.Values[0];
        }
        protected override double GetHighValue(SeriesPointInfo pointInfo) {
            return pointInfo.Values[1];
        }
        protected override double GetBarWidth(SeriesPointInfo pointInfo) {
            return BarSeries.BarWidth;
        }
        protected override int GetFixedOffset(SeriesPointInfo pointInfo) {
            return 0;
        }
        protected override double GetMaxValue(SeriesPointInfo pointInfo) {
            return pointInfo.Values[3];
        }
        /// <summary>
        /// With overlap on, FromZeroToValue stretches every segment except the last, and any other
        /// order stretches every segment except the first. For example, with segments whose low
        /// values are 0, 2 and 5 under FromValueToZero, only the segment with low value 0 stays
        /// unstretched.
        /// </summary>
        protected override bool IsBarStretched(SeriesPointInfo pointInfo) {
            if (!BarSeries.ActualModel.OverlapStackedBars)
                return false;
            return GetStackedDrawingOrder(pointInfo) != Bar2DStackedDrawingOrder.FromZeroToValue
                ? !IsFirstPoint(pointInfo)
                : !IsLastPoint(pointInfo);
        }
        protected override Bar2DStackedDrawingOrder GetStackedDrawingOrder(SeriesPointInfo pointInfo) {
            // A high value of exactly 0 uses the negative order.
            return GetHighValue(pointInfo) > 0 ? BarSeries.PositiveStackedDrawingOrder : BarSeries.NegativeStackedDrawingOrder;
        }
        public override void BuildFirstDrawingTree(System.Windows.Media.DrawingVisual firstVisual, System.Windows.Media.DrawingVisual lastVisual, System.Windows.Media.DrawingVisual visual) {
            // Under AsIs the first container follows the positive order. FromZeroToValue appends
            // the visual, while FromValueToZero inserts it at index 0, so it renders beneath the
            // children already present.
            if (BarSeries.DrawingOrder == Bar2DDrawingOrder.AsIs) {
                if (BarSeries.PositiveStackedDrawingOrder == Bar2DStackedDrawingOrder.FromZeroToValue)
                    firstVisual.Children.Add(visual);
                if (BarSeries.PositiveStackedDrawingOrder == Bar2DStackedDrawingOrder.FromValueToZero)
                    firstVisual.Children.Insert(0, visual);
            }
            // NegativeThenPositive makes the first container follow the negative order instead.
            // Any other DrawingOrder adds nothing here.
            if (BarSeries.DrawingOrder == Bar2DDrawingOrder.NegativeThenPositive) {
                if (BarSeries.NegativeStackedDrawingOrder == Bar2DStackedDrawingOrder.FromZeroToValue)
                    firstVisual.Children.Add(visual);
                if (BarSeries.NegativeStackedDrawingOrder == Bar2DStackedDrawingOrder.FromValueToZero)
                    firstVisual.Children.Insert(0, visual);
            }
        }
        /// <summary>
        /// Mirrors BuildFirstDrawingTree for the last container: AsIs follows the negative order
        /// and NegativeThenPositive the positive one.
        /// </summary>
        public override void BuildLastDrawingTree(System.Windows.Media.DrawingVisual firstVisual, System.Windows.Media.DrawingVisual lastVisual, System.Windows.Media.DrawingVisual visual) {
            if (BarSeries.DrawingOrder == Bar2DDrawingOrder.AsIs) {
                if (BarSeries.NegativeStackedDrawingOrder == Bar2DStackedDrawingOrder.FromZeroToValue)
                    lastVisual.Children.Add(visual);
                if (BarSeries.NegativeStackedDrawingOrder == Bar2DStackedDrawingOrder.FromValueToZero)
                    lastVisual.Children.Insert(0, visual);
            }
            if (BarSeries.DrawingOrder == Bar2DDrawingOrder.NegativeThenPositive) {
                if (BarSeries.PositiveStackedDrawingOrder == Bar2DStackedDrawingOrder.FromZeroToValue)
                    lastVisual.Children.Add(visual);
                if (BarSeries.PositiveStackedDrawingOrder == Bar2DStackedDrawingOrder.FromValueToZero)
                    lastVisual.Children.Insert(0, visual);
            }
        }
    }
}
