/*
 * Defines the abstract chart series and its concrete kinds: 2D side-by-side and stacked bars, 3D
 * bars, pie, area and bubble. Series state lives in WPF dependency properties whose change
 * callbacks go through ChartElementHelper, either plain Update or UpdateWithClearDiagramCache. The
 * label, and the bar model in bar series, are backed by a private "actual" field that is never
 * null: assigning null substitutes a fresh default and hands ownership to it. Subclasses choose
 * their data, label-data and interaction-data objects by overriding the Create* factories.
 * Update(diagram) assigns palette brushes to points, and LegendBrush later reads the first point's
 * brush.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	/// <summary>
	/// ContentProperty makes child elements written inside a series in XAML go into the Points
	/// collection.
	/// </summary>
	[ContentProperty("Points")]
	public abstract class Series : ChartElement, ISeries {
		/// <summary>
		/// Read-only registration keeps the key private, so only this class can set Points; the
		/// constructor replaces the null default with an owned collection.
		/// </summary>
		static readonly DependencyPropertyKey PointsPropertyKey = DependencyProperty.RegisterReadOnly("Points", typeof(SeriesPointCollection), typeof(Series),
			new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty PointsProperty = PointsPropertyKey.DependencyProperty;
		/// <summary>
		/// Visible and both scale types use the callback that also clears the diagram cache;
		/// DisplayName uses the plain Update callback.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(Series),
			new FrameworkPropertyMetadata(true, ChartElementHelper.UpdateWithClearDiagramCache));
		public static readonly DependencyProperty ArgumentScaleTypeProperty = DependencyProperty.Register("ArgumentScaleType", typeof(ScaleType), typeof(Series),
			new FrameworkPropertyMetadata(ScaleType.Qualitative, ChartElementHelper.UpdateWithClearDiagramCache));
		public static readonly DependencyProperty ValueScaleTypeProperty = DependencyProperty.Register("ValueScaleType", typeof(ScaleType), typeof(Series),
			new FrameworkPropertyMetadata(ScaleType.Numerical, ChartElementHelper.UpdateWithClearDiagramCache));
		public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(Series),
			new FrameworkPropertyMetadata(string.Empty, ChartElementHelper.Update));
		/// <summary>
		/// Defaults to 1.0, and the validator limits values to 0..1; setting 1.5 makes SetValue
		/// throw ArgumentException.
		/// </summary>
		public static readonly DependencyProperty UnwindingPercentageProperty = DependencyProperty.Register("UnwindingPercentage", typeof(double), typeof(Series),
			new FrameworkPropertyMetadata(1.0, ChartElementHelper.Update), ValidateUnwindingPercentage);
		public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(SeriesLabel), typeof(Series),
			new FrameworkPropertyMetadata(null, LabelPropertyChanged));
		/// <summary>
		/// NaN fails both comparisons, so it is rejected as well.
		/// </summary>
		static bool ValidateUnwindingPercentage(object value) {
			double percentage = (double)value;
			return percentage >= 0 && percentage <= 1;
		}
		/// <summary>
		/// Keeps actualLabel non-null even though the Label property itself may be null. A null new
		/// value is replaced by a new SeriesLabel, and the event args are rebuilt so the
		/// owner-change helper sees that substitute as the new value.
		/// </summary>
		static void LabelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Series series = d as Series;
			if (series != null) {
				SeriesLabel label = e.NewValue as SeriesLabel;
				if (label == null) {
					series.actualLabel = new SeriesLabel();
					e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, series.actualLabel);
				}
				else
					series.actualLabel = label;
			}
			// Runs even when d is not a Series, passing the original args through.
			ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
		}
		/// <summary>
		/// Set in the constructor and in LabelPropertyChanged, so it is never null; the label-data
		/// factories read it through ActualLabel.
		/// </summary>
		SeriesLabel actualLabel;
		public SeriesPointCollection Points { get { return (SeriesPointCollection)GetValue(PointsProperty); } }
		public bool Visible {
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}
		public ScaleType ArgumentScaleType {
			get { return (ScaleType)GetValue(ArgumentScaleTypeProperty); }
			set { SetValue(ArgumentScaleTypeProperty, value); }
		}
		public ScaleType ValueScaleType {
			get { return (ScaleType)GetValue(ValueScaleTypeProperty); }
			set { SetValue(ValueScaleTypeProperty, value); }
		}
		public string DisplayName {
			get { return (string)GetValue(DisplayNameProperty); }
			set { SetValue(DisplayNameProperty, value); }
		}
		public double UnwindingPercentage {
			get { return (double)GetValue(UnwindingPercentageProperty); }
			set { SetValue(UnwindingPercentageProperty, value); }
		}
		public SeriesLabel Label {
			get { return (SeriesLabel)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}
		internal SeriesLabel ActualLabel { get { return actualLabel; } }
		/// <summary>
		/// Expects the series' owner to be a collection whose own owner is the Diagram; returns
		/// null if either owner is missing or is not a Diagram.
		/// </summary>
		internal Diagram Diagram {
			get {
				IChartElement collection = ((IChartElement)this).Owner;
				return collection != null ? collection.Owner as Diagram : null;
			}
		}
		/// <summary>
		/// False by default; AreaSeries2D returns true, and the value reaches the charting core
		/// through ISeries.ShouldSortPoints.
		/// </summary>
		protected virtual bool ShouldSortPoints { get { return false; } }
		protected internal virtual bool SupportPercentView { get { return false; } }
		ScaleType ISeries.ArgumentScaleType { get { return ArgumentScaleType; } }
		ScaleType ISeries.ValueScaleType { get { return ValueScaleType; } }
		IEnumerable<ISeriesPoint> ISeries.Points { get { return Points; } }
		bool ISeries.ShouldSortPoints { get { return ShouldSortPoints; } }
		SeriesInteractionData ISeries.CreateInteractionData() { return CreateSeriesInteractionData(); }
		/// <summary>
		/// Sets up the points collection with this series as owner, and a default label owned by
		/// the series, so Points and ActualLabel are usable before any XAML is applied.
		/// </summary>
		protected Series() {
			SetValue(PointsPropertyKey, ChartElementHelper.CreateInstance<SeriesPointCollection>(this));
			actualLabel = new SeriesLabel();
			actualLabel.ChangeOwner(null, this);
		}
		protected internal abstract SeriesData CreateSeriesData();
		protected internal virtual SeriesLabelData CreateSeriesLabelData() {
			return new PointSeriesLabel2DData(ActualLabel);
		}
		protected virtual SeriesInteractionData CreateSeriesInteractionData() {
			return new XYSeriesInteractionData(this);
		}
		/// <summary>
		/// Chooses in this order: per-point palette colour when an XYSeries has ColorEach, then the
		/// XYSeries' explicit ColorBrush, then the palette colour for the series index. For series
		/// 2, point 5, ColorEach yields palette.GetBrush(5), otherwise GetBrush(2). Non-XY series
		/// always get the series-index colour.
		/// </summary>
		protected virtual SolidColorBrush GetPointBrush(Palette palette, int seriesIndex, int pointIndex) {
			XYSeries xySeries = this as XYSeries;
			if (xySeries != null && xySeries.ColorEach)
				return palette.GetBrush(pointIndex);
			if (xySeries != null && xySeries.ColorBrush != null)
				return xySeries.ColorBrush;
			return palette.GetBrush(seriesIndex);
		}
		/// <summary>
		/// By default only the first of the point's values is shown.
		/// </summary>
		protected internal virtual object[] GetDisplayValues(SeriesInteractionData interactionData, ISeriesPoint point, PointOptions pointOptions) {
			return new object[] { point.Values[0] };
		}
		/// <summary>
		/// One value per point by default; BubbleSeries2D adds the weight as a second value.
		/// </summary>
		internal virtual double[] GetPointValues(SeriesPoint point) {
			return new double[] { point.Value };
		}
		/// <summary>
		/// Animation uses the plain point values unless a subclass overrides this.
		/// </summary>
		internal virtual double[] GetAnimatedPointValues(SeriesPoint point) {
			return GetPointValues(point);
		}
		// Gives each point its brush from the chart's palette.
		internal void Update(Diagram diagram) {
			// The palette falls back to a new Palette when the diagram's owner is not a
			// ChartControl or has no ActualPalette.
			ChartControl chart = ((IChartElement)diagram).Owner as ChartControl;
			Palette palette = chart != null && chart.ActualPalette != null ? chart.ActualPalette : new Palette();
			int seriesIndex = diagram.ActualSeries.IndexOf(this);
			// Points are numbered in enumeration order, 0, 1, 2…, which is the index ColorEach
			// uses.
			int pointIndex = 0;
			foreach (SeriesPoint point in Points)
				point.Brush = GetPointBrush(palette, seriesIndex, pointIndex++);
		}
		/// <summary>
		/// Depends on Update having run. With no points, or a first point without a brush, it
		/// returns a new brush of ColorUtils.DefaultColor on each read.
		/// </summary>
		internal SolidColorBrush LegendBrush {
			get { return Points.Count > 0 && Points[0].Brush != null ? Points[0].Brush : new SolidColorBrush(ColorUtils.DefaultColor); }
		}
	}
	/// <summary>
	/// Labels are hidden by default, with indent 20, a visible connector of thickness 1 and the
	/// RectangleConnectedToCenter render mode.
	/// </summary>
	public class SeriesLabel : ChartElement {
		const string defaultTemplateKey = "SeriesLabelTemplate";
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(false, ChartElementHelper.Update));
		public static readonly DependencyProperty IndentProperty = DependencyProperty.Register("Indent", typeof(int), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(20, ChartElementHelper.Update));
		public static readonly DependencyProperty ConnectorThicknessProperty = DependencyProperty.Register("ConnectorThickness", typeof(int), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(1, ChartElementHelper.Update));
		public static readonly DependencyProperty ConnectorVisibleProperty = DependencyProperty.Register("ConnectorVisible", typeof(bool), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(true, ChartElementHelper.Update));
		public static readonly DependencyProperty RenderModeProperty = DependencyProperty.Register("RenderMode", typeof(LabelRenderMode), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(LabelRenderMode.RectangleConnectedToCenter, ChartElementHelper.Update));
		/// <summary>
		/// Template and PointOptions changes clear the diagram cache; the other label properties
		/// only trigger an update.
		/// </summary>
		public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(DataTemplate), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(null, ChartElementHelper.UpdateWithClearDiagramCache));
		public static readonly DependencyProperty PointOptionsProperty = DependencyProperty.Register("PointOptions", typeof(PointOptions), typeof(SeriesLabel),
			new FrameworkPropertyMetadata(null, ChartElementHelper.UpdateWithClearDiagramCache));
		public bool Visible {
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}
		public int Indent {
			get { return (int)GetValue(IndentProperty); }
			set { SetValue(IndentProperty, value); }
		}
		public int ConnectorThickness {
			get { return (int)GetValue(ConnectorThicknessProperty); }
			set { SetValue(ConnectorThicknessProperty, value); }
		}
		public bool ConnectorVisible {
			get { return (bool)GetValue(ConnectorVisibleProperty); }
			set { SetValue(ConnectorVisibleProperty, value); }
		}
		public LabelRenderMode RenderMode {
			get { return (LabelRenderMode)GetValue(RenderModeProperty); }
			set { SetValue(RenderModeProperty, value); }
		}
		public DataTemplate Template {
			get { return (DataTemplate)GetValue(TemplateProperty); }
			set { SetValue(TemplateProperty, value); }
		}
		public PointOptions PointOptions {
			get { return (PointOptions)GetValue(PointOptionsProperty); }
			set { SetValue(PointOptionsProperty, value); }
		}
		/// <summary>
		/// An explicit Template wins. Otherwise the "SeriesLabelTemplate" resource is looked up
		/// from this element, giving null if it is not found or is not a DataTemplate.
		/// </summary>
		internal DataTemplate ActualTemplate { get { return Template ?? TryFindResource(defaultTemplateKey) as DataTemplate; } }
	}
	/// <summary>
	/// Follows the same pattern as the label: actualModel is never null and defaults to
	/// FlatBarModel. The drawing orders, offsets and axes placement below all come from it.
	/// </summary>
	public abstract class BarSeries2D : XYSeries {
		public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(Bar2DModel), typeof(BarSeries2D),
			new FrameworkPropertyMetadata(null, ModelPropertyChanged));
		/// <summary>
		/// Width defaults to 0.6. The validator requires it to be above zero, so 0, negatives and
		/// NaN are rejected.
		/// </summary>
		public static readonly DependencyProperty BarWidthProperty = DependencyProperty.Register("BarWidth", typeof(double), typeof(BarSeries2D),
			new FrameworkPropertyMetadata(0.6, ChartElementHelper.UpdateWithClearDiagramCache), ValidateBarWidth);
		internal static bool ValidateBarWidth(object value) {
			return (double)value > 0;
		}
		/// <summary>
		/// A null Model is swapped for a new FlatBarModel in both the field and the event args, so
		/// ownership passes to that default.
		/// </summary>
		static void ModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			BarSeries2D series = d as BarSeries2D;
			if (series != null) {
				series.actualModel = e.NewValue as Bar2DModel;
				if (series.actualModel == null) {
					series.actualModel = new FlatBarModel();
					e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, series.actualModel);
				}
			}
			ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
		}
		Bar2DModel actualModel;
		public Bar2DModel Model {
			get { return (Bar2DModel)GetValue(ModelProperty); }
			set { SetValue(ModelProperty, value); }
		}
		public double BarWidth {
			get { return (double)GetValue(BarWidthProperty); }
			set { SetValue(BarWidthProperty, value); }
		}
		internal Bar2DModel ActualModel { get { return actualModel; } }
		internal Bar2DDrawingOrder DrawingOrder { get { return actualModel.ActualDrawingOrder; } }
		internal Bar2DStackedDrawingOrder PositiveStackedDrawingOrder { get { return actualModel.PositiveStackedDrawingOrder; } }
		internal Bar2DStackedDrawingOrder NegativeStackedDrawingOrder { get { return actualModel.NegativeStackedDrawingOrder; } }
		protected internal override double DomainTopOffset { get { return actualModel.DomainTopOffset; } }
		protected internal override double DomainBottomOffset { get { return actualModel.DomainBottomOffset; } }
		protected internal override double BottomOffset { get { return actualModel.BottomOffset; } }
		protected internal override double MirrorOffset { get { return actualModel.MirrorOffset; } }
		protected internal override bool InFrontOfAxes { get { return actualModel.ActualInFrontOfAxes; } }
		protected BarSeries2D() {
			actualModel = new FlatBarModel();
			actualModel.ChangeOwner(null, this);
		}
		protected internal override SeriesLabelData CreateSeriesLabelData() {
			return new BarSeriesLabel2DData(ActualLabel);
		}
	}
	/// <summary>
	/// Reads bar distance and equal-width settings from the owning diagram, so it expects to sit in
	/// an XYDiagram2D; the cast fails for any other diagram.
	/// </summary>
	public class BarSideBySideSeries2D : BarSeries2D, ISideBySideBarView {
		/// <summary>
		/// Attached to SeriesLabel to choose where bar labels go; defaults to Outside and only
		/// triggers a plain update.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(BarLabelPosition), typeof(BarSideBySideSeries2D),
			new PropertyMetadata(BarLabelPosition.Outside, ChartElementHelper.Update));
		[AttachedPropertyBrowsableForType(typeof(SeriesLabel))]
		public static BarLabelPosition GetPosition(SeriesLabel label) {
			return (BarLabelPosition)label.GetValue(PositionProperty);
		}
		public static void SetPosition(SeriesLabel label, BarLabelPosition value) {
			label.SetValue(PositionProperty, value);
		}
		XYDiagram2D XYDiagram2D { get { return (XYDiagram2D)Diagram; } }
		double ISideBySideBarView.BarDistance { get { return XYDiagram2D.BarDistance; } }
		int ISideBySideBarView.BarDistanceFixed { get { return XYDiagram2D.BarDistanceFixed; } }
		bool ISideBySideBarView.EqualBarWidth { get { return XYDiagram2D.EqualsBarWidth; } }
		protected internal override SeriesData CreateSeriesData() {
			return new BarSideBySideSeries2DData(this);
		}
		protected override SeriesInteractionData CreateSeriesInteractionData() {
			return SideBySideSeriesInteractionData.CreateInstance(this);
		}
	}
	/// <summary>
	/// Differs from side-by-side bars only in its data, label-data and interaction-data factories.
	/// </summary>
	public class BarStackedSeries2D : BarSeries2D {
		protected internal override SeriesData CreateSeriesData() {
			return new BarStackedSeries2DData(this);
		}
		protected internal override SeriesLabelData CreateSeriesLabelData() {
			return new BarStackedSeriesLabel2DData(ActualLabel);
		}
		protected override SeriesInteractionData CreateSeriesInteractionData() {
			return new StackedSeriesInteractionData(this);
		}
	}
	/// <summary>
	/// Uses the same never-null model pattern as BarSeries2D, with BoxBar3DModel as the default.
	/// BarWidth reuses the 2D validator, so it must likewise be positive.
	/// </summary>
	public abstract class BarSeries3D : XYSeries {
		/// <summary>
		/// Attached to individual SeriesPoint objects, letting one bar carry its own 3D transform.
		/// </summary>
		public static readonly DependencyProperty TransformProperty = DependencyProperty.RegisterAttached("Transform", typeof(Transform3D), typeof(BarSeries3D),
			new PropertyMetadata(null, ChartElementHelper.Update));
		public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(Bar3DModel), typeof(BarSeries3D),
			new FrameworkPropertyMetadata(null, ModelPropertyChanged));
		public static readonly DependencyProperty BarWidthProperty = DependencyProperty.Register("BarWidth", typeof(double), typeof(BarSeries3D),
			new FrameworkPropertyMetadata(0.6, ChartElementHelper.UpdateWithClearDiagramCache), BarSeries2D.ValidateBarWidth);
		static void ModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			BarSeries3D series = d as BarSeries3D;
			if (series != null) {
				series.actualModel = e.NewValue as Bar3DModel;
				if (series.actualModel == null) {
					series.actualModel = new BoxBar3DModel();
					e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, series.actualModel);
				}
			}
			ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
		}
		/// <summary>
		/// Design tools list this attached property only on types marked with BarSeries3DAttribute.
		/// </summary>
		[AttachedPropertyBrowsableWhenAttributePresent(typeof(BarSeries3DAttribute))]
		public static Transform3D GetTransform(SeriesPoint point) {
			return (Transform3D)point.GetValue(TransformProperty);
		}
		public static void SetTransform(SeriesPoint point, Transform3D value) {
			point.SetValue(TransformProperty, value);
		}
		Bar3DModel actualModel;
		public Bar3DModel Model {
			get { return (Bar3DModel)GetValue(ModelProperty); }
			set { SetValue(ModelProperty, value); }
		}
		public double BarWidth {
			get { return (double)GetValue(BarWidthProperty); }
			set { SetValue(BarWidthProperty, value); }
		}
		internal Bar3DModel ActualModel { get { return actualModel; } }
		protected BarSeries3D() {
			actualModel = new BoxBar3DModel();
			actualModel.ChangeOwner(null, this);
		}
	}
	/// <summary>
	/// Supports percent view, and colours by point index only, so each slice differs regardless of
	/// the series' position or any XY colour settings.
	/// </summary>
	public class PieSeries2D : Series {
		protected internal override SeriesData CreateSeriesData() {
			return new PieSeries2DData(this);
		}
		protected internal override SeriesLabelData CreateSeriesLabelData() {
			return new PieSeriesLabel2DData(ActualLabel);
		}
		protected internal override bool SupportPercentView { get { return true; } }
		protected override SolidColorBrush GetPointBrush(Palette palette, int seriesIndex, int pointIndex) {
			return palette.GetBrush(pointIndex);
		}
	}
	/// <summary>
	/// Points are sorted before use. Transparency defaults to NaN, which the validator accepts
	/// alongside 0..1.
	/// </summary>
	public class AreaSeries2D : MarkerSeries2D, IAreaSeries2D {
		public static readonly DependencyProperty TransparencyProperty = DependencyProperty.Register("Transparency", typeof(double), typeof(AreaSeries2D),
			new FrameworkPropertyMetadata(double.NaN, ChartElementHelper.UpdateWithClearDiagramCache), ValidateTransparency);
		/// <summary>
		/// 0.5 and NaN pass; 1.2 and -0.1 are rejected.
		/// </summary>
		internal static bool ValidateTransparency(object value) {
			double transparency = (double)value;
			return double.IsNaN(transparency) || (transparency >= 0 && transparency <= 1);
		}
		protected override bool ShouldSortPoints { get { return true; } }
		public double Transparency {
			get { return (double)GetValue(TransparencyProperty); }
			set { SetValue(TransparencyProperty, value); }
		}
		protected internal override SeriesData CreateSeriesData() {
			return new AreaSeries2DData(this);
		}
	}
	public class BubbleSeries2D : MarkerSeries2D {
		/// <summary>
		/// A per-point weight attached to SeriesPoint, defaulting to 1.0; changing it clears the
		/// diagram cache.
		/// </summary>
		public static readonly DependencyProperty WeightProperty = DependencyProperty.RegisterAttached("Weight", typeof(double), typeof(BubbleSeries2D),
			new PropertyMetadata(1.0, ChartElementHelper.UpdateWithClearDiagramCache));
		[AttachedPropertyBrowsableWhenAttributePresent(typeof(BubbleSeries2DAttribute))]
		public static double GetWeight(SeriesPoint point) {
			return (double)point.GetValue(WeightProperty);
		}
		public static void SetWeight(SeriesPoint point, double value) {
			point.SetValue(WeightProperty, value);
		}
		/// <summary>
		/// Returns value then weight: a point with value 3 and weight 2 gives {3, 2}, where the
		/// base class would give {3}.
		/// </summary>
		internal override double[] GetPointValues(SeriesPoint point) {
			return new double[] { point.Value, GetWeight(point) };
		}
		protected internal override SeriesData CreateSeriesData() {
			return new BubbleSeries2DData(this);
		}
	}
	/// <summary>
	/// Marker attribute that GetWeight's browsable attribute refers to; it has no members.
	/// </summary>
	public class BubbleSeries2DAttribute : Attribute {
	}
}
