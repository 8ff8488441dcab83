/*
 * Defines a stacked area series and a full-stacked variant. The base series uses their factory
 * overrides to build data, label and interaction objects. The full-stacked variant turns on
 * percent view. When its percent options ask for it, it shows a rounded percentage from the
 * interaction data in place of the raw value.
 */
using System;
using System.Windows;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
    public class AreaStackedSeries2D : MarkerSeries2D, IAreaSeries2D {
        /// <summary>
        /// Defaults to NaN. Values are checked by the area series validator, and a change clears
        /// the diagram cache.
        /// </summary>
        public static readonly DependencyProperty TransparencyProperty = DependencyProperty.Register("Transparency", typeof(double), typeof(AreaStackedSeries2D),
                    new FrameworkPropertyMetadata(Double.NaN, ChartElementHelper.UpdateWithClearDiagramCache), AreaSeries2D.ValidateTransparency);
        protected override bool ShouldSortPoints { get { return true; } }

        public double Transparency {
            get { return (double)GetValue(TransparencyProperty); }
            set { SetValue(TransparencyProperty, value); }
        }
        protected internal override SeriesData CreateSeriesData() {
            return new AreaStackedSeries2DData(this);
        }
        protected internal override SeriesLabelData CreateSeriesLabelData() {
            return new AreaStackedSeriesLabel2DData(ActualLabel);
        }
        protected override SeriesInteractionData CreateSeriesInteractionData() {
            return new StackedAreaSeriesInteractionData(this);
        }
    }

    public class AreaFullStackedSeries2D : AreaStackedSeries2D {
        protected internal override bool SupportPercentView { get { return true; } }
        protected override SeriesInteractionData CreateSeriesInteractionData() {
            return new FullStackedAreaSeriesInteractionData(this);
        }
        protected internal override SeriesLabelData CreateSeriesLabelData() {
            return new AreaFullStackedSeriesLabel2DData(ActualLabel);
        }
        protected internal override object[] GetDisplayValues(SeriesInteractionData interactionData, ISeriesPoint point, PointOptions pointOptions) {
            PercentOptions pointValueOptions = PercentView.GetPercentOptions(pointOptions);
            // With no percent options found, a default PercentOptions decides whether the value is
            // shown as a percent.
            if (pointValueOptions == null)
                pointValueOptions = new PercentOptions();

            // The cast requires the interaction data passed in to be a
            // FullStackedSeriesInteractionData. The percent comes from the point's argument and
            // first value, rounded to PercentageAccuracy digits, so 33.3333 with accuracy 2 gives
            // 33.33.
            if (pointValueOptions.ValueAsPercent)
                return new object[] {
					Math.Round(((FullStackedSeriesInteractionData)interactionData).GetPercentValue(point.InternalArgument, point.InternalValues[0]), pointValueOptions.PercentageAccuracy) 
                };
            // Without percent display, the base display values are used unchanged.
            return base.GetDisplayValues(interactionData, point, pointOptions);
        }
    }
}
