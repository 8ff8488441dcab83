/*
 * Draws full-stacked area labels centred on the point, with no connector. The centre value comes
 * from AxisRangeHelper.CalculateCenterValue, given the Y axis's actual range and the point's first
 * two values.
 */
using DevExpress.Charts.Native;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Wpf.Charts.Native {
	public class AreaFullStackedSeriesLabel2DData : SeriesLabel2DData {
		public AreaFullStackedSeriesLabel2DData(SeriesLabel label) : base(label) { }
		public override void DrawLabel(Diagram2DDomain domain, Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter) {
			XYDiagram2DDomain xyDomain = domain as XYDiagram2DDomain;
			if (xyDomain == null)
				return;
			// A NaN centre value means no usable position, so the label is skipped.
			var value = AxisRangeHelper.CalculateCenterValue(xyDomain.AxisY.ActualRange, new SeriesPointValues(pointInfo.Values[0], pointInfo.Values[1]), false);
			if (double.IsNaN(value))
				return;
			Render(context, domain, labelPresenter, xyDomain.GetDiagramPoint(pointInfo.Argument, value, false), clippingBounds);
		}
	}
}
