using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;

namespace AppWriter.Windows
{
    /// <summary>
    /// School sign-in (UNI-Login) in a browser. The services' page hands back a session by sending
    /// the browser to unilogin/done?sessionId=..., which the service then takes as a login.
    /// </summary>
    public partial class UniCLoginWindow : Window
    {
        private readonly AppWriterService _service;

        [DllImport("Wininet.dll")]
        private static extern bool InternetSetOption(IntPtr hInternet, int option, IntPtr buffer, int length);

        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        public UniCLoginWindow(AppWriterService service)
        {
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            _service = service;
        }

        /// <summary>
        /// Ends the browser's sign-in session (its session cookies), so the next show starts from
        /// an empty sign-in form. The services session itself is ended by the service's Logout.
        /// </summary>
        public void UniCLogout()
        {
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                Browser.Navigate(_service.ApiRequests.BuildUrl("unilogin", "page", null));
            }
        }

        /// <summary>
        /// Navigated, not Navigating: the sign-in form's answer reaches unilogin/done through a
        /// server redirect, which the browser reports only once it has arrived.
        /// </summary>
        private void Browser_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Uri == null || !e.Uri.AbsolutePath.EndsWith("/unilogin/done")) { return; }

            var match = Regex.Match(e.Uri.Query, "[?&]sessionId=([^&]*)");
            var sessionId = Uri.UnescapeDataString(match.Groups[1].Value);

            // The window goes before the login, whose LoggedIn handler shows the menu or, when
            // the licence check fails, the login window with its message.
            Hide();

            // Queued so the login does not run inside the browser's navigation event.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!_service.LoginWithSession(sessionId))
                {
                    ShowLoginWindow().SetErrorMessage(AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                }
            }));
        }

        private LoginWindow ShowLoginWindow()
        {
            var loginWindow = Application.Current.Windows.OfType<LoginWindow>().First();
            loginWindow.Show();
            return loginWindow;
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing a shown window only hides it (it is made once and reused) and goes back to the
        /// login window. A hidden one closes for real, as when its owner closes at exit.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!IsVisible) { return; }
            e.Cancel = true;
            Hide();
            ShowLoginWindow();
        }

        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
        }
    }
}
