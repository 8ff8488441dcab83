/*
 * Declares an XY chart diagram with X and Y 2D axes, domain fill and border brushes, bar spacing,
 * mirror length and drawing order as dependency properties. A separate pair of actual axes stands
 * behind the axis properties, so a null axis is replaced by a new default one. The cached viewport
 * is reset on measure and on every change. ArrangeOverride recomputes it by fake-domain layout
 * over the floored arranged size, and CreateDiagramDomains then builds a single real domain from
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public sealed class XYDiagram2D : Diagram2D, IXYDiagram {
		public static readonly DependencyProperty DomainBrushProperty = DependencyProperty.Register("DomainBrush", typeof(SolidColorBrush), typeof(XYDiagram2D), new FrameworkPropertyMetadata(null, ChartElementHelper.Update));
		public static readonly DependencyProperty DomainBorderBrushProperty = DependencyProperty.Register("DomainBorderBrush", typeof(SolidColorBrush), typeof(XYDiagram2D), new FrameworkPropertyMetadata(null, ChartElementHelper.Update));
		public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register("AxisX", typeof(AxisX2D), typeof(XYDiagram2D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, AxisXPropertyChanged));
		public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register("AxisY", typeof(AxisY2D), typeof(XYDiagram2D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, AxisYPropertyChanged));
		public static readonly DependencyProperty BarDistanceProperty = DependencyProperty.Register("BarDistance", typeof(double), typeof(XYDiagram2D), new FrameworkPropertyMetadata(0.0, ChartElementHelper.Update), BarDistanceValidation);
		public static readonly DependencyProperty BarDistanceFixedProperty = DependencyProperty.Register("BarDistanceFixed", typeof(int), typeof(XYDiagram2D), new FrameworkPropertyMetadata(1, ChartElementHelper.Update), BarDistanceFixedValidation);
		public static readonly DependencyProperty EqualsBarWidthProperty = DependencyProperty.Register("EqualsBarWidth", typeof(bool), typeof(XYDiagram2D), new FrameworkPropertyMetadata(false, ChartElementHelper.Update));
		public static readonly DependencyProperty MirrorLengthProperty = DependencyProperty.Register("MirrorLength", typeof(double), typeof(XYDiagram2D), new FrameworkPropertyMetadata(0.0, ChartElementHelper.Update));
		public static readonly DependencyProperty AutoDrawingOrderProperty = DependencyProperty.Register("AutoDrawingOrder", typeof(bool), typeof(XYDiagram2D), new FrameworkPropertyMetadata(true, ChartElementHelper.Update));

		/// <summary>
		/// Rect.Empty means the viewport must be recalculated. MeasureOverride and Changed set it
		/// to empty, and ArrangeOverride fills it.
		/// </summary>
		Rect viewPort = Rect.Empty;
		/// <summary>
		/// The axes exposed through IXYDiagram. They are set in the constructor and differ from the
		/// AxisX/AxisY property values when those are null.
		/// </summary>
		AxisX2D actualAxisX;
		AxisY2D actualAxisY;

		[Category("Brushes")]
		public SolidColorBrush DomainBrush {
			get { return (SolidColorBrush)GetValue(DomainBrushProperty); }
			set { SetValue(DomainBrushProperty, value); }
		}
		[Category("Brushes")]
		public SolidColorBrush DomainBorderBrush {
			get { return (SolidColorBrush)GetValue(DomainBorderBrushProperty); }
			set { SetValue(DomainBorderBrushProperty, value); }
		}
		[Category("Elements")]
		public AxisX2D AxisX {
			get { return (AxisX2D)GetValue(AxisXProperty); }
			set { SetValue(AxisXProperty, value); }
		}
		[Category("Elements")]
		public AxisY2D AxisY {
			get { return (AxisY2D)GetValue(AxisYProperty); }
			set { SetValue(AxisYProperty, value); }
		}
		[Category("Behavior")]
		public double BarDistance {
			get { return (double)GetValue(BarDistanceProperty); }
			set { SetValue(BarDistanceProperty, value); }
		}
		[Category("Behavior")]
		public int BarDistanceFixed {
			get { return (int)GetValue(BarDistanceFixedProperty); }
			set { SetValue(BarDistanceFixedProperty, value); }
		}
		[Category("Behavior")]
		public bool EqualsBarWidth {
			get { return (bool)GetValue(EqualsBarWidthProperty); }
			set { SetValue(EqualsBarWidthProperty, value); }
		}
		[Category("Behavior")]
		public double MirrorLength {
			get { return (double)GetValue(MirrorLengthProperty); }
			set { SetValue(MirrorLengthProperty, value); }
		}
		[Category("Behavior")]
		public bool AutoDrawingOrder {
			get { return (bool)GetValue(AutoDrawingOrderProperty); }
			set { SetValue(AutoDrawingOrderProperty, value); }
		}
		
		/// <summary>
		/// A null new axis is replaced by a fresh AxisX2D, and the event arguments are rebuilt so
		/// the helper receives that substitute as the new value.
		/// </summary>
		static void AxisXPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			XYDiagram2D owner = d as XYDiagram2D;
			if (owner != null) {
				AxisX2D value = e.NewValue as AxisX2D;
				if (value == null) {
					owner.actualAxisX = new AxisX2D();
					e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, owner.actualAxisX);
				} else {
					owner.actualAxisX = value;
				}
			}
			ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
		}
		static void AxisYPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			XYDiagram2D owner = d as XYDiagram2D;
			if (owner != null) {
				AxisY2D value = e.NewValue as AxisY2D;
				if (value == null) {
					owner.actualAxisY = new AxisY2D();
					e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, owner.actualAxisY);
				} else {
					owner.actualAxisY = value;
				}
			}
			ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
		}
		/// <summary>
		/// Both bar-distance properties reject negative values and accept zero.
		/// </summary>
		static bool BarDistanceValidation(object barDistance) {
			return (double)barDistance >= 0;
		}
		static bool BarDistanceFixedValidation(object barDistanceFixed) {
			return (int)barDistanceFixed >= 0;
		}

		/// <summary>
		/// Always returns a value, which is Rect.Empty until ArrangeOverride has calculated a
		/// viewport.
		/// </summary>
		protected internal override Rect? Viewport {
			get { return viewPort; }
		}

		IAxis IXYDiagram.AxisX {
			get { return actualAxisX; }
		}
		IAxis IXYDiagram.AxisY {
			get { return actualAxisY; }
		}
		/// <summary>
		/// No secondary axes, and scrolling is reported as disabled.
		/// </summary>
		IEnumerable<IAxis> IXYDiagram.SecondaryAxesX {
			get { return null; }
		}
		IEnumerable<IAxis> IXYDiagram.SecondaryAxesY {
			get { return null; }
		}
		bool IXYDiagram.EnableScrolling {
			get { return false; }
		}
		/// <summary>
		/// The axis properties default to null without running their change callbacks, so default
		/// axes are created and owned here.
		/// </summary>
		public XYDiagram2D() {
			actualAxisX = new AxisX2D();
			actualAxisX.ChangeOwner(null, this);
			actualAxisY = new AxisY2D();
			actualAxisY.ChangeOwner(null, this);
		}
		/// <summary>
		/// The available size serves both as the fake domain's limits and as the axis lengths. The
		/// resulting shrunken viewport is stored for later real domains.
		/// </summary>
		void CalculateViewPort(double width, double height) {
			XYDiagram2DFakeDomain domain = XYDiagram2DFakeDomain.CreateInstance(this, width, height);
			XYDiagram2DData data = new XYDiagram2DData(this, width, height);
			data.CalculateViewPort(domain);
			viewPort = domain.Viewport;
		}
		protected override DiagramCache CreateDiagramCache() {
			return new XYDiagram2DCache();
		}
		protected override DiagramData CreateDiagramData() {
			// Real drawing data uses ContentWidth and ContentHeight as axis lengths, not the
			// viewport size.
			return new XYDiagram2DData(this, ContentWidth, ContentHeight);
		}
		protected internal override List<DiagramDomain> CreateDiagramDomains() {
			List<DiagramDomain> domains = new List<DiagramDomain>();
			// May still receive Rect.Empty, in which case UpdateGeometry draws nothing.
			domains.Add(new XYDiagram2DDomain(this, viewPort));
			return domains;
		}
		protected override Size MeasureOverride(Size constraint) {
			viewPort = Rect.Empty;
			Size desiredSize = base.MeasureOverride(constraint);
			// Desired size is floored to whole pixels, so 300.7 becomes 300.
			return new Size(Math.Floor(desiredSize.Width), Math.Floor(desiredSize.Height));
		}
		protected override Size ArrangeOverride(Size arrangeBounds) {
			Size result = base.ArrangeOverride(arrangeBounds);
			double width = Math.Floor(result.Width);
			double height = Math.Floor(result.Height);
			// Runs only after a reset, with negative sizes clamped to 0. The result is kept until
			// the next measure or change.
			if (viewPort.IsEmpty) {
				CalculateViewPort(Math.Max(0.0, width), Math.Max(0.0, height));
			}
			return new Size(width, height);
		}
		protected override void Changed(ChartElementChange change) {
			// Cleared before the base handler runs, so the next ArrangeOverride recomputes the
			// viewport for the changed settings.
			viewPort = Rect.Empty;
			base.Changed(change);
		}
	}
}
