/*
 * Reads a side-by-side 2D bar from its point's value array: base 0, top Values[2], width Values[0]
 * and fixed offset Values[1]. Bars are never stretched, and the maximum is double.MaxValue.
 */
using System;
using System.Windows;

namespace DevExpress.Wpf.Charts.Native {
	public class BarSideBySideSeries2DData : BarSeries2DData {
		public BarSideBySideSeries2DData(BarSideBySideSeries2D series)
			: base(series) {
		}
		protected override double GetLowValue(DevExpress.Charts.Native.SeriesPointInfo pointInfo) {
			return 0.0;
		}
		protected override double GetHighValue(DevExpress.Charts.Native.SeriesPointInfo pointInfo) {
			return pointInfo.Values[2];
		}
		protected override double GetBarWidth(DevExpress.Charts.Native.SeriesPointInfo pointInfo) {
			return pointInfo.Values[0];
		}
		protected override int GetFixedOffset(DevExpress.Charts.Native.SeriesPointInfo pointInfo) {
			// Convert.ToInt32 rounds ties to even, so 2.5 gives 2.
			return Convert.ToInt32(pointInfo.Values[1]);
		}
		protected override bool IsBarStretched(DevExpress.Charts.Native.SeriesPointInfo pointInfo) {
			return false;
		}
		protected override double GetMaxValue(DevExpress.Charts.Native.SeriesPointInfo pointInfo) {
			return double.MaxValue;
		}
	}
}
