namespace AppWriter.Interop
{
    public enum NotifyCommand
    {
        /// <summary>Adds an icon to the status area.</summary>
        Add = 0x00000000,
        /// <summary>Modifies an icon in the status area.</summary>
        Modify = 0x00000001,
        /// <summary>Deletes an icon from the status area.</summary>
        Delete = 0x00000002,
        /// <summary>
        /// Returns focus to the notification area. All values are the shell's NIM_ commands.
        /// </summary>
        SetFocus = 0x00000003,
        /// <summary>
        /// Windows 2000 (shell32.dll version 5.0) and later. Sets the version to use to interpret
        /// the hWnd, uID, and uCallbackMessage members.
        /// </summary>
        SetVersion = 0x00000004,
    }
}
