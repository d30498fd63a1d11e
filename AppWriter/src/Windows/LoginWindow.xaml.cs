/*
 * Offers sign-in with username and password through the service, a switch to the separate
 * UniCLoginWindow, and a forgot-username-or-password flow. The forgot flow shows a loading tab
 * with an animated gif and runs the request on a BackgroundWorker that stores its answer in
 * _forgotPasswordResponse. When the worker completes, the window shows either the login tab or the
 * forgot tab, with a message chosen from the service's last API error. Each handler shows and
 * hides LoginTab, ForgotTab, LoadingTab and the input boxes by hand.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.ComponentModel;

namespace AppWriter.Windows
{
    public partial class LoginWindow
    {
        private readonly AppWriterService _service;
        /// <summary>
        /// Each time this window becomes visible it calls UniCLogout on this window; the UniLogin
        /// button hides this window and shows that one.
        /// </summary>
        private readonly UniCLoginWindow _uniCLoginWindow;
        /// <summary>
        /// ShowLoading replaces this with a new GifDisplay each time it runs.
        /// </summary>
        private GifDisplay _loadingGif;

        public LoginWindow(AppWriterService service, UniCLoginWindow uniCLoginWindow)
        {
            // Set before InitializeComponent so translated text on this thread follows the
            // application's culture.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            this._service = service;
            this._uniCLoginWindow = uniCLoginWindow;
            
            _loadingGif = new GifDisplay(IconPlayLoading);

            // For example, a Version of "1.2" is shown as "v1.2".
            Version.Content = "v" + _service.Version;
        }

        public void SetErrorMessage(string message)
        {
            ErrorMsg.Visibility = Visibility.Visible;
            ErrorMsg.Text = message;
        }

        public void ClearErrorMessage()
        {
            ErrorMsg.Visibility = Visibility.Hidden;
            ErrorMsg.Text = "";
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            Login();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Login();
            }
        }

        private void Login()
        {
            ErrorMsg.Visibility = Visibility.Hidden;

            // The login runs synchronously on the UI thread, and an unset RememberMe (null) counts
            // as false. On success the fields are cleared so they are empty when the window is
            // shown again.
            if (!_service.Login(Username.Text, Password.Password, RememberMe.IsChecked ?? false))
            {
                SetErrorMessage(AppWriter.Resources.Translations.WrongUserName);
            }
            else
            {
                Username.Text = "";
                Password.Password = "";
                RememberMe.IsChecked = false;
            }
        }


        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Every time the window is shown, it clears the old error, logs out of the other login
            // window and puts the focus in the username box.
            if ((bool)e.NewValue)
            {
                ClearErrorMessage();
                _uniCLoginWindow.UniCLogout();
                Username.Focus();
            }
        }

        private void Username_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The username box is focused again whenever it itself becomes visible, for
                // example after the forgot tab is cancelled.
                Username.Focus();
            }
        }

        private void UniLogin_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
            _uniCLoginWindow.Show();
        }

        public void ShowLoading()
        {
            LoginTab.Visibility = Visibility.Hidden;
            Username.Visibility = Visibility.Hidden;
            Password.Visibility = Visibility.Hidden;

            ForgotTab.Visibility = Visibility.Hidden;
            ForgotMessage.Visibility = Visibility.Hidden;

            LoadingTab.Visibility = Visibility.Visible;

            // A fresh GifDisplay is created on each call, then its animation is started.
            _loadingGif = new GifDisplay(IconPlayLoading);

            _loadingGif.StartGif(75);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing this window ends the whole application instead of hiding it.
            Application.Current.Shutdown();
        }

#region Glemt kode/brugernavn
        /// <summary>
        /// Written by the worker thread, read in the completion handler, and reset to null
        /// afterwards; null means there is no answer yet.
        /// </summary>
        private bool? _forgotPasswordResponse;

        /// <summary>
        /// Sends a username- or password reminder email
        /// </summary>
        public void ForgotUsernameOrPassword() {
            // The email is read on the UI thread before the worker starts, because the worker must
            // not touch controls.
            var email = ForgotEmailText.Text;

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate {
                _forgotPasswordResponse = _service.ForgotUsernameOrPassword(email, "da-DK");
            };

            // RunWorkerCompleted runs on the thread that called RunWorkerAsync, here the UI
            // thread, so the handler can change controls. The worker is disposed after that.
            bw.RunWorkerCompleted += delegate {
                ForgotUsernameOrPasswordWorkerEnded();
                bw.Dispose();
            };

            bw.RunWorkerAsync();
        }

        private void ForgotUsernameOrPasswordWorkerEnded()
        {
            LoadingTab.Visibility = Visibility.Hidden;

            // Only a true answer counts as success; false or null reopens the forgot tab.
            if (_forgotPasswordResponse.GetValueOrDefault() && _forgotPasswordResponse.HasValue)
            {
                LoginTab.Visibility = Visibility.Visible;
                Username.Visibility = Visibility.Visible;
                Password.Visibility = Visibility.Visible;

                MessageBox.Show(AppWriter.Resources.Translations.ForgottenEmailText, AppWriter.Resources.Translations.Email_sent);
            }
            else
            {
                ForgotTab.Visibility = Visibility.Visible;

                // The message depends on the service's last API error code. Any other code leaves
                // ForgotMessage hidden, since ShowLoading hid it.
                if (_service.ApiRequests.GetError() == "USER_EMAIL_NOT_SET")
                {
                    ForgotMessage.Text = AppWriter.Resources.Translations.You_must_enter_an_email_address;
                    ForgotMessage.Visibility = Visibility.Visible;
                }
                else if (_service.ApiRequests.GetError() == "USER_EMAIL_INVALID")
                {
                    ForgotMessage.Text = AppWriter.Resources.Translations.The_email_address_is_invalid;
                    ForgotMessage.Visibility = Visibility.Visible;
                }
                else if (_service.ApiRequests.GetError() == "USER_EMAIL_UNKNOWN")
                {
                    ForgotMessage.Text = AppWriter.Resources.Translations.The_email_does_not_exist_in_the_system;
                    ForgotMessage.Visibility = Visibility.Visible;
                }
            }
            // Reset so the next request starts from no answer.
            _forgotPasswordResponse = null;
        }

        private void ForgotOk_Click(object sender, RoutedEventArgs e)
        {
            ShowLoading();
            ForgotUsernameOrPassword(); 
        }

        /// <summary>
        /// Cancelling leaves the forgot flow and shows the login inputs again.
        /// </summary>
        private void ForgotCancel_Click(object sender, RoutedEventArgs e)
        {
            LoadingTab.Visibility = Visibility.Hidden;
            ForgotTab.Visibility = Visibility.Hidden;

            LoginTab.Visibility = Visibility.Visible;
            Username.Visibility = Visibility.Visible;
            Password.Visibility = Visibility.Visible;
        }

        private void BtnGlemt_Click(object sender, RoutedEventArgs e)
        {
            // Opening the forgot tab hides the login inputs and clears any typed username and
            // password.
            Username.Visibility = Visibility.Hidden;
            Password.Visibility = Visibility.Hidden;

            Username.Text = "";
            Password.Password = "";

            LoginTab.Visibility = Visibility.Hidden;

            ForgotTab.Visibility = Visibility.Visible;
            ForgotMessage.Visibility = Visibility.Hidden;
        }
#endregion
    }
}
