using System;
using System.Runtime.InteropServices;
using static AppWriter.Helpers.NativeMethods;

namespace AppWriter
{
    /// <summary>
    /// Relabels the OK and Cancel buttons of the message boxes shown on the calling thread between
    /// Register and Unregister, through a thread-local WH_CALLWNDPROCRET hook.
    /// </summary>
    public static class MessageBoxManager
    {
        public static string OK = "OK";
        public static string Cancel = "Cancel";

        private const int WH_CALLWNDPROCRET = 12, WM_INITDIALOG = 0x0110, IDOK = 1, IDCANCEL = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct CWPRETSTRUCT
        {
            public IntPtr lResult;
            public IntPtr lParam;
            public IntPtr wParam;
            public uint message;
            public IntPtr hwnd;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetDlgItemText(IntPtr hDlg, int nIDDlgItem, string lpString);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        // Kept in a field so the delegate handed to user32 is not collected.
        private static readonly HookProc Callback = OnCallWndProcRet;

        [ThreadStatic]
        private static IntPtr _hook;

        public static void Register()
        {
            if (_hook == IntPtr.Zero)
            {
                _hook = SetWindowsHookEx(WH_CALLWNDPROCRET, Callback, IntPtr.Zero, GetCurrentThreadId());
            }
        }

        public static void Unregister()
        {
            if (_hook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hook);
                _hook = IntPtr.Zero;
            }
        }

        /// <summary>
        /// WM_INITDIALOG has returned: the box's buttons exist, and the box is not shown yet.
        /// </summary>
        private static IntPtr OnCallWndProcRet(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                var msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
                if (msg.message == WM_INITDIALOG)
                {
                    SetDlgItemText(msg.hwnd, IDOK, OK);
                    SetDlgItemText(msg.hwnd, IDCANCEL, Cancel);
                }
            }
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }
    }
}
