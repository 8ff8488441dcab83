/*
 * Tells whether the app is browser-hosted, and whether the window that WindowActivationInterceptor
 * last recorded as being activated belongs to this application.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace DevExpress.Wpf.Docking.Platform
{
    public static class WindowHelper
    {
        public static bool IsXBAP
        {
            get { return System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted; }
        }

        public static bool CheckToBeActivatedWindowIsOwn()
        {
            // Browser-hosted apps register no activation hook, so they always answer false.
            if (IsXBAP)
                return false;
            IntPtr w = WindowActivationInterceptor.GetWindowToBeActivated();
            foreach (Window window in Application.Current.Windows)
            {
                HwndSource src = PresentationSource.FromDependencyObject(window) as HwndSource;
                // Compares the recorded handle with the HwndSource handle of each of the
                // application's windows.
                if (src != null && src.Handle == w)
                    return true;
            }
            return false;
        }
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();
    }
}
