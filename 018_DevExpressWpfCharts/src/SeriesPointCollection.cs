/*
 * Holds series points and reports its changes as needing the diagram cache cleared.
 */
namespace DevExpress.Wpf.Charts {
    using System.Windows;

    public class SeriesPointCollection : ChartElementCollection<SeriesPoint> {
        protected override ChartElementChange Change { get { return ChartElementChange.ClearDiagramCache; } }
    }
}
