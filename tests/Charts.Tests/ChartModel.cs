/*
 * Implements the chart engine interfaces with small in-memory classes, so tests can run
 * DiagramInfo over a diagram with one X axis, one numeric Y axis and any number of series. Each
 * TestSeries adds itself to its diagram when constructed, and its interaction factory decides how
 * points are combined. TestDiagram.Prepare then builds the diagram info, after which tests read
 * the axis scale maps and range limits.
 */
using System;
using System.Collections.Generic;
using DevExpress.Charts.Native;

namespace Charts.Tests {
	// A minimal chart model for the engine: the WPF chart's axes, ranges and series implement the same interfaces.
	class TestRange : IAxisRange, IRangeData {
		/// <summary>
		/// The owning axis decides in CalcCorrection whether this is an argument range or a value
		/// range.
		/// </summary>
		readonly IAxis axis;
		readonly AxisRangeLimits limits, scrollingLimits;
		public TestRange(IAxis axis) {
			this.axis = axis;
			// Both limit objects are built from this range, which also serves as its own Data and
			// ScrollingData.
			limits = new AxisRangeLimits(axis, this);
			scrollingLimits = new AxisRangeLimits(axis, this);
		}
		public object MinValue { get; set; }
		public object MaxValue { get; set; }
		public double MinValueInternal { get; set; } = double.NaN;
		public double MaxValueInternal { get; set; } = double.NaN;
		/// <summary>
		/// The zero level and side margins start enabled; EngineTests turns the zero level off to
		/// check a range without it.
		/// </summary>
		public bool AlwaysShowZeroLevel { get; set; } = true;
		public bool SideMarginsEnabled { get; set; } = true;
		public AxisRangeLimits Limits { get { return limits; } }
		public IRangeData Data { get { return this; } }
		public IRangeData ScrollingData { get { return this; } }
		// as the WPF XY series: 0.5 on arguments, a tenth of the values
		public double CalcCorrection(ICollection<SeriesInfo> seriesInfos, double min, double max) {
			if (!axis.IsValueAxis)
				return 0.5;
			// Margin added around the data: a tenth of max when all values are positive, of -min
			// when all are negative, otherwise of the span. For 0..50 with the zero level, min is
			// not above 0, so the margin is (50 - 0) / 10 = 5 and the axis runs to 55.
			return (min > 0 && max > 0 ? max : min < 0 && max < 0 ? -min : max - min) / 10;
		}
	}
	class TestAxis : IAxis {
		ScaleType scale;
		ScaleTypeMap map;
		public TestAxis(bool isValueAxis, ScaleType scale) {
			IsValueAxis = isValueAxis;
			this.scale = scale;
			map = ScaleTypeMap.Create(this);
			Range = new TestRange(this);
		}
		public bool IsValueAxis { get; }
		public ScaleType Scale { get { return scale; } }
		public ScaleTypeMap ScaleTypeMap { get { return map; } }
		public bool GridSpacingAuto { get; set; } = true;
		public double GridSpacing { get; set; }
		public double GridSpacingFactor { get; set; } = 70;
		public int MinorCount { get; set; } = 4;
		public DateTimeMeasurementUnit DateTimeMeasureUnit { get; set; } = DateTimeMeasurementUnit.Day;
		public DateTimeMeasurementUnit DateTimeGridAlignment { get; set; } = DateTimeMeasurementUnit.Day;
		public INumericOptions NumericOptions { get; set; } = new NumericOptions();
		public IDateTimeOptions DateTimeOptions { get; set; } = new DateTimeOptions { Format = DateTimeFormat.Custom, FormatString = "yyyy-MM-dd" };
		public bool FixedRange { get { return false; } }
		public TestRange TestRange { get { return (TestRange)Range; } }
		public IAxisRange Range { get; }
		public IAxisLabel Label { get { return null; } }
		public bool ScrollingEnabled { get { return false; } }
		public bool IsRadarAxis { get { return false; } }
		public void EnableSideMargins(bool enabled) { }
		public void FillCustomGridData(AxisGridData gridData) { }
		public void FillCustomTextData(AxisGridData gridData, AxisTextData textData) { }
		public void UpdateTransformationForCustomElements() { }
		public void UpdateMapsAndValueContainers(SeriesList seriesList) {
			// Rebuilds the map only when the series list's scale type differs from the current
			// one. It then refreshes the map with the series values; CompleteUpdate follows Update
			// on every call.
			if (seriesList.ScaleType != scale) {
				scale = seriesList.ScaleType;
				map = ScaleTypeMap.Create(this);
			}
			map.Update(seriesList, IsValueAxis);
			map.CompleteUpdate();
		}
	}
	class TestPoint : ISeriesPoint {
		readonly double value;
		public TestPoint(string argument, double value) {
			Argument = argument;
			this.value = value;
		}
		public bool IsEmpty { get { return false; } }
		public string Argument { get; }
		/// <summary>
		/// Values and InternalValues both hold the single value; AnimatedValues returns half of it.
		/// </summary>
		public double[] Values { get { return new[] { value }; } }
		public DateTime[] DateTimeValues { get { return null; } }
		public double[] InternalValues { get { return new[] { value }; } }
		public double InternalArgument { get; set; }
		public double[] AnimatedValues { get { return new[] { value / 2 }; } }
	}
	class TestSeries : ISeries, IXYView, ISideBySideBarView {
		readonly TestDiagram diagram;
		readonly Func<ISeries, SeriesInteractionData> interaction;
		/// <summary>
		/// argumentsAndValues is read in pairs, argument then value, so its length must be even.
		/// Each argument is converted to a string and each value to a double.
		/// </summary>
		public TestSeries(TestDiagram diagram, ScaleType argumentScaleType, Func<ISeries, SeriesInteractionData> interaction, params object[] argumentsAndValues) {
			this.diagram = diagram;
			this.interaction = interaction;
			ArgumentScaleType = argumentScaleType;
			for (int i = 0; i < argumentsAndValues.Length; i += 2)
				Points.Add(new TestPoint(Convert.ToString(argumentsAndValues[i]), Convert.ToDouble(argumentsAndValues[i + 1])));
			// Registering here means a series only needs to be constructed to take part in
			// Prepare.
			diagram.ActualSeries.Add(this);
		}
		public ScaleType ArgumentScaleType { get; }
		public ScaleType ValueScaleType { get { return ScaleType.Numerical; } }
		public List<ISeriesPoint> Points { get; } = new List<ISeriesPoint>();
		IEnumerable<ISeriesPoint> ISeries.Points { get { return Points; } }
		public bool ShouldSortPoints { get { return true; } }
		/// <summary>
		/// The factory given to the constructor picks the interaction kind (XY, stacked,
		/// full-stacked or side-by-side) and may return null.
		/// </summary>
		public SeriesInteractionData CreateInteractionData() { return interaction(this); }
		public IAxis AxisX { get { return diagram.AxisX; } }
		public IAxis AxisY { get { return diagram.AxisY; } }
		public IPane Pane { get { return null; } }
		public bool SideMarginsEnabled { get { return true; } }
		public double BarDistance { get; set; }
		public int BarDistanceFixed { get; set; } = 2;
		public bool EqualBarWidth { get; set; }
		/// <summary>
		/// Bars take 0.6 of an argument unit; the side-by-side test derives bar widths and offsets
		/// from it.
		/// </summary>
		public double BarWidth { get { return 0.6; } }
	}
	class TestDiagram : IDiagram, IXYDiagram {
		public TestDiagram(ScaleType argumentScaleType) {
			AxisX = new TestAxis(false, argumentScaleType);
			AxisY = new TestAxis(true, ScaleType.Numerical);
		}
		public IList<ISeries> ActualSeries { get; } = new List<ISeries>();
		public TestAxis AxisX { get; }
		public TestAxis AxisY { get; }
		IAxis IXYDiagram.AxisX { get { return AxisX; } }
		IAxis IXYDiagram.AxisY { get { return AxisY; } }
		public IEnumerable<IAxis> SecondaryAxesX { get { return null; } }
		public IEnumerable<IAxis> SecondaryAxesY { get { return null; } }
		public bool EnableScrolling { get { return false; } }
		/// <summary>
		/// Builds fresh diagram info from all registered series on each call, so tests can change
		/// axis or series settings and call Prepare again.
		/// </summary>
		public DiagramInfo Prepare() {
			DiagramInfo info = DiagramInfo.Create(this, ActualSeries);
			info.CreateSeriesInfo(false);
			return info;
		}
	}
}
