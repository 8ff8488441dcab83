/*
 * A side-by-side 3D bar series that takes its bar spacing and equal-width settings from its
 * diagram and supplies side-by-side geometry data and interaction data.
 */
using DevExpress.Charts.Native;
using DevExpress.Wpf.Charts.Native;

namespace DevExpress.Wpf.Charts {
	public class BarSideBySideSeries3D : BarSeries3D, ISideBySideBarView, IXYView {
		double ISideBySideBarView.BarDistance {
			// Diagram must be an XYDiagram3D here; any other diagram type makes the cast throw.
			get { return ((XYDiagram3D)Diagram).BarDistance; }
		}
		int ISideBySideBarView.BarDistanceFixed {
			get { return ((XYDiagram3D)Diagram).BarDistanceFixed; }
		}
		bool ISideBySideBarView.EqualBarWidth {
			get { return ((XYDiagram3D)Diagram).EqualsBarWidth; }
		}
		protected internal override SeriesData CreateSeriesData() {
			return new BarSideBySideSeries3DData(this);
		}
		protected override SeriesInteractionData CreateSeriesInteractionData() {
			return SideBySideSeriesInteractionData.CreateInstance(this);
		}
	}
}
