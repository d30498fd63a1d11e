namespace AppWriter
{
    /// <summary>
    /// MainWindow's tray icon (with its Exit menu); it shows the standard application icon.
    /// </summary>
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon { public TaskbarIcon() { Icon = System.Drawing.SystemIcons.Application; } }
}
