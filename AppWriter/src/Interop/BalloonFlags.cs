namespace AppWriter.Interop
{
    /// <summary>
    /// These are the shell's NIIF_ constants. Values 0 to 4 are exclusive icon kinds; NoSound,
    /// LargeIcon and RespectQuietTime are bits ORed on top. Without [Flags], a combined value such
    /// as Info|NoSound (0x11) prints as a number.
    /// </summary>
    public enum BalloonFlags
    {
        //Comments from http://msdn.microsoft.com/en-us/library/bb773352.aspx 

        /// <summary>No icon is displayed.</summary>
        None = 0x00000000,
        /// <summary>An information icon is displayed.</summary>
        Info = 0x00000001,
        /// <summary>A warning icon is displayed.</summary>
        Warning = 0x00000002,
        /// <summary>An error icon is displayed.</summary>
        Error = 0x00000003,
        /// <summary>
        /// Windows XP (shell version 5.1). Use the icon identified in hBalloonIcon as the
        /// notification balloon's title icon.
        /// </summary>
        User = 0x00000004,
        // 0x00000005 to 0x0000000f are reserved for future use.

        /// <summary>
        /// Windows XP (shell version 5.1). Do not play the associated sound. Applies only to
        /// balloon ToolTips.
        /// </summary>
        NoSound = 0x00000010,
        /// <summary>
        /// Windows Vista (shell version 6.0). The large version of the icon should be used as
        /// the notification icon. This corresponds to the icon with dimensions
        /// SM_CXICON x SM_CYICON. If this flag is not set, the icon with dimensions
        /// XM_CXSMICON x SM_CYSMICON is used.
        /// </summary>
        LargeIcon = 0x00000020
        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa363042(v=vs.85).aspx
        ,RespectQuietTime=128
        //quiet time is with fullscreen mode if not enabled balloon will be displayed in fullscreen mode than some applications/games may be minimized if not configured correctly
    }
}
