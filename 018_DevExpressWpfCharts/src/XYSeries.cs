/*
 * Base for series drawn on X and Y axes. It adds ColorEach and ColorBrush properties whose changes
 * clear the diagram cache, and virtual offsets that default to zero. It implements IXYView by
 * reading the axes from the diagram when that diagram is an IXYDiagram, and null otherwise. It
 * also supplies the default padding added to the X and Y axis ranges.
 */
using System.Windows;
using System.Windows.Media;
using DevExpress.Charts.Native;
using DevExpress.Data;
using System.Windows.Controls;
namespace DevExpress.Wpf.Charts {
    public abstract class XYSeries : Series, IXYView {
        public static readonly DependencyProperty ColorEachProperty = DependencyProperty.Register("ColorEach", typeof(bool), typeof(XYSeries),
            new FrameworkPropertyMetadata(false, ChartElementHelper.UpdateWithClearDiagramCache));
        public static readonly DependencyProperty ColorBrushProperty = DependencyProperty.Register("ColorBrush", typeof(SolidColorBrush), typeof(XYSeries),
            new FrameworkPropertyMetadata(null, ChartElementHelper.UpdateWithClearDiagramCache));

        internal IXYDiagram XYDiagram { get { return Diagram as IXYDiagram; } }

        protected internal virtual double DomainTopOffset { get { return 0.0; } }
        protected internal virtual double DomainBottomOffset { get { return 0.0; } }
        protected internal virtual double BottomOffset { get { return 0.0; } }

        protected internal virtual double MirrorOffset { get { return 0.0; } }
        protected internal virtual bool InFrontOfAxes { get { return false; } }

        IAxis IXYView.AxisX { get { return XYDiagram != null ? XYDiagram.AxisX : null; } }
        IAxis IXYView.AxisY { get { return XYDiagram != null ? XYDiagram.AxisY : null; } }
        /// <summary>
        /// No pane is reported for this view.
        /// </summary>
        IPane IXYView.Pane { get { return null; } }

        bool IXYView.SideMarginsEnabled { get { return true; } }

        public bool ColorEach {
            get { return (bool)GetValue(ColorEachProperty); }
            set { SetValue(ColorEachProperty, value); }
        }
        public SolidColorBrush ColorBrush {
            get { return (SolidColorBrush)GetValue(ColorBrushProperty); }
            set { SetValue(ColorBrushProperty, value); }
        }
        /// <summary>
        /// The diagram must be set and its X axis must be an Axis, or the cast fails. Padding is at
        /// least 0.5. On a numerical scale it grows to a fifteenth of the range, so 0 to 30 gives
        /// 2, while 0 to 6 gives 0.4 and keeps 0.5.
        /// </summary>
        protected internal virtual double CalcAxisXRangeCorrection(double min, double max) {
            double correction = 0.5;
            if (((Axis)XYDiagram.AxisX).ScaleType == ScaleType.Numerical) {
                double avalue = (max - min) / 15.0;
                if (avalue > correction)
                    correction = avalue;
            }
            return correction;
        }
        /// <summary>
        /// Padding is a tenth of delta. When both ends are positive, delta is max, so 20 to 50
        /// gives 5. When both are negative, delta is -min, so -50 to -20 gives 5. Otherwise delta
        /// is the span, so -10 to 30 gives 4, and a zero end also falls here.
        /// </summary>
        protected internal virtual double CalcAxisYRangeCorrection(double min, double max) {
            double delta;
            if ((min > 0) && (max > 0))
                delta = max;
            else if ((min < 0) && (max < 0))
                delta = -min;
            else
                delta = max - min;
            return delta / 10.0;
        }
        protected override SeriesInteractionData CreateSeriesInteractionData() {
            return new XYSeriesInteractionData(this);
        }
    }
}
