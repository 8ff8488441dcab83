/*
 * Holds an axis's visible range, where each bound can be set in two paired ways: MinValue/MaxValue
 * take arbitrary values that AxisRangeHelper converts to the axis's native form, and
 * MinValueInternal/MaxValueInternal take doubles in the axis's internal scale. Setting one
 * property of a pair clears the other through the property-changed callbacks. The inUpdate flag
 * (SilentMode) turns off the coercion checks and those cross-clears while the class rewrites
 * several properties at once, and each public setter then refreshes the diagram once. The coercion
 * checks and the Actual* getters read the limits objects that CreateLimits builds from the owning
 * axis. The range also serves the chart core as IRangeData and IAxisRange, and a separate
 * ScrollingRange supplies the scrolling data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.ComponentModel;
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;
using System.Reflection;
using DevExpress.Wpf.Charts.Design;

namespace DevExpress.Wpf.Charts {
	[TypeConverter(typeof(DevExpress.Wpf.Charts.Design.AxisRangeTypeConverter))]
	[ValueSerializer(typeof(DevExpress.Wpf.Charts.Design.AxisRangeValueSerializer))]
	public sealed class AxisRange : ChartElement, IAxisRange, IRangeData, ICustomTypeDescriptor {
		public static readonly DependencyProperty MinValueProperty;
		public static readonly DependencyProperty MaxValueProperty;
		public static readonly DependencyProperty MinValueInternalProperty;
		public static readonly DependencyProperty MaxValueInternalProperty;
		public static readonly DependencyProperty SideMarginsEnabledProperty;
		/// <summary>
		/// Range limits built by CreateLimits for this range; coercion validates new bounds against
		/// them, and the Actual* getters read them.
		/// </summary>
		AxisRangeLimits limits;
		/// <summary>
		/// Counterpart of limits, built over scrollingRange rather than over this range.
		/// </summary>
		AxisRangeLimits scrollingLimits;
		/// <summary>
		/// True between BeginUpdate and EndUpdate; while it is set, the coerce callbacks return
		/// values unchanged and the changed callbacks neither clear the paired property nor refresh
		/// the diagram.
		/// </summary>
		bool inUpdate;
		ScrollingRange scrollingRange;
		/// <summary>
		/// MinValue/MaxValue default to null and the internal pair to NaN, and these defaults mean
		/// the bound is not set; SideMarginsEnabled has no coercion and only refreshes the diagram
		/// cache.
		/// </summary>
		static AxisRange() {
			Type ownerType = typeof(AxisRange);
			MinValueProperty = DependencyProperty.Register("MinValue", typeof(object), ownerType,
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, MinValuePropertyChanged, CoerceMinValueProperty));
			MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(object), ownerType,
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, MaxValuePropertyChanged, CoerceMaxValueProperty));
			MinValueInternalProperty = DependencyProperty.Register("MinValueInternal", typeof(double), ownerType,
				new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsRender, MinValueInternalPropertyChanged, CoerceMinValueInternalProperty));
			MaxValueInternalProperty = DependencyProperty.Register("MaxValueInternal", typeof(double), ownerType,
				new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsRender, MaxValueInternalPropertyChanged, CoerceMaxValueInternalProperty));
			SideMarginsEnabledProperty = DependencyProperty.Register("SideMarginsEnabled", typeof(bool), ownerType,
				new FrameworkPropertyMetadata(true, ChartElementHelper.UpdateWithClearDiagramCache));
		}
		/// <summary>
		/// An empty string is turned into null, so entering "" resets the bound; any other non-null
		/// value is converted with the invariant culture for the given axis.
		/// </summary>
		static object CoerceValueProperty(IAxis axis, object value, string propertyName) {
			if (value is string && (string)value == string.Empty)
				value = null;
			if (value != null)
				return AxisRangeHelper.ConvertToNativeValue(axis, value, propertyName, CultureInfo.InvariantCulture);
			return value;
		}
		/// <summary>
		/// Skipped when no owning axis exists or in silent mode, so a value set before the range is
		/// attached is stored unconverted; otherwise the new minimum is checked against the current
		/// actual maximum and the internal limits.
		/// </summary>
		static object CoerceMinValueProperty(DependencyObject d, object baseValue) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && axisRange.Axis != null && !axisRange.SilentMode) {
				baseValue = CoerceValueProperty(axisRange.Axis, baseValue, "MinValue");
				AxisRangeHelper.CheckMinValue(baseValue);
				AxisRangeHelper.CheckRange(axisRange.Axis, baseValue, axisRange.limits.MaxValue, axisRange.limits.Min, axisRange.limits.Max);
			}
			return baseValue;
		}
		/// <summary>
		/// Setting MinValue discards any local MinValueInternal, so at most one of the pair stays
		/// set; the update bracket stops the resulting MinValueInternal callback from clearing
		/// MinValue in turn.
		/// </summary>
		static void MinValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && !axisRange.SilentMode) {
				axisRange.BeginUpdate();
				try {
					axisRange.ClearValue(MinValueInternalProperty);
				}
				finally {
					axisRange.EndUpdate();
				}
				ChartElementHelper.UpdateWithClearDiagramCache(d, e);
			}
		}
		/// <summary>
		/// Mirror of the MinValue coercion: the new maximum is checked against the current actual
		/// minimum.
		/// </summary>
		static object CoerceMaxValueProperty(DependencyObject d, object baseValue) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && axisRange.Axis != null && !axisRange.SilentMode) {
				baseValue = CoerceValueProperty(axisRange.Axis, baseValue, "MaxValue");
				AxisRangeHelper.CheckMaxValue(baseValue);
				AxisRangeHelper.CheckRange(axisRange.Axis, axisRange.limits.MinValue, baseValue, axisRange.limits.Min, axisRange.limits.Max);
			}
			return baseValue;
		}
		static void MaxValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && !axisRange.SilentMode) {
				axisRange.BeginUpdate();
				try {
					axisRange.ClearValue(MaxValueInternalProperty);
				}
				finally {
					axisRange.EndUpdate();
				}
				ChartElementHelper.UpdateWithClearDiagramCache(d, e);
			}
		}
		/// <summary>
		/// No native conversion is needed here because the value is already an internal double, so
		/// CheckRange gets a null axis.
		/// </summary>
		static object CoerceMinValueInternalProperty(DependencyObject d, object baseValue) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && axisRange.Axis != null && !axisRange.SilentMode) {
				AxisRangeHelper.CheckMinValueInternal((double)baseValue);
				AxisRangeHelper.CheckRange(null, baseValue, axisRange.limits.Max, axisRange.limits.Min, axisRange.limits.Max);
			}
			return baseValue;
		}
		/// <summary>
		/// Setting MinValueInternal discards MinValue, under the same update bracket as the
		/// MinValue callback.
		/// </summary>
		static void MinValueInternalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && !axisRange.SilentMode) {
				axisRange.BeginUpdate();
				try {
					axisRange.ClearValue(MinValueProperty);
				}
				finally {
					axisRange.EndUpdate();
				}
				ChartElementHelper.UpdateWithClearDiagramCache(d, e);
			}
		}
		static object CoerceMaxValueInternalProperty(DependencyObject d, object baseValue) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && axisRange.Axis != null && !axisRange.SilentMode) {
				AxisRangeHelper.CheckMaxValueInternal((double)baseValue);
				AxisRangeHelper.CheckRange(null, axisRange.limits.Min, baseValue, axisRange.limits.Min, axisRange.Limits.Max);
			}
			return baseValue;
		}
		static void MaxValueInternalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisRange axisRange = d as AxisRange;
			if (axisRange != null && !axisRange.SilentMode) {
				axisRange.BeginUpdate();
				try {
					axisRange.ClearValue(MaxValueProperty);
				}
				finally {
					axisRange.EndUpdate();
				}
				ChartElementHelper.UpdateWithClearDiagramCache(d, e);
			}
		}
		/// <summary>
		/// Validates a min/max pair together before assignment; minValue and maxValue are replaced
		/// through ref by their converted native values, so callers store the converted form.
		/// </summary>
		internal static void CheckMinMaxValues(Axis axis, ref object minValue, ref object maxValue, double minValueInternal, double maxValueInternal, bool acceptNullValues) {
			minValue = CoerceValueProperty(axis, minValue, "MinValue");
			maxValue = CoerceValueProperty(axis, maxValue, "MaxValue");
			// When acceptNullValues is false, each value also passes through CheckMinValue and
			// CheckMaxValue.
			if (!acceptNullValues) {
				AxisRangeHelper.CheckMinValue(minValue);
				AxisRangeHelper.CheckMaxValue(maxValue);
			}
			// NaN internal bounds are replaced by the axis's current limits, so CheckRange always
			// receives numbers.
			if (double.IsNaN(minValueInternal))
				minValueInternal = axis.Range.Limits.Min;
			if (double.IsNaN(maxValueInternal))
				maxValueInternal = axis.Range.Limits.Max;
			AxisRangeHelper.CheckRange(axis, minValue, maxValue, minValueInternal, maxValueInternal);
		}
		bool SilentMode { get { return this.inUpdate; } }
		/// <summary>
		/// Resolved from the element's owner on every access; null while the range is detached.
		/// </summary>
		internal Axis Axis { get { return ChartElementHelper.GetOwner<Axis>(this); } }
		internal AxisRangeLimits Limits { get { return limits; } }
		internal AxisRangeLimits ScrollingLimits { get { return scrollingLimits; } }
		/// <summary>
		/// These read limits rather than the dependency properties, and they yield null or NaN
		/// until CreateLimits has run.
		/// </summary>
		public object ActualMinValue { get { return limits == null ? null : limits.MinValue; } }
		public object ActualMaxValue { get { return limits == null ? null : limits.MaxValue; } }
		public double ActualMinValueInternal { get { return limits == null ? double.NaN : limits.Min; } }
		public double ActualMaxValueInternal { get { return limits == null ? double.NaN : limits.Max; } }

		[TypeConverter(typeof(DevExpress.Wpf.Charts.Design.AxisRangeValueTypeConverter))]
		public object MinValue {
			get { return GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}
		[TypeConverter(typeof(DevExpress.Wpf.Charts.Design.AxisRangeValueTypeConverter))]
		public object MaxValue {
			get { return GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}
		public double MinValueInternal {
			get { return (double)GetValue(MinValueInternalProperty); }
			set { SetValue(MinValueInternalProperty, value); }
		}
		public double MaxValueInternal {
			get { return (double)GetValue(MaxValueInternalProperty); }
			set { SetValue(MaxValueInternalProperty, value); }
		}
		public bool SideMarginsEnabled {
			get { return (bool)GetValue(SideMarginsEnabledProperty); }
			set { SetValue(SideMarginsEnabledProperty, value); }
		}
		#region ctor
		/// <summary>
		/// The scrolling range is bound to this instance and is exposed as
		/// IAxisRange.ScrollingData.
		/// </summary>
		public AxisRange() {
			this.scrollingRange = new Native.ScrollingRange(this);
		}
		#endregion ctor
		#region ICustomTypeDescriptor
		#region IRangeData Members
		object IRangeData.MinValue {
			get { return this.MinValue; }
		}
		object IRangeData.MaxValue {
			get { return this.MaxValue; }
		}
		double IRangeData.MinValueInternal {
			get { return MinValueInternal; }
		}
		double IRangeData.MaxValueInternal {
			get { return MaxValueInternal; }
		}
		/// <summary>
		/// Reads the flag from the owning axis, so an axis must be attached.
		/// </summary>
		bool IRangeData.AlwaysShowZeroLevel {
			get { return this.Axis.ActualAlwaysShowZeroLevel; }
		}
		AxisRangeLimits IRangeData.Limits {
			get { return this.limits; }
		}
		#endregion //IRangeData Members
		#region IAxisRange Members
		IRangeData IAxisRange.Data {
			get { return this; }
		}
		IRangeData IAxisRange.ScrollingData {
			get { return this.scrollingRange; }
		}
		/// <summary>
		/// Returns the largest correction that any series requests, and never less than 0; for
		/// example, corrections 0.5, 2 and 1 give 2, and an empty collection gives 0. Values axes
		/// ask each series for its Y correction, other axes for its X correction, and each series
		/// is cast to XYSeries.
		/// </summary>
		double IAxisRange.CalcCorrection(ICollection<SeriesInfo> seriesInfoCollection, double min, double max) {
			double correction = 0.0;
			double itemCorrection;
			foreach (SeriesInfo seriesInfo in seriesInfoCollection) {
				if (Axis.IsValuesAxis)
					itemCorrection = ((XYSeries)seriesInfo.Series).CalcAxisYRangeCorrection(min, max);
				else
					itemCorrection = ((XYSeries)seriesInfo.Series).CalcAxisXRangeCorrection(min, max);
				if (correction < itemCorrection)
					correction = itemCorrection;
			}
			return correction;
		}
		#endregion //IAxisRange Members
		string ICustomTypeDescriptor.GetClassName() {
			return TypeDescriptor.GetClassName(this, true);
		}
		string ICustomTypeDescriptor.GetComponentName() {
			return TypeDescriptor.GetComponentName(this, true);
		}
		/// <summary>
		/// On a values axis, AxisYRangeAttribute is placed ahead of the type's own attributes in a
		/// collection one longer; with no axis or another axis kind, the standard attributes are
		/// returned unchanged.
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes() {
			AttributeCollection attributes = TypeDescriptor.GetAttributes(this, true);
			if (Axis == null || !Axis.IsValuesAxis)
				return attributes;
			Attribute[] newAttributes = new Attribute[attributes.Count + 1];
			newAttributes[0] = new DevExpress.Wpf.Charts.Native.AxisYRangeAttribute();
			attributes.CopyTo(newAttributes, 1);
			return new AttributeCollection(newAttributes);
		}
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
			return TypeDescriptor.GetProperties(this, true);
		}
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) {
			return TypeDescriptor.GetProperties(this, attributes, true);
		}
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
			return TypeDescriptor.GetDefaultProperty(this, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
			return TypeDescriptor.GetEvents(this, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) {
			return TypeDescriptor.GetEvents(this, attributes, true);
		}
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
			return TypeDescriptor.GetDefaultEvent(this, true);
		}
		TypeConverter ICustomTypeDescriptor.GetConverter() {
			return TypeDescriptor.GetConverter(this, true);
		}
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) {
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}
		/// <summary>
		/// Property descriptors act directly on this instance.
		/// </summary>
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) {
			return this;
		}
		#endregion //ICustomTypeDescriptor
		/// <summary>
		/// Not nested: a single EndUpdate clears the flag however many BeginUpdate calls came
		/// before it.
		/// </summary>
		internal void BeginUpdate() {
			inUpdate = true;
		}
		internal void EndUpdate() {
			inUpdate = false;
		}
		/// <summary>
		/// Must run with the owning axis before the limit-based checks and the Actual* values can
		/// work.
		/// </summary>
		internal void CreateLimits(IAxis axis) {
			this.limits = new AxisRangeLimits(axis, this);
			this.scrollingLimits = new AxisRangeLimits(axis, this.scrollingRange);
		}
		/// <summary>
		/// Clears all four bounds silently, then refreshes the diagram once with empty event args
		/// instead of once per property.
		/// </summary>
		public void SetAuto() {
			BeginUpdate();
			try {
				ClearValue(MinValueProperty);
				ClearValue(MaxValueProperty);
				ClearValue(MinValueInternalProperty);
				ClearValue(MaxValueInternalProperty);
			}
			finally {
				EndUpdate();
			}
			ChartElementHelper.UpdateWithClearDiagramCache(this, default(DependencyPropertyChangedEventArgs));
		}
		/// <summary>
		/// Validation runs against the axis's current internal bounds before any property changes;
		/// coercion is skipped inside the update bracket, so this is the only check, and the values
		/// assigned are the ones CheckMinMaxValues already converted.
		/// </summary>
		public void SetMinMaxValues(object minValue, object maxValue) {
			if (Axis != null)
				CheckMinMaxValues(Axis, ref minValue, ref maxValue, Axis.Range.MinValueInternal, Axis.Range.MaxValueInternal, false);
			BeginUpdate();
			try {
				MinValue = minValue;
				MaxValue = maxValue;
				ClearValue(MinValueInternalProperty);
				ClearValue(MaxValueInternalProperty);
			}
			finally {
				EndUpdate();
			}
			ChartElementHelper.UpdateWithClearDiagramCache(this, default(DependencyPropertyChangedEventArgs));
		}
		/// <summary>
		/// Internal bounds are checked directly against limits with no conversion, then set
		/// together while the user-facing pair is cleared.
		/// </summary>
		public void SetInternalMinMaxValues(double min, double max) {
			if (Axis != null) {
				AxisRangeHelper.CheckMinValueInternal(min);
				AxisRangeHelper.CheckMaxValueInternal(max);
				AxisRangeHelper.CheckRange(null, min, max, limits.Min, limits.Max);
			}
			BeginUpdate();
			try {
				MinValueInternal = min;
				MaxValueInternal = max;
				ClearValue(MinValueProperty);
				ClearValue(MaxValueProperty);
			}
			finally {
				EndUpdate();
			}
			ChartElementHelper.UpdateWithClearDiagramCache(this, default(DependencyPropertyChangedEventArgs));
		}
	}
}
