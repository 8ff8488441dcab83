/*
 * Runs the chart engine on TestDiagram models and checks the numbers it derives. These cover
 * automatic axis ranges, range validation, numeric and date-time grid lines and labels, and the
 * point values from stacked, full-stacked and side-by-side interactions. Most tests add series,
 * call Prepare, and read limits, grid data or per-series point values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DevExpress.Charts.Native;
using Xunit;

namespace Charts.Tests {
	public class EngineTests {
		/// <summary>
		/// Fixes the thread culture so parsed strings and label texts do not depend on machine
		/// settings; xUnit constructs the class anew for each test.
		/// </summary>
		public EngineTests() {
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}
		/// <summary>
		/// Flattens every value of every point of one series, in point order.
		/// </summary>
		static double[] Values(DiagramInfo info, ISeries series) {
			return info.SeriesInfo[series].Points.SelectMany(p => p.Values).ToArray();
		}

		[Fact]
		public void AutomaticRangeShowsZeroLevelAndSideMargins() {
			TestDiagram diagram = new TestDiagram(ScaleType.Qualitative);
			new TestSeries(diagram, ScaleType.Qualitative, s => new XYSeriesInteractionData(s), "A", 10, "B", 30, "C", 50);
			diagram.Prepare();
			AxisRangeLimits x = diagram.AxisX.TestRange.Limits, y = diagram.AxisY.TestRange.Limits;
			// Arguments A, B and C map to 0, 1 and 2, and the 0.5 argument correction widens this
			// to -0.5..2.5.
			Assert.Equal(new[] { -0.5, 2.5 }, new[] { x.Min, x.Max });
			Assert.Equal(new[] { "A", "C" }, new[] { diagram.AxisX.ScaleTypeMap.InternalToNative(0), diagram.AxisX.ScaleTypeMap.InternalToNative(2) });
			// Values 10..50 with the zero level give 0..50, widened by (50 - 0) / 10 = 5 to 55.
			Assert.Equal(new[] { 0.0, 55.0 }, new[] { y.Min, y.Max });
			// 27.5 is the midpoint of 0..55, so it maps to half of 400; 70 lies past the maximum
			// and is clamped to 400.
			Assert.Equal(200.0, y.GetCoord(27.5, 400));
			Assert.Equal(400.0, y.GetClampedCoord(70, 400));

			diagram.AxisY.TestRange.AlwaysShowZeroLevel = false;
			diagram.AxisY.TestRange.MaxValue = 40.0;
			diagram.Prepare();
			// Without the zero level the data span 10..50 is all positive. The margin is therefore
			// 50 / 10 = 5, the minimum becomes 5, and the set maximum of 40 is kept.
			Assert.Equal(new[] { 5.0, 40.0 }, new[] { y.Min, y.Max });
			Assert.Equal(40.0, y.MaxValue);
		}

		[Fact]
		public void RangeValidation() {
			TestAxis axis = new TestAxis(true, ScaleType.Numerical);
			Assert.Equal(2.5, AxisRangeHelper.ConvertToNativeValue(axis, "2.5", "MinValue", CultureInfo.InvariantCulture));
			Assert.Throws<ArgumentException>(() => AxisRangeHelper.ConvertToNativeValue(axis, "abc", "MinValue", CultureInfo.InvariantCulture));
			// The value must fall inside the given 0..5 limits, and equal minimum and maximum are
			// rejected.
			AxisRangeHelper.CheckRange(axis, 1.0, null, 0, 5);
			Assert.Throws<ArgumentException>(() => AxisRangeHelper.CheckRange(axis, 6.0, null, 0, 5));
			Assert.Throws<ArgumentException>(() => AxisRangeHelper.CheckRange(null, 3.0, 3.0, 0, 5));
			Assert.Throws<ArgumentNullException>(() => AxisRangeHelper.CheckMinValue(null));
			Assert.Throws<ArgumentOutOfRangeException>(() => AxisRangeHelper.CheckMaxValueInternal(double.NaN));
			// Qualitative bounds pass even when the minimum sorts after the maximum.
			AxisRangeHelper.CheckRange(new TestAxis(false, ScaleType.Qualitative), "Z", "A", 0, 1);
			Assert.False(ScaleTypeMap.CheckArgumentScaleType(new TestPoint("abc", 1), ScaleType.Numerical));
			Assert.True(ScaleTypeMap.CheckArgumentScaleType(new TestPoint("2009-01-05", 1), ScaleType.DateTime));
		}

		[Fact]
		public void NumericGridSpacingAndLabels() {
			TestDiagram diagram = new TestDiagram(ScaleType.Numerical);
			new TestSeries(diagram, ScaleType.Numerical, s => new XYSeriesInteractionData(s), 1, 10, 2, 50);
			diagram.Prepare();
			TestAxis axis = diagram.AxisY;
			GridAndTextData data = new GridAndTextData(axis, axis.TestRange.Limits, axis.TestRange.Limits, 400);
			// With a 0..55 range over 400 units the automatic spacing comes out as 10.
			Assert.Equal(10.0, axis.GridSpacing);
			Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50 }, data.GridData.Values);
			Assert.Equal(new[] { "0", "10", "20", "30", "40", "50" }, data.TextData.PrimaryItems.Select(i => i.Text));
			// Four minor lines per interval: 2, 4, 6 and 8 below 10, then 12, with the major line
			// at 10 skipped.
			Assert.Equal(new[] { 2.0, 4, 6, 8, 12 }, data.GridData.MinorValues.Take(5));
			// Interlaced bands cover every other interval: 0-10, 20-30 and 40-50.
			Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50 }, data.GridData.InterlacedData.SelectMany(i => new[] { i.Near, i.Far }));

			axis.GridSpacingAuto = false;
			axis.GridSpacing = 25;
			data = new GridAndTextData(axis, axis.TestRange.Limits, axis.TestRange.Limits, 400);
			Assert.Equal(new[] { 0.0, 25, 50 }, data.GridData.Values);
			// With manual spacing 25, the last band 50..75 is cut at the range maximum of 55.
			Assert.Equal(new[] { 0.0, 25, 50, 55 }, data.GridData.InterlacedData.SelectMany(i => new[] { i.Near, i.Far }));
		}

		[Fact]
		public void DateTimeGridAlignedToMonths() {
			TestDiagram diagram = new TestDiagram(ScaleType.DateTime);
			new TestSeries(diagram, ScaleType.DateTime, s => new XYSeriesInteractionData(s), "2009-01-10", 1, "2009-06-20", 2);
			diagram.Prepare();
			TestAxis axis = diagram.AxisX;
			axis.DateTimeGridAlignment = DateTimeMeasurementUnit.Month;
			axis.GridSpacingFactor = 100;
			GridAndTextData data = new GridAndTextData(axis, axis.TestRange.Limits, axis.TestRange.Limits, 300);
			// Spacing is counted in months because of the Month alignment, and labels use the axis
			// format yyyy-MM-dd.
			Assert.Equal(2.0, axis.GridSpacing);
			Assert.Equal(new[] { "2009-03-01", "2009-05-01" }, data.TextData.PrimaryItems.Select(i => i.Text));
			Assert.Equal(new DateTime(2009, 3, 1), axis.ScaleTypeMap.InternalToNative(data.GridData.Values[0]));
			// Internal date-time values are in days: Jan 29 plus 31 days in 2009 is Mar 1.
			Assert.Equal(31.0, data.GridData.Values[0] - axis.ScaleTypeMap.NativeToInternal(new DateTime(2009, 1, 29)), 6);
		}

		[Fact]
		public void StackedAndFullStackedValues() {
			TestDiagram diagram = new TestDiagram(ScaleType.Qualitative);
			TestSeries a = new TestSeries(diagram, ScaleType.Qualitative, s => new StackedSeriesInteractionData(s), "A", 1, "B", -2);
			TestSeries b = new TestSeries(diagram, ScaleType.Qualitative, s => new StackedSeriesInteractionData(s), "A", 3, "B", -1);
			DiagramInfo info = diagram.Prepare();
			// Both stacked series share one interaction container.
			Assert.Single(info.InteractionContainers);
			Assert.Equal(new[] { 0.0, 1, 0, 4, 0, -2, 0, -3 }, Values(info, a));
			Assert.Equal(new[] { 1.0, 4, 1, 4, -2, -3, 1, -3 }, Values(info, b));
			// Stacked totals run from -3 at B to 4 at A. The range spans both signs, so the margin
			// is (4 + 3) / 10 = 0.7.
			Assert.Equal(new[] { -3.7, 4.7 }, new[] { diagram.AxisY.TestRange.Limits.Min, diagram.AxisY.TestRange.Limits.Max }.Select(v => Math.Round(v, 6)));

			diagram = new TestDiagram(ScaleType.Qualitative);
			a = new TestSeries(diagram, ScaleType.Qualitative, s => new FullStackedAreaSeriesInteractionData(s), "A", 1, "B", 2);
			b = new TestSeries(diagram, ScaleType.Qualitative, s => new FullStackedAreaSeriesInteractionData(s), "A", 3, "B", 2);
			info = diagram.Prepare();
			// At argument A the values are 1 and 3 out of a total of 4, so series b starts at 0.25
			// and ends at 1.
			Assert.Equal(new[] { 0.25, 1, 1, 1 }, Values(info, b).Take(4));
			FullStackedSeriesInteractionData data = (FullStackedSeriesInteractionData)info.InteractionContainers[0].FindInteractionData(a);
			// Series a holds 1 of 4 at the first point, which is 25 percent.
			Assert.Equal(25.0, data.GetPercentValue(0, 1));
			// A series from another diagram, whose factory returns null, is not found in this
			// container.
			Assert.Null(info.InteractionContainers[0].FindInteractionData(new TestSeries(new TestDiagram(ScaleType.Qualitative), ScaleType.Qualitative, s => null)));
		}

		[Fact]
		public void SideBySideValues() {
			TestDiagram diagram = new TestDiagram(ScaleType.Numerical);
			TestSeries a = new TestSeries(diagram, ScaleType.Numerical, s => SideBySideSeriesInteractionData.CreateInstance(s), 1, 5, 2, 6);
			TestSeries b = new TestSeries(diagram, ScaleType.Numerical, s => SideBySideSeriesInteractionData.CreateInstance(s), 1, -4);
			DiagramInfo info = diagram.Prepare();
			SeriesPointInfo[] pointsA = info.SeriesInfo[a].Points.ToArray();
			// At argument 1 both series have bars, so each gets half of 0.6 (0.3 wide). a's
			// argument moves to 1 - 0.15 = 0.85 and b's to 1.15; at argument 2 only a has a bar
			// and keeps the full 0.6.
			Assert.Equal(new[] { 0.3, -1, 5 }, pointsA[0].Values.Select(v => Math.Round(v, 6)));
			Assert.Equal(0.85, pointsA[0].Argument, 6);
			Assert.Equal(new[] { 0.6, 0, 6 }, pointsA[1].Values.Select(v => Math.Round(v, 6)));
			Assert.Equal(1.15, info.SeriesInfo[b].Points[0].Argument, 6);
			// Values span -4..6, so the margin is (6 + 4) / 10 = 1 and the minimum is -5.
			Assert.Equal(-4.0, diagram.AxisY.TestRange.Limits.Min + 1, 6);

			// With EqualBarWidth, the bar at argument 2 keeps the 0.3 width and the same offset: 2
			// - 0.15 = 1.85.
			a.EqualBarWidth = true;
			info = diagram.Prepare();
			Assert.Equal(0.3, info.SeriesInfo[a].Points[1].Values[0], 6);
			Assert.Equal(1.85, info.SeriesInfo[a].Points[1].Argument, 6);
		}
	}
}
