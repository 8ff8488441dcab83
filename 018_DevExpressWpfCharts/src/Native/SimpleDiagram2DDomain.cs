/*
 * Pairs a viewport rectangle with the one series it lays out; the simple diagram creates one per
 * series.
 */
using System.Windows;

using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
    public class SimpleDiagram2DDomain : Diagram2DDomain {
        readonly Series series;

        public Series Series { get { return series; } }

        public SimpleDiagram2DDomain(SimpleDiagram2D diagram, Rect viewport, Series series) : base (diagram, viewport) {
            this.series = series;
        }
    }

}
