/*
 * Holds per-series data for one diagram and drives geometry and legend building from it. The
 * constructor creates one SeriesData for each actual series, in series order. UpdateGeometry
 * clears the diagram's visuals and lets a subclass draw each freshly calculated domain.
 * CreateLegendItems gathers legend entries from every series into one list.
 */
using System.Collections.Generic;
using DevExpress.Wpf.Charts.Native;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native{
	public abstract class DiagramData {
		private readonly Diagram diagram;
		public Diagram Diagram {
			get { return diagram; }
		}
		readonly List<SeriesData> seriesData = new List<SeriesData>();
		public List<SeriesData> SeriesData { get { return seriesData; } }
		public DiagramData(Diagram diagram) {
			this.diagram = diagram;
			foreach (Series series in diagram.ActualSeries)
				seriesData.Add(series.CreateSeriesData());
		}
		protected SeriesData FindSeriesData(Series series) {
			foreach(SeriesData seriesData in SeriesData)
				if (object.ReferenceEquals(seriesData.Series, series))
					return seriesData;
			return null;
		}
		protected SeriesInteractionData FindSeriesInteractionData(Series series) {
			// Returns the first match across the interaction containers, in their order, or null.
			// CreateLegendItems passes a null result on unchanged.
			foreach (InteractionSeriesContainer container in diagram.DiagramInfo.InteractionContainers) {
				SeriesInteractionData data = container.FindInteractionData(series);
				if (data != null)
					return data;
			}
			return null;
		}
		public SeriesInfo GetSeriesInfo(SeriesData seriesData) {
			return Diagram.DiagramInfo.SeriesInfo[seriesData.Series];
		}
		public void UpdateGeometry() {
			Diagram.VisualContainer.Clear();
			List<DiagramDomain> domains = DiagramDomain.CreateDiagramDomains(Diagram);
			foreach (DiagramDomain domain in domains)
				UpdateGeometry(domain);
		}
		protected abstract void UpdateGeometry(DiagramDomain domain);
		public List<LegendItem> CreateLegendItems() {
			List<LegendItem> legendItems = new List<LegendItem>();
			foreach (SeriesData data in seriesData)
				data.UpdateLegendItems(legendItems, GetSeriesInfo(data), FindSeriesInteractionData(data.Series));
			return legendItems;
		}
	}
}
