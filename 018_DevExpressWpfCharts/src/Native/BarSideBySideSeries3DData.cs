/*
 * Builds the 3D model info for a side-by-side bar running from 0 to Values[2], at the point's
 * argument shifted sideways by Values[1], with Values[0] converted by GetValueByAxisX.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	public class BarSideBySideSeries3DData : BarSeries3DData {
		public BarSideBySideSeries3DData(BarSideBySideSeries3D series)
			: base(series) {
		}
		protected override Model3DInfo CreateSeriesPointModelInfo(DevExpress.Charts.Native.SeriesPointInfo pointInfo, Diagram3DDomain domain) {
			XYDiagram3DDomain xyDomain = ((XYDiagram3DDomain)domain);
			XYDiagram3D diagram = xyDomain.Diagram;
			AxisRange range = diagram.ActualAxisX.ActualRange;
			// Values[1] is converted from content-width units to axis units: with a range of
			// 0..100 over a content width of 500, an offset of 10 moves the argument by 2.
			double argument = pointInfo.Argument + pointInfo.Values[1] * (range.ActualMaxValueInternal - range.ActualMinValueInternal) / diagram.ContentWidth;
			return CreateModelInfo(xyDomain.GetDiagramPoint(Series, argument, 0, false),
				xyDomain.GetDiagramPoint(Series, argument, pointInfo.Values[2], false), xyDomain.GetValueByAxisX(pointInfo.Values[0]),
				pointInfo.SeriesPoint as SeriesPoint);
		}
	}
}
