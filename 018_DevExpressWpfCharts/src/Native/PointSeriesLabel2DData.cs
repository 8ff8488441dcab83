/*
 * Draws a point label at the diagram point for the point's argument and value. The label sits the
 * label indent away along the label's angle, with its connector drawn in the point's brush.
 * Subclasses change the anchor value or the indent by overriding the two virtual hooks.
 */
using DevExpress.Charts.Native;
using DevExpress.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Wpf.Charts.Native {
	public class PointSeriesLabel2DData : SeriesLabel2DData {
		public PointSeriesLabel2DData(SeriesLabel label) : base(label) { }
		protected virtual double GetLabelIndent(XYDiagram2DDomain domain, SeriesPointInfo pointInfo) {
			return Label.Indent;
		}
		protected virtual double GetLabelValue(SeriesPointInfo pointInfo) {
			return pointInfo.Values[0];
		}
		public override void DrawLabel(Diagram2DDomain domain, Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter) {
			// Both casts throw if the point is not a SeriesPoint or the domain is not an XY
			// domain. The angle is normalized in degrees, then converted to radians.
			SeriesPoint point = (SeriesPoint)pointInfo.SeriesPoint;
			XYDiagram2DDomain xyDomain = (XYDiagram2DDomain)domain;
			Render(context, domain, labelPresenter, point.Brush, xyDomain.GetDiagramPoint(pointInfo.Argument, GetLabelValue(pointInfo), false), GetLabelIndent(xyDomain, pointInfo), MathUtils.Degree2Radian(MathUtils.NormalizeDegree(MarkerSeries2D.GetAngle(Label))), clippingBounds);
		}
	}
}
