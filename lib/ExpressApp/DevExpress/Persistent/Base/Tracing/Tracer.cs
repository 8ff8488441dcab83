/*
 * Writes framework log lines to System.Diagnostics trace listeners, with a prefix for warnings and
 * errors.
 */
using System;
using System.Diagnostics;

namespace DevExpress.Persistent.Base.Tracing {
	// The framework's log: lines go to the trace listeners.
	public static class Tracer {
		public static void LogText(string text, params object[] args) {
			// Formats only when arguments are given, so text containing braces but no arguments is
			// written unchanged, as in LogError.
			Trace.WriteLine(args != null && args.Length > 0 ? string.Format(text, args) : text);
		}
		public static void LogWarning(string text, params object[] args) {
			LogText("Warning: " + text, args);
		}
		public static void LogError(Exception exception) {
			LogText("Error: " + exception);
		}
	}
}
