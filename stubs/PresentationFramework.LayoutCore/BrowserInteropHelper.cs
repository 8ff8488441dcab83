// Stand-in for the two parts of PresentationFramework that 021 (DevExpress.Wpf.Layout.Core) names:
// System.Windows.Interop.BrowserInteropHelper and the System.Windows.Controls namespace. Compiled
// into 021 (internal), so 021 builds against WindowsBase alone and loads under Mono, which has no
// PresentationFramework. Where the real BrowserInteropHelper exists (WPF on Windows) its answer is
// used; where it does not, there is no user32 either, and the fixed double-click limits apply.
namespace System.Windows.Controls {
}
namespace System.Windows.Interop {
	using System.Reflection;
	internal static class BrowserInteropHelper {
		static bool? isBrowserHosted;
		public static bool IsBrowserHosted {
			get {
				if(!isBrowserHosted.HasValue) {
					Type real = Type.GetType("System.Windows.Interop.BrowserInteropHelper, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", false);
					PropertyInfo property = real != null ? real.GetProperty("IsBrowserHosted", BindingFlags.Public | BindingFlags.Static) : null;
					isBrowserHosted = property == null || (bool)property.GetValue(null, null);
				}
				return isBrowserHosted.Value;
			}
		}
	}
}
