/*
 * Maps axis values to pixel points inside a viewport rectangle, caches axis-label presenters and
 * bar geometries, and builds the XY diagram's visual tree. XYDiagram2DData.CreateContent draws the
 * background, interlacing and grid lines clipped to the domain, then the border. It then adds
 * series behind the axes (with an optional mirror), the axes, series in front of the axes, axis
 * labels and series labels, each as a child DrawingVisual of one holder. A fake domain skips the
 * decorations and draws each series' clipping area as a black rectangle instead. CalculateViewPort
 * measures the holder's descendant bounds and shrinks the viewport until nothing spills outside
 * the MaxWidth × MaxHeight area.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	/// <summary>
	/// AxisX and AxisY are null when the diagram is not an IXYDiagram or its axes are not the 2D
	/// axis types, so the point-mapping methods below need both 2D axes present.
	/// </summary>
	public class XYDiagram2DDomain : Diagram2DDomain, IXYDiagramDomain {
		IXYDiagram XYDiagram {
			get { return Diagram as IXYDiagram; }
		}
		AxisX2D AxisX {
			get { return XYDiagram != null ? XYDiagram.AxisX as AxisX2D : null; }
		}
		internal AxisY2D AxisY {
			get { return XYDiagram != null ? XYDiagram.AxisY as AxisY2D : null; }
		}
		/// <summary>
		/// False here and true in XYDiagram2DFakeDomain; CreateContent, DrawSeriesList and
		/// DrawLabels check it to draw only placeholder rectangles for layout measurement.
		/// </summary>
		public virtual bool FakeDrawing {
			get { return false; }
		}

		public XYDiagram2DDomain(XYDiagram2D diagram, Rect viewPort)
			: base(diagram, viewPort) {
		}
		Rect IXYDiagramDomain.MappingBounds {
			get { return Viewport; }
		}
		/// <summary>
		/// Passes Width - 1 and Height - 1 as the axis pixel lengths, so a viewport 100 wide maps
		/// arguments onto x in 0..99. When clipping is true, the clamped coordinate methods are
		/// used instead.
		/// </summary>
		public Point GetDiagramPoint(double argument, double value, bool clipping) {
			double x, y;
			if (clipping) {
				x = AxisX.GetClampedCoord(argument, Viewport.Width - 1);
				y = AxisY.GetClampedCoord(value, Viewport.Height - 1);
			} else {
				x = AxisX.GetCoord(argument, Viewport.Width - 1);
				y = AxisY.GetCoord(value, Viewport.Height - 1);
			}
			return new Point(x, y);
		}
		/// <summary>
		/// The clamping flag is forwarded as GetDiagramPoint's clipping argument, and StrongRound
		/// then rounds the point.
		/// </summary>
		public Point GetRoundedDiagramPoint(double argument, double value, bool clamping) {
			Point result = GetDiagramPoint(argument, value, clamping);
			return MathUtils.StrongRound(result);
		}
		/// <summary>
		/// Moves the drawing to the rounded, unclamped point for (argument, value). If the
		/// drawing's rounded bounds width is odd, the point is shifted by half a pixel: width 5
		/// turns (10, 20) into (10.5, 20.5), while width 4 leaves it at (10, 20).
		/// </summary>
		public void Align(DrawingGroup drawing, double argument, double value) {
			Point point = GetRoundedDiagramPoint(argument, value, false);
			if ((int)MathUtils.StrongRound(drawing.Bounds.Width) % 2 != 0) {
				point.Offset(0.5, 0.5);
			}
			TranslateTransform translate = new TranslateTransform(point.X, point.Y);
			Graphics3DUtils.ApplyTransform(drawing, translate);
		}
	}
	/// <summary>
	/// The viewport starts as the full (0, 0, maxWidth, maxHeight) area. MaxWidth and MaxHeight
	/// keep these limits even after CalculateViewPort narrows Viewport.
	/// </summary>
	public class XYDiagram2DFakeDomain : XYDiagram2DDomain {
		/// <summary>
		/// Calculate runs before the instance is returned, so callers receive a calculated domain.
		/// </summary>
		public static XYDiagram2DFakeDomain CreateInstance(XYDiagram2D diagram, double maxWidth, double maxHeight) {
			XYDiagram2DFakeDomain domain = new XYDiagram2DFakeDomain(diagram, maxWidth, maxHeight);
			domain.Calculate();
			return domain;
		}
		readonly double maxWidth;
		readonly double maxHeight;

		public double MaxWidth { get { return maxWidth; } }
		public double MaxHeight { get { return maxHeight; } }
		public override bool FakeDrawing { get { return true; } }

		public XYDiagram2DFakeDomain(XYDiagram2D diagram, double maxWidth, double maxHeight)
			: base(diagram, new Rect(0, 0, maxWidth, maxHeight)) {
			this.maxWidth = maxWidth;
			this.maxHeight = maxHeight;
		}
	}
	/// <summary>
	/// Label presenters are keyed by string per axis.
	/// </summary>
	public class XYDiagramCache : DiagramCache {
		Dictionary<string, ContentPresenter> axisXLabels = new Dictionary<string, ContentPresenter>();
		Dictionary<string, ContentPresenter> axisYLabels = new Dictionary<string, ContentPresenter>();
		public Dictionary<string, ContentPresenter> AxisXLabels {
			get { return axisXLabels; }
		}
		public Dictionary<string, ContentPresenter> AxisYLabels {
			get { return axisYLabels; }
		}
		/// <summary>
		/// Each presenter has its template and content set to null before the dictionaries are
		/// emptied, after the base cache is cleared.
		/// </summary>
		public override void Clear() {
			base.Clear();
			foreach (ContentPresenter content in axisXLabels.Values) {
				content.ContentTemplate = null;
				content.Content = null;
			}
			axisXLabels.Clear();
			foreach (ContentPresenter content in axisYLabels.Values) {
				content.ContentTemplate = null;
				content.Content = null;
			}
			axisYLabels.Clear();
		}
	}
	public class XYDiagram2DCache : XYDiagramCache {
		/// <summary>
		/// Bar geometry is cached per series point and dropped together with the label caches in
		/// Clear.
		/// </summary>
		Dictionary<SeriesPoint, Bar2DGeometry> barCache = new Dictionary<SeriesPoint, Bar2DGeometry>();
		public Dictionary<SeriesPoint, Bar2DGeometry> BarCache {
			get { return barCache; }
		}
		public override void Clear() {
			base.Clear();
			barCache.Clear();
		}
	}
	public class XYDiagram2DData : Diagram2DData {
		/// <summary>
		/// Gives the x coordinate a fraction of the way across the viewport: left 10, right 110 and
		/// percentage 0.5 give 100 * 0.5 + 10 = 60.
		/// </summary>
		static double GetDomainRight(XYDiagram2DDomain domain, double percentage) {
			return (domain.Viewport.Right - domain.Viewport.Left) * percentage + domain.Viewport.Left;
		}
		/// <summary>
		/// The rectangle spans from the viewport's left to the scaled right edge. It reaches
		/// topOffset above the top and bottomOffset below the bottom, so the offsets only enlarge
		/// it vertically.
		/// </summary>
		static Rect GetClippingBounds(XYDiagram2DDomain domain, double percentage, double topOffset, double bottomOffset) {
			double right = GetDomainRight(domain, percentage);
			return new Rect(
				new Point(domain.Viewport.Left, domain.Viewport.Top - topOffset),
				new Point(right, domain.Viewport.Bottom + bottomOffset));
		}
		AxisX2DInfo axisXInfo;
		AxisY2DInfo axisYInfo;
		XYDiagram2D Diagram { get { return base.Diagram as XYDiagram2D; } }
		IXYDiagram XYDiagram { get { return base.Diagram as IXYDiagram; } }
		AxisX2D AxisX { get { return XYDiagram != null ? XYDiagram.AxisX as AxisX2D : null; } }
		AxisY2D AxisY { get { return XYDiagram != null ? XYDiagram.AxisY as AxisY2D : null; } }
		public AxisX2DInfo AxisXInfo {
			get { return axisXInfo; }
		}
		public AxisY2DInfo AxisYInfo {
			get { return axisYInfo; }
		}

		/// <summary>
		/// The axis lengths become the lengths of the two axis-info objects, which do the axis,
		/// grid, interlacing and label drawing.
		/// </summary>
		public XYDiagram2DData(XYDiagram2D diagram, double axisXLength, double axisYLength)
			: base(diagram) {
			axisXInfo = new AxisX2DInfo(AxisX, axisXLength);
			axisYInfo = new AxisY2DInfo(AxisY, axisYLength);
		}
		/// <summary>
		/// An empty viewport adds nothing to visualHolder, which is how CalculateViewPort's loop
		/// terminates after the viewport collapses. Children are added in paint order, so later
		/// ones appear on top.
		/// </summary>
		void CreateContent(XYDiagram2DDomain domain, DrawingVisual visualHolder) {
			if (domain.Viewport.IsEmpty) {
				return;
			}
			DrawingVisual contentVisual = new DrawingVisual();
			using (DrawingContext context = contentVisual.RenderOpen()) {
				// The GuidelineSet holds a single 0 guideline on each axis. It is popped last in
				// this block, after the clip.
				context.PushGuidelineSet(new GuidelineSet(new double[1], new double[1]));
				if (!domain.FakeDrawing) {
					context.PushClip(new RectangleGeometry(GetDomainClippingBounds(domain)));
					DrawBackground(domain, context);
					DrawInterlacing(domain, context);
					DrawGridLines(domain, context);
					// The clip is popped before DrawBorder, so the border is not cut by the domain
					// clip.
					context.Pop();
					DrawBorder(domain, context);
				}
				context.Pop();
			}
			visualHolder.Children.Add(contentVisual);
			// Every series goes into exactly one list, according to its InFrontOfAxes flag.
			// Behind-axes series are drawn before DrawAxes, and in-front series after it.
			List<XYSeriesData> seriesDataList = new List<XYSeriesData>();
			List<XYSeriesData> seriesDataListInFront = new List<XYSeriesData>();
			PrepareSeriesDataLists(seriesDataList, seriesDataListInFront);
			// The mirror is drawn only for a positive MirrorLength, and each mirror is added
			// before its own series list.
			if (Diagram.MirrorLength > 0)
				DrawMirror(domain, visualHolder, seriesDataList);
			DrawSeries(domain, visualHolder, seriesDataList);
			DrawAxes(domain, visualHolder);
			if (Diagram.MirrorLength > 0)
				DrawMirror(domain, visualHolder, seriesDataListInFront);
			DrawSeries(domain, visualHolder, seriesDataListInFront);
			AxisXInfo.DrawLabels(domain, visualHolder);
			AxisYInfo.DrawLabels(domain, visualHolder);
			DrawLabels(domain, visualHolder);
		}
		void DrawAxes(XYDiagram2DDomain domain, DrawingVisual visualHolder) {
			DrawingVisual axesVisual = new DrawingVisual();
			using (DrawingContext context = axesVisual.RenderOpen()) {
				context.PushGuidelineSet(new GuidelineSet(new double[1], new double[1]));
				AxisXInfo.DrawAxis(domain, context);
				AxisYInfo.DrawAxis(domain, context);
				context.Pop();
			}
			visualHolder.Children.Add(axesVisual);
		}
		void DrawBackground(XYDiagram2DDomain domainXY, DrawingContext context) {
			context.DrawRectangle(Diagram.DomainBrush, null, domainXY.Viewport);
		}
		void DrawBorder(XYDiagram2DDomain domainXY, DrawingContext context) {
			Geometry focusBorder = GraphicsUtils.GetBorderGeometry(domainXY.Viewport, 1);
			context.DrawGeometry(Diagram.DomainBorderBrush, null, focusBorder);
		}
		void DrawGridLines(XYDiagram2DDomain domain, DrawingContext context) {
			AxisXInfo.DrawGridLines(domain, context);
			AxisYInfo.DrawGridLines(domain, context);
		}
		void DrawInterlacing(XYDiagram2DDomain domain, DrawingContext context) {
			AxisXInfo.DrawInterlacing(domain, context);
			AxisYInfo.DrawInterlacing(domain, context);
		}
		void DrawSeries(XYDiagram2DDomain domain, DrawingVisual visualHolder, List<XYSeriesData> seriesDataList) {
			DrawSeriesList(domain, visualHolder, seriesDataList, false);
		}
		/// <summary>
		/// A new SeriesDrawing is created per call. In fake mode, each series contributes a black
		/// rectangle covering its clipping area directly to visualHolder, so CalculateViewPort can
		/// measure it. Otherwise the series is drawn into seriesDrawing.RootVisual, which is
		/// wrapped at the end in a visual that applies ForwardTransform.
		/// </summary>
		void DrawSeriesList(XYDiagram2DDomain domain, DrawingVisual visualHolder, List<XYSeriesData> seriesDataList, bool isMirror) {
			SeriesDrawing seriesDrawing = SeriesDrawing.CreateInstance(Diagram.AutoDrawingOrder, domain);
			Rect clippingBounds;
			foreach (XYSeriesData seriesData in seriesDataList) {
				// A mirror clips to the strip below the domain. A normal series clips to its
				// unwinding width and vertical offsets, or to the plain domain when faking.
				if (isMirror)
					clippingBounds = GetMirrorClippingBounds(domain, seriesData.XYSeries);
				else
					clippingBounds = domain.FakeDrawing ? GetDomainClippingBounds(domain) : GetSeriesClippingBounds(domain, seriesData.XYSeries);
				if (domain.FakeDrawing) {
					DrawingVisual visual = new DrawingVisual();
					using (DrawingContext drawingContext = visual.RenderOpen()) {
						drawingContext.PushGuidelineSet(new GuidelineSet(new double[1], new double[1]));
						drawingContext.DrawRectangle(Brushes.Black, null, clippingBounds);
						drawingContext.Pop();
					}
					visualHolder.Children.Add(visual);
				} else {
					// The clip rectangle is converted with BackwardTransform because the series
					// visual is later placed under ForwardTransform.
					clippingBounds = domain.BackwardTransform.TransformBounds(clippingBounds);
					seriesDrawing.DrawSeries(seriesData, GetSeriesInfo(seriesData), new RectangleGeometry(clippingBounds), isMirror);
				}
			}
			DrawingVisual visualSeries = new DrawingVisual();
			visualSeries.Transform = domain.ForwardTransform;
			// Only the mirror copy gets the fading opacity mask, which is built over the
			// full-width mirror strip.
			if (isMirror) visualSeries.OpacityMask = CreateMirrorOpacityBrush(GetMirrorBounds(domain));
			visualSeries.Children.Add(seriesDrawing.RootVisual);
			visualHolder.Children.Add(visualSeries);
		}
		void DrawMirror(XYDiagram2DDomain domain, DrawingVisual visualHolder, List<XYSeriesData> seriesDataList) {
			DrawSeriesList(domain, visualHolder, seriesDataList, true);
		}
		/// <summary>
		/// Labels for every series, whether behind or in front of the axes, are drawn into one
		/// visual under ForwardTransform. The two Pops undo the transform and the guideline set in
		/// reverse order.
		/// </summary>
		void DrawLabels(XYDiagram2DDomain domain, DrawingVisual visualHolder) {
			DrawingVisual labelsVisual = new DrawingVisual();
			using (DrawingContext context = labelsVisual.RenderOpen()) {
				context.PushGuidelineSet(new GuidelineSet(new double[1], new double[1]));
				context.PushTransform(domain.ForwardTransform);
				foreach (XYSeriesData seriesData in SeriesData) {
					Rect clippingBounds = domain.FakeDrawing ? GetDomainClippingBounds(domain) : GetSeriesClippingBounds(domain, seriesData.XYSeries);
					seriesData.DrawLabels(domain, GetSeriesInfo(seriesData), FindSeriesInteractionData(seriesData.Series), clippingBounds, context);
				}
				context.Pop();
				context.Pop();
			}
			visualHolder.Children.Add(labelsVisual);
		}
		void PrepareSeriesDataLists(List<XYSeriesData> seriesDataListBehindAxes, List<XYSeriesData> seriesDataListInFrontOfAxes) {
			foreach (XYSeriesData seriesData in SeriesData) {
				if (seriesData.XYSeries.InFrontOfAxes)
					seriesDataListInFrontOfAxes.Add(seriesData);
				else
					seriesDataListBehindAxes.Add(seriesData);
			}
		}
		/// <summary>
		/// Full domain width with no vertical offsets.
		/// </summary>
		Rect GetDomainClippingBounds(XYDiagram2DDomain domain) {
			return GetClippingBounds(domain, 1, 0, 0);
		}
		Rect GetSeriesClippingBounds(XYDiagram2DDomain domain, XYSeries series) {
			return GetClippingBounds(domain, series.UnwindingPercentage, series.DomainTopOffset, series.DomainBottomOffset);
		}
		/// <summary>
		/// Strip directly below the domain, MirrorLength tall and as wide as the unwound part of
		/// the series. For example, bottom 200 and MirrorLength 40 give y from 200 to 240.
		/// </summary>
		Rect GetMirrorClippingBounds(XYDiagram2DDomain domain, XYSeries series) {
			double right = GetDomainRight(domain, series.UnwindingPercentage);
			return new Rect(
				new Point(domain.Viewport.Left, domain.Viewport.Bottom),
				new Point(right, domain.Viewport.Bottom + Diagram.MirrorLength));
		}
		/// <summary>
		/// Same strip as GetMirrorClippingBounds, but always at full domain width.
		/// </summary>
		Rect GetMirrorBounds(XYDiagram2DDomain domain) {
			double right = GetDomainRight(domain, 1d);
			return new Rect(
				new Point(domain.Viewport.Left, domain.Viewport.Bottom),
				new Point(right, domain.Viewport.Bottom + Diagram.MirrorLength));
		}
		/// <summary>
		/// Shrinks the rectangle inward by each side of the thickness: (0, 0, 300, 200) with Left
		/// 12 and Bottom 5 becomes (12, 0, 288, 195). A negative width or height yields Rect.Empty.
		/// </summary>
		Rect CorrectViewPort(Rect viewPort, Thickness correction) {
			double x, y, width, height;
			x = viewPort.Location.X + correction.Left;
			y = viewPort.Location.Y + correction.Top;
			width = viewPort.Width - correction.Left - correction.Right;
			height = viewPort.Height - correction.Top - correction.Bottom;
			if (!(width < 0) && !(height < 0))
				return new Rect(x, y, width, height);
			return Rect.Empty;
		}
		/// <summary>
		/// Absolute mapping puts the gradient at the horizontal centre of the bounds, running from
		/// y = 0 to y = -MirrorLength. Alpha goes from 100 at the start to 0 at the end.
		/// </summary>
		LinearGradientBrush CreateMirrorOpacityBrush(Rect clippingBounds) {
			LinearGradientBrush brush = new LinearGradientBrush();
			brush.MappingMode = BrushMappingMode.Absolute;
			double x = clippingBounds.X + clippingBounds.Width / 2;
			brush.StartPoint = new Point(x, 0);
			brush.EndPoint = new Point(x, -Diagram.MirrorLength);
			brush.GradientStops.Add(new GradientStop(Color.FromArgb(100, 0, 0, 0), 0));
			brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
			return brush;
		}
		/// <summary>
		/// Measures how far the bounds overflow each side of (0, 0, maxWidth, maxHeight), rounded
		/// up to whole pixels. Left -3.2 gives left 4, and right 305 with maxWidth 300 gives right
		/// 5. Sides within the area, or empty bounds, give 0.
		/// </summary>
		Thickness CalcCorrection(Rect bounds, double maxWidth, double maxHeight) {
			double left = 0, right = 0, top = 0, bottom = 0;
			if (!bounds.IsEmpty) {
				Rect desiredViewPort = new Rect(0, 0, maxWidth, maxHeight);
				if (bounds.Left < desiredViewPort.Left)
					left = Math.Ceiling(Math.Abs(bounds.Left - desiredViewPort.Left));
				if (bounds.Right > desiredViewPort.Right)
					right = Math.Ceiling(Math.Abs(bounds.Right - desiredViewPort.Right));
				if (bounds.Top < desiredViewPort.Top)
					top = Math.Ceiling(Math.Abs(bounds.Top - desiredViewPort.Top));
				if (bounds.Bottom > desiredViewPort.Bottom)
					bottom = Math.Ceiling(Math.Abs(bounds.Bottom - desiredViewPort.Bottom));
			}
			return new Thickness(left, top, right, bottom);
		}
		/// <summary>
		/// Real rendering goes into the diagram's Visual2D container. Empty viewports and domains
		/// that are not XY domains draw nothing.
		/// </summary>
		protected override void UpdateGeometry(DiagramDomain domain) {
			if (domain.Viewport.IsEmpty)
				return;
			XYDiagram2DDomain domainXY = domain as XYDiagram2DDomain;
			if (domainXY != null)
				CreateContent(domainXY, Diagram.VisualContainer.Visual2D);
		}
		/// <summary>
		/// Each pass draws the fake content into a fresh holder and computes the overflow against
		/// the fixed MaxWidth/MaxHeight area. It shrinks the current viewport by that overflow and
		/// repeats until no side overflows. Empty content bounds stop the loop and keep the current
		/// viewport, and a viewport shrunk to Rect.Empty ends the loop on the next pass.
		/// </summary>
		public void CalculateViewPort(XYDiagram2DFakeDomain domain) {
			DrawingVisual visualHolder;
			Thickness correction;
			do {
				visualHolder = new DrawingVisual();
				CreateContent(domain, visualHolder);
				if (visualHolder.DescendantBounds == Rect.Empty)
					return;
				correction = CalcCorrection(visualHolder.DescendantBounds, domain.MaxWidth, domain.MaxHeight);
				Rect newViewPort = CorrectViewPort(domain.Viewport, correction);
				domain.Viewport = newViewPort;
			} while (correction.Left != 0 || correction.Right != 0 || correction.Top != 0 || correction.Bottom != 0);
		}
	}
}
