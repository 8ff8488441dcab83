using System;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Reports {
	// The platform-independent reports module that the web and Windows reports modules extend;
	// their report controllers read the derived module's options.
	[ToolboxItem(false)]
	public class ReportsModule : ModuleBase {
	}
}
