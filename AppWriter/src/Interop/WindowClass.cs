using System;
using System.Runtime.InteropServices;

namespace AppWriter.Interop
{
    /// <summary>
    /// Contains window class information. It is used with the RegisterClassEx and GetClassInfoEx functions.
    /// </summary>
    /// <remarks>
    /// The WNDCLASSEX structure(MSDN) is an extended version of the WNDCLASS structure(MSDN). It differs from
    /// WNDCLASS as follows.
    ///
    /// <list type="•">
    /// <item>
    /// <description>Has the cbSize member for structure size specification.</description>
    /// </item>
    /// <item>
    /// <description>Has the hIconSm member that contains small icon data for the window.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct WindowClass
    {
        /// <summary>
        /// The field layout is that of WNDCLASS: there is no cbSize or hIconSm member.
        /// </summary>
        public uint style;
        /// <summary>
        /// Marshalled as a native function pointer; the delegate must stay referenced for as long
        /// as the class is registered.
        /// </summary>
        public WindowProcedureHandler lpfnWndProc;
        public int cbClsExtra;
        public int cbWndExtra;
        public IntPtr hInstance;
        public IntPtr hIcon;
        public IntPtr hCursor;
        public IntPtr hbrBackground;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpszMenuName;
        [MarshalAs(UnmanagedType.LPWStr)] public string lpszClassName;
    }
}
