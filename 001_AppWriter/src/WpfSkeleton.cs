// SKELETON: every type here is to be replaced by its real file.
using System;
using System.Threading.Tasks;
namespace AppWriter.Windows
{
    public class PredictionsWindow { public PredictionsWindow(AppWriterService s) { } }
    public class UniCLoginWindow : System.Windows.Window { public UniCLoginWindow(AppWriterService s) { } public void UniCLogout() => throw new NotImplementedException(); }
    public class UpdateWindow : System.Windows.Window { public UpdateWindow(AppWriterService s) { } public System.Windows.MessageBoxResult Result { get; } public DateTime PostponeTime { get; } }
    public class DownloadWindow : System.Windows.Window { public DownloadWindow(AppWriterService s) { } }
}
