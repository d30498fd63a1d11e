// SKELETON: every type here is to be replaced by its real file.
using System;
using System.Threading.Tasks;
namespace AppWriter
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon { }
    public static class TopMostMessageBox { public static void Show(string text, string caption) => throw new NotImplementedException(); }
    public class GifDisplay { public GifDisplay(System.Windows.Controls.Image image) { } public void StartGif(int ms) => throw new NotImplementedException(); }
    public static class MessageBoxManager { public static string OK; public static string Cancel; public static void Register() => throw new NotImplementedException(); public static void Unregister() => throw new NotImplementedException(); }
    public class VersionControl { public VersionControl(AppWriterService s) { } public bool CanUpdate => false; public Task<bool> NewVersionAvailable() => throw new NotImplementedException(); public void Update() => throw new NotImplementedException(); }
}
