using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace AppWriter
{
    /// <summary>
    /// Starts MainWindow, which shows, hides and shuts down itself. One instance runs per user: a
    /// second start hands its PDF argument to the first over a named pipe and ends.
    /// </summary>
    public partial class App : Application
    {
        private static readonly string InstanceName = "AppWriter-" + Environment.UserName;

        private Mutex _instanceMutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            var pdfToOpen = e.Args.Length > 0 ? Path.GetFullPath(e.Args[0]) : "";

            _instanceMutex = new Mutex(true, InstanceName, out bool firstInstance);
            if (!firstInstance)
            {
                using (var pipe = new NamedPipeClientStream(".", InstanceName, PipeDirection.Out))
                using (var writer = new StreamWriter(pipe))
                {
                    pipe.Connect(5000);
                    writer.Write(pdfToOpen);
                }
                Shutdown();
                return;
            }

            new Thread(ReceiveSecondStarts) { IsBackground = true }.Start();
            new MainWindow();
        }

        private void ReceiveSecondStarts()
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(InstanceName, PipeDirection.In))
                using (var reader = new StreamReader(pipe))
                {
                    pipe.WaitForConnection();
                    var pdfToOpen = reader.ReadToEnd();

                    // MainWindow stays shown while Init creates its windows, and Activate needs them.
                    while (Dispatcher.Invoke(() => MainWindow.IsVisible))
                    {
                        Thread.Sleep(200);
                    }
                    Dispatcher.BeginInvoke((Action)(() => ((MainWindow)MainWindow).Activate(pdfToOpen)));
                }
            }
        }
    }
}
