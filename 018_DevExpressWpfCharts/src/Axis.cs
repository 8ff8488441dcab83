/*
 * Defines the base chart axis: WPF dependency properties for grid spacing, minor count,
 * interlacing, date-time units, grid lines, label, range and numeric/date-time options, exposed to
 * the chart core through an explicit IAxis implementation. For GridLines, Label and Range, the
 * change callbacks keep a private actual field that is never null. They swap a null value for a
 * fresh default object and rewrite the event args, so the owner helper sees the substitute. The
 * constructor builds those defaults and the first ScaleTypeMap. UpdateMapsAndValueContainers later
 * adopts the series list's scale type, rebuilding the map and re-running the range callback before
 * the map is refilled.
 */
namespace DevExpress.Wpf.Charts {
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.ComponentModel;
    using DevExpress.Charts.Native;
    using DevExpress.Wpf.Charts.Design;
    using DevExpress.Wpf.Charts.Native;

    /// <summary>
    /// Subclasses must supply DefaultScaleType, GridSpacingFactor and IsValuesAxis.
    /// DefaultScaleType is read inside this base constructor, before any subclass constructor body
    /// runs, so an override must not depend on subclass instance state.
    /// </summary>
    public abstract class Axis : ChartElement, IAxis {
        public static readonly DependencyProperty GridSpacingProperty;
        public static readonly DependencyProperty MinorCountProperty;
        public static readonly DependencyProperty GridLinesProperty;
        public static readonly DependencyProperty InterlacedProperty;
        public static readonly DependencyProperty InterlacedBrushProperty;
        public static readonly DependencyProperty DateTimeMeasureUnitProperty;
        public static readonly DependencyProperty DateTimeGridAlignmentProperty;
        public static readonly DependencyProperty LabelProperty;
        public static readonly DependencyProperty NumericOptionsProperty;
        public static readonly DependencyProperty DateTimeOptionsProperty;
        public static readonly DependencyProperty RangeProperty;
        public static readonly DependencyProperty GridLinesStyleProperty;

        /// <summary>
        /// Never-null working copies of GridLines, Label and Range. The public properties may read
        /// null while these hold defaults created in the constructor or the change callbacks.
        /// </summary>
        GridLines actualGridLines;
        AxisLabel actualLabel;
        AxisRange actualRange;
        /// <summary>
        /// Every assignment of scaleType in this class is followed at once by rebuilding
        /// scaleTypeMap with ScaleTypeMap.Create(this), in that order.
        /// </summary>
        ScaleType scaleType;
        ScaleTypeMap scaleTypeMap;

        static Axis() {
            Type ownerType = typeof(Axis);
            // NaN is the default and means automatic spacing (see IAxis.GridSpacingAuto).
            // Value-typed properties below use UpdateWithClearDiagramCache, while the
            // object-valued ones use custom callbacks or ChangeOwnerAndUpdate.
            GridSpacingProperty = DependencyProperty.Register("GridSpacing", typeof(double), ownerType,
                new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)),
                new ValidateValueCallback(ValidateGridSpacing));
            MinorCountProperty = DependencyProperty.Register("MinorCount", typeof(int), ownerType,
                new FrameworkPropertyMetadata(4, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)),
                new ValidateValueCallback(ValidateMinorCount));
            InterlacedProperty = DependencyProperty.Register("Interlaced", typeof(bool), ownerType,
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            InterlacedBrushProperty = DependencyProperty.Register("InterlacedBrush", typeof(Brush), ownerType,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            DateTimeMeasureUnitProperty = DependencyProperty.Register("DateTimeMeasureUnit", typeof(DateTimeMeasurementUnit), ownerType,
                new FrameworkPropertyMetadata(DateTimeMeasurementUnit.Day, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            DateTimeGridAlignmentProperty = DependencyProperty.Register("DateTimeGridAlignment", typeof(DateTimeMeasurementUnit), ownerType,
                new FrameworkPropertyMetadata(DateTimeMeasurementUnit.Day, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
            GridLinesProperty = DependencyProperty.Register("GridLines", typeof(GridLines), ownerType,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(GridLinesPropertyChanged)));
            // Registered without a default value, so Range reads null until it is assigned, while
            // actualRange still holds the constructor's default.
            RangeProperty = DependencyProperty.Register("Range", typeof(AxisRange), ownerType,
                new FrameworkPropertyMetadata(new PropertyChangedCallback(RangePropertyChanged)));
            LabelProperty = DependencyProperty.Register("Label", typeof(AxisLabel), ownerType,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(LabelPropertyChanged)));
            NumericOptionsProperty = DependencyProperty.Register("NumericOptions", typeof(NumericOptions), ownerType,
                new FrameworkPropertyMetadata(new PropertyChangedCallback(ChartElementHelper.ChangeOwnerAndUpdate)));
            DateTimeOptionsProperty = DependencyProperty.Register("DateTimeOptions", typeof(DateTimeOptions), ownerType,
                new FrameworkPropertyMetadata(new PropertyChangedCallback(ChartElementHelper.ChangeOwnerAndUpdate)));
            GridLinesStyleProperty = DependencyProperty.Register("GridLinesStyle", typeof(Style), ownerType,
                new FrameworkPropertyMetadata(new PropertyChangedCallback(GridLinesStylePropertyChanged)));
        }
        /// <summary>
        /// Accepts NaN (automatic) or any strictly positive value. A value such as 0 or -5 fails
        /// validation, so WPF throws on SetValue instead of storing it.
        /// </summary>
        static bool ValidateGridSpacing(object value) {
            double gridSpacing = (double)value;
            return double.IsNaN(gridSpacing) || gridSpacing > 0;
        }
        /// <summary>
        /// Allows 1 to 99 minor ticks; 0 and 100 are both rejected.
        /// </summary>
        static bool ValidateMinorCount(object value) {
            int minorCount = (int)value;
            return (minorCount > 0) && (minorCount < 100);
        }
        /// <summary>
        /// Applies the current GridLinesStyle to whichever GridLines object becomes active, so a
        /// style set earlier carries over to a replacement. A null new value becomes a default
        /// GridLines, and the args are rebuilt with it, so the helper takes ownership of the object
        /// the axis actually uses.
        /// </summary>
        static void GridLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis != null) {
                GridLines gridLines = e.NewValue as GridLines;
                if (gridLines == null) {
                    axis.actualGridLines = new GridLines();
                    e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, axis.actualGridLines);
                }
                else
                    axis.actualGridLines = gridLines;
                axis.actualGridLines.Style = axis.GridLinesStyle;
            }
            // Runs even when d is not an Axis, and then gets the unchanged args.
            ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
        }
        /// <summary>
        /// Also called directly by UpdateScaleType with the current Range as the new value. A null
        /// value gets a fresh default range with limits built for this axis, which discards the
        /// previous actualRange. A supplied range gets limits for this axis first. Its MinValue and
        /// MaxValue then pass through AxisRange.CheckMinMaxValues, with the internal values and a
        /// true flag, and are written back, so the stored bounds are whatever that check returns.
        /// </summary>
        static void RangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis != null) {
                AxisRange range = e.NewValue as AxisRange;
                if (range == null) {
                    axis.actualRange = new AxisRange();
                    axis.actualRange.CreateLimits(axis);
                    e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, axis.actualRange);
                }
                else {
                    range.CreateLimits(axis);
                    object minValue = range.MinValue;
                    object maxValue = range.MaxValue;
                    AxisRange.CheckMinMaxValues(axis, ref minValue, ref maxValue, range.MinValueInternal, range.MaxValueInternal, true);
                    // EndUpdate sits in finally so the range is not left inside an update if
                    // either setter throws.
                    range.BeginUpdate();
                    try {
                        range.MinValue = minValue;
                        range.MaxValue = maxValue;
                    }
                    finally {
                        range.EndUpdate();
                    }
                    axis.actualRange = range;
                }
            }
            ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
        }
        static void LabelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis != null) {
                AxisLabel label = e.NewValue as AxisLabel;
                if (label == null) {
                    axis.actualLabel = new AxisLabel();
                    e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, axis.actualLabel);
                }
                else
                    axis.actualLabel = label;
            }
            ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
        }
        /// <summary>
        /// Moves the new style onto the active grid lines. GridLinesPropertyChanged applies the
        /// same style when the GridLines object is replaced, so setting the two in either order
        /// ends with the style applied.
        /// </summary>
        static void GridLinesStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if ((axis != null) && (axis.actualGridLines != null))
                axis.actualGridLines.Style = e.NewValue as Style;
            ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
        }

        /// <summary>
        /// Casts the owner: null when the axis has no owner, and an InvalidCastException when the
        /// owner is not a Diagram.
        /// </summary>
        internal Diagram Diagram { get { return (Diagram)((IChartElement)this).Owner; } }
        internal GridLines ActualGridLines { get { return actualGridLines; } }
        internal AxisLabel ActualLabel { get { return actualLabel; } }
        internal AxisRange ActualRange { get { return actualRange; } }
        internal abstract ScaleType DefaultScaleType { get; }
        /// <summary>
        /// The setter rebuilds scaleTypeMap on every assignment, even when the value is unchanged.
        /// UpdateScaleType is the change-only path, and it also refreshes the range.
        /// </summary>
        internal ScaleType ScaleType {
            get { return scaleType; }
            set {
                scaleType = value;
                scaleTypeMap = ScaleTypeMap.Create(this);
            }
        }
        internal ScaleTypeMap ScaleTypeMap { get { return scaleTypeMap; } }
        internal abstract double GridSpacingFactor { get; }
        internal abstract bool IsValuesAxis { get; }
        internal virtual bool ActualAlwaysShowZeroLevel { get { return false; } }


        public double GridSpacing {
            get { return (double)GetValue(GridSpacingProperty); }
            set { SetValue(GridSpacingProperty, value); }
        }
        public int MinorCount {
            get { return (int)GetValue(MinorCountProperty); }
            set { SetValue(MinorCountProperty, value); }
        }
        public bool Interlaced {
            get { return (bool)GetValue(InterlacedProperty); }
            set { SetValue(InterlacedProperty, value); }
        }
        public Brush InterlacedBrush {
            get { return (Brush)GetValue(InterlacedBrushProperty); }
            set { SetValue(InterlacedBrushProperty, value); }
        }
        public DateTimeMeasurementUnit DateTimeMeasureUnit {
            get { return (DateTimeMeasurementUnit)GetValue(DateTimeMeasureUnitProperty); }
            set { SetValue(DateTimeMeasureUnitProperty, value); }
        }
        public DateTimeMeasurementUnit DateTimeGridAlignment {
            get { return (DateTimeMeasurementUnit)GetValue(DateTimeGridAlignmentProperty); }
            set { SetValue(DateTimeGridAlignmentProperty, value); }
        }
        public GridLines GridLines {
            get { return (GridLines)GetValue(GridLinesProperty); }
            set { SetValue(GridLinesProperty, value); }
        }
        public Style GridLinesStyle {
            get { return (Style)GetValue(GridLinesStyleProperty); }
            set { SetValue(GridLinesStyleProperty, value); }
        }
        [TypeConverter(typeof(AxisRangeTypeConverter))]
        public AxisRange Range {
            get { return (AxisRange)GetValue(RangeProperty); }
            set { SetValue(RangeProperty, value); }
        }
        public AxisLabel Label {
            get { return (AxisLabel)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        public NumericOptions NumericOptions {
            get { return (NumericOptions)GetValue(NumericOptionsProperty); }
            set { SetValue(NumericOptionsProperty, value); }
        }
        public DateTimeOptions DateTimeOptions {
            get { return (DateTimeOptions)GetValue(DateTimeOptionsProperty); }
            set { SetValue(DateTimeOptionsProperty, value); }
        }

        /// <summary>
        /// Each default is created and taken into ownership (ChangeOwner from null to this) inside
        /// BeginInit/EndInit. The range limits are created before ScaleType is assigned from the
        /// subclass's DefaultScaleType.
        /// </summary>
        public Axis() {
            BeginInit();
            actualGridLines = new GridLines();
            actualGridLines.ChangeOwner(null, this);
            actualLabel = new AxisLabel();
            actualLabel.ChangeOwner(null, this);
            actualRange = new AxisRange();
            actualRange.ChangeOwner(null, this);
            actualRange.CreateLimits(this);
            ScaleType = DefaultScaleType;
            EndInit();
        }


        bool IAxis.IsValueAxis { get { return IsValuesAxis; } }
        ScaleType IAxis.Scale { get { return scaleType; } }
        ScaleTypeMap IAxis.ScaleTypeMap { get { return scaleTypeMap; } }
        bool IAxis.GridSpacingAuto { get { return double.IsNaN(GridSpacing); } }
        /// <summary>
        /// Writes through IAxis are ignored; spacing changes only through the dependency property.
        /// </summary>
        double IAxis.GridSpacing { get { return GridSpacing; } set { } }
        double IAxis.GridSpacingFactor { get { return GridSpacingFactor; } }
        DateTimeMeasurementUnit IAxis.DateTimeMeasureUnit { get { return DateTimeMeasureUnit; } }
        /// <summary>
        /// Returns DateTimeGridAlignment unless DateTimeMeasureUnit compares greater, in which case
        /// it returns the measure unit. With both at the default Day, Day is returned.
        /// </summary>
        DateTimeMeasurementUnit IAxis.DateTimeGridAlignment {
            get { return (DateTimeMeasureUnit <= DateTimeGridAlignment) ? DateTimeGridAlignment : DateTimeMeasureUnit; }
        }
        /// <summary>
        /// When the option is unset, each call returns a new default options object that the axis
        /// neither stores nor owns.
        /// </summary>
        INumericOptions IAxis.NumericOptions { get { return NumericOptions ?? new NumericOptions(); } }
        IDateTimeOptions IAxis.DateTimeOptions { get { return DateTimeOptions ?? new DateTimeOptions(); } }
        /// <summary>
        /// Fixed answers: no fixed range, no scrolling, not a radar axis. The side-margin and
        /// custom-element hooks below do nothing.
        /// </summary>
        bool IAxis.FixedRange { get { return false; } }
        IAxisRange IAxis.Range { get { return actualRange; } }
        IAxisLabel IAxis.Label { get { return actualLabel; } }
        bool IAxis.ScrollingEnabled { get { return false; } }
        bool IAxis.IsRadarAxis { get { return false; } }
        void IAxis.EnableSideMargins(bool enabled) { }
        void IAxis.FillCustomGridData(AxisGridData gridData) { }
        void IAxis.FillCustomTextData(AxisGridData gridData, AxisTextData textData) { }
        void IAxis.UpdateTransformationForCustomElements() { }
        /// <summary>
        /// Order matters. The scale type, and with it the map and the range limits, is matched to
        /// the series list first. Then the map is filled from the series and finalized with
        /// CompleteUpdate.
        /// </summary>
        void IAxis.UpdateMapsAndValueContainers(SeriesList seriesList) {
            UpdateScaleType(seriesList.ScaleType);
            scaleTypeMap.Update(seriesList, IsValuesAxis);
            scaleTypeMap.CompleteUpdate();
        }

        /// <summary>
        /// Acts only on a real change. It then rebuilds the map and re-runs RangePropertyChanged
        /// with the current Range, so limits are recreated for the new scale. If Range was never
        /// set, that call replaces actualRange with a fresh default.
        /// </summary>
        private void UpdateScaleType(ScaleType scaleType) {
            if (this.scaleType != scaleType) {
                this.scaleType = scaleType;
                scaleTypeMap = ScaleTypeMap.Create(this);
                RangePropertyChanged(this, new DependencyPropertyChangedEventArgs(RangeProperty, null, Range));
            }
        }
        /// <summary>
        /// Both delegate to the limits of actualRange, which are rebuilt whenever the range or the
        /// scale type changes.
        /// </summary>
        internal double GetClampedCoord(double argument, double size) { return actualRange.Limits.GetClampedCoord(argument, size); }
        internal double GetCoord(double argument, double size) { return actualRange.Limits.GetCoord(argument, size); }
    }

    /// <summary>
    /// Holder for the attached AlwaysShowZeroLevel property; it is abstract and used only through
    /// its static members.
    /// </summary>
    public abstract class AxisY : DependencyObject {

        public static readonly DependencyProperty AlwaysShowZeroLevelProperty;

        static AxisY() {
            // Defaults to true, so a range with no explicit setting makes
            // AxisY2D.ActualAlwaysShowZeroLevel return true.
            AlwaysShowZeroLevelProperty = DependencyProperty.RegisterAttached(
                "AlwaysShowZeroLevel", typeof(bool), typeof(AxisY),
                new PropertyMetadata(true, new PropertyChangedCallback(ChartElementHelper.UpdateWithClearDiagramCache)));
        }
        
        /// <summary>
        /// The WPF designer lists this attached property only on types marked with
        /// AxisYRangeAttribute.
        /// </summary>
        [AttachedPropertyBrowsableWhenAttributePresent(typeof(AxisYRangeAttribute))]
        public static bool GetAlwaysShowZeroLevel(AxisRange range) {
            return (bool)range.GetValue(AlwaysShowZeroLevelProperty);
        }
        public static void SetAlwaysShowZeroLevel(AxisRange range, bool value) {
            range.SetValue(AlwaysShowZeroLevelProperty, value);
        }
    }
}
