/*
 * Computes the values points show when series are drawn together. DiagramInfo gives each series
 * its own data, adds a series to an existing group when CanJoin agrees, and then calls Calculate
 * once per group with all SeriesInfo. Joining needs the same concrete type and the same axes on
 * the first series of each group; the base class refuses joins. Calculate replaces each point's
 * Values and bounds, and the side-by-side kind also moves the point's Argument.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Charts.Native {
	// How the points of series that are drawn together (stacked, side by side) get their values.
	public abstract class SeriesInteractionData {
		readonly List<ISeries> series = new List<ISeries>();
		protected SeriesInteractionData(ISeries series) {
			this.series.Add(series);
		}
		public List<ISeries> Series { get { return series; } }
		/// <summary>
		/// Two series that are not views count as having the same axes; a view and a non-view never
		/// do.
		/// </summary>
		protected static bool HaveSameAxes(ISeries series1, ISeries series2) {
			IXYView view1 = series1 as IXYView;
			IXYView view2 = series2 as IXYView;
			if (view1 == null || view2 == null)
				return view1 == view2;
			return view1.AxisX == view2.AxisX && view1.AxisY == view2.AxisY;
		}
		protected internal virtual bool CanJoin(SeriesInteractionData data) {
			return false;
		}
		protected bool CanJoinSameKind(SeriesInteractionData data) {
			// Requires the exact same type, so plain stacked, full-stacked and their area kinds
			// never join each other; only the first series of each group is compared.
			return data.GetType() == GetType() && HaveSameAxes(series[0], data.series[0]);
		}
		protected internal abstract void Calculate(IDictionary<ISeries, SeriesInfo> seriesInfos);
	}
	// Each point keeps its own values.
	public class XYSeriesInteractionData : SeriesInteractionData {
		public XYSeriesInteractionData(ISeries series) : base(series) {
		}
		protected internal override void Calculate(IDictionary<ISeries, SeriesInfo> seriesInfos) {
			// The values are cloned, so later changes to Values leave PointValues intact; the
			// bounds come from the first value only.
			foreach (SeriesPointInfo point in seriesInfos[Series[0]].Points)
				point.SetValues((double[])point.PointValues.Clone(), point.PointValues[0], point.PointValues[0]);
		}
	}
	// Stacks the values at each argument: positive values upwards from zero, negative ones downwards.
	// Values of a point: { low, high, 1 if it tops its stack else 0, the stack's total }.
	public class StackedSeriesInteractionData : SeriesInteractionData {
		/// <summary>
		/// Totals are keyed by the exact internal argument, so arguments that differ slightly form
		/// separate stacks.
		/// </summary>
		readonly Dictionary<double, double> positiveTotals = new Dictionary<double, double>();
		readonly Dictionary<double, double> negativeTotals = new Dictionary<double, double>();
		public StackedSeriesInteractionData(ISeries series) : base(series) {
		}
		protected internal override bool CanJoin(SeriesInteractionData data) {
			return CanJoinSameKind(data);
		}
		static double Get(Dictionary<double, double> sums, double argument) {
			double sum;
			return sums.TryGetValue(argument, out sum) ? sum : 0;
		}
		protected double GetAbsoluteTotal(double argument) {
			// Example: +3 and -1 at one argument give 3 - (-1) = 4.
			return Get(positiveTotals, argument) - Get(negativeTotals, argument);
		}
		protected virtual double Normalize(double argument, double value) {
			return value;
		}
		protected internal override void Calculate(IDictionary<ISeries, SeriesInfo> seriesInfos) {
			positiveTotals.Clear();
			negativeTotals.Clear();
			foreach (ISeries item in Series)
				foreach (SeriesPointInfo point in seriesInfos[item].Points) {
					// The first pass sums each argument's values by sign; zero counts as positive.
					Dictionary<double, double> totals = point.PointValues[0] >= 0 ? positiveTotals : negativeTotals;
					totals[point.Argument] = Get(totals, point.Argument) + point.PointValues[0];
				}
			Dictionary<double, double> positiveSums = new Dictionary<double, double>();
			Dictionary<double, double> negativeSums = new Dictionary<double, double>();
			// The second pass accumulates in Series order, so the first series sits at the bottom
			// of each stack.
			foreach (ISeries item in Series)
				foreach (SeriesPointInfo point in seriesInfos[item].Points) {
					double value = point.PointValues[0];
					bool positive = value >= 0;
					Dictionary<double, double> sums = positive ? positiveSums : negativeSums;
					double low = Get(sums, point.Argument);
					double high = low + value;
					sums[point.Argument] = high;
					double total = Get(positive ? positiveTotals : negativeTotals, point.Argument);
					// Tolerant comparison of the running sum with the total. Example: values 2
					// then 3 give {0, 2, 0, 5} and {2, 5, 1, 5}. A zero value after the top also
					// reaches the total, so values 2 then 0 mark both points as last.
					bool last = CompareUtils.CompareDoubles(high, total) == 0;
					low = Normalize(point.Argument, low);
					high = Normalize(point.Argument, high);
					point.SetValues(new double[] { low, high, last ? 1 : 0, Normalize(point.Argument, total) }, low, high);
				}
		}
	}
	public class StackedAreaSeriesInteractionData : StackedSeriesInteractionData {
		public StackedAreaSeriesInteractionData(ISeries series) : base(series) {
		}
	}
	// Stacks the shares of the absolute sum at each argument, so a stack of positive values ends at 1.
	public class FullStackedSeriesInteractionData : StackedSeriesInteractionData {
		public FullStackedSeriesInteractionData(ISeries series) : base(series) {
		}
		protected override double Normalize(double argument, double value) {
			double total = GetAbsoluteTotal(argument);
			// Example: values 3 and -1 have absolute total 4, so the positive point spans 0 to
			// 0.75 and the negative one spans 0 to -0.25. A zero total gives 0.
			return total == 0 ? 0 : value / total;
		}
		public double GetPercentValue(double argument, double value) {
			// Reads the totals of the last Calculate, so it must follow Calculate.
			return Normalize(argument, value) * 100;
		}
	}
	public class FullStackedAreaSeriesInteractionData : FullStackedSeriesInteractionData {
		public FullStackedAreaSeriesInteractionData(ISeries series) : base(series) {
		}
	}
	// Places the bars of several series at one argument next to each other.
	// Values of a point: { bar width, fixed offset in pixels, value }; its argument moves to the bar's centre.
	public class SideBySideSeriesInteractionData : SeriesInteractionData {
		public static SideBySideSeriesInteractionData CreateInstance(ISeries series) {
			return new SideBySideSeriesInteractionData(series);
		}
		public SideBySideSeriesInteractionData(ISeries series) : base(series) {
		}
		protected internal override bool CanJoin(SeriesInteractionData data) {
			return CanJoinSameKind(data);
		}
		protected internal override void Calculate(IDictionary<ISeries, SeriesInfo> seriesInfos) {
			// The distance and equal-width settings come from the first series, while each series
			// uses its own BarWidth. The casts throw InvalidCastException for a series that is not
			// ISideBySideBarView.
			ISideBySideBarView view = (ISideBySideBarView)Series[0];
			// Lists the series present at each argument, in Series order, before any argument is
			// moved.
			Dictionary<double, List<ISeries>> seriesAtArgument = new Dictionary<double, List<ISeries>>();
			foreach (ISeries item in Series)
				foreach (SeriesPointInfo point in seriesInfos[item].Points) {
					List<ISeries> list;
					if (!seriesAtArgument.TryGetValue(point.Argument, out list))
						seriesAtArgument.Add(point.Argument, list = new List<ISeries>());
					if (!list.Contains(item))
						list.Add(item);
				}
			foreach (ISeries item in Series) {
				double groupWidth = ((ISideBySideBarView)item).BarWidth;
				foreach (SeriesPointInfo point in seriesInfos[item].Points) {
					// With equal widths every series keeps a slot even where it has no point;
					// otherwise only the series present at that argument share the width.
					List<ISeries> group = view.EqualBarWidth ? Series : seriesAtArgument[point.Argument];
					int count = group.Count;
					int index = group.IndexOf(item);
					// Example: BarWidth 0.6, BarDistance 0.1 and two series give width 0.25 and
					// offsets -0.175 and 0.175. With BarDistanceFixed 4, the pixel offsets are -2
					// and 2.
					double width = (groupWidth - view.BarDistance * (count - 1)) / count;
					double offset = -groupWidth / 2 + width / 2 + index * (width + view.BarDistance);
					int fixedOffset = (int)Math.Round(view.BarDistanceFixed * (index - (count - 1) / 2.0));
					double value = point.PointValues[0];
					// The point is moved only after its group has been looked up under the
					// unshifted argument.
					point.Argument += offset;
					point.SetValues(new double[] { width, fixedOffset, value }, Math.Min(0, value), Math.Max(0, value));
				}
			}
		}
	}
}
