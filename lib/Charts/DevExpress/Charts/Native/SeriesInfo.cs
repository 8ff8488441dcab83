/*
 * Prepares a diagram's series for layout in a fixed order. CreateSeriesInfo refreshes the axis
 * maps, maps each non-empty point's argument to an internal value, writes it back to the point,
 * and sorts when the series asks. It then groups series into interaction containers, lets each
 * group compute point values, and finally feeds the minimum and maximum of arguments and values to
 * the axis range limits. The order matters: interactions read mapped arguments, and ranges read
 * interaction results. SeriesPointInfo keeps a point's own values apart from the values the
 * interaction computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Charts.Native {
	/// <summary>
	/// The series together with the scale type the axis should use, as built by UpdateAxisMaps.
	/// </summary>
	public class SeriesList : List<ISeries> {
		readonly ScaleType scaleType;
		public SeriesList(IEnumerable<ISeries> series, ScaleType scaleType) : base(series) {
			this.scaleType = scaleType;
		}
		public ScaleType ScaleType { get { return scaleType; } }
	}
	public class SeriesPointInfo {
		readonly ISeriesPoint seriesPoint;
		readonly double[] pointValues;
		double argument;
		double[] values;
		double minValue;
		double maxValue;
		public SeriesPointInfo(ISeriesPoint seriesPoint, double argument, double[] pointValues) {
			this.seriesPoint = seriesPoint;
			this.argument = argument;
			this.pointValues = pointValues;
			// The point values must hold at least one element; until an interaction runs, Values
			// is the point's own array with minimum and maximum both equal to its first value.
			SetValues(pointValues, pointValues[0], pointValues[0]);
		}
		public ISeriesPoint SeriesPoint { get { return seriesPoint; } }
		// The internal argument, moved by the interaction (side-by-side bars).
		public double Argument { get { return argument; } set { argument = value; } }
		// The values as the series' interaction prepared them (stacked bounds, bar widths...).
		public double[] Values { get { return values; } }
		// The point's own values (animated or internal).
		public double[] PointValues { get { return pointValues; } }
		public double MinValue { get { return minValue; } }
		public double MaxValue { get { return maxValue; } }
		/// <summary>
		/// Bounds given in reverse are swapped, so SetValues(v, 5, 2) stores minimum 2 and maximum
		/// 5.
		/// </summary>
		public void SetValues(double[] values, double minValue, double maxValue) {
			this.values = values;
			this.minValue = Math.Min(minValue, maxValue);
			this.maxValue = Math.Max(minValue, maxValue);
		}
	}
	public class SeriesInfo {
		readonly ISeries series;
		readonly List<SeriesPointInfo> points = new List<SeriesPointInfo>();
		public SeriesInfo(ISeries series) {
			this.series = series;
		}
		public ISeries Series { get { return series; } }
		public List<SeriesPointInfo> Points { get { return points; } }
	}
	public class InteractionSeriesContainer {
		readonly SeriesInteractionData interactionData;
		public InteractionSeriesContainer(SeriesInteractionData interactionData) {
			this.interactionData = interactionData;
		}
		public SeriesInteractionData InteractionData { get { return interactionData; } }
		public SeriesInteractionData FindInteractionData(ISeries series) {
			return interactionData.Series.Contains(series) ? interactionData : null;
		}
	}
	// The prepared data of a diagram's series: internal arguments, interaction values, axis ranges.
	public class DiagramInfo {
		public static DiagramInfo Create(IDiagram diagram, IEnumerable<ISeries> series) {
			return new DiagramInfo(diagram, series);
		}
		readonly IDiagram diagram;
		readonly List<ISeries> series;
		readonly Dictionary<ISeries, SeriesInfo> seriesInfo = new Dictionary<ISeries, SeriesInfo>();
		readonly List<InteractionSeriesContainer> interactionContainers = new List<InteractionSeriesContainer>();
		DiagramInfo(IDiagram diagram, IEnumerable<ISeries> series) {
			this.diagram = diagram;
			this.series = new List<ISeries>(series);
		}
		public IDictionary<ISeries, SeriesInfo> SeriesInfo { get { return seriesInfo; } }
		public IList<InteractionSeriesContainer> InteractionContainers { get { return interactionContainers; } }
		/// <summary>
		/// Clearing both collections first lets this run again on each update; useAnimatedValues
		/// takes AnimatedValues instead of InternalValues.
		/// </summary>
		public void CreateSeriesInfo(bool useAnimatedValues) {
			seriesInfo.Clear();
			interactionContainers.Clear();
			IXYDiagram xyDiagram = diagram as IXYDiagram;
			// For a diagram that is not XY there are no axis maps, arguments are point indices,
			// and no range is updated.
			if (xyDiagram != null)
				UpdateAxisMaps(xyDiagram);
			foreach (ISeries item in series)
				seriesInfo.Add(item, CreateSeriesInfo(item, xyDiagram != null ? xyDiagram.AxisX : null, useAnimatedValues));
			foreach (ISeries item in series)
				AddToInteraction(item);
			foreach (InteractionSeriesContainer container in interactionContainers)
				container.InteractionData.Calculate(seriesInfo);
			if (xyDiagram != null) {
				UpdateRange(xyDiagram.AxisX, false);
				UpdateRange(xyDiagram.AxisY, true);
			}
		}
		void UpdateAxisMaps(IXYDiagram xyDiagram) {
			// Scale types come from the first series only; with no series the axes keep their own
			// scale.
			ScaleType argumentScaleType = series.Count > 0 ? series[0].ArgumentScaleType : xyDiagram.AxisX.Scale;
			ScaleType valueScaleType = series.Count > 0 ? series[0].ValueScaleType : xyDiagram.AxisY.Scale;
			xyDiagram.AxisX.UpdateMapsAndValueContainers(new SeriesList(series, argumentScaleType));
			xyDiagram.AxisY.UpdateMapsAndValueContainers(new SeriesList(series, valueScaleType));
		}
		static SeriesInfo CreateSeriesInfo(ISeries series, IAxis axisX, bool useAnimatedValues) {
			SeriesInfo info = new SeriesInfo(series);
			int index = 0;
			foreach (ISeriesPoint point in series.Points) {
				if (point.IsEmpty)
					continue;
				// Without an X axis, three points with the middle one empty get arguments 0 and 1.
				// A qualitative map gives NaN for an argument it does not know.
				double argument = axisX != null ? axisX.ScaleTypeMap.NativeToInternal(point.Argument) : index;
				point.InternalArgument = argument;
				double[] values = useAnimatedValues ? point.AnimatedValues : point.InternalValues;
				info.Points.Add(new SeriesPointInfo(point, argument, values));
				index++;
			}
			if (series.ShouldSortPoints) {
				// OrderBy is stable, so points with equal arguments keep their order, and NaN
				// arguments sort first.
				List<SeriesPointInfo> sorted = info.Points.OrderBy(p => p.Argument).ToList();
				info.Points.Clear();
				info.Points.AddRange(sorted);
			}
			return info;
		}
		/// <summary>
		/// The first container whose data accepts the new data takes the series, and the new data
		/// is dropped; otherwise the series starts its own container. Plain XY data never joins, so
		/// each such series stays alone.
		/// </summary>
		void AddToInteraction(ISeries item) {
			SeriesInteractionData data = item.CreateInteractionData();
			foreach (InteractionSeriesContainer container in interactionContainers)
				if (container.InteractionData.CanJoin(data)) {
					container.InteractionData.Series.Add(item);
					return;
				}
			interactionContainers.Add(new InteractionSeriesContainer(data));
		}
		void UpdateRange(IAxis axis, bool values) {
			// Both bounds start as NaN and the first point replaces them; a NaN point bound is
			// later replaced, so NaN remains only when no point has a number. For arguments, the
			// possibly shifted Argument is used; for values, the interaction's MinValue and
			// MaxValue.
			double min = double.NaN, max = double.NaN;
			bool sideMargins = false;
			foreach (SeriesInfo info in seriesInfo.Values) {
				IXYView view = info.Series as IXYView;
				if (view != null && view.SideMarginsEnabled)
					sideMargins = true;
				foreach (SeriesPointInfo point in info.Points) {
					double low = values ? point.MinValue : point.Argument;
					double high = values ? point.MaxValue : point.Argument;
					if (double.IsNaN(min) || low < min)
						min = low;
					if (double.IsNaN(max) || high > max)
						max = high;
				}
			}
			ICollection<SeriesInfo> infos = seriesInfo.Values;
			// The normal and scrolling ranges receive the same bounds, and custom elements are
			// updated only after both limits are recalculated.
			axis.Range.Data.Limits.Calculate(min, max, infos, sideMargins);
			axis.Range.ScrollingData.Limits.Calculate(min, max, infos, sideMargins);
			axis.UpdateTransformationForCustomElements();
		}
	}
}
