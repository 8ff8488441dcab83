/*
 * Draws the label of one bar point in a 2D XY diagram. DrawLabel returns early for points that are
 * not a SeriesPoint, points whose value is 0 and domains that are not XY. Otherwise it uses the
 * label's BarLabelPosition to choose between two placements. Outside placement anchors the label
 * at the bar's value end and gives Render a direction from the sign of the bar value. Inside
 * placement centres the label in the part of the bar that falls inside the Y-axis range.
 * Subclasses can change that span and the horizontal shift through GetValues and GetXoffset.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
    public class BarSeriesLabel2DData : SeriesLabel2DData {        
        public BarSeriesLabel2DData(SeriesLabel label)
            : base(label) {
        }
        
        public override void DrawLabel(Diagram2DDomain domain, System.Windows.Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter) {
            SeriesPoint seriesPoint = pointInfo.SeriesPoint as SeriesPoint;
            if (seriesPoint != null) {
                // Points with a value of exactly 0 get no label in either placement.
                if (seriesPoint.Value == 0)
                    return;
                XYDiagram2DDomain xyDomain = domain as XYDiagram2DDomain;
                if (xyDomain != null) { 
                    // Every position other than Outside takes the inside path.
                    if (BarSideBySideSeries2D.GetPosition(Label) == BarLabelPosition.Outside) {
                        DrawOutsideLabel(xyDomain, clippingBounds, context, pointInfo, labelPresenter);   
                    } 
                    else {
                        DrawInsideLabel(xyDomain, clippingBounds, context, pointInfo, labelPresenter, seriesPoint);   
                    }
                }
            }            
        }
        /// <summary>
        /// By default the span runs from 0 to Values[2], and the inside label is centred in the
        /// visible part of that span.
        /// </summary>
        protected virtual SeriesPointValues GetValues(SeriesPointInfo pointInfo) {
            return new SeriesPointValues(0, pointInfo.Values[2]);
        }
        protected virtual double GetXoffset(SeriesPointInfo pointInfo) {
            return pointInfo.Values[1];
        }
        void DrawOutsideLabel(XYDiagram2DDomain domain, System.Windows.Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter) {
            System.Windows.Point point = domain.GetDiagramPoint(pointInfo.Argument, ((SeriesPoint)pointInfo.SeriesPoint).Value, false);
            // Values[1] shifts the anchor horizontally; it is the same shift that GetXoffset
            // returns by default.
            point.X += pointInfo.Values[1];            
            SeriesPoint seriesPoint = (SeriesPoint)pointInfo.SeriesPoint;
            // The angle passed to Render is +π/2 when Values[2] is positive and −π/2 when it is
            // negative, so the sign of the bar picks the direction. A Values[2] of 0 gives an
            // angle of 0.
            this.Render(context, domain, labelPresenter, seriesPoint.Brush, point, Label.Indent, System.Math.Sign(pointInfo.Values[2]) * Math.PI / 2, clippingBounds);
        }
        protected void DrawInsideLabel(XYDiagram2DDomain domain, System.Windows.Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter, SeriesPoint point) {
            double dOffSet = GetOffSet(point);
            double value = AxisRangeHelper.CalculateCenterValue(domain.AxisY.ActualRange, GetValues(pointInfo), false);
            // A NaN centre ends drawing without a label.
            if (Double.IsNaN(value))
                return;
            System.Windows.Point diagramPoint = domain.GetDiagramPoint(pointInfo.Argument, value, false);
            diagramPoint.X += GetXoffset(pointInfo);
            // BottomOffset from GetOffSet is subtracted from Y. Series that are not BarSeries2D
            // give 0 and leave Y unchanged.
            diagramPoint.Y -= dOffSet;
            this.Render(context, domain, labelPresenter, diagramPoint, clippingBounds);
        }
        protected double GetOffSet(SeriesPoint point) {
            BarSeries2D barSeries = point.Series as BarSeries2D;
            return barSeries == null ? 0 : barSeries.BottomOffset; 
        }
    }
}
