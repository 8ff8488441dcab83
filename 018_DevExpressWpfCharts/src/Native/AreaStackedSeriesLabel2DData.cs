/*
 * Lays out stacked area labels like point labels, but anchors each one at the point's second value
 * instead of its first.
 */
using DevExpress.Charts.Native;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Wpf.Charts.Native {
	public class AreaStackedSeriesLabel2DData : PointSeriesLabel2DData {
		public AreaStackedSeriesLabel2DData(SeriesLabel label) : base(label) { }
		protected override double GetLabelValue(SeriesPointInfo pointInfo) {
			return pointInfo.Values[1];
		}
	}
}
