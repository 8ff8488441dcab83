using System;

namespace DevExpress.Data.Utils {
	public static class Helpers {
		// The version of the common language runtime the process runs on.
		public static Version GetFrameworkVersion() {
			return Environment.Version;
		}
	}
}
