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
namespace AppWriter.Windows
{
    public class PredictionsWindow { public PredictionsWindow(AppWriterService s) { } }
    public class UniCLoginWindow : System.Windows.Window { public UniCLoginWindow(AppWriterService s) { } public void UniCLogout() => throw new NotImplementedException(); }
    public class UpdateWindow : System.Windows.Window { public UpdateWindow(AppWriterService s) { } public System.Windows.MessageBoxResult Result { get; } public DateTime PostponeTime { get; } }
    public class DownloadWindow : System.Windows.Window { public DownloadWindow(AppWriterService s) { } }
}
