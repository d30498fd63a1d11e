/*
 * Lists each language of the signed-in user's licence with a status of Downloading, Offline or
 * Online, and lets the user fetch an Online language's offline content. UpdateWindow rebuilds
 * every row from _downloading and OfflineContentManager whenever the window becomes visible and
 * when a download starts or ends. A download runs on a worker task, writes the received bytes as
 * "<language>.json" in the content folder, then goes back to the UI thread through the Dispatcher
 * to clear its mark, rebuild the rows, and either show an error or refresh the owning MenuWindow.
 * Closing only hides the window, so the instance and its _downloading set live on between
 * showings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace AppWriter.Windows
{
    /// <summary>
    /// "Offline languages": each language of the licence with its status, and a download button
    /// that stores the language's offline content where OfflineContentManager reads it.
    /// </summary>
    public partial class DownloadWindow : Window
    {
        private readonly AppWriterService _service;

        /// <summary>
        /// Touched only on the UI thread, so a rebuild while a download runs keeps its status.
        /// </summary>
        private readonly HashSet<string> _downloading = new HashSet<string>();

        public DownloadWindow(AppWriterService service)
        {
            // Set before InitializeComponent, so lookups made on this thread afterwards, such as
            // the Translations text in the error box, use the service's application language
            // unless Translations.Culture is set.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            _service = service;
        }

        private LanguageItemStatus GetStatus(string language)
        {
            // Downloading is checked first: until the file is written the content folder still
            // says Online, which would offer the button again and let the same language start
            // twice.
            if (_downloading.Contains(language)) { return LanguageItemStatus.Downloading; }
            return AppWriterService.OfflineContentManager.IsOffline(language) ? LanguageItemStatus.Offline : LanguageItemStatus.Online;
        }

        /// <summary>
        /// Rebuilds every row; only an Online language gets a download button.
        /// </summary>
        public void UpdateWindow()
        {
            // Every call rebuilds all rows from scratch; without the clear, each refresh would
            // append a second copy of the list.
            LanguageList.Children.Clear();

            foreach (var language in _service.User.AWLicenseInfo.Settings.Languages)
            {
                var status = GetStatus(language);
                var row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };

                if (status == LanguageItemStatus.Online)
                {
                    // The Tag carries the language, so the one shared ClickDownload handler knows
                    // which row was pressed.
                    var download = new Button { Content = "Download", Padding = new Thickness(6, 0, 6, 0), Tag = language };
                    // Docked right and added before the TextBlock, so the text, as the DockPanel's
                    // last child, fills the space left of the button.
                    download.SetValue(DockPanel.DockProperty, Dock.Right);
                    download.Click += ClickDownload;
                    row.Children.Add(download);
                }

                // The status enum prints by name, e.g. a language "de" that is stored locally
                // shows as "de  (Offline)".
                row.Children.Add(new TextBlock { Text = language + "  (" + status + ")", VerticalAlignment = VerticalAlignment.Center });
                LanguageList.Children.Add(row);
            }
        }

        private void ClickDownload(object sender, RoutedEventArgs e)
        {
            var language = (string)((Button)sender).Tag;
            // Marked and rebuilt before the task starts, so the button disappears at once and a
            // second click on it is impossible.
            _downloading.Add(language);
            UpdateWindow();

            Task.Factory.StartNew(() =>
            {
                var content = _service.ApiRequests.RequestBytes("offline", "content", new { language });
                try
                {
                    if (content != null)
                    {
                        // Does nothing when the folder exists; needed for the very first download.
                        Directory.CreateDirectory(AppWriterService.OfflineContentManager.ContentFolder);
                        File.WriteAllBytes(Path.Combine(AppWriterService.OfflineContentManager.ContentFolder, language + ".json"), content);
                    }
                }
                catch (Exception)
                {
                    // A file that could not be written counts as a failed download.
                    content = null;
                }

                // Invoke returns to the UI thread, because _downloading and the row controls are
                // touched only there.
                Dispatcher.Invoke(new Action(() =>
                {
                    _downloading.Remove(language);
                    // Rebuilding after the mark is removed shows Offline on success, or Online
                    // with its button again on failure.
                    UpdateWindow();

                    if (content == null)
                    {
                        MessageBox.Show(this, AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                    }
                    else
                    {
                        // The menu's voice list marks the language's voices " (Offline)" from now on.
                        (Owner as MenuWindow)?.SetProfileSettings();
                    }
                }));
            });
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only becoming visible triggers a rebuild, so statuses that changed while the window
            // was hidden are shown again.
            if ((bool)e.NewValue)
            {
                UpdateWindow();
            }
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the instance and its running downloads, whose callbacks still update
            // this window.
            Hide();
        }

        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists only once the window is loaded, which is why it is
            // registered here and not in the constructor.
            _service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
        }
    }
}
