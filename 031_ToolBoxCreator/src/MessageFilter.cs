using System;
using System.Runtime.InteropServices;

namespace ToolBoxCreator
{
    /// <summary>
    /// The COM message filter of the automation session: a call that a busy Visual Studio rejects is
    /// retried after 99 ms. COM message filters exist only on Windows; elsewhere Register and Revoke do
    /// nothing.
    /// </summary>
    public class MessageFilter : IOleMessageFilter
    {
        public static void Register()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(new MessageFilter(), out oldFilter);
        }
        public static void Revoke()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            IOleMessageFilter oldFilter;
            CoRegisterMessageFilter(null, out oldFilter);
        }
        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0; // SERVERCALL_ISHANDLED
        }
        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            return dwRejectType == 2 ? 99 : -1; // SERVERCALL_RETRYLATER: retry; otherwise cancel
        }
        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return 2; // PENDINGMSG_WAITDEFPROCESS
        }
        [DllImport("Ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);
    }

    [ComImport, Guid("00000016-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);
        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);
        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }
}
