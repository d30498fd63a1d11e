using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Threading;

namespace AppWriter.Windows
{
    public partial class LogWindow : Window
    {
        private readonly AppWriterService _service;

        private List<string> _logEntries = new List<string>();

        private Task _renderThread;
        private AutoResetEvent _renderResetEvent = new AutoResetEvent(false);
        private List<string> _renderQueue = new List<string>();

        public LogWindow(AppWriterService service)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            _service = service;

            Helpers.Logger.OnLogEntryAdded += new EventHandler<Helpers.LogEventArgs>(_appWriterService_OnLogEntryAdded);

            _renderThread = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Several Set calls made before this wait wake the loop once, so a burst of
                    // messages causes one render.
                    _renderResetEvent.WaitOne();

                    // A null entry is the stop signal, queued only by Window_Closed; it ends the
                    // loop before any further render. Check and clear hold the queue's lock, so a
                    // signal added in between is not cleared unseen.
                    lock (_renderQueue)
                    {
                        if (_renderQueue.Contains(null)) { break; }

                        _renderQueue.Clear();
                    }

                    RenderLogEntries();
                }
            });
        }

        private void RenderLogEntries()
        {
            // Get a copy of the content to render.
            var content = new List<string>();
            // Snapshot taken here so the UI delegate works on a fixed list. The logger adds from
            // other threads, so the copy holds the list's lock.
            lock (_logEntries)
            {
                for (int i = 0; i < _logEntries.Count(); i++)
                {
                    content.Add(_logEntries[i]);
                }
            }

            // Add a callback to do the work in a perferred thread. Used for UI, and renders at lower priority than user input (button presses etc).
            // It is queued, not waited for: Window_Closed waits for this loop on the UI thread.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
            {
                // The whole list is rebuilt on every render, so old rows are cleared first.
                LogEntries.Children.Clear();

                foreach (var s in content)
                {
                    var b = new Border();
                    b.Padding = new Thickness(4);
                    b.BorderThickness = new Thickness(0, 0, 0, 1);
                    b.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#eee");
                    LogEntries.Children.Add(b);

                    var sp = new StackPanel();
                    b.Child = sp;

                    var textBlock = new TextBlock();
                    textBlock.Text = s;
                    textBlock.Foreground = (Brush)new BrushConverter().ConvertFrom("#000000");
                    sp.Children.Add(textBlock);
                }

                LogScroll.ScrollToBottom();
            }));

        }

        private void _appWriterService_OnLogEntryAdded(object sender, Helpers.LogEventArgs e)
        {
            lock (_logEntries)
            {
                _logEntries.Add(e.Message);

                if (_logEntries.Count() > 200)
                {
                    // With 201 entries this removes the 2 oldest, leaving 199.
                    _logEntries.RemoveRange(0, (_logEntries.Count() - 200) + 1);
                }
            }

            // The empty string only marks a render request; any non-null value works.
            lock (_renderQueue) _renderQueue.Add("");
            _renderResetEvent.Set();
        }

        // Manual event handlers

        private void ClickRefresh(object sender, RoutedEventArgs e)
        {
            lock (_renderQueue) _renderQueue.Add("");
            _renderResetEvent.Set();
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the render loop and the logger subscription alive so the window can be
            // shown again.
            Hide();
        }

        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove only works while the left button is held.
                DragMove();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                lock (_renderQueue) _renderQueue.Add("");
                _renderResetEvent.Set();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Helpers.Logger.OnLogEntryAdded -= _appWriterService_OnLogEntryAdded;

            lock (_renderQueue) _renderQueue.Add(null);
            _renderResetEvent.Set();

            // Blocks until the render loop has seen the stop signal and exited.
            _renderThread.Wait();
        }
    }
}
