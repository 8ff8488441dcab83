/*
 * Draws a legend marker by rendering the geometry, brush and pen into a DrawingVisual, fitting and
 * centering it in the control, and hosting it as the control's one visual child. OnRender builds
 * the visual and assigns MarkerVisual, whose change callback detaches the old child and attaches
 * the new one; VisualChildrenCount and GetVisualChild expose it to WPF.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public class LegendMarkerControl : Control {
		public static readonly DependencyProperty MarkerVisualProperty;
		public static readonly DependencyProperty MarkerGeometryProperty;
		public static readonly DependencyProperty MarkerBrushProperty;
		public static readonly DependencyProperty MarkerPenProperty;
		static LegendMarkerControl() {
			Type ownerType = typeof(LegendMarkerControl);
			// The callback keeps the visual tree in step with MarkerVisual; the other three
			// properties are registered without metadata.
			MarkerVisualProperty = DependencyProperty.Register("MarkerVisual", typeof(Visual), ownerType, new PropertyMetadata(null, MarkerVisualChanged));
			MarkerGeometryProperty = DependencyProperty.Register("MarkerGeometry", typeof(Geometry), ownerType);
			MarkerBrushProperty = DependencyProperty.Register("MarkerBrush", typeof(Brush), ownerType);
			MarkerPenProperty = DependencyProperty.Register("MarkerPen", typeof(Pen), ownerType);
		}
		static void MarkerVisualChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			LegendMarkerControl control = (LegendMarkerControl)d;
			Visual oldVisual = e.OldValue as Visual;
			if (oldVisual != null)
				control.RemoveVisualChild(oldVisual);
			Visual newVisual = e.NewValue as Visual;
			if (newVisual != null)
				control.AddVisualChild(newVisual);
		}
		protected override int VisualChildrenCount {
			get {
				return MarkerVisual == null ? 0 : 1;
			}
		}
		public Visual MarkerVisual {
			get { return (Visual)GetValue(MarkerVisualProperty); }
			set { SetValue(MarkerVisualProperty, value); }
		}
		public Geometry MarkerGeometry {
			get { return (Geometry)GetValue(MarkerGeometryProperty); }
			set { SetValue(MarkerGeometryProperty, value); }
		}
		public Brush MarkerBrush {
			get { return (Brush)GetValue(MarkerBrushProperty); }
			set { SetValue(MarkerBrushProperty, value); }
		}
		public Pen MarkerPen {
			get { return (Pen)GetValue(MarkerPenProperty); }
			set { SetValue(MarkerPenProperty, value); }
		}
		public LegendMarkerControl() {
			// The marker ignores mouse hits, so they reach the elements beneath it.
			IsHitTestVisible = false;
		}
		void Inscribe(DrawingVisual visual) {
			double scaleRatioX = ActualWidth / visual.ContentBounds.Width;
			double scaleRatioY = ActualHeight / visual.ContentBounds.Height;
			// The smaller ratio keeps the aspect ratio while fitting both sides: a 40x10 drawing
			// centered at (50,50) in a 20x10 control gives ratios 0.5 and 1, so it scales by 0.5
			// about (50,50), and the translate of (-40,-45) moves that center to (10,5).
			double scaleRatio = scaleRatioX < scaleRatioY ? scaleRatioX : scaleRatioY;
			Point point = MathUtils.CalcCenter(visual.ContentBounds);
			Transform scaleTransform = new ScaleTransform(scaleRatio, scaleRatio, point.X, point.Y);
			Transform translateTransform = new TranslateTransform(ActualWidth / 2 - point.X, ActualHeight / 2 - point.Y);
			TransformGroup group = new TransformGroup();
			// An existing transform on the visual is kept and applied before the fit.
			if (visual.Transform != null)
				group.Children.Add(visual.Transform);
			group.Children.Add(scaleTransform);
			group.Children.Add(translateTransform);
			visual.Transform = group;
		}
		protected override void OnRender(DrawingContext drawingContext) {
			// Nothing is drawn while the control is hidden, has no size or has no geometry.
			if (Visibility == Visibility.Visible && ActualWidth > 0 && ActualHeight > 0 && MarkerGeometry != null) {
				DrawingVisual visual = new DrawingVisual();
				using (DrawingContext dc = visual.RenderOpen())
					dc.DrawGeometry(MarkerBrush, MarkerPen, MarkerGeometry);
				// Only bounds accepted by GraphicsUtils.CheckBounds are fitted and shown;
				// otherwise the previous MarkerVisual stays.
				if (GraphicsUtils.CheckBounds(visual.ContentBounds)) {
					Inscribe(visual);
					MarkerVisual = visual;
				}
			}
		}
		protected override Visual GetVisualChild(int index) {
			// There is at most one child, so index 0 is the only valid index.
			if (index < 0 || index > 0)
				throw new ArgumentOutOfRangeException("index");
			return MarkerVisual;
		}
		/// <summary>
		/// Infinite space, as a StackPanel offers, yields 0, so the marker requests only the finite
		/// space it is given.
		/// </summary>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint) {
			return new System.Windows.Size() {
				Width = double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
				Height = double.IsInfinity(constraint.Height) ? 0 : constraint.Height
			};
		}
		protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds) {
			return arrangeBounds;
		}
	}
}
