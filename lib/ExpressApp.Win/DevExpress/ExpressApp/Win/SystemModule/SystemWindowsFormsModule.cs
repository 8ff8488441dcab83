using System;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Win.SystemModule {
	// The WinForms application's own module: it brings the WinForms layer's controllers.
	[ToolboxItem(false)]
	public sealed class SystemWindowsFormsModule : ModuleBase {
		public SystemWindowsFormsModule() { }
	}
}
