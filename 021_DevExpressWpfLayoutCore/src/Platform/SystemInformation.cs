/*
 * Supplies the double-click time and the size of the double-click area. Desktop applications read
 * these from user32 through P/Invoke. A browser-hosted application gets fixed values instead: 500
 * ms and 4 by 4 pixels.
 */
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace DevExpress.Wpf.Layout.Core.Platform {
	internal static class SystemInformation {
		public static int DoubleClickTime { get { return BrowserInteropHelper.IsBrowserHosted ? 500 : WinAPI.DoubleClickTime; } }
		public static int DoubleClickWidth { get { return BrowserInteropHelper.IsBrowserHosted ? 4 : WinAPI.DoubleClickWidth; } }
		public static int DoubleClickHeight { get { return BrowserInteropHelper.IsBrowserHosted ? 4 : WinAPI.DoubleClickHeight; } }
	}
	internal static class WinAPI {
		[DllImport("user32.dll", EntryPoint = "GetDoubleClickTime", ExactSpelling = true, CharSet = CharSet.Auto)]
		static extern int GetDoubleClickTime();
		/// <summary>
		/// GetSystemMetrics indexes for the width and height of the area within which a second
		/// click counts as a double-click.
		/// </summary>
		const int SM_CXDOUBLECLK = 36;
		const int SM_CYDOUBLECLK = 37;
		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Auto)]
		static extern int GetSystemMetrics(int nIndex);
		public static int DoubleClickTime { get { return GetDoubleClickTime(); } }
		public static int DoubleClickWidth { get { return GetSystemMetrics(SM_CXDOUBLECLK); } }
		public static int DoubleClickHeight { get { return GetSystemMetrics(SM_CYDOUBLECLK); } }
	}
}
