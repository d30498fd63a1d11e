using System;

namespace AppWriter.Interop
{
    /// <summary>
    /// An application-defined function that processes messages sent to a window.
    /// </summary>
    /// <param name="hwnd">A handle to the window.</param>
    /// <param name="uMsg">The message.</param>
    /// <param name="wparam">
    /// Additional message-specific information. The contents of this parameter depend
    /// on the value of the uMsg parameter.
    /// </param>
    /// <param name="lparam">
    /// Additional message-specific information. The contents of this parameter depend
    /// on the value of the uMsg parameter.
    /// </param>
    /// <returns>
    /// The return value is the result of the message processing and depends on the message sent.
    /// </returns>
    public delegate long WindowProcedureHandler(
        IntPtr hwnd, uint uMsg, uint wparam, uint lparam);
}
