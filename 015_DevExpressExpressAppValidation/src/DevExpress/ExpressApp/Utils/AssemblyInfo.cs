using System;

namespace DevExpress.ExpressApp.Utils {
	class AssemblyInfo {
		public const string Version = "9.1.4.0";
		public const string FileVersion = "9.1.4.0";
	}
}
