/*
 * Base for 2D series labels: renders a label presenter's visual as a brush-filled rectangle and
 * can add a connector line from an anchor point. The first Render overload places the label at an
 * indent along an angle. It draws the connector before the label, so the label covers the
 * connector's end. The second overload centres the label on a point, with no connector. Both skip
 * drawing when the anchor, mapped through the domain's ForwardTransform, lies outside the clipping
 * bounds. DrawLabel draws nothing here and is meant to be overridden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	public abstract class SeriesLabel2DData : SeriesLabelData {
		/// <summary>
		/// Becomes false after any exception while rendering or copying the label's pixels. From
		/// then on, custom-shape connectors end at the label centre without rendering a bitmap.
		/// </summary>
		bool isSupportCopyPixels = true;
		public SeriesLabel2DData(SeriesLabel label) : base(label) { }
		void RenderLine(DrawingContext context, Point startPoint, Point finishPoint, SolidColorBrush brush) {
			Point startPointNotFrac = new Point(MathUtils.StrongRound(startPoint.X), MathUtils.StrongRound(startPoint.Y));
			Point endPointNotFrac = new Point(MathUtils.StrongRound(finishPoint.X), MathUtils.StrongRound(finishPoint.Y));
			int size = Label.ConnectorThickness;
			// For odd thicknesses, a line that is vertical or horizontal after rounding is moved
			// to the half pixel so it covers whole pixels. Example: thickness 1 with X 10.3 at
			// both ends gives X 10.5.
			if (size % 2 > 0) {
				if (startPointNotFrac.X == endPointNotFrac.X) {
					startPoint.X = (int)startPoint.X + 0.5;
					finishPoint.X = (int)finishPoint.X + 0.5;
				}
				if (startPointNotFrac.Y == endPointNotFrac.Y) {
					startPoint.Y = (int)startPoint.Y + 0.5;
					finishPoint.Y = (int)finishPoint.Y + 0.5;
				}
			}
			context.DrawLine(new Pen(brush, size), startPoint, finishPoint);
		}
		Point CalcIntersectionPointWithCustomShape(ContentPresenter labelPresenter, Point anchorPoint, Point labelCenter, Rect rect) {
			if (isSupportCopyPixels) {
				try {
					// The bitmap is sized to the label rectangle at 96 DPI. Pbgra32 uses 4 bytes
					// per pixel, hence a stride of width × 4.
					RenderTargetBitmap bitmap = new RenderTargetBitmap((int)rect.Width, (int)rect.Height, 96, 96, PixelFormats.Pbgra32);
					bitmap.Render(labelPresenter);
					int stride = (int)bitmap.Width * 4;
					byte[] pixels = new byte[(int)(bitmap.Height * stride)];
					bitmap.CopyPixels(pixels, stride, 0);
					Point intersectionPoint;
					// When no intersection with the drawn pixels is found, execution falls through
					// to the label centre.
					if (ImageProcessingUtils.FindLineWithShapeIntersection(anchorPoint, labelCenter, rect, pixels, stride, out intersectionPoint) == Intersection.Yes)
						return intersectionPoint;
				} catch {
					isSupportCopyPixels = false;
					return labelCenter;
				}
			}
			return labelCenter;
		}
		Point CalcIntersectionPointWithBorder(Point anchorPoint, Point labelCenter, Rect rect, CornerRadius cornerRadius) {
			System.Collections.Generic.List<Point> intersectionPoints;
			if (MathUtils.CalcLineWithRoundedRectIntersection(anchorPoint, labelCenter, rect, cornerRadius, out intersectionPoints) == Intersection.Yes)
				return intersectionPoints[0];
			return labelCenter;
		}
		Point CalcConnectorFinishPoint(ContentPresenter labelPresenter, Point anchorPoint, Point connectorTarget, Point labelCenter, Rect rect){
			// RectangleConnectedToCenter ends at the label centre, and Rectangle ends at the point
			// one indent from the anchor. CustomShape intersects a simple Border geometrically
			// using its corner radius; any other content is scanned pixel by pixel.
			switch (Label.RenderMode) {
				case LabelRenderMode.RectangleConnectedToCenter:
					return labelCenter;
				case LabelRenderMode.Rectangle:
					return connectorTarget;
				case LabelRenderMode.CustomShape:
					Border element = VisualTreeHelper.GetChild(labelPresenter, 0) as Border;
					if (element != null && IsSimpleBorder(element))
						return CalcIntersectionPointWithBorder(anchorPoint, labelCenter, rect, element.CornerRadius);
					return CalcIntersectionPointWithCustomShape(labelPresenter, anchorPoint, labelCenter, rect);
				default:
					return labelCenter;
			}
		}
		/// <summary>
		/// connectorTarget lies at the plain indent along the angle. The indent is then lengthened
		/// by the distance from the label centre to its edge along that direction, so the
		/// rectangle's edge touches the target. Example: angle 0, width 40, indent 10 gives 10 + 20
		/// = 30, so the centre is 30 right of the anchor and the left edge is 10 right. Location
		/// and size are rounded to whole pixels.
		/// </summary>
		Rect CalcLabelRectangle(ContentPresenter labelPresenter, Point anchorPoint, double indent, double angle, out Point connectorTarget) {
			var actualIndent = indent;
			var halfWidth = labelPresenter.ActualWidth / 2.0;
			var halfHeight = labelPresenter.ActualHeight / 2.0;
			var sin = Math.Sin(angle);
			var cos = Math.Cos(angle);
			connectorTarget = new Point(anchorPoint.X + actualIndent * cos, anchorPoint.Y + actualIndent * sin);
			
			// The comparisons detect a sine or cosine too small to change the half size. In that
			// case only the other axis is used, which avoids dividing by a near-zero value.
			if (halfHeight + sin == halfHeight)
				actualIndent += Math.Abs(halfWidth / cos);
			else if (halfWidth + cos == halfWidth)
				actualIndent += Math.Abs(halfHeight / sin);
			else
				actualIndent += Math.Min(Math.Abs(halfWidth / cos), Math.Abs(halfHeight / sin));

			var targetPoint = new Point(anchorPoint.X + actualIndent * cos, anchorPoint.Y + actualIndent * sin);
			var labelRectSize = new Size(labelPresenter.ActualWidth, labelPresenter.ActualHeight);
			var labelRectLocation = new Point(MathUtils.StrongRound(targetPoint.X - labelRectSize.Width / 2.0), MathUtils.StrongRound(targetPoint.Y - labelRectSize.Height / 2.0));
			return new Rect(labelRectLocation, new Size(MathUtils.StrongRound(labelRectSize.Width), MathUtils.StrongRound(labelRectSize.Height)));
		}
		void RenderConnector(DrawingContext context, ContentPresenter labelPresenter, SolidColorBrush pointBrush, Point anchorPoint, Point connectorTarget, Point labelCenter, VisualBrush maskBrush, Rect rect) {
			if (Label.ConnectorVisible) {
				Point connectorFinishPoint = CalcConnectorFinishPoint(labelPresenter, anchorPoint, connectorTarget, labelCenter, rect);
				RenderLine(context, anchorPoint, connectorFinishPoint, pointBrush);
			}
		}
		void RenderLabel(DrawingContext context, VisualBrush brush, Rect rect, Point center) {
			// Mirrors the brush vertically about the label centre. The rectangle is symmetric
			// about that centre, so only the content's orientation changes.
			context.PushTransform(new ScaleTransform(1, -1, center.X, center.Y));
			context.DrawRectangle(brush, null, rect);
			context.Pop();
		}
		protected void Render(DrawingContext context, Diagram2DDomain domain, ContentPresenter labelPresenter, SolidColorBrush pointBrush, Point anchorPoint, double indent, double angle, Rect clippingBounds) {
			// The connector is drawn before the label, so the label covers its end.
			if (!clippingBounds.Contains(domain.ForwardTransform.Transform(anchorPoint)))
				return;
			var brush = new VisualBrush(labelPresenter);
			Point connectorTarget;
			var rect = CalcLabelRectangle(labelPresenter, anchorPoint, indent, angle, out connectorTarget);
			var center = MathUtils.CalcCenter(rect);
			RenderConnector(context, labelPresenter, pointBrush, anchorPoint, connectorTarget, center, brush, rect);
			RenderLabel(context, brush, rect, center);
		}
		/// <summary>
		/// Centres the label on the given point, with no connector and no rounding to whole pixels.
		/// </summary>
		protected void Render(DrawingContext context, Diagram2DDomain domain, ContentPresenter labelPresenter, Point centerPoint, Rect clippingBounds) {
			if (!clippingBounds.Contains(domain.ForwardTransform.Transform(centerPoint)))
				return;
			var labelSize = new Size(labelPresenter.ActualWidth, labelPresenter.ActualHeight);
			var location = new Point(centerPoint.X - labelSize.Width / 2.0, centerPoint.Y - labelSize.Height / 2.0);
			var rect = new Rect(location, new Size(labelSize.Width, labelSize.Height));
			RenderLabel(context, new VisualBrush(labelPresenter), rect, centerPoint);
		}
		public virtual void DrawLabel(Diagram2DDomain domain, Rect clippingBounds, DrawingContext context, SeriesPointInfo pointInfo, ContentPresenter labelPresenter) { }
	}
}
