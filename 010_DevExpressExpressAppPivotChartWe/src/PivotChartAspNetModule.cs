using System;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.PivotChart.Web {
	// The pivot-chart web module: an application that adds it gets the analysis export controller.
	[ToolboxTabName("DX.9.1: XAF Modules")]
	[ToolboxItem(true)]
	public sealed class PivotChartAspNetModule : ModuleBase {
	}
}
