/*
 * An immutable legend entry: its caption plus the geometry, fill brush and outline pen that draw
 * its marker, all set once and exposed read-only.
 */
using System.Windows.Media;

namespace DevExpress.Wpf.Charts {
	public class LegendItem {
		readonly string text;
		readonly Geometry markerGeometry;
		readonly Brush markerBrush;
		readonly Pen markerPen;
		public string Text {
			get { return text; }
		}
		public Geometry MarkerGeometry {
			get { return markerGeometry; }
		}
		public Brush MarkerBrush {
			get { return markerBrush; }
		}
		public Pen MarkerPen {
			get { return markerPen; }
		}
		/// <summary>
		/// Arguments are stored as given; null is not rejected.
		/// </summary>
		public LegendItem(string text, Geometry markerGeometry, Brush markerBrush, Pen markerPen) {
			this.text = text;
			this.markerGeometry = markerGeometry;
			this.markerBrush = markerBrush;
			this.markerPen = markerPen;
		}
	}
}
