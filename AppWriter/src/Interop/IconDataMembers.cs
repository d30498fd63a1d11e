using System;

namespace AppWriter.Interop
{
    /// <summary>
    /// Each bit marks a valid NOTIFYICONDATA field and the bits combine. For example,
    /// Message|Icon|Tip is 0x07. 0x20 is not defined here.
    /// </summary>
    [Flags]
    public enum IconDataMembers
    {
        Message = 0x00000001,
        Icon = 0x00000002,
        Tip = 0x00000004,
        State = 0x00000008,
        Info = 0x00000010,

        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa363042(v=vs.85).aspx
        /// <summary>
        /// Windows Vista (shell32.dll version 6.0.6) and later. If the ToolTip cannot be
        /// displayed immediately, discard it.

        /// Use this flag for ToolTips that represent real-time information which would be
        /// meaningless or misleading if displayed at a later time. For example, a message that
        /// states "Your telephone is ringing."
        /// </summary>
        Realtime = 0x00000040,
        /// <summary>
        /// Windows Vista (shell32.dll version 6.0.6) and later. Use the standard ToolTip. Normally,
        /// when uVersion is set to NOTIFYICON_VERSION_4, the standard ToolTip is replaced by
        /// the application-drawn pop-up user interface (UI). If the application wants to show the
        /// standard tooltip in that case, while also leveraging the NOTIFYICON_VERSION_4
        /// behaviors, it can set this flag.
        /// </summary>
        UseLegacyToolTips = 0x00000080
    }
}
