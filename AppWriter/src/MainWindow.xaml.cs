/*
 * Starts the application and keeps its windows in step. The main window is shown off-screen so
 * other windows can use it as Owner. A splash screen, the PDF reader and the predictions window
 * each run on their own STA thread with a dispatcher, and cross-thread work goes through those
 * dispatchers. Startup then checks the internet connection, offers updates, checks the stored
 * session, and shows either the login window or the menu. LoggedIn and LoggedOut events, and
 * Activate for later PDF paths, switch between the two windows afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using AppWriter.Configuration;
using System.Threading;
using AppWriter.Resources;
using Newtonsoft.Json;
using System.Windows.Threading;
using AppWriter.Windows;
using System.Windows.Forms;

namespace AppWriter
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Shared by every window; Init creates it only after the splash screen is up.
		/// </summary>
		private AppWriterService _appWriterService;

		private Windows.SplashWindow _splashWindow;
		private Windows.LoginWindow _loginWindow;
		private Windows.MenuWindow _menuWindow;
		private Windows.PredictionsWindow _predictionsWindow;
		private Windows.UniCLoginWindow _uniCLoginWindow;

		private Thread _splashWindowThread;
		private Thread _pdfThread;
		private Thread _predictionsWindowThread;

		/// <summary>
		/// Captured on the splash thread; all splash calls from other threads go through it.
		/// </summary>
		private Dispatcher _splashWindowDispatcher;

		/// <summary>
		/// Created on _pdfThread, so it is only used through PdfThreadDispatcher.
		/// </summary>
		private WindowsFormsTestPDFXstuff.FormPDFReader _formPDFReader;

		/// <summary>
		/// Holds a path asked for while logged out; _appWriterService_LoggedIn opens it and clears
		/// it.
		/// </summary>
		private string _pdfToOpen;

		/// <summary>
		/// Lets CloseSplashWindow run from several paths while shutting the splash thread down only
		/// once.
		/// </summary>
		private bool _splashWindowClosed;

		public MainWindow()
		{
			InitializeComponent();

			Init();

		}

		/// <summary>
		/// Paths of length 0 or 1 are ignored. The ".pdf" test matches anywhere in the path,
		/// ignoring case, so "C:\a.PDF" opens. Without a valid session, the path is kept until
		/// login.
		/// </summary>
		public void Activate(string pdfToOpen)
		{
			if (pdfToOpen.Length > 1)
			{

				if (_appWriterService.ValidateSession(_appWriterService.Configuration.SessionId) == false)
				{
					CloseSplashWindow();
					_loginWindow.Show();
					_pdfToOpen = pdfToOpen;
					TopMostMessageBox.Show(Translations.Log_in_to_AppWriter_to_show_PDF, Translations.AppWriter_PDF_information);
					return;
				}

				if (pdfToOpen.IndexOf(".pdf", StringComparison.OrdinalIgnoreCase) >= 0)
				{

					_appWriterService.PdfThreadDispatcher.BeginInvoke((Action)(() =>
					{

						_formPDFReader.Show();

						_formPDFReader.PDF_openSpecificDocument(pdfToOpen);

					}));
				}
			}
		}

		public void Shutdown()
		{
			System.Windows.Application.Current.Shutdown();
		}


		public async void Init()
		{
			VersionControl versionControl;

			// WPF refuses an Owner that was never shown, so the window is shown off-screen here
			// and hidden later.
			Top = -1000;
			Left = -1000;
			Show();

			// One event serves three handshakes in turn: splash ready, web probe done, PDF thread
			// ready. Each WaitOne consumes one Set.
			var resetEvent = new AutoResetEvent(false);

			////Thread is used because splashwindow is "TopMost"

			_splashWindowThread = new Thread(() =>
			{

				_splashWindowDispatcher = Dispatcher.CurrentDispatcher;

				_splashWindow = new Windows.SplashWindow();

				_splashWindow.SetMessage(Translations.Searching_for_updates);

				_splashWindow.Show();

				// Set only after both fields are assigned, so the main thread never sees them
				// null.
				resetEvent.Set();

				// Pumps splash messages until CloseSplashWindow calls InvokeShutdown.
				Dispatcher.Run();

			});

			// WPF windows need an STA thread.
			_splashWindowThread.SetApartmentState(ApartmentState.STA);

			_splashWindowThread.Start();

			resetEvent.WaitOne();

			var configuration = new AppWriterConfiguration();

			_appWriterService = new AppWriterService(configuration);

			// Stays true unless the callback catches an exception or the wait times out.
			var hasInternetConnection = true;


			var request = Helpers.WebRequestFactory.CreateWebRequest("https://www.google.com");

			request.Timeout = 5000;

			// Any exception from EndGetResponse counts as offline.
			request.BeginGetResponse((result) =>
			{

				try
				{
					request.EndGetResponse(result).Dispose();

				}
				catch (Exception)
				{
					hasInternetConnection = false;
				}

				resetEvent.Set();

			}, null);

			// Blocks the UI thread until the callback has run. Timeout covers only synchronous
			// requests, so no answer within it also counts as offline (and the start ends there).
			if (!resetEvent.WaitOne(request.Timeout))
			{
				hasInternetConnection = false;
			}

			if (hasInternetConnection == false)
			{
				// Offline start ends here: the message is shown, then the application shuts down.
				System.Windows.MessageBox.Show(Translations.Error_No_internet_connection, Translations.Error);
				Shutdown();
				return;
			}

			versionControl = new VersionControl(_appWriterService);

			// Skipped until UpdateRemindDate passes; a date postponed to tomorrow means no check
			// today.
			if (versionControl.CanUpdate && (DateTime.Now > configuration.UpdateRemindDate))
			{
				if (await versionControl.NewVersionAvailable())
				{
					// The splash is hidden while the modal update dialog is open and shown again
					// after it closes.
					_splashWindowDispatcher.Invoke((Action)(_splashWindow.Hide));

					var updateWindow = new Windows.UpdateWindow(_appWriterService);

					updateWindow.Owner = this;

					updateWindow.ShowDialog();

					// Results other than Yes or No change nothing.
					if (updateWindow.Result == MessageBoxResult.Yes)
					{
						versionControl.Update();
					}
					else if (updateWindow.Result == MessageBoxResult.No)
					{
						configuration.UpdateRemindDate = updateWindow.PostponeTime;
					}

					_splashWindowDispatcher.Invoke((Action)(_splashWindow.Show));

					updateWindow.Close();
				}

			}

			this._splashWindowDispatcher.Invoke((Action)(() =>
				{

					_splashWindow.SetMessage(Translations.Initializing);

				}));

			// Read only after WaitOne, which the thread releases after assigning it.
			Dispatcher pdfThreadDispatcher = null;

			_pdfThread = new Thread(() =>
			{

				pdfThreadDispatcher = Dispatcher.CurrentDispatcher;

				_formPDFReader = new WindowsFormsTestPDFXstuff.FormPDFReader(_appWriterService);

				resetEvent.Set();

				Dispatcher.Run();

			});

			_pdfThread.SetApartmentState(ApartmentState.STA);

			_pdfThread.Start();

			resetEvent.WaitOne();

			_appWriterService.SetPdfThreadDispatcher(pdfThreadDispatcher);

			_appWriterService.SetPDFXChangeApp(_formPDFReader.axCoPDFXCview1);

			// These windows are created on this thread with Owner set, which works because the
			// window was shown above.
			_uniCLoginWindow = new UniCLoginWindow(_appWriterService);
			_uniCLoginWindow.Owner = this;

			_loginWindow = new Windows.LoginWindow(_appWriterService, _uniCLoginWindow);

			_loginWindow.Owner = this;

			_menuWindow = new Windows.MenuWindow(_appWriterService, _formPDFReader);

			_menuWindow.Owner = this;


			// Nothing waits for this thread; Window_Closed finds its dispatcher with
			// Dispatcher.FromThread.
			_predictionsWindowThread = new Thread(() =>
			{
				_predictionsWindow = new Windows.PredictionsWindow(this._appWriterService);

				Dispatcher.Run();

			});

			_predictionsWindowThread.SetApartmentState(ApartmentState.STA);

			_predictionsWindowThread.Start();

			// Subscribed before Initialize and the session check, so later login changes are
			// handled.
			_appWriterService.LoggedIn += _appWriterService_LoggedIn;
			_appWriterService.LoggedOut += _appWriterService_LoggedOut;


			this.Hide();

			_appWriterService.Initialize();



			_splashWindowDispatcher.Invoke((Action)(() =>
			{
				_splashWindow.SetMessage(Translations.Signing_in);
			}));

			// Runs the session check off the UI thread; window work inside goes through
			// Dispatcher.Invoke.
			await Task.Factory.StartNew(() =>
			{

				if (_appWriterService.ValidateSession(_appWriterService.Configuration.SessionId) == false)
				{
					CloseSplashWindow();
					this.Dispatcher.Invoke((Action)(() =>
					{

						_loginWindow.Show();

					}));
					return;
				}

				_splashWindowDispatcher.Invoke((Action)(() =>
				{
					_splashWindow.SetMessage(Translations.Signed_in);
				}));

				// Must come before OnLoggedIn, which reads User.AWLicenseInfo.
				_appWriterService.GetUserInfo();
				
				if (!OnLoggedIn()) return;

				// args[0] is the program path, so args[1] is the first real argument.
				string[] args = Environment.GetCommandLineArgs();

				if (args.Length > 1 && args[1].IndexOf(".pdf", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					_appWriterService.PdfThreadDispatcher.BeginInvoke((Action)(() =>
					{
						try
						{//Try-Catch is used because PDF might have a special name or something, which causes an exception
							_formPDFReader.Show();

							_formPDFReader.PDF_openSpecificDocument(args[1]);
						}
						catch (Exception)
						{
						}
					}));
				}




			});
		}

		/// <summary>
		/// InvokeShutdown ends the splash thread's Dispatcher.Run, and Join waits for the thread to
		/// exit.
		/// </summary>
		private void CloseSplashWindow()
		{

			if (_splashWindowClosed == false)
			{
				_splashWindowDispatcher.InvokeShutdown();
				_splashWindowThread.Join();

				_splashWindowClosed = true;
			}

		}


		/// <summary>
		/// Checks the license in order: missing, expired, disabled, then no languages. The first
		/// match shows the login window with that message and returns false. It then picks a
		/// profile, shows the menu and returns true.
		/// </summary>
		private bool OnLoggedIn()
		{
			{

				string errorMessage = null;

				if (this._appWriterService.User.AWLicenseInfo == null)
				{
					errorMessage = Translations.NoLicense;

				}
				else if (this._appWriterService.User.AWLicenseInfo.Expired)
				{
					errorMessage = Translations.LicenseExpired;

				}
				else if (_appWriterService.User.AWLicenseInfo.Status == "disabled")
				{
					errorMessage = Translations.LicenseDisabled;
				}
				else if (_appWriterService.User.AWLicenseInfo.Settings.Languages.Count == 0)
				{
					errorMessage = Translations.LicenseNoLang;

				}

				if (errorMessage != null)
				{
					// The refused session ends, so no later Activate opens a PDF with it.
					_appWriterService.Logout();

					this.Dispatcher.Invoke((Action)(() =>
					{

						CloseSplashWindow();

						_loginWindow.Show();

						this._loginWindow.SetErrorMessage(errorMessage);

					}));

					return false;

				}

			}



			List<string> profiles = this._appWriterService.GetProfiles();

			// The stored profile is kept only if both the server profiles and the license
			// languages list it. For example, stored "da-DK" with only "en-GB" licensed sets
			// "en-GB". The earlier Count check keeps FirstOrDefault from being null.
			if (profiles.Contains(_appWriterService.Configuration.ProfileName) &&
				this._appWriterService.User.AWLicenseInfo.Settings.Languages.Contains(_appWriterService.Configuration.ProfileName))
			{

				this._appWriterService.GetProfile(_appWriterService.Configuration.ProfileName);

			}
			else
			{


				var firstProfile = this._appWriterService.User.AWLicenseInfo.Settings.Languages.FirstOrDefault();

				if (this._appWriterService.SetProfile(firstProfile) == false)
				{
					this.Dispatcher.Invoke((Action)(() =>
					{

						CloseSplashWindow();

						_loginWindow.Show();

						this._loginWindow.SetErrorMessage(Translations.There_was_an_error_please_try_again);

					}));

					return false;
				}


			}

			// Not awaited; OCR requests load in the background.
			Task.Factory.StartNew(() =>
			{

				this._appWriterService.GetOCRRequests();
			});


			// The splash closes before the menu appears, and the menu's language and profile
			// settings are applied after Show.
			this.Dispatcher.Invoke((Action)(() =>
			{

				CloseSplashWindow();

				this._loginWindow.Hide();

				this._menuWindow.Show();

				this._menuWindow.SetLanguage();

				this._menuWindow.SetProfileSettings();

			}));

			return true;
		}


		/// <summary>
		/// Copied to a local before it is cleared, so the posted lambda still has the path.
		/// </summary>
		private void _appWriterService_LoggedIn(object sender, UserEventArgs e)
		{
			if (!OnLoggedIn()) return;

			if (!String.IsNullOrEmpty(_pdfToOpen))
			{
				var pdfToOpen = _pdfToOpen;
				this._appWriterService.PdfThreadDispatcher.BeginInvoke((Action)(() =>
				{

					_formPDFReader.Show();

					_formPDFReader.PDF_openSpecificDocument(pdfToOpen);

				}));

				_pdfToOpen = null;
			}
		}

		/// <summary>
		/// BeginInvoke does not wait for the reader to hide before the menu is swapped for the
		/// login window.
		/// </summary>
		private void _appWriterService_LoggedOut(object sender, EventArgs e)
		{
			this.Dispatcher.Invoke((Action)(() =>
			{

				this._appWriterService.PdfThreadDispatcher.BeginInvoke((Action)(() =>
				{
					_formPDFReader.Hide();

				}));

				this._uniCLoginWindow.UniCLogout();

				_menuWindow.Hide();
				_loginWindow.Show();

			}));
		}



		/// <summary>
		/// Shuts down in order: splash, predictions thread, PDF thread, then the service.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			CloseSplashWindow();

			if (_predictionsWindowThread != null)
			{
				Dispatcher.FromThread(_predictionsWindowThread).InvokeShutdown();

				_predictionsWindowThread.Join();
			}

			if (_pdfThread != null)
			{
				// Invoke waits, so the viewer is disposed and the form closed before the
				// dispatcher shuts down.
				this._appWriterService.PdfThreadDispatcher.Invoke((Action)(() =>
						{

							_formPDFReader.axCoPDFXCview1.Dispose();
							_formPDFReader.Close();

						}));

				this._appWriterService.PdfThreadDispatcher.InvokeShutdown();

				_pdfThread.Join();
			}

			this._appWriterService.Close();

		}

		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			// Same as Shutdown.
			System.Windows.Application.Current.Shutdown();
		}

	}
}
