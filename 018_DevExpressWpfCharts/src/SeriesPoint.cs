/*
 * Represents one chart data point with a string argument and a double value, both dependency
 * properties. The argument is checked against the owning series' scale type when it is assigned
 * and when the point joins a series. Its numeric and date-time conversions are cached until the
 * argument changes. Animation writes keep the last non-animated value, which NonAnimatedValue and
 * GetPointValues report.
 */
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
namespace DevExpress.Wpf.Charts
{
	#region CodeCoverage
	public class SeriesPoint : ChartElement, ISeriesPoint, ICustomTypeDescriptor
	{
		public static readonly DependencyProperty ArgumentProperty;
		public static readonly DependencyProperty ValueProperty;
		/// <summary>
		/// True only while SetAnimatedValue writes Value, telling ValuePropertyChanged not to
		/// update baseNumericalValue.
		/// </summary>
		bool animationInProcess;
		/// <summary>
		/// Conversion caches for ActualArgument, filled lazily and reset to null by
		/// ArgumentPropertyChanged.
		/// </summary>
		double? numericalArgument;
		DateTime? dateTimeArgument;
		double baseNumericalValue;
		double internalArgument;
		/// <summary>
		/// The owner is the point's collection, whose own owner is taken as the series; the result
		/// is null if either link is missing.
		/// </summary>
		public Series Series
		{
			get
			{
				IChartElement owner = ((IChartElement)this).Owner;
				if (owner != null)
					return owner.Owner as Series;
				return null;
			}
		}
		public double NonAnimatedValue { get { return baseNumericalValue; } }
		public string Argument
		{
			get { return (string)GetValue(ArgumentProperty); }
			set { SetValue(ArgumentProperty, value); }
		}
		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		/// <summary>
		/// Falls back when Argument is null or empty: null with no series, "0" for a non-date-time
		/// scale, otherwise today's date as a string.
		/// </summary>
		public string ActualArgument
		{
			get
			{
				string arg = Argument;
				if (!string.IsNullOrEmpty(arg))
					return arg;
				Series series = Series;
				if (series == null)
					return null;
				if (series.ArgumentScaleType != ScaleType.DateTime)
					return "0";
				return DateTime.Today.ToString();
			}
		}
		/// <summary>
		/// Parses ActualArgument on first read and keeps the result; a non-numeric string throws
		/// FormatException here and nothing is cached.
		/// </summary>
		public double NumericalArgument
		{
			get
			{
				if (!numericalArgument.HasValue)
				{
					numericalArgument = Convert.ToDouble(ActualArgument);
				}
				return numericalArgument.Value;
			}
		}
		public DateTime DateTimeArgument
		{
			get
			{
				if (!dateTimeArgument.HasValue)
				{
					dateTimeArgument = Convert.ToDateTime(ActualArgument);
				}
				return dateTimeArgument.Value;
			}
		}
		internal Model3DInfo ModelInfo { get; set; }
		internal SolidColorBrush Brush { get; set; }
		bool ISeriesPoint.IsEmpty { get { return false; } }
		string ISeriesPoint.Argument { get { return ActualArgument; } }
		double[] ISeriesPoint.Values { get { return GetPointValues(); } }
		DateTime[] ISeriesPoint.DateTimeValues { get { return new DateTime[] { DateTime.Now }; } }
		double[] ISeriesPoint.InternalValues { get { return GetPointValues(); } }
		double ISeriesPoint.InternalArgument
		{
			get { return internalArgument; }
			set { internalArgument = value; }
		}
		/// <summary>
		/// Animated values come from the series when one is attached; a point without a series
		/// reports its current, possibly animated, Value.
		/// </summary>
		double[] ISeriesPoint.AnimatedValues
		{
			get
			{
				Series series = Series;
				if (series != null)
					return series.GetAnimatedPointValues(this);
				else
					return new double[] { Value };
			}
		}
		/// <summary>
		/// The descriptor methods pass true as noCustomTypeDesc so that TypeDescriptor does not
		/// call back into this implementation.
		/// </summary>
		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}
		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}
		/// <summary>
		/// Bubble series are checked first; a point in any other series, or in none, gets no added
		/// attribute.
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			AttributeCollection collection = TypeDescriptor.GetAttributes(this, true);
			List<Attribute> attributes = new List<Attribute>();
			if (Series is BubbleSeries2D)
				attributes.Add(new BubbleSeries2DAttribute());
			else
				if (Series is BarSeries3D)
					attributes.Add(new BarSeries3DAttribute());
			return AttributeCollection.FromExisting(collection, attributes.ToArray());
		}
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return TypeDescriptor.GetProperties(this, true);
		}
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(this, attributes, true);
		}
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		/// <summary>
		/// A double argument such as 1.5 is stored as its current-culture ToString text. The value
		/// must be a boxed double, or the unboxing cast throws.
		/// </summary>
		internal SeriesPoint(object argument, object value)
		{
			Argument = argument.ToString();
			Value = (double)value;
		}
		public SeriesPoint()
		{
		}
		public SeriesPoint(string argument, double value)
			: this((object)argument, (object)value)
		{
		}
		public SeriesPoint(double argument, double value)
			: this((object)argument, (object)value)
		{
		}
		private double[] GetPointValues()
		{
			if (Series != null)
				return Series.GetPointValues(this);
			return new double[] { baseNumericalValue };
		}
		internal void SetAnimatedArgument(string argument)
		{
			animationInProcess = true;
			Argument = argument;
			animationInProcess = false;
		}
		/// <summary>
		/// Sets the flag around the assignment because the changed callback runs inside SetValue.
		/// Clearing it afterwards lets later ordinary sets update the base value again.
		/// </summary>
		internal void SetAnimatedValue(double value)
		{
			animationInProcess = true;
			Value = value;
			animationInProcess = false;
		}
		#region CodeCoverage
		static SeriesPoint()
		{
			Type ownerType = typeof(SeriesPoint);
			ArgumentProperty = DependencyProperty.Register("Argument", typeof(string), ownerType, new FrameworkPropertyMetadata(
				ArgumentPropertyChanged, CoerceArgument));
			ValueProperty = DependencyProperty.Register("Value", typeof(double), ownerType, new FrameworkPropertyMetadata(
				0.0, ValuePropertyChanged));
		}
		#endregion CodeCoverage
		/// <summary>
		/// Only tests whether the text converts for a numerical or date-time scale; the text itself
		/// is returned unchanged. With no series, any value is accepted.
		/// </summary>
		static object CoerceArgument(DependencyObject d, object value)
		{
			SeriesPoint point = d as SeriesPoint;
			if (point != null)
			{
				Series series = point.Series;
				if (series != null)
				{
					try
					{
						switch (series.ArgumentScaleType)
						{
							case ScaleType.Numerical:
								Convert.ToDouble(value);
								break;
							case ScaleType.DateTime:
								Convert.ToDateTime(value);
								break;
						}
					}
					catch
					{
						// Returning UnsetValue makes WPF reject the new value and keep the
						// previous one, so an argument like "abc" on a numerical series is dropped
						// without an error.
						return DependencyProperty.UnsetValue;
					}
				}
			}
			return value;
		}
		/// <summary>
		/// Clears both conversion caches before notifying, so the next NumericalArgument or
		/// DateTimeArgument read parses the new text.
		/// </summary>
		static void ArgumentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesPoint seriesPoint = d as SeriesPoint;
			if (seriesPoint != null)
			{
				seriesPoint.numericalArgument = null;
				seriesPoint.dateTimeArgument = null;
			}
			ChartElementHelper.UpdateWithClearDiagramCache(d, e);
		}
		static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeriesPoint seriesPoint = d as SeriesPoint;
			if (seriesPoint != null && !seriesPoint.animationInProcess)
				seriesPoint.baseNumericalValue = (double)e.NewValue;
			ChartElementHelper.UpdateWithClearDiagramCache(d, e);
		}
		/// <summary>
		/// Calls the base first so that Series already reflects the new owner. If the ScaleTypeMap
		/// check rejects the argument for the new series' scale, the attach fails with an
		/// ArgumentException.
		/// </summary>
		protected internal override void ChangeOwner(IChartElement oldOwner, IChartElement newOwner)
		{
			base.ChangeOwner(oldOwner, newOwner);
			Series series = Series;
			if (series != null)
				if (!ScaleTypeMap.CheckArgumentScaleType(this, series.ArgumentScaleType))
				{
					string key = string.Format("The type of the \"{0}\" argument isn't compatible with the {1} scale.", Argument, series.ArgumentScaleType == ScaleType.DateTime ? "date-time" : "numerical");
					throw new ArgumentException(key, "Argument");
				}
		}
	}
	#endregion CodeCoverage
}
