/*
 * Declares the members the chart preparation code reads from its diagram, series, points, views
 * and axes. A diagram lists its series; each series yields its points and creates the interaction
 * data that decides how it is stacked or placed beside others. An XY diagram adds axes whose scale
 * map turns point arguments into internal doubles and whose range limits receive the computed
 * minimum and maximum. Points expose native and internal values side by side, and their internal
 * argument is written back during preparation.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Charts.Native {
	public interface ICoreReference {
	}
	public interface IPane {
	}
	public interface IAreaSeries2D {
	}
	public interface ISeries {
		ScaleType ArgumentScaleType { get; }
		ScaleType ValueScaleType { get; }
		IEnumerable<ISeriesPoint> Points { get; }
		bool ShouldSortPoints { get; }
		/// <summary>
		/// DiagramInfo calls this once per series on each preparation and keeps the result only
		/// when no existing group accepts it through CanJoin.
		/// </summary>
		SeriesInteractionData CreateInteractionData();
	}
	public interface ISeriesPoint {
		bool IsEmpty { get; }
		string Argument { get; }
		double[] Values { get; }
		DateTime[] DateTimeValues { get; }
		double[] InternalValues { get; }
		/// <summary>
		/// Set during preparation to the argument mapped by the X axis, or to the point's index
		/// among non-empty points when there is no X axis.
		/// </summary>
		double InternalArgument { get; set; }
		double[] AnimatedValues { get; }
	}
	public interface IDiagram {
		IList<ISeries> ActualSeries { get; }
	}
	public interface IXYDiagram {
		IAxis AxisX { get; }
		IAxis AxisY { get; }
		IEnumerable<IAxis> SecondaryAxesX { get; }
		IEnumerable<IAxis> SecondaryAxesY { get; }
		bool EnableScrolling { get; }
	}
	public interface IXYView {
		IAxis AxisX { get; }
		IAxis AxisY { get; }
		IPane Pane { get; }
		bool SideMarginsEnabled { get; }
	}
	public interface ISideBySideBarView {
		double BarDistance { get; }
		int BarDistanceFixed { get; }
		bool EqualBarWidth { get; }
		double BarWidth { get; }
	}
	public interface INumericOptions {
		NumericFormat Format { get; }
		int Precision { get; }
	}
	public interface IDateTimeOptions {
		DateTimeFormat Format { get; }
		string FormatString { get; }
	}
	public interface IAxisLabel {
		bool Staggered { get; }
	}
	public interface IRangeData {
		object MinValue { get; }
		object MaxValue { get; }
		double MinValueInternal { get; }
		double MaxValueInternal { get; }
		bool AlwaysShowZeroLevel { get; }
		bool SideMarginsEnabled { get; }
		AxisRangeLimits Limits { get; }
	}
	public interface IAxisRange {
		IRangeData Data { get; }
		IRangeData ScrollingData { get; }
		double CalcCorrection(ICollection<SeriesInfo> seriesInfoCollection, double min, double max);
	}
	public interface IAxis {
		bool IsValueAxis { get; }
		ScaleType Scale { get; }
		ScaleTypeMap ScaleTypeMap { get; }
		bool GridSpacingAuto { get; }
		double GridSpacing { get; set; }
		double GridSpacingFactor { get; }
		int MinorCount { get; }
		DateTimeMeasurementUnit DateTimeMeasureUnit { get; }
		DateTimeMeasurementUnit DateTimeGridAlignment { get; }
		INumericOptions NumericOptions { get; }
		IDateTimeOptions DateTimeOptions { get; }
		bool FixedRange { get; }
		IAxisRange Range { get; }
		IAxisLabel Label { get; }
		bool ScrollingEnabled { get; }
		bool IsRadarAxis { get; }
		void EnableSideMargins(bool enabled);
		void FillCustomGridData(AxisGridData gridData);
		void FillCustomTextData(AxisGridData gridData, AxisTextData textData);
		void UpdateTransformationForCustomElements();
		/// <summary>
		/// DiagramInfo calls this before any point argument is mapped, so a qualitative map already
		/// holds every argument when points are converted.
		/// </summary>
		void UpdateMapsAndValueContainers(SeriesList seriesList);
	}
}
