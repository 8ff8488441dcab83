/*
 * Base for point animation actions: an action's owner chain leads to a SeriesPointAnimation, whose
 * current point subclasses update from PerformAnimation(value).
 */
namespace DevExpress.Wpf.Charts {
    using System.Windows;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.Animation;

    public abstract class SeriesPointAnimationAction : ChartElement {
        protected internal abstract void PerformAnimation(double value);
        protected SeriesPointAnimation Animation { get { return (SeriesPointAnimation)((IChartElement)this).Owner.Owner; } }
        protected SeriesPoint SeriesPoint { get { return Animation.ActualSeriesPoint; } }
    }
}
