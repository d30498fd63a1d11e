/*
 * Hosts a browser control for dictionary pages and shares a machine ID with it through the WinINet
 * cookie store, which the WPF WebBrowser uses. Each time the window is shown, the configured ID is
 * written as the "MID" cookie. After each page load the cookie is read back, and a non-empty value
 * is handed to the service through SetMachineId. SetHtml and NavigateTo load content and then
 * bring the window to the front.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.Windows.Navigation;
using System.Linq;

namespace AppWriter.Windows
{
    /// <summary>
    /// Interaction logic for DictionaryWindow.xaml
    /// </summary>
    public partial class DictionaryWindow
    {
        private readonly AppWriterService _service;

        [DllImport("Wininet.dll")]
        public static extern int InternetSetCookieEx(
            string url,
            string cookieName,
            string cookieValue,
            Int32 flags,
            Int32 reserved = 0
            );

        [DllImport("Wininet.dll")]
        public static extern bool InternetGetCookieEx(
            string url,
            string cookieName,
            StringBuilder cookieValue,
            ref int size,
            Int32 flags,
            Int32 reserved = 0
        );

        /// <summary>
        /// WinINet flag that lets a read include HttpOnly cookies; GetCookie passes it only when
        /// httpOnly is true.
        /// </summary>
        int INTERNET_COOKIE_HTTPONLY = 0x2000;

        public DictionaryWindow(AppWriterService service)
        {
            // Set before InitializeComponent so localized text follows the service's culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(service.ApplicationCulture);
            InitializeComponent();
            _service = service;
        }

        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Make sure cookie is ok before we navigate
                InternetSetCookieEx("https://garvetec.dk", "MID", _service.Configuration.MachineId, 0);
            }
        }

        public void SetHtml(string html)
        {
            Browser.NavigateToString(html);
            Activate();
        }

        public void NavigateTo(string url)
        {
            Browser.Navigate(url);
            Activate();
        }
        /// <summary>
        /// Runs after every page load, so an ID that the site puts in the cookie replaces the
        /// service's value. HttpOnly cookies are skipped because false is passed.
        /// </summary>
        private void Browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            string cookieMid = GetCookie("https://garvetec.dk", "MID",false);
            if (!string.IsNullOrEmpty(cookieMid))
            {
                _service.SetMachineId(cookieMid);
            }
        }

        private string GetCookie(string url, string cookieName, bool httpOnly)
        {
            int datasize = 0;

            // The first call, with a null buffer, only reports the needed size in datasize; the
            // second call fills a buffer of that size. If no cookie is found, the text has no '='
            // and null is returned below.
            InternetGetCookieEx(url, cookieName, null, ref datasize, httpOnly ? INTERNET_COOKIE_HTTPONLY : 0);
            StringBuilder cookieData = new StringBuilder(datasize);
            InternetGetCookieEx(url, cookieName, cookieData, ref datasize, httpOnly ? INTERNET_COOKIE_HTTPONLY : 0);

            //To remove the cookie Name, take the data after the first '=', which ends the name.
            if (cookieData.ToString().IndexOf('=') == -1)
            {
                return null;
            }
            // For example, "MID=abc123" gives "abc123", and "MID=YWI=" gives "YWI=".
            return cookieData.ToString().Substring(cookieData.ToString().IndexOf('=') + 1);
        }

        public void SetHeader(string Header)
        {
            HeadingDictionaryWindow.Text = Header;
        }
    }
}
