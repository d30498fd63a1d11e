/*
 * A floating toolbar window that turns its clicks into calls on the shared AppWriterService and
 * shows the service's state through icon visibility. Profile changes (language, voice, word
 * prediction, reading options, speech rate) run one at a time on a dedicated dispatcher thread.
 * Each shows a loading icon until the call returns, then redraws the control from the service's
 * profile. Global mouse down/up events from the service briefly make the window non-activating
 * while the play or dictionary button is pressed. After a drag, the window is pulled back inside
 * the screen that shows most of it. The constructor starts the profile thread, Window_Loaded
 * supplies the native handle and the language list, and Window_Closed stops the thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using AppWriter;
using AppWriter.Resources;
using Application = System.Windows.Application;
using Cursors = System.Windows.Forms.Cursors;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Threading;
using AppWriter.Args;

namespace AppWriter.Windows
{
	public partial class MenuWindow : System.Windows.Window
	{

        #region set the window to be non-activatable
        /// <summary>
        /// GWL_EXSTYLE is the extended-style index for GetWindowLong/SetWindowLong, and
        /// WS_EX_NOACTIVATE stops a click from activating the window. WS_EX_NOACTIVATE_OFF is its
        /// bitwise complement, used with &amp;= to clear only that bit and keep every other style
        /// bit.
        /// </summary>
        private const int
            GWL_EXSTYLE = -20,
            WS_EX_NOACTIVATE = 0x08000000,
            WS_EX_NOACTIVATE_OFF = ~WS_EX_NOACTIVATE;
        
        /// <summary>
        /// Read half of the read-modify-write of the extended style done in the mouse-down and
        /// mouse-up handlers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Write half; the handlers pass back the value just read with one bit changed, so other
        /// extended styles survive.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        #endregion

        /// <summary>
        /// Source of the user, configuration, profile and playback/mouse events; every settings
        /// change goes through it.
        /// </summary>
        private readonly AppWriterService _service;
        /// <summary>
        /// Native handle of this window; it is zero until Window_Loaded sets it, and the style
        /// changes in the mouse handlers depend on it.
        /// </summary>
        private IntPtr _handle;

        /// <summary>
        /// Child windows are created once in the constructor and reused with Show/Hide. Their Owner
        /// is set in Window_Loaded.
        /// </summary>
        private DictionaryWindow _dictionaryWindow;
        private AWDictionaryWindow _awDictionaryWindow;
        private AWDictionariesWindow _multipleDictionaryWindow;
        private ErrorTypesWindow _errorTypesWindow;
        private DownloadWindow _downloadWindow;
        private LogWindow _logWindow;

        /// <summary>
        /// Reader form that PDFOpen_Click drives through the service's PDF dispatcher rather than
        /// from this window's thread.
        /// </summary>
        public WindowsFormsTestPDFXstuff.FormPDFReader _formPDFReader;

        private Thread _dictionaryThread;
        /// <summary>
        /// Background thread that does nothing but run a dispatcher loop, so queued profile work
        /// runs one item at a time, in order, off the UI thread.
        /// </summary>
        private Thread _profileThread;
        /// <summary>
        /// Assigned from inside the profile thread itself, because Dispatcher.CurrentDispatcher
        /// returns the dispatcher of the calling thread.
        /// </summary>
        private Dispatcher _profileThreadDispatcher;

        /// <summary>
        /// Every language item from the XAML except the loading placeholder, captured in
        /// Window_Loaded. SetLanguage refills the combo box from it, because
        /// LanguageSelect_SelectionChanged clears the box while a profile switch runs.
        /// </summary>
        private List<System.Windows.Controls.ComboBoxItem> _languageSelectItems = new List<System.Windows.Controls.ComboBoxItem>();
        /// <summary>
        /// Keyed by profile name (a culture code), mapping the menu's display name to the voice
        /// identifier. The identifier goes into the menu item's Tag and is compared with
        /// MyProfile.ReaderVoice. SetContextMenuSettings uses the indexer, so a profile name with
        /// no entry here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _voices = new Dictionary<string, Dictionary<string, string>>
        {
            { "cy-WA", new Dictionary<string, string> { { "Geraint", "cy_geraint" }, { "Gwyneth", "cy_gwyneth" } }},
            { "da-DK", new Dictionary<string, string> { { "Naja", "da_naja" }, { "Mads", "da_mads" } }},
            { "de-DE", new Dictionary<string, string> { { "Hans", "de_hans" }, { "Marlene", "de_marlene" } }},
            { "en-AU", new Dictionary<string, string> { { "Nicole", "en_au_nicole" }, { "Russell", "en_au_russell" } }},
            { "en-GB", new Dictionary<string, string> { { "Amy", "en_gb_amy" }, { "Brian", "en_gb_brian" } , { "Emma", "en_gb_emma" } }},
            { "en-US", new Dictionary<string, string> { { "Chipmunk", "en_us_chipmunk" }, { "Eric", "en_us_eric" }, { "Ivy", "en_us_ivy" }, { "Jennifer", "en_us_jennifer" }, { "Joey", "en_us_joey" }, { "Kendra", "en_us_kendra" }, { "Kimberly", "en_us_kimberly" }, { "Salli", "en_us_salli" } }},
            { "en-WA", new Dictionary<string, string> { { "Geraint", "en_wls_geraint" }, { "Gwyneth", "en_wls_gwyneth" } }},
            { "es-ES", new Dictionary<string, string> { { "Conchita", "es_conchita" }, { "Enrique", "es_enrique" } }},
            { "es-US", new Dictionary<string, string> { { "Miguel", "es_us_miguel" }, { "Penelope", "es_us_penelope" } }},
            { "fr-CA", new Dictionary<string, string> { { "Chantal", "fr_ca_chantal" } }},
            { "fr-FR", new Dictionary<string, string> { { "Celine", "fr_celine" }, { "Mathieu", "fr_mathieu" } }},
            { "is-IS", new Dictionary<string, string> { { "Dora", "is_dora" }, { "Karl", "is_karl" } }},
            { "it-IT", new Dictionary<string, string> { { "Carla", "it_carla" }, { "Giorgio", "it_giorgio" } }},
            { "nl-NL", new Dictionary<string, string> { { "Lotte", "nl_lotte" }, { "Ruben", "nl_ruben" } }},
            { "pl-PL", new Dictionary<string, string> { { "Agnieszka", "pl_agnieszka" }, { "Ewa", "pl_ewa" }, { "Jacek", "pl_jacek" }, { "Jan", "pl_jan" }, { "Maja", "pl_maja" } }},
            { "ro-RO", new Dictionary<string, string> { { "Carmen", "ro_carmen" } }},
            { "sv-SE", new Dictionary<string, string> { { "Astrid", "sv_se_astrid" } }}
        };

		/// <summary>
		/// Builds the child windows, subscribes to the service events and starts the profile
		/// thread. Every event handler marshals its icon changes through Dispatcher.Invoke.
		/// </summary>
		public MenuWindow(AppWriterService service, WindowsFormsTestPDFXstuff.FormPDFReader formPDFReader)
		{
            // Set before InitializeComponent so localized resources in the XAML resolve in the
            // application's culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);
            InitializeComponent();
            _service = service;
            _formPDFReader = formPDFReader;
            // With MinValue the first elapsed time computed in BtnPlay_Click spans centuries, so
            // the first PDF-in-browser notice is always shown.
            _latestPDFMessage = DateTime.MinValue;

            _dictionaryWindow = new DictionaryWindow(_service);
            _awDictionaryWindow = new AWDictionaryWindow(_service);
            _multipleDictionaryWindow = new AWDictionariesWindow(_service);
            _errorTypesWindow = new ErrorTypesWindow(_service);
            _downloadWindow = new DownloadWindow(_service);
            _logWindow = new LogWindow(_service);

            _service.PlaybackStarted += new EventHandler<PlaybackEventArgs>(TTS_PlaybackStarted);
            _service.PlaybackLoading += new EventHandler<EventArgs>(TTS_PlaybackLoading);
            _service.PlaybackStopped += new EventHandler<EventArgs>(TTS_PlaybackStopped);
            _service.MouseDown += new EventHandler<System.Windows.Forms.HandledMouseEventArgs>(_service_MouseDown);
            _service.MouseUp += new EventHandler<System.Windows.Forms.HandledMouseEventArgs>(_service_MouseUp);

            // Dispatcher.Run blocks this thread pumping queued work until InvokeShutdown is called
            // in Window_Closed.
            this._profileThread = new Thread(() => {
                this._profileThreadDispatcher = Dispatcher.CurrentDispatcher;
                Dispatcher.Run();
            });
            this._profileThread.Start();
		}

        /// <summary>
        /// Queues work on the profile thread; work returns false on failure. The flag is reset when
        /// work is queued, so failures that run before the next queue show the message at most
        /// once. For example, if two items are queued and both fail, the first shows the box and
        /// the second sees the flag set. The message box is shown from the profile thread, and each
        /// work item updates controls itself through this.Dispatcher.Invoke.
        /// </summary>
        private void QueueProfileWork(Func<bool> work) {
            this._profileErrorMessageShown = false;
            this._profileThreadDispatcher.BeginInvoke(new Action(() => {
                var succeeded = work();
                if (!succeeded && !this._profileErrorMessageShown) {
                    this._profileErrorMessageShown = true;
                    MessageBox.Show(Translations.Unexpected_error_reconnect_and_try_again);
                }
            }));
        }

        #region Set Settings
        /// <summary>
        /// Rebuilds the combo box from the master list, keeping only languages listed in the
        /// license settings and selecting the one equal to the current profile name. When it runs
        /// from the LanguageSelect_SelectionChanged completion, _ignoreSelectionChange is still
        /// true, so this programmatic selection does not queue another profile switch.
        /// </summary>
        public void SetLanguage()
        {
            LanguageSelect.Items.Clear();
            foreach (System.Windows.Controls.ComboBoxItem item in _languageSelectItems)
            {
                if (_service.User.AWLicenseInfo.Settings.Languages.Contains(item.Tag.ToString()))
                {
                    LanguageSelect.Items.Add(item);
                    if (_service.Configuration.ProfileName == item.Tag.ToString())
                    {
                        LanguageSelect.SelectedItem = item;
                    }
                }
            }

            // Setting dictionary button visibility
            BtnDictionaryLookup.Visibility = (_service.Configuration.ProfileName == "da-DK") ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Exactly one of the two prediction icons ends up visible, matching
        /// MyProfile.WordPredictions, and the settings menu is then redrawn from the same profile.
        /// </summary>
        public void SetProfileSettings()
        {
            IconPredictionOn.Visibility = _service.MyProfile.WordPredictions ? Visibility.Visible : Visibility.Collapsed;
            IconPredictionOff.Visibility = _service.MyProfile.WordPredictions ? Visibility.Collapsed : Visibility.Visible;

            SetContextMenuSettings();
        }
        #endregion

        #region Clicks
        /// <summary>
        /// When true, the next dictionary button click is treated as a cancel instead of a new
        /// lookup.
        /// </summary>
        private bool _dictionaryLookupRunning = false;
        /// <summary>
        /// Set by OnMouseLeftButtonDown so that OnMouseLeftButtonUp only snaps the window after a
        /// drag this class started.
        /// </summary>
        private bool inDrag = false;
        /// <summary>
        /// Set by a play click and by PlaybackStarted, and cleared only by PlaybackStopped.
        /// </summary>
        private bool _isPlaying = false;
        /// <summary>
        /// Copy of _isPlaying taken at every global mouse down. A click whose press began during
        /// playback is ignored even if playback stops before the Click event fires on release.
        /// </summary>
        private bool _isPlayingOnMouseDown = false;
        private bool _profileErrorMessageShown = false;
        /// <summary>
        /// Time the PDF-in-browser notice was last shown, used to limit how often it appears.
        /// </summary>
        private DateTime _latestPDFMessage;
        /// <summary>
        /// Set while a profile switch is in flight, so the SelectionChanged events caused by
        /// clearing and refilling the combo box are ignored.
        /// </summary>
        private bool _ignoreSelectionChange = false;

        /// <summary>
        /// Starts reading only when nothing is playing. _isPlaying is set before ReadDocument, so
        /// repeated clicks are dropped until PlaybackStopped clears it.
        /// </summary>
        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            if(_isPlaying) {
                return;
            }
            if(_isPlayingOnMouseDown) {
                return;
            }
            _isPlaying = true;
            _service.ReadDocument();

            // PDF open in IE
            try
            {
                // A substring test: any URL containing "pdf" anywhere counts.
                if (this._service.SelectedPDF_Url_In_IE != null && this._service.SelectedPDF_Url_In_IE.Contains("pdf"))
                {
                    string message = "";
                    message += @Translations.If_you_want_PDF_to_work_better_with_AppWriter;
                    message += @Translations.download_it_and_open_it_in_the_AppWriter_PDF_Viewer_instead;
                    string title = Translations.PDFinIENotSupported;
                    var delta = DateTime.Now - this._latestPDFMessage;
                    // delta.Hours is only the hour part (0–23), so TotalDays covers gaps longer
                    // than a day. For example, 30 minutes gives Hours 0 and TotalDays 0.02, so no
                    // box. 1 h 5 min gives Hours 1, so the box shows. 24 h 10 min gives Hours 0
                    // but TotalDays 1.007, so the box shows.
                    if(delta.Hours > 0 || delta.TotalDays > 1) {
                        this._latestPDFMessage = DateTime.Now;
                        // A temporary TopMost form is the owner, so the box appears above other
                        // windows; the using disposes it once the box is closed.
                        using (var owner = new System.Windows.Forms.Form() { TopMost = true })
                            System.Windows.Forms.MessageBox.Show(owner, message, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    // Cleared whether or not the notice was shown, so the same URL does not
                    // trigger it again on the next click.
                    _service.ClearPDFURL();
                }
            }
            catch (Exception pdfInIEError)
            {
                // Only logged; reading was already started above and is not affected.
                Console.WriteLine("Can not open IE PDF" + Environment.NewLine + pdfInIEError.Message);
            }
        }

        /// <summary>
        /// The visible loading icon doubles as a busy flag, so clicks during a pending toggle are
        /// dropped. Hidden rather than Collapsed keeps the button layout stable. The final icon
        /// comes from the profile, not from the call's result, so a failed toggle shows the
        /// unchanged setting.
        /// </summary>
        private void BtnTogglePrediction_Click(object sender, RoutedEventArgs e)
        {
            if (IconPredictionLoading.Visibility == System.Windows.Visibility.Visible) { return; }

            IconPredictionOn.Visibility = System.Windows.Visibility.Hidden;
            IconPredictionOff.Visibility = System.Windows.Visibility.Hidden;
            IconPredictionLoading.Visibility = System.Windows.Visibility.Visible;

            this.QueueProfileWork(() => {
                var result = this._service.ToggleWordPrediction();
                this.Dispatcher.Invoke(new Action(() => {
                    IconPredictionLoading.Visibility = System.Windows.Visibility.Hidden;
                    if (_service.MyProfile.WordPredictions)
                    {
                        IconPredictionOn.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        IconPredictionOff.Visibility = System.Windows.Visibility.Visible;
                    }
                }));
                return result;
            });
        }

        /// <summary>
        /// A click while a lookup is running only restores the icons and clears the flag. Otherwise
        /// the selected text is read on a thread-pool task, validated, and either reported as an
        /// error or opened in the dictionary window on the UI thread. The lookup URL carries the
        /// service URL, session id and the word, with the language fixed to da-DK.
        /// </summary>
        private void BtnDictionaryLookup_Click(object sender, RoutedEventArgs e)
        {
            if(this._dictionaryLookupRunning) {
                IconDictionary.Visibility = Visibility.Visible;
                IconDictionaryLoading.Visibility = Visibility.Hidden;
                if(this._dictionaryThread != null) {
                    this._dictionaryThread.Abort();
                }
                this._dictionaryLookupRunning = false;
                return;
            }
            this._dictionaryLookupRunning = true;
            IconDictionary.Visibility = Visibility.Hidden;
            IconDictionaryLoading.Visibility = Visibility.Visible;
            Task.Factory.StartNew(() => {
                // Stays null for a valid word. Examples: " hus " trims to "hus" and passes; "to
                // ord" fails the one-word check; null or blank text fails the marked-word check.
                var error = null as String;
                var word = this._service.GetSelectedText();
                if(word != null) {
                    word = word.Trim();
                }
                if(!String.IsNullOrEmpty(word)) {
                    // \s matches any whitespace, so a tab or line break inside the selection also
                    // counts as more than one word.
                    if(Regex.Match(word, "\\s").Success) {
                        error = @Translations.MarkMaxOneWord;
                    }
                }
                else {
                    error = @Translations.MarkAWord;
                }
                this.Dispatcher.Invoke(new Action(() => {
                    IconDictionary.Visibility = Visibility.Visible;
                    IconDictionaryLoading.Visibility = Visibility.Hidden;
                    if(!String.IsNullOrEmpty(error)) {
                        MessageBox.Show(this, error, @Translations.Error);
                    }
                    else {
                        this._dictionaryWindow.Show();
                        this._dictionaryWindow.NavigateTo(this._service.Configuration.ServicesUrl + "/dictionary/lookup?application=appwriter_windows&sessionId=" + this._service.Configuration.SessionId + "&parameters={\"language\":\"da-DK\",\"word\":\"" + word + "\"}");
                    }
                    // Cleared on the UI thread after the result is shown, which lets the next
                    // click start a new lookup.
                    this._dictionaryLookupRunning = false;
                }));
            });
        }

        /// <summary>
        /// Switches the profile to the chosen language. The combo box shows only a loading
        /// placeholder while SetProfile runs on the profile thread, then the list and all settings
        /// are rebuilt.
        /// </summary>
        private void LanguageSelect_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clearing the items raises SelectionChanged with nothing added; those events are
            // skipped.
            if (e.AddedItems.Count == 0) { return; }
            if(_ignoreSelectionChange) {
                return;
            }
            // Set before changing the items, because adding and selecting the placeholder raises
            // SelectionChanged again, and that nested call must return early.
            _ignoreSelectionChange = true;

            LanguageSelect.Items.Clear();
            LanguageSelect.Items.Add(LanguageSelectLoading);
            LanguageSelect.SelectedValue = LanguageSelectLoading;

            // e still holds the item chosen by the user even though the combo box items were
            // cleared above.
            var item = (System.Windows.Controls.ComboBoxItem)e.AddedItems[0];
            string cultureCode = item.Tag.ToString();

            QueueProfileWork(new Func<bool>(() => {
                var result = _service.SetProfile(cultureCode);
                this.Dispatcher.Invoke(new Action(() => {
                    SetLanguage();
                    SetProfileSettings();
                    // Cleared only after SetLanguage has reselected an item, so that reselection
                    // is ignored.
                    _ignoreSelectionChange = false;
                }));
                return result;
            }));
        }

        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the settings context menu to the button that was clicked.
            Menu.PlacementTarget = (System.Windows.Controls.Button)sender;
            Menu.IsOpen = true;
        }

        /// <summary>
        /// Copies the profile into the settings menu checks and the slider, and rebuilds the voice
        /// submenu for the current profile name. The admin items are shown only for one specific
        /// account email.
        /// </summary>
        private void SetContextMenuSettings()
        {
            ReadWords.IsChecked = _service.MyProfile.ReadWords;
            ReadSentences.IsChecked = _service.MyProfile.ReadSentences;
            ContextIndependentItem.IsChecked = _service.MyProfile.WordPredictionsContextIndependent;
            ProsodyRateSlider.Value = _service.MyProfile.ProsodyRate;

            // Set voices
            Voices.Items.Clear();
            // Items keep the dictionary's insertion order, so the menu lists voices in the order
            // written in _voices.
            foreach (KeyValuePair<string, string> voice in _voices[_service.Configuration.ProfileName])
            {
                // StaysOpenOnClick keeps the menu open while a voice change is pending. The hidden
                // loading image is what Voice_Click makes visible.
                var item = new System.Windows.Controls.MenuItem
                {
                    Header = voice.Key,
                    Tag = voice.Value,
                    StaysOpenOnClick = true,
                    IsChecked = (voice.Value == _service.MyProfile.ReaderVoice),
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    Icon = new Image
                    {
                        Width = 16,
                        Height = 16,
                        Visibility = Visibility.Hidden,
                        Source = new BitmapImage(
                            new Uri("pack://application:,,,/AppWriter;component/Images/loading-context-menu.gif"))
                    }
                };
                // Appends the translated offline marker to voices the offline content manager
                // lists, leaving the Tag identifier unchanged.
                if (AppWriterService.OfflineContentManager.OfflineVoices.Contains(voice.Value))
                {
                    item.Header = item.Header + " (" + Translations.Offline + ")";
                }
                // StartGif is called on the still-hidden icon up front, so Voice_Click only
                // toggles its Visibility.
                new GifDisplay((Image)item.Icon).StartGif(100);
                item.Click += new System.Windows.RoutedEventHandler(Voice_Click);
                Voices.Items.Add(item);
            }

            // The error types window is refreshed only while it is visible.
            if (_errorTypesWindow.Visibility == Visibility.Visible)
            {
                _errorTypesWindow.UpdateWindow();
            }
            if (_service.User.Email == "admin@vendor.example")
            {
                AdminReHook.Visibility = Visibility.Visible;
                AdminLog.Visibility = Visibility.Visible;
                AdminTest.Visibility = Visibility.Visible;
                AdminSeparator.Visibility = Visibility.Visible;
            }
            else
            {
                AdminReHook.Visibility = Visibility.Collapsed;
                AdminLog.Visibility = Visibility.Collapsed;
                AdminTest.Visibility = Visibility.Collapsed;
                AdminSeparator.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Unchecks every voice item. It is used before re-marking the item whose Tag equals the
        /// profile's voice, so at most one stays checked.
        /// </summary>
        private void ClearSelectedVoice()
        {
            foreach (System.Windows.Controls.MenuItem item in Voices.Items)
            {
                item.IsChecked = false;
            }
        }

        #region ContextMenu Settings Clicks
        /// <summary>
        /// Shows the item unchecked with a spinner while the toggle runs. Afterwards the check is
        /// taken from the profile, so a failed call leaves the previous value shown.
        /// </summary>
        private void ReadWords_Click(object sender, RoutedEventArgs e)
        {
            ReadWords.IsChecked = false;
            ReadWordsLoading.Visibility = Visibility.Visible;

            QueueProfileWork(new Func<bool>(() => {
                var result = _service.ToggleReadWords();
                this.Dispatcher.Invoke(new Action(() => {
                    ReadWordsLoading.Visibility = Visibility.Hidden;
                    ReadWords.IsChecked = _service.MyProfile.ReadWords;
                }));
                return result;
            }));
        }

        /// <summary>
        /// Same pattern as ReadWords_Click, for the read-sentences option.
        /// </summary>
        private void ReadSentences_Click(object sender, RoutedEventArgs e)
        {
            ReadSentences.IsChecked = false;
            ReadSentencesLoading.Visibility = Visibility.Visible;

            QueueProfileWork(new Func<bool>(() => {
                var result = _service.ToggleReadSentences();
                this.Dispatcher.Invoke(new Action(() => {
                    ReadSentencesLoading.Visibility = Visibility.Hidden;
                    ReadSentences.IsChecked = _service.MyProfile.ReadSentences;
                }));
                return result;
            }));
        }

        /// <summary>
        /// Does nothing when the clicked voice is already the checked one. Otherwise it unchecks
        /// the current voice, shows the clicked item's spinner and queues SetReaderVoice.
        /// Afterwards the item matching MyProfile.ReaderVoice is checked, so after a failure the
        /// previous voice is checked again.
        /// </summary>
        private void Voice_Click(object sender, RoutedEventArgs e)
        {
            // clear previous voice
            System.Windows.Controls.MenuItem fromVoiceItem = null;
            foreach (System.Windows.Controls.MenuItem item in Voices.Items)
            {
                if (item.IsChecked)
                {
                    fromVoiceItem = item;
                    if (fromVoiceItem == sender)
                    {
                        return;
                    }
                    fromVoiceItem.IsChecked = false;
                    break;
                }
            }

            // Captured for the completion lambda, which hides this item's spinner once the call
            // returns.
            var clickedVoiceItem = (System.Windows.Controls.MenuItem)sender;
            string voice = (string)clickedVoiceItem.Tag;
            ((System.Windows.Controls.Image)clickedVoiceItem.Icon).Visibility = Visibility.Visible;

            QueueProfileWork(new Func<bool>(() => {
                var result = _service.SetReaderVoice(voice);
                this.Dispatcher.Invoke(new Action(() => {
                    ((System.Windows.Controls.Image)clickedVoiceItem.Icon).Visibility = Visibility.Hidden;
                    ClearSelectedVoice();
                    foreach (System.Windows.Controls.MenuItem item in Voices.Items)
                    {
                        if (_service.MyProfile.ReaderVoice == (string)item.Tag)
                        {
                            item.IsChecked = true;
                        }
                    }
                }));
                return result;
            }));
        }

        /// <summary>
        /// Same pattern as ReadWords_Click, for context-independent word prediction.
        /// </summary>
        private void ContextIndependentItem_Click(object sender, RoutedEventArgs e)
        {
            ContextIndependentItem.IsChecked = false;
            ContextIndependentLoading.Visibility = Visibility.Visible;

            QueueProfileWork(new Func<bool>(() => {
                var result = _service.ToggleWordPredictionContextIndependent();
                this.Dispatcher.Invoke(new Action(() => {
                    ContextIndependentLoading.Visibility = Visibility.Hidden;
                    ContextIndependentItem.IsChecked = _service.MyProfile.WordPredictionsContextIndependent;
                }));
                return result;
            }));
        }

        private void Dictionary_Click(object sender, RoutedEventArgs e)
        {
            _multipleDictionaryWindow.Show();
        }

        private void ErrorTypes_Click(object sender, RoutedEventArgs e)
        {
            _errorTypesWindow.Show();
        }

        /// <summary>
        /// The value is read on the UI thread before queuing; the cast truncates, so 1.7 becomes 1.
        /// Afterwards the slider is set to the profile's rate, which undoes the drag if the call
        /// failed.
        /// </summary>
        private void ProsodyRateSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            ProsodyRateLoading.Visibility = Visibility.Visible;
            int prosodyRate = (int)ProsodyRateSlider.Value;

            QueueProfileWork(new Func<bool>(() => {
                var result = _service.SetProsodyRate(prosodyRate);
                this.Dispatcher.Invoke(new Action(() => { 
                    ProsodyRateLoading.Visibility = Visibility.Hidden;
                    ProsodyRateSlider.Value = _service.MyProfile.ProsodyRate;
                }));
                return result;
            }));
        }
        #endregion
        #endregion

        #region Download
        private void Download_Click(object sender, RoutedEventArgs e)
        {
            _downloadWindow.Show();
        }
        #endregion

        #region PDF
        /// <summary>
        /// Opening is queued on the service's PDF dispatcher, where the reader form is used.
        /// BeginInvoke returns at once, so the catch sees only errors raised while queuing, not
        /// those inside the queued action.
        /// </summary>
        private void PDFOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Threading.Thread.Sleep(15);
                _service.PdfThreadDispatcher.BeginInvoke(new Action(() => {
                    _formPDFReader.Open_DocumentINPDFXWindow();
                    _formPDFReader.SelectToolCommandExecute();
                    _formPDFReader.Show();
                }));
            }
            catch (Exception err)
            {
                Console.WriteLine("Can not open PDF Form" + Environment.NewLine + err.Message);
            }
        }
        #endregion

        #region MenuItem Clicks
        /// <summary>
        /// Process.Start with a URL string hands it to the shell, which opens the default browser.
        /// </summary>
        private void MyAccount_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://user.vendor.example");
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // The help address comes from the translation resources, so it follows the UI culture.
            System.Diagnostics.Process.Start(Translations.Help_link);
        }
        #endregion

        #region Admin
        /// <summary>
        /// Asks the service to re-install both the keyboard hook (with false) and the mouse hook.
        /// </summary>
        private void ReHook_Click(object sender, RoutedEventArgs e)
        {
            _service.ReHookKeyboardHook(false);
            _service.ReHookMouseHook();
        }

        private void Log_Click(object sender, RoutedEventArgs e)
        {
            _logWindow.Show();
        }

        private void Test_Click(object sender, RoutedEventArgs e)
        {
            _service.Test();
        }
        #endregion

        #region Logout and End
        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            _service.Logout();
        }

        /// <summary>
        /// Shutting down closes the windows, and Window_Closed then stops the profile thread.
        /// </summary>
        private void End_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        #endregion

        #region TTS
        /// <summary>
        /// In all three TTS handlers exactly one of the play, stop and loading icons is left
        /// visible. Dispatcher.Invoke runs the change synchronously on the UI thread whatever
        /// thread raised the event.
        /// </summary>
        private void TTS_PlaybackLoading(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => {
                IconPlay.Visibility = Visibility.Hidden;
                IconStop.Visibility = Visibility.Hidden;
                IconPlayLoading.Visibility = Visibility.Visible;
            }));
        }

        private void TTS_PlaybackStarted(object sender, PlaybackEventArgs e)
        {
            // Set on the raising thread before marshalling, so BtnPlay_Click sees it at once.
            _isPlaying = true;
            this.Dispatcher.Invoke(new Action(() =>
            {
                IconPlay.Visibility = Visibility.Hidden;
                IconStop.Visibility = Visibility.Visible;
                IconPlayLoading.Visibility = Visibility.Hidden;
            }));
        }

        private void TTS_PlaybackStopped(object sender, EventArgs e)
        {
            // Clearing this re-enables BtnPlay_Click for the next read.
            _isPlaying = false;
            this.Dispatcher.Invoke(new Action(() =>
            {
                IconPlay.Visibility = Visibility.Visible;
                IconStop.Visibility = Visibility.Hidden;
                IconPlayLoading.Visibility = Visibility.Hidden;
            }));
        }
        #endregion

        #region Focus management
        /// <summary>
        /// Runs for every global mouse down reported by the service. A left press over the play or
        /// dictionary button sets WS_EX_NOACTIVATE on this window, so the press does not activate
        /// it and the previously active window keeps activation. The pressed button is remembered
        /// so the matching mouse up restores the style.
        /// </summary>
        private void _service_MouseDown(object sender, System.Windows.Forms.HandledMouseEventArgs e) {
            _isPlayingOnMouseDown = _isPlaying;
            if(e.Button == System.Windows.Forms.MouseButtons.Left) {
                if(BtnPlay.IsMouseOver || BtnDictionaryLookup.IsMouseOver) {
                    this._mouseDownButton = BtnPlay.IsMouseOver ? BtnPlay : BtnDictionaryLookup;
                    // Read-modify-write: OR adds the one bit and keeps the other extended styles.
                    var style = GetWindowLong(this._handle, GWL_EXSTYLE);
                    style |= WS_EX_NOACTIVATE;
                    SetWindowLong(this._handle, GWL_EXSTYLE, style);
                }
            }
        }

        /// <summary>
        /// Non-null only between a mouse down over one of the two buttons and the following mouse
        /// up.
        /// </summary>
        private System.Windows.Controls.Button _mouseDownButton = null;
        /// <summary>
        /// One-shot 10 ms timer, created on first use and reused, that moves keyboard focus to
        /// FocusOutElement after a release.
        /// </summary>
        private System.Timers.Timer _focusOutTimer = null;

        /// <summary>
        /// Clears the no-activate bit with the complement mask, then restarts the focus timer. Stop
        /// followed by Start restarts the 10 ms countdown, so quick repeated releases end in one
        /// focus move. Elapsed fires on a thread-pool thread, so the focus change is posted to the
        /// UI dispatcher.
        /// </summary>
        private void _service_MouseUp(object sender, System.Windows.Forms.HandledMouseEventArgs e) {
            if(this._mouseDownButton != null) {
                var style = GetWindowLong(this._handle, GWL_EXSTYLE);
                style &= WS_EX_NOACTIVATE_OFF;
                SetWindowLong(this._handle, GWL_EXSTYLE, style);

                this._mouseDownButton = null;
                if(this._focusOutTimer == null) {
                    this._focusOutTimer = new System.Timers.Timer(10);
                    this._focusOutTimer.AutoReset = false;
                    this._focusOutTimer.Elapsed += delegate(object elapsedSender, ElapsedEventArgs evt) {
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            FocusOutElement.Focus();
                        }));
                    };
                }
                this._focusOutTimer.Stop();
                this._focusOutTimer.Start();
            }
        }
        #endregion

        #region Drag window
        /// <summary>
        /// Any left press on the window body, outside controls that handle it, starts a drag.
        /// DragMove returns only after the mouse is released, and its move loop takes that
        /// release, so the release handling runs here.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Set before DragMove so that the direct call below to OnMouseLeftButtonUp runs its
            // snap logic.
            inDrag = true;
            e.Handled = true;
            this.DragMove();
            // Called by hand because DragMove's move loop takes the real release.
            OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// After a drag, snaps the window inside the screen covering most of it. WPF sizes are
        /// device-independent units while Screen.Bounds are pixels, so positions are scaled by
        /// TransformToDevice. For example, at 144 DPI the factor is 1.5 and Left 100 becomes 150
        /// px. Screens are compared by overlap area, and when the window is not wholly inside the
        /// best screen, each axis is shifted independently.
        /// </summary>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (inDrag)
            {
                inDrag = false;
                e.Handled = true;

                // Get this window's boundaries in device pixels
                var dpiScaleFrom96dpi = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
                double dpiX = dpiScaleFrom96dpi.M11;
                // Vertical factor from M22; the horizontal factor comes from M11 of the same
                // transform.
                double dpiY = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice.M22;
                double thisWindowWidth = this.Width * dpiX;
                double thisWindowHeight = this.Height * dpiY;
                double thisWindowLeft = this.Left * dpiX;
                double thisWindowTop = this.Top * dpiY;
                double thisWindowRight = thisWindowLeft + thisWindowWidth;
                double thisWindowBottom = thisWindowTop + thisWindowHeight;

                // Now get the screen that has the biggest part of this window.
                // Search through all available screens and calculate overlap of this window towards each screen.
                double biggestShareOfThisWindowOnAscreen = 0;
                System.Windows.Forms.Screen screenWithBiggestShare = null;
                // Windows that only touch a screen edge pass the <= test with zero area, which
                // never beats the starting 0, so such a screen is never chosen.
                foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                {
                    double screenLeft = screen.Bounds.X;
                    double screenTop = screen.Bounds.Y;
                    double screenRight = screenLeft + screen.Bounds.Width;
                    double screenBottom = screenTop + screen.Bounds.Height;

                    // Check if the window overlaps this screen in any way
                    if (thisWindowLeft <= screenRight && screenLeft <= thisWindowRight
                        && thisWindowTop <= screenBottom && screenTop <= thisWindowBottom)
                    {
                        // This screen has an overlap with this window. Now get overlap in the XY direction.
                        double shareOfThisWindowOnAScreen =
                            (Math.Min(thisWindowRight, screenRight) - Math.Max(thisWindowLeft, screenLeft)) *
                            (Math.Min(thisWindowBottom, screenBottom) - Math.Max(thisWindowTop, screenTop));

                        // Strictly greater, so on a tie the first screen in AllScreens keeps the
                        // win.
                        if (shareOfThisWindowOnAScreen > biggestShareOfThisWindowOnAscreen)
                        {
                            biggestShareOfThisWindowOnAscreen = shareOfThisWindowOnAScreen;
                            screenWithBiggestShare = screen;
                        }
                    }
                }
                // Safety check (normally not needed, but just to be safe)
                if (screenWithBiggestShare == null)
                {
                    // The window overlaps no screen, so it is left where the drag put it.
                    return;
                }

                // If part of this window lies outside the screen that has the biggest share of it,
                // move the window back inside that screen.
                if (biggestShareOfThisWindowOnAscreen < thisWindowWidth * thisWindowHeight)
                {
                    // Despite the name, this is the screen with the biggest share, not necessarily
                    // the system's primary screen.
                    var primaryScreen = screenWithBiggestShare;
                    double primaryScreenLeft = primaryScreen.Bounds.X;
                    double primaryScreenTop = primaryScreen.Bounds.Y;
                    double primaryScreenRight = primaryScreenLeft + primaryScreen.Bounds.Width;
                    double primaryScreenBottom = primaryScreenTop + primaryScreen.Bounds.Height;

                    // Move this window inside that screen.
                    if (thisWindowLeft < primaryScreenLeft)
                    {
                        // Left overflow aligns the window to the screen's left edge. It is checked
                        // first, so a window wider than the screen ends up flush left.
                        this.Left = primaryScreenLeft / dpiX;
                    }
                    else if (thisWindowRight > primaryScreenRight)
                    {
                        // Right overflow shifts left by the excess in pixels, converted back to
                        // units. Example at factor 1: screen 0–1920 and window 1800–2000 gives an
                        // excess of 80, so Left goes from 1800 to 1720.
                        this.Left -= (thisWindowRight - primaryScreenRight) / dpiX;
                    }

                    if (thisWindowTop < primaryScreenTop)
                    {
                        // The vertical axis follows the same rules; top overflow wins over bottom
                        // overflow.
                        this.Top = primaryScreenTop / dpiY;
                    }
                    else if (thisWindowBottom > primaryScreenBottom)
                    {
                        this.Top -= (thisWindowBottom - primaryScreenBottom) / dpiY;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// When the menu becomes hidden, the listed child windows are hidden with it.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                _dictionaryWindow.Hide();
                _multipleDictionaryWindow.Hide();
                _awDictionaryWindow.Hide();
                _errorTypesWindow.Hide();
                _downloadWindow.Hide();
            }
        }

        /// <summary>
        /// The native handle exists only once the window is loaded. It is stored for the style
        /// changes and passed to the service's ignore list. Setting Owner keeps the child windows
        /// above the menu and minimizes them with it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            _service.AddHandleToIgnoreList(this._handle);
            _dictionaryWindow.Owner = this;
            _awDictionaryWindow.Owner = this;
            _multipleDictionaryWindow.Owner = this;
            _errorTypesWindow.Owner = this;
            _downloadWindow.Owner = this;
            _logWindow.Owner = this;

            // The XAML items are captured here, skipping the one tagged "Loading", which is the
            // placeholder shown during a profile switch.
            foreach (System.Windows.Controls.ComboBoxItem comboBoxItem in LanguageSelect.Items)
            {
                if (comboBoxItem.Tag.ToString() != "Loading")
                {
                    _languageSelectItems.Add(comboBoxItem);
                }
            }

            // Each loading icon's StartGif is called once here, so later code only changes its
            // Visibility.
            new GifDisplay(IconPlayLoading).StartGif(100);
            new GifDisplay(IconPredictionLoading).StartGif(100);
            new GifDisplay(IconDictionaryLoading).StartGif(100);
            new GifDisplay(IconLanguageSelectLoading).StartGif(100);
            new GifDisplay(ReadWordsLoading).StartGif(100);
            new GifDisplay(ReadSentencesLoading).StartGif(100);
            new GifDisplay(ProsodyRateLoading).StartGif(100);
        }

        /// <summary>
        /// InvokeShutdown ends the dispatcher loop on the profile thread, and Join blocks until
        /// Dispatcher.Run returns and the thread exits.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            this._profileThreadDispatcher.InvokeShutdown();
            this._profileThread.Join();
        }
    }
}
