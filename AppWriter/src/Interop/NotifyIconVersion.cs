namespace AppWriter.Interop
{
    /// <summary>
    /// Chosen with NotifyCommand.SetVersion. The values 1 and 2 are not used: Win2000 is 3 and
    /// Vista is 4, and they must keep those numbers because the shell reads them directly.
    /// </summary>
    public enum NotifyIconVersion
    {
        /// <summary>
        /// Zero is the behaviour the shell uses when no version has been set.
        /// </summary>
        Win95 = 0x0,
        /// <summary>
        /// Windows 2000 (shell32.dll version 5.0) and later. Select the Windows 2000 behavior for
        /// status area icons. You can reset to the Windows 95 behavior by specifying version
        /// NOTIFYICON_VERSION.
        /// </summary>
        Win2000 = 0x3,
        /// <summary>
        /// Windows Vista (shell32.dll version 6.0.6) and later. Select the Windows Vista behavior
        /// for status area icons.
        /// </summary>
        /// <remarks>
        /// Version 4 is similar to the behavior of NOTIFYICON_VERSION, but also adds the following
        /// features:
        /// Keyboard navigation of notification icons in the user-promoted area of the
        /// notification area. This means the user can use the keyboard to interact with icons
        /// in the notification area in the same way he or she can in other shell UI.
        ///
        /// Better error reporting for invalid information being passed in the NOTIFYICONDATA
        /// structure.
        ///
        /// ToolTips that persist until dismissed by the user, hover the user over the icon for
        /// an extended time, or until a system-defined duration has passed.
        ///
        /// Ability to differentiate interactions with the icon, from interactions with the
        /// ToolTip associated with the icon. For instance, if an application and its
        /// notification icon need to behave differently when the cursor is hovering over the
        /// icon, as opposed to hovering over the ToolTip associated with the icon.
        ///
        /// Ability to determine wheter or not the user has selected to promote the icon to the
        /// primary part of the notification area.
        ///
        /// History and new icon highlight features for notification icons in the notification
        /// area.
        ///
        /// </remarks>
        Vista = 0x4
    }
}
