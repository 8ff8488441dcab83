/*
 * Stretches a set of bar shapes into the pixel rectangle of one bar segment using a nine-slice
 * grid: corner cells keep their size, the middle column stretches horizontally and the middle row
 * stretches vertically. CreateInstance gathers element geometries and their union bounds.
 * Calculate must run next: it cuts those bounds into nine BoundsData cells by a Thickness and
 * splits every element at the inner rectangle. Arrange then rebuilds each cell's transform chain
 * for one argument and value range. DrawContent draws the elements, clipped to the bounds Arrange
 * computed, passing itself to each element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	public class Bar2DGeometry {
		readonly bool negativeBar;
		readonly bool invertedModel;
		readonly double topOffset;
		readonly double bottomOffset;
		readonly List<Bar2DElementGeometry> elementGeometryList;
		/// <summary>
		/// The nine grid cells run left to right and top to bottom. They stay null until Calculate
		/// runs, so Arrange or a Transform getter called earlier would fail.
		/// </summary>
		BoundsData topLeft;
		BoundsData top;
		BoundsData topRight;
		BoundsData middleLeft;
		BoundsData middle;
		BoundsData middleRight;
		BoundsData bottomLeft;
		BoundsData bottom;
		BoundsData bottomRight;
		/// <summary>
		/// Union of every element's initial bounds, fixed at creation. Calculate slices this
		/// rectangle into the nine cells.
		/// </summary>
		Rect initialBounds;
		Rect clippingBounds;
		/// <summary>
		/// Shapes for which no element geometry is produced are skipped, and the result is null
		/// when none remain, so callers must check it. Bounds starts as Rect.Empty; a union with an
		/// empty rect yields the other rect, so the first kept shape seeds it.
		/// </summary>
		public static Bar2DGeometry CreateInstance(List<Shape> shapes, double topOffset, double bottomOffset, bool negativeBar, bool invertedModel, SolidColorBrush targetBrush) {
			List<Bar2DElementGeometry> elementGeometryList = new List<Bar2DElementGeometry>();
			Rect bounds = Rect.Empty;
			foreach (Shape shape in shapes) { 
				Bar2DElementGeometry elementGeometry = Bar2DElementGeometry.CreateInstance(shape, targetBrush);
				if (elementGeometry == null)
					continue;
				elementGeometryList.Add(elementGeometry);
				bounds.Union(elementGeometry.Initial.Bounds);
			}
			if (elementGeometryList.Count == 0)
				return null;
			return new Bar2DGeometry(elementGeometryList, bounds, topOffset, bottomOffset, negativeBar, invertedModel);
		}
		/// <summary>
		/// Each getter returns the cell's current TransformGroup. ClearTransform replaces that
		/// object, so a value read before a later Arrange no longer reflects that Arrange.
		/// </summary>
		public Transform TopLeft { get { return topLeft.Transform; } }
		public Transform Top { get { return top.Transform; } }
		public Transform TopRight { get { return topRight.Transform; } }
		public Transform MiddleLeft { get { return middleLeft.Transform; } }
		public Transform Middle { get { return middle.Transform; } }
		public Transform MiddleRight { get { return middleRight.Transform; } }
		public Transform BottomLeft { get { return bottomLeft.Transform; } }
		public Transform Bottom { get { return bottom.Transform; } }
		public Transform BottomRight { get { return bottomRight.Transform; } }
		Bar2DGeometry(List<Bar2DElementGeometry> elementGeometryList, Rect initialBounds, double topOffset, double bottomOffset, bool negativeBar, bool invertedModel) {
			this.elementGeometryList = elementGeometryList;
			this.initialBounds = initialBounds;
			this.topOffset = topOffset;
			this.bottomOffset = bottomOffset;
			this.negativeBar = negativeBar;
			this.invertedModel = invertedModel;
		}
		/// <summary>
		/// Appends the same transform to all nine cells. It is used for the whole-bar flip and for
		/// the final move to the bar's diagram position.
		/// </summary>
		void AddTransform(Transform transform) {
			topLeft.AddTransform(transform);
			top.AddTransform(transform);
			topRight.AddTransform(transform);
			middleLeft.AddTransform(transform);
			middle.AddTransform(transform);
			middleRight.AddTransform(transform);
			bottomLeft.AddTransform(transform);
			bottom.AddTransform(transform);
			bottomRight.AddTransform(transform);
		}
		void Align() {
			Align(topLeft);
			Align(top);
			Align(topRight);
			Align(middleLeft);
			Align(middle);
			Align(middleRight);
			Align(bottomLeft);
			Align(bottom);
			Align(bottomRight);
		}
		/// <summary>
		/// Moves the cell's centre to the origin and mirrors it vertically there. Later scales
		/// therefore act about the cell centre, and ArrangeCore can place cells by centre
		/// coordinates.
		/// </summary>
		void Align(BoundsData data) {
			Point center = MathUtils.CalcCenter(data.Bounds);
			data.AddTransform(new TranslateTransform(-center.X, -center.Y));
			data.AddTransform(new ScaleTransform(1, -1));
		}
		/// <summary>
		/// Places cell centres around the origin. Rows start half a bar height up and step down;
		/// columns start half the grid width left and step right. Row spacing comes from the middle
		/// column's heights, and column spacing from the top row's widths. Example: barHeight 40,
		/// top cell height 4, middle height 32 gives yTop = 20 - 2 = 18 and yMiddle = 18 - 2 - 16 =
		/// 0. actualWidth already includes the horizontal stretch, because HorizontalScale ran
		/// before this.
		/// </summary>
		void ArrangeCore(XYDiagram2DDomain domain, double argument, int yOffset, int barHeight, int overlapping, double barWidth, int fixedOffset) {
			int actualWidth = (int)CalcActualWidth();
			double yTop = barHeight / 2.0 - top.Bounds.Height / 2.0;
			double yMiddle = yTop - top.Bounds.Height / 2.0 - middle.Bounds.Height / 2.0;
			double yBottom = yMiddle - middle.Bounds.Height / 2.0 - bottom.Bounds.Height / 2.0;
			double xLeft = -actualWidth / 2.0 + topLeft.Bounds.Width / 2.0;
			double xMiddle = xLeft + topLeft.Bounds.Width / 2.0 + top.Bounds.Width / 2.0;
			double xRight = xMiddle + top.Bounds.Width / 2.0 + topRight.Bounds.Width / 2.0;
			topLeft.AddTransform(new TranslateTransform(xLeft, yTop));
			top.AddTransform(new TranslateTransform(xMiddle, yTop));
			topRight.AddTransform(new TranslateTransform(xRight, yTop));
			middleLeft.AddTransform(new TranslateTransform(xLeft, yMiddle));
			middle.AddTransform(new TranslateTransform(xMiddle, yMiddle));
			middleRight.AddTransform(new TranslateTransform(xRight, yMiddle));
			bottomLeft.AddTransform(new TranslateTransform(xLeft, yBottom));
			bottom.AddTransform(new TranslateTransform(xMiddle, yBottom));
			bottomRight.AddTransform(new TranslateTransform(xRight, yBottom));
			// The flip comes after the grid is centred on the origin, so it mirrors the whole bar
			// about its own centre before the move to the diagram position.
			if (invertedModel)
				AddTransform(new ScaleTransform(1, -1));
			Point center = CalcBoundsCenter(domain, argument, yOffset, barHeight, overlapping, barWidth, fixedOffset);
			AddTransform(new TranslateTransform(center.X, center.Y));
		}
		void ClearTransform() {
			topLeft.ClearTransform();
			top.ClearTransform();
			topRight.ClearTransform();
			middleLeft.ClearTransform();
			middle.ClearTransform();
			middleRight.ClearTransform();
			bottomLeft.ClearTransform();
			bottom.ClearTransform();
			bottomRight.ClearTransform();
		}
		/// <summary>
		/// Sets the middle column's width so the three columns fill the slot's pixel width.
		/// Example: slot width 40, left 5, right 5, middle 10 gives (40 - 10) / 10 = 3, so the
		/// middle becomes 30 wide. When the edge columns alone exceed the width, the factor is 0
		/// and the middle column collapses.
		/// </summary>
		void HorizontalScale(XYDiagram2DDomain domain, double argument, double barWidth) {
			int width = CalcWidth(domain, argument, barWidth);
			Rect bounds = CalcLeftBounds();
			Rect middleBounds = CalcVerticalMiddleBounds();
			Rect bounds2 = CalcRightBounds();
			// A zero-width middle column would divide by zero below, so the bar keeps its natural
			// width.
			if (middleBounds.Width == 0)
				return;
			double minBoundsWidth = bounds.Width + bounds2.Width;
			double widthStretched = minBoundsWidth > width ? 0 : width - minBoundsWidth;
			double newMiddleWidth = widthStretched / middleBounds.Width;
			var scaleTransform = new ScaleTransform(newMiddleWidth, 1);
			top.AddTransform(scaleTransform);
			middle.AddTransform(scaleTransform);
			bottom.AddTransform(scaleTransform);
		}
		/// <summary>
		/// Works like HorizontalScale, but on rows. The middle row's scale factor is (barHeight -
		/// top row - bottom row) / middle height, with 0 when the edge rows exceed barHeight.
		/// </summary>
		void VerticalScale(XYDiagram2DDomain domain, double argument, int barHeight) {
			Rect topBounds = CalcTopBounds();
			Rect middleBounds = CalcHorizontalMiddleBounds();
			Rect bottomBounds = CalcBottomBounds();
			if (middleBounds.Height == 0)
				return;
			double minBoundsHeight = topBounds.Height + bottomBounds.Height;
			double heightStretched = minBoundsHeight > barHeight ? 0 : barHeight - minBoundsHeight;
			double newMiddleHeight = heightStretched / middleBounds.Height;
			var scaleTransform = new ScaleTransform(1, newMiddleHeight);
			middleLeft.AddTransform(scaleTransform);
			middle.AddTransform(scaleTransform);
			middleRight.AddTransform(scaleTransform);
		}
		/// <summary>
		/// Pixel X halfway between the rounded edges of argument ± barWidth/2. This keeps the bar
		/// centre consistent with the width CalcWidth measures from the same two points.
		/// </summary>
		double CalcActualArgument(XYDiagram2DDomain domain, double argument, double barWidth) {
			Point startPoint = domain.GetRoundedDiagramPoint(argument - barWidth / 2.0, 0, false);
			Point endPoint = domain.GetRoundedDiagramPoint(argument + barWidth / 2.0, 0, false);
			return startPoint.X + (endPoint.X - startPoint.X) / 2;
		}
		double CalcActualWidth() {
			double width = 0.0;
			width += CalcLeftBounds().Width;
			width += CalcVerticalMiddleBounds().Width;
			width += CalcRightBounds().Width;
			return width;
		}
		double ClampValue(double value, double left, double right) {
			if (value < left)
				return left;
			if (value > right)
				return right;
			return value;
		}
		/// <summary>
		/// Moves the value end by topOffset: added for positive bars, subtracted for negative ones.
		/// GetZeroPointY applies bottomOffset with the opposite sign, so both offsets move their
		/// ends toward each other.
		/// </summary>
		double GetValuePointY(XYDiagram2DDomain domain, double argument, double value) {
			Point endPoint = domain.GetRoundedDiagramPoint(argument, value, false);
			if (!negativeBar)
				return endPoint.Y + topOffset;
			return endPoint.Y - topOffset;
		}
		double GetZeroPointY(XYDiagram2DDomain domain, double argument, double value) {
			Point zeroPoint = domain.GetRoundedDiagramPoint(argument, 0, false);
			if (!negativeBar)
				return zeroPoint.Y - bottomOffset;
			return zeroPoint.Y + bottomOffset;
		}
		/// <summary>
		/// Pixel span between the offset zero and value ends, plus one. Example: zero Y 100, value
		/// Y 40, topOffset 2, bottomOffset 3, positive bar gives 97 and 42, so the height is 55 + 1
		/// = 56.
		/// </summary>
		int CalcHeight(XYDiagram2DDomain domain, double argument, double value) {
			double zeroPointY = GetZeroPointY(domain, argument, 0);
			double valuePointY = GetValuePointY(domain, argument, value);
			return (int)Math.Abs(valuePointY - zeroPointY) + 1;
		}
		/// <summary>
		/// Raw pixel distance from zero to the value, without offsets. Arrange uses it for the low
		/// value, so a stacked segment starts past the segments below it.
		/// </summary>
		int CalcYOffset(XYDiagram2DDomain domain, double argument, double value) {
			Point zeroPoint = domain.GetRoundedDiagramPoint(argument, 0, false);
			return (int)Math.Abs(domain.GetRoundedDiagramPoint(argument, value, false).Y - zeroPoint.Y);
		}
		int CalcWidth(XYDiagram2DDomain domain, double argument, double barWidth) {
			Point startPoint = domain.GetRoundedDiagramPoint(argument - barWidth / 2.0, 0, false);
			Point endPoint = domain.GetRoundedDiagramPoint(argument + barWidth / 2.0, 0, false);
			return (int)Math.Abs(startPoint.X - endPoint.X);
		}
		Rect CalcTopBounds() {
			Rect bounds = topLeft.Bounds;
			bounds.Union(top.Bounds);
			bounds.Union(topRight.Bounds);
			return bounds;
		}
		Rect CalcHorizontalMiddleBounds() {
			Rect bounds = middleLeft.Bounds;
			bounds.Union(middle.Bounds);
			bounds.Union(middleRight.Bounds);
			return bounds;
		}
		Rect CalcBottomBounds() {
			Rect bounds = bottomLeft.Bounds;
			bounds.Union(bottom.Bounds);
			bounds.Union(bottomRight.Bounds);
			return bounds;
		}
		Rect CalcLeftBounds() {
			Rect bounds = topLeft.Bounds;
			bounds.Union(middleLeft.Bounds);
			bounds.Union(bottomLeft.Bounds);
			return bounds;
		}
		Rect CalcVerticalMiddleBounds() {
			Rect bounds = top.Bounds;
			bounds.Union(middle.Bounds);
			bounds.Union(bottom.Bounds);
			return bounds;
		}
		Rect CalcRightBounds() {
			Rect bounds = topRight.Bounds;
			bounds.Union(middleRight.Bounds);
			bounds.Union(bottomRight.Bounds);
			return bounds;
		}
		/// <summary>
		/// Shrinks initialBounds by the thickness, clamping every edge so the inner rectangle never
		/// has negative size. Example: left 0, right 20, thickness left 5 and right 30 gives left 5
		/// and right clamp(-10, 5, 20) = 5, so the width is 0.
		/// </summary>
		Rect CalcInnerBounds(Thickness thickness) {
			double left = ClampValue(initialBounds.Left + thickness.Left, initialBounds.Left, initialBounds.Right);
			double right = ClampValue(initialBounds.Right - thickness.Right, left, initialBounds.Right);
			// For negative bars without the inverted model, top and bottom thickness are swapped.
			double top = negativeBar && !invertedModel ? thickness.Bottom : thickness.Top;
			double bottom = negativeBar && !invertedModel ? thickness.Top : thickness.Bottom;
			double topVal = ClampValue(initialBounds.Top + top, initialBounds.Top, initialBounds.Bottom);
			double bottomVal = ClampValue(initialBounds.Bottom - bottom, topVal, initialBounds.Bottom);
			return new Rect(left, topVal, right - left, bottomVal - topVal);
		}
		/// <summary>
		/// Uses zero overlap, so the clip covers exactly the low-to-high span of barHeight × grid
		/// width, whatever valueOffset shifted.
		/// </summary>
		Rect CalcClippingBounds(XYDiagram2DDomain domain, double argument, int yOffset, int barHeight, double barWidth, int fixedOffset) {
			Point center = CalcBoundsCenter(domain, argument, yOffset, barHeight, 0, barWidth, fixedOffset);
			int actualWidth = (int)CalcActualWidth();
			Rect result = new Rect(center.X - actualWidth / 2.0, center.Y - barHeight / 2.0, actualWidth, barHeight);
			return result;
		}
		/// <summary>
		/// X is the slot centre plus fixedOffset. Y starts at the offset zero line and moves by
		/// half the height plus yOffset and overlapping: upward in value terms for positive bars,
		/// and the opposite way, with one extra pixel, for negative bars.
		/// </summary>
		Point CalcBoundsCenter(XYDiagram2DDomain domain, double argument, int yOffset, int barHeight, int overlapping, double barWidth, int fixedOffset) {
			double center = CalcActualArgument(domain, argument, barWidth);
			center += fixedOffset;
			double zeroPointY = GetZeroPointY(domain, argument, 0);
			if (negativeBar) 
				zeroPointY = zeroPointY - (barHeight / 2.0 + yOffset + overlapping) + 1;
			else
				zeroPointY += barHeight / 2.0 + yOffset + overlapping;
			return new Point(center, zeroPointY);
		}
		/// <summary>
		/// Steps run in a fixed order: reset, centre and flip each cell, measure, stretch rows,
		/// stretch columns, then place. Each step reads the bounds the previous ones produced. With
		/// stretch, valueOffset is the top row's height, limited so the bar does not pass maxValue.
		/// Example: top row 4, height to highValue 50, to maxValue 52 gives 54 &gt; 52, so
		/// valueOffset = 2. A lowValue offset of 10 then gives barHeight 40, and the rows stretch
		/// to fill 42.
		/// </summary>
		public void Arrange(XYDiagram2DDomain domain, double argument, double lowValue, double highValue, double maxValue, double barWidth, int fixedOffset, bool stretch, Bar2DStackedDrawingOrder drawingOrder) {
			// Resetting first keeps repeated Arrange calls from piling transforms onto the
			// previous ones.
			ClearTransform();
			Align();
			int valueOffset = stretch ? (int)top.Bounds.Height : 0;
			int yOffset = CalcYOffset(domain, argument, lowValue);
			int barHeight = CalcHeight(domain, argument, highValue);
			int maxHeight = CalcHeight(domain, argument, maxValue);
			if (barHeight + valueOffset > maxHeight) {
				if (stretch)
					valueOffset = maxHeight - barHeight;
			}
			barHeight -= yOffset;
			VerticalScale(domain, argument, barHeight + valueOffset);
			// The sign changes only after VerticalScale has used the positive offset. A negative
			// value then just shifts the bar centre the other way in ArrangeCore.
			if (drawingOrder == Bar2DStackedDrawingOrder.FromValueToZero)
				valueOffset = -valueOffset;
			HorizontalScale(domain, argument, barWidth);
			ArrangeCore(domain, argument, yOffset, barHeight, valueOffset, barWidth, fixedOffset);
			this.clippingBounds = CalcClippingBounds(domain, argument, yOffset, barHeight, barWidth, fixedOffset);
		}
		/// <summary>
		/// Splits every element at the inner rectangle, then builds the nine cells from the inner
		/// and outer corners. Neighbouring cells share edges.
		/// </summary>
		public void Calculate(Thickness thickness) {
			Rect innerBounds = CalcInnerBounds(thickness);
			foreach (Bar2DElementGeometry elementGeometry in elementGeometryList)
				elementGeometry.Split(innerBounds);
			this.topLeft = new BoundsData(this.initialBounds.TopLeft, innerBounds.TopLeft);
			this.top = new BoundsData(new Point(innerBounds.Left, this.initialBounds.Top), innerBounds.TopRight);
			this.topRight = new BoundsData(this.initialBounds.TopRight, innerBounds.TopRight);
			this.middleLeft = new BoundsData(new Point(this.initialBounds.Left, innerBounds.Top), innerBounds.BottomLeft);
			this.middle = new BoundsData(innerBounds.TopLeft, innerBounds.BottomRight);
			this.middleRight = new BoundsData(innerBounds.TopRight, new Point(this.initialBounds.Right, innerBounds.Bottom));
			this.bottomLeft = new BoundsData(this.initialBounds.BottomLeft, innerBounds.BottomLeft);
			this.bottom = new BoundsData(innerBounds.BottomLeft, new Point(innerBounds.Right, this.initialBounds.Bottom));
			this.bottomRight = new BoundsData(innerBounds.BottomRight, this.initialBounds.BottomRight);
		}
		/// <summary>
		/// Uses clippingBounds from the last Arrange. The guideline at 0 on both axes is pushed for
		/// pixel snapping. The visual is tagged with the series point only when hit testing is
		/// requested.
		/// </summary>
		public void DrawContent(DrawingVisual visualHolder, SeriesPoint seriesPoint, bool supportHitTest) {
			DrawingGroup gr = new DrawingGroup();
			gr.ClipGeometry = new RectangleGeometry(clippingBounds);
			foreach (Bar2DElementGeometry elementGeometry in elementGeometryList)
				elementGeometry.DrawContent(gr, this, invertedModel);
			DrawingVisual visual = new DrawingVisual();
			using (DrawingContext dc = visual.RenderOpen()) {
				dc.PushGuidelineSet(new GuidelineSet(new double[] { 0 }, new double[] { 0 }));
				dc.DrawDrawing(gr);
				dc.Pop();
			}
			visualHolder.Children.Add(visual);
			if (supportHitTest)
				ChartControl.SetHitTestInfo(visual, seriesPoint);
		}
	}
}
