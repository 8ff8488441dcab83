/*
 * 3-D diagrams are defined here. Diagram3D carries the view properties (perspective angle, scroll,
 * zoom and content transform), which are range-checked by the same validators as
 * Diagram3DAnimation and re-render the chart through ChartElementHelper.Update when changed. It
 * also supplies lighting and rotates the content while the left button drags. XYDiagram3D adds bar
 * spacing settings and owns one fixed X and Y axis. The layout classes compute the rectangle a
 * series' diagram takes in a grid of cells.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public abstract class Diagram3D : Diagram {
		/// <summary>
		/// The validation callback comes from Diagram3DAnimation, so the diagram and its animations
		/// accept the same ranges. The default perspective is 45.
		/// </summary>
		public static readonly DependencyProperty PerspectiveAngleProperty = DependencyProperty.Register("PerspectiveAngle", typeof(double), typeof(Diagram3D),
			new FrameworkPropertyMetadata(45.0, ChartElementHelper.Update), Diagram3DAnimation.ValidatePerspectiveAngle);
		public static readonly DependencyProperty HorizontalScrollPercentProperty = DependencyProperty.Register("HorizontalScrollPercent", typeof(double), typeof(Diagram3D),
			new FrameworkPropertyMetadata(0.0, ChartElementHelper.Update), Diagram3DAnimation.ValidateScrollPercent);
		public static readonly DependencyProperty VerticalScrollPercentProperty = DependencyProperty.Register("VerticalScrollPercent", typeof(double), typeof(Diagram3D),
			new FrameworkPropertyMetadata(0.0, ChartElementHelper.Update), Diagram3DAnimation.ValidateScrollPercent);
		public static readonly DependencyProperty ZoomPercentProperty = DependencyProperty.Register("ZoomPercent", typeof(double), typeof(Diagram3D),
			new FrameworkPropertyMetadata(100.0, ChartElementHelper.Update), Diagram3DAnimation.ValidateZoomPercent);
		public static readonly DependencyProperty ContentTransformProperty = DependencyProperty.Register("ContentTransform", typeof(Transform3D), typeof(Diagram3D),
			new FrameworkPropertyMetadata(null, ChartElementHelper.Update));
		static readonly DependencyPropertyKey LightingPropertyKey = DependencyProperty.RegisterReadOnly("Lighting", typeof(DiagramLightingCollection), typeof(Diagram3D),
			new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty LightingProperty = LightingPropertyKey.DependencyProperty;
		/// <summary>
		/// This is the last mouse position during a drag, and null when no drag is in progress.
		/// </summary>
		Point? dragPoint;
		public double PerspectiveAngle {
			get { return (double)GetValue(PerspectiveAngleProperty); }
			set { SetValue(PerspectiveAngleProperty, value); }
		}
		public double HorizontalScrollPercent {
			get { return (double)GetValue(HorizontalScrollPercentProperty); }
			set { SetValue(HorizontalScrollPercentProperty, value); }
		}
		public double VerticalScrollPercent {
			get { return (double)GetValue(VerticalScrollPercentProperty); }
			set { SetValue(VerticalScrollPercentProperty, value); }
		}
		public double ZoomPercent {
			get { return (double)GetValue(ZoomPercentProperty); }
			set { SetValue(ZoomPercentProperty, value); }
		}
		public Transform3D ContentTransform {
			get { return (Transform3D)GetValue(ContentTransformProperty); }
			set { SetValue(ContentTransformProperty, value); }
		}
		public DiagramLightingCollection Lighting { get { return (DiagramLightingCollection)GetValue(LightingProperty); } }
		internal IEnumerable<Light> ActualLighting {
			get {
				// When no lights are set, a grey ambient light and a white directional light are
				// used, built anew on each read.
				if (Lighting.Count > 0)
					return Lighting;
				return new Light[] { new AmbientLight(Color.FromRgb(0x60, 0x60, 0x60)), new DirectionalLight(Colors.White, new Vector3D(-1, -1, -2)) };
			}
		}
		protected Diagram3D() {
			SetValue(LightingPropertyKey, ChartElementHelper.CreateInstance<DiagramLightingCollection>(this));
		}
		ChartControl Chart { get { return ((IChartElement)this).Owner as ChartControl; } }
		Cursor GetCursor(Cursor cursor, MouseEventArgs e) {
			ChartControl chart = Chart;
			if (chart == null)
				return cursor;
			GetCursorEventArgs args = new GetCursorEventArgs(ChartControl.GetCursorEvent, cursor, e);
			// Chart handlers may replace the proposed cursor through args.Cursor. Without a chart,
			// the proposed cursor is returned unchanged.
			chart.RaiseGetCursorEvent(args);
			return args.Cursor;
		}
		// Dragging with the left button rotates the content.
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);
			dragPoint = e.GetPosition(this);
			// Capturing the mouse keeps move and button-up events coming even when the pointer
			// leaves the diagram.
			CaptureMouse();
			Cursor = GetCursor(DragCursors.HandDragCursor, e);
		}
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);
			dragPoint = null;
			ReleaseMouseCapture();
			Cursor = GetCursor(DragCursors.HandCursor, e);
		}
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			Point position = e.GetPosition(this);
			if (dragPoint.HasValue) {
				Matrix3D matrix = ContentTransform != null ? ContentTransform.Value : Matrix3D.Identity;
				// The rotation is incremental, driven by the movement since the last point. For
				// example, moving from (10,10) to (15,8) rotates by dx = 5 and dy = -2 on top of
				// the current transform, or on top of identity when none is set.
				matrix = Diagram3DDomain.PerformRotation(matrix, position.X - dragPoint.Value.X, position.Y - dragPoint.Value.Y);
				ContentTransform = new MatrixTransform3D(matrix);
				// Moving the reference point makes the next delta measured from this position
				// rather than from where the drag began.
				dragPoint = position;
			}
			else
				Cursor = GetCursor(DragCursors.HandCursor, e);
		}
	}
	public class XYDiagram3D : Diagram3D, IXYDiagram {
		public static readonly DependencyProperty BarDistanceProperty = DependencyProperty.Register("BarDistance", typeof(double), typeof(XYDiagram3D),
			new FrameworkPropertyMetadata(0.0, ChartElementHelper.Update));
		public static readonly DependencyProperty BarDistanceFixedProperty = DependencyProperty.Register("BarDistanceFixed", typeof(int), typeof(XYDiagram3D),
			new FrameworkPropertyMetadata(1, ChartElementHelper.Update));
		public static readonly DependencyProperty EqualsBarWidthProperty = DependencyProperty.Register("EqualsBarWidth", typeof(bool), typeof(XYDiagram3D),
			new FrameworkPropertyMetadata(false, ChartElementHelper.Update));
		readonly AxisX3D actualAxisX;
		readonly AxisY3D actualAxisY;
		public double BarDistance {
			get { return (double)GetValue(BarDistanceProperty); }
			set { SetValue(BarDistanceProperty, value); }
		}
		public int BarDistanceFixed {
			get { return (int)GetValue(BarDistanceFixedProperty); }
			set { SetValue(BarDistanceFixedProperty, value); }
		}
		public bool EqualsBarWidth {
			get { return (bool)GetValue(EqualsBarWidthProperty); }
			set { SetValue(EqualsBarWidthProperty, value); }
		}
		internal AxisX3D ActualAxisX { get { return actualAxisX; } }
		internal AxisY3D ActualAxisY { get { return actualAxisY; } }
		IAxis IXYDiagram.AxisX { get { return actualAxisX; } }
		IAxis IXYDiagram.AxisY { get { return actualAxisY; } }
		/// <summary>
		/// The 3-D diagram has no secondary axes and reports null rather than an empty sequence.
		/// </summary>
		IEnumerable<IAxis> IXYDiagram.SecondaryAxesX { get { return null; } }
		IEnumerable<IAxis> IXYDiagram.SecondaryAxesY { get { return null; } }
		bool IXYDiagram.EnableScrolling { get { return false; } }
		public XYDiagram3D() {
			actualAxisX = new AxisX3D();
			// Making the diagram the axes' owner lets their changes bubble up to it and to the
			// chart.
			actualAxisX.ChangeOwner(null, this);
			actualAxisY = new AxisY3D();
			actualAxisY.ChangeOwner(null, this);
		}
		protected override DiagramCache CreateDiagramCache() {
			return new DiagramCache();
		}
		protected override DiagramData CreateDiagramData() {
			return new XYDiagram3DData(this);
		}
		protected internal override List<DiagramDomain> CreateDiagramDomains() {
			// One domain covers the whole content area.
			return new List<DiagramDomain> { new XYDiagram3DDomain(this, new Rect(0, 0, ContentWidth, ContentHeight)) };
		}
	}
	public class AxisX3D : Axis {
		internal override ScaleType DefaultScaleType { get { return ScaleType.Qualitative; } }
		internal override double GridSpacingFactor { get { return 100.0; } }
		internal override bool IsValuesAxis { get { return false; } }
	}
	public class AxisY3D : Axis {
		internal override ScaleType DefaultScaleType { get { return ScaleType.Numerical; } }
		internal override double GridSpacingFactor { get { return 70.0; } }
		internal override bool IsValuesAxis { get { return true; } }
		/// <summary>
		/// Whether the zero level is always shown depends on the axis's actual range.
		/// </summary>
		internal override bool ActualAlwaysShowZeroLevel { get { return AxisY.GetAlwaysShowZeroLevel(ActualRange); } }
	}
	// Places the diagram of a series in a grid of Dimension cells per row (or column).
	public abstract class Layout {
		readonly Rect bounds;
		protected Layout(IList<ISeries> allSeries, Series series, int dimension, double width, double height) {
			int count = Math.Max(1, allSeries.Count);
			int index = Math.Max(0, allSeries.IndexOf(series));
			int lines = (count + dimension - 1) / dimension;
			int cells = Math.Min(dimension, count);
			bounds = CalcBounds(index / dimension, index % dimension, lines, cells, width, height);
		}
		public Rect Bounds { get { return bounds; } }
		protected abstract Rect CalcBounds(int line, int cell, int lines, int cells, double width, double height);
	}
	public class HorizontalLayout : Layout {
		public HorizontalLayout(IList<ISeries> allSeries, Series series, int dimension, double width, double height)
			: base(allSeries, series, dimension, width, height) {
		}
		protected override Rect CalcBounds(int line, int cell, int lines, int cells, double width, double height) {
			double cellWidth = width / cells, cellHeight = height / lines;
			return new Rect(cell * cellWidth, line * cellHeight, cellWidth, cellHeight);
		}
	}
	public class VerticalLayout : Layout {
		public VerticalLayout(IList<ISeries> allSeries, Series series, int dimension, double width, double height)
			: base(allSeries, series, dimension, width, height) {
		}
		protected override Rect CalcBounds(int line, int cell, int lines, int cells, double width, double height) {
			// Here lines are columns and cells are rows, so the axes are swapped compared with
			// HorizontalLayout.
			double cellWidth = width / lines, cellHeight = height / cells;
			return new Rect(line * cellWidth, cell * cellHeight, cellWidth, cellHeight);
		}
	}
}
