/*
 * Declares a chart element collection holding series point animation actions.
 */
namespace DevExpress.Wpf.Charts {
    using System.Windows;
    using System.Windows.Media.Animation;

    public class SeriesPointAnimationActionCollection : ChartElementCollection<SeriesPointAnimationAction> {
    }
}
