using System;
using System.Windows.Interop;
using System.Windows;
using DevExpress.Wpf.Docking.VisualElements;


namespace DevExpress.Wpf.Docking.Platform
{
    /// <summary>
    /// Records the last WM_ACTIVATE seen by any registered window. All registered windows share
    /// this state, so each message overwrites what the previous one left.
    /// </summary>
    public static class WindowActivationInterceptor
    {
        private const int WM_ACTIVATE = 0x0006;
        static object syncObj = new object();
        static IntPtr toBeDeactivated;
        static IntPtr toBeActivated;
        static bool toBeMinimized;

        /// <summary>
        /// Must run after the window has an HwndSource. Before that, FromDependencyObject yields
        /// null and the window is silently not hooked. Browser-hosted apps hook nothing, so the
        /// getters keep returning zero and false.
        /// </summary>
        public static void Register(Window window)
        {
            if (!WindowHelper.IsXBAP)
            {
                HwndSource source = PresentationSource.FromDependencyObject(window) as HwndSource;
                if (source != null)
                {
                    source.AddHook(WindowFilterMessage);
                }
            }
        }
        public static void UnRegister(Window window)
        {
            if (!WindowHelper.IsXBAP)
            {
                HwndSource source = PresentationSource.FromDependencyObject(window) as HwndSource;
                if (source != null)
                {
                    source.RemoveHook(WindowFilterMessage);
                }
            }
        }
        /// <summary>
        /// Always returns zero and leaves handled false, so WM_ACTIVATE still reaches normal
        /// processing.
        /// </summary>
        private static IntPtr WindowFilterMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            IntPtr ret = IntPtr.Zero;
            if (msg == WM_ACTIVATE)
            {
                OnWmActivate(wParam.ToInt32(), lParam.ToInt32());
            }
            return ret;
        }

        ///<param name="wParam">
        ///<para>The low-order word specifies whether the window is being activated or deactivated. This can be one of the following values:</para> 
        ///<para>WA_ACTIVE</para>
        ///<para>Activated by some method other than a mouse click (for example, by a call to the SetActiveWindow function or by use of the keyboard interface to select the window).</para>
        ///<para>WA_CLICKACTIVE</para>
        ///<para>Activated by a mouse click.</para>
        ///<para>WA_INACTIVE</para>
        ///<para>Deactivated.</para>
        ///<para>The high-order word specifies the minimized state of the window being activated or deactivated. A nonzero value indicates the window is minimized.</para> 
        ///</param>
        ///<param name="lParam">Handle of the window being activated or deactivated.</param>
        private static void OnWmActivate(int wParam, int lParam)
        {
            lock (syncObj)
            {
                // Both handles are cleared first, so at most one is nonzero after a message. A low
                // word outside the WA values leaves both zero.
                toBeDeactivated = IntPtr.Zero;
                toBeActivated = IntPtr.Zero;
                toBeMinimized = SignedHIWORD(wParam) != 0;
                switch (SignedLOWORD(wParam))
                {
                    // On activation, lParam names the window losing activation. On deactivation,
                    // it names the window gaining it.
                    case (int)WA.ACTIVE:
                    case (int)WA.CLICKACTIVE:
                        toBeDeactivated = new IntPtr(lParam);
                        break;
                    case (int)WA.INACTIVE:
                        toBeActivated = new IntPtr(lParam);
                        break;
                }
            }
        }

        enum WA
        {
            INACTIVE = 0x0000,
            ACTIVE = 0x0001,
            CLICKACTIVE = 0x0002,
        }

        /// <summary>
        /// Example: wParam 0x00010002 gives low word 2 (CLICKACTIVE) and high word 1 (minimized).
        /// </summary>
        static int SignedLOWORD(int n) {return (short) (n & 0xFFFF);}
        static int SignedHIWORD(int n) { return (short)((n >> 16) & 0xFFFF); }

        public static IntPtr GetWindowToBeActivated()
        {
            IntPtr result;
            lock (syncObj)
            {
                result = toBeActivated;
            }
            return result;
        }
        public static IntPtr GetWindowToBeDeactivated()
        {
            IntPtr result;
            lock (syncObj)
            {
                result = toBeDeactivated;
            }
            return result;
        }
        public static bool GetIsWindowToBeMinimized()
        {
            bool result;
            lock (syncObj)
            {
                result = toBeMinimized;
            }
            return result;
        }
    }}
