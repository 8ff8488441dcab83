using System;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.ASPxPivotGrid.Export;
using DevExpress.XtraCharts.Web;

namespace DevExpress.ExpressApp.PivotChart.Web {
	// The pivot grid over the analysed objects, its exporter and the chart of its sums.
	public class AnalysisControlWeb : Panel, IAnalysisControl {
		private readonly ASPxPivotGrid pivotGrid = new ASPxPivotGrid();
		private readonly ASPxPivotGridExporter pivotGridExporter;
		private readonly WebChartControl chart = new WebChartControl();
		public AnalysisControlWeb() {
			pivotGrid.ID = "PivotGrid";
			pivotGridExporter = new ASPxPivotGridExporter(pivotGrid);
			chart.ID = "Chart";
			Controls.Add(pivotGrid);
			Controls.Add(pivotGridExporter);
			Controls.Add(chart);
		}
		public ASPxPivotGrid PivotGrid {
			get { return pivotGrid; }
		}
		public ASPxPivotGridExporter PivotGridExporter {
			get { return pivotGridExporter; }
		}
		public WebChartControl Chart {
			get { return chart; }
		}
		// The chart shows the pivot grid's sums as they are now.
		public void UpdateChartDataSource() {
			chart.DataSource = pivotGrid.ChartDataSource;
		}
	}
	// Shows the analysed objects in a pivot grid with a chart.
	public class AnalysisEditorWeb : AnalysisEditorBase {
		public AnalysisEditorWeb(Type objectType, DictionaryNode info) : base(objectType, info) { }
		public new AnalysisControlWeb Control {
			get { return (AnalysisControlWeb)base.Control; }
		}
		protected override object CreateControlCore() {
			return new AnalysisControlWeb();
		}
		// The analysed objects: the property's list, or all objects of the class it names.
		protected override void ReadValueCore() {
			object value = PropertyValue;
			Control.PivotGrid.DataSource = value is Type && View != null ? View.ObjectSpace.CreateCollection((Type)value) : value;
			Control.UpdateChartDataSource();
		}
	}
}
