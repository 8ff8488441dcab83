using System;
using System.Diagnostics;

namespace DevExpress.Persistent.Base.Tracing {
	// The framework's log: messages go to the trace listeners.
	public static class Tracer {
		public static void LogWarning(string text, params object[] args) {
			Trace.TraceWarning(args != null && args.Length > 0 ? string.Format(text, args) : text);
		}
	}
}
