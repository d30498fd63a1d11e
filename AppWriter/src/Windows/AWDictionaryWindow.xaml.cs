/*
 * Shows the words of one user dictionary from the service's profile as rows with a trash icon, and
 * lets the user add or remove words. UpdateDict chooses the dictionary. UpdateWindow refreshes the
 * profile and rebuilds the rows, both when the window is shown and when the service reports a
 * finished profile update while it is visible. Adds and deletes run on new background threads. The
 * ProfileUpdateDone handler goes back to the UI thread to reset the add form and redraw. The
 * chosen key is shared by the rebuild, the duplicate check and both background calls.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AppWriter.GarveTec_API;
using System.Windows.Input;
using System.Linq;
using System.Windows.Interop;
using System.Globalization;
namespace AppWriter.Windows
{
    /// <summary>
    /// Interaction logic for AWDictionaryWindow.xaml
    /// </summary>
    public partial class AWDictionaryWindow
    {

        private readonly AppWriterService m_service;
        /// <summary>
        /// Trash icon that got the last left press; MouseUpTrash acts only when the release comes
        /// from this same icon, then clears it.
        /// </summary>
        private object m_mouseSender;
        /// <summary>
        /// Display name and lookup key of the shown dictionary, always set together by UpdateDict.
        /// </summary>
        private string m_lastActiveDict;
        private string m_lastActiveDictKey;
        private Thread m_ExThread;

        public AWDictionaryWindow(AppWriterService service)
        {
            // Set before InitializeComponent so localized text loaded from here on follows the
            // service's culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(service.ApplicationCulture);
            InitializeComponent();
            m_service = service;
            m_service.APIRequestStart += _service_APIRequestStart;
            m_service.APIRequestEnd += _service_APIRequestEnd;
            m_service.ProfileUpdateDone += _service_ProfileUpdateDone;
        }

        public void UpdateDict(string dictName, string stringKey)
        {
            // An empty name falls back to name "Default" with key "default"; the header then reads
            // the translated "Dictionary" label followed by ": Default".
            if (dictName != "") {
                m_lastActiveDict = dictName;
                m_lastActiveDictKey = stringKey;
            }
            else {
                m_lastActiveDict = "Default";
                m_lastActiveDictKey = "default";
            }
            SetHeader(AppWriter.Resources.Translations.Dictionary + ": " + m_lastActiveDict);
        }
        public void UpdateWindow()
        {
            // The profile is refreshed before rebuilding; all rows are cleared first, so an
            // unknown key leaves the list empty.
            m_service.UpdateProfile();
            DictionaryEntryList.Children.Clear();
            AWDictionary m_AWDictionary = m_service.MyProfile.Dictionaries.GetDictionaryByKey(m_lastActiveDictKey);
            if (m_AWDictionary != null) {
                foreach (var dictionaryEntry in m_AWDictionary.Entries) {
                    AddDictionaryEntry(dictionaryEntry);
                }
            }
        }

        /// <summary>
        /// Builds one row, a bottom-bordered 34-pixel DockPanel holding the trash icon and the
        /// word. MouseUpTrash finds the word by going from the icon to its parent DockPanel and
        /// taking the first TextBlock, so this structure must stay.
        /// </summary>
        private void AddDictionaryEntry(string dictionaryEntry)
        {
            var brdr = new Border
            {
                BorderBrush = (Brush) new BrushConverter().ConvertFromString("#eee"),
                BorderThickness = new Thickness(0, 0, 0, 1)
            };

            var dp = new DockPanel {Height = 34 };
            brdr.Child = dp;

            var trash = new Image
            {
                Height = 14,
                Width = 14,
                Margin = new Thickness(0, 0, 10, 0),
                Cursor = Cursors.Hand,
                Source =
                    new BitmapImage(new Uri("/AppWriter;component/Images/trash.png",
                        UriKind.Relative))
            };
            trash.SetValue(DockPanel.DockProperty, Dock.Right);
            trash.MouseLeftButtonDown += MouseDownTrash;
            trash.MouseLeftButtonUp += MouseUpTrash;
            // The icon is added first so it claims the right edge, and the TextBlock, as last
            // child, fills the remaining width.
            dp.Children.Add(trash);

            var tb = new TextBlock
            {
                Text = dictionaryEntry,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(6, 0, 4, 0)
            };
            var converter = new BrushConverter();
            tb.Foreground = (Brush)converter.ConvertFrom("#000000");
            dp.Children.Add(tb);

            DictionaryEntryList.Children.Add(brdr);
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Sets the OK and Cancel captions, then calls Register just before MessageBox.Show and
        /// Unregister right after it, so the captions apply around this one call.
        /// </summary>
        private MessageBoxResult ShowOKCancelMessageBox(string messageText, string boxCaption)
        {

            MessageBoxManager.OK = AppWriter.Resources.Translations.Ok;
            MessageBoxManager.Cancel = AppWriter.Resources.Translations.Cancel;
            MessageBoxManager.Register();

            MessageBoxResult res = MessageBox.Show(messageText, boxCaption, MessageBoxButton.OKCancel);

            MessageBoxManager.Unregister();

            return res;
        }

        #region Trash Event Methods

        private void MouseDownTrash(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from bubbling to ancestor handlers.
            e.Handled = true;
            m_mouseSender = sender;
        }

        private void MouseUpTrash(object sender, MouseButtonEventArgs e)
        {
            // A release with no matching press skips deletion; either way the stored sender is
            // reset and the list rebuilt.
            if (m_mouseSender == sender)
            {
                MessageBoxResult res = ShowOKCancelMessageBox(AppWriter.Resources.Translations.Remove_this_word_from_the_dictionary, AppWriter.Resources.Translations.Remove_word);
                if (res == MessageBoxResult.OK)
                {
                    var dp = ((Image)sender).Parent as DockPanel;
                    var tb = dp.Children.OfType<TextBlock>().FirstOrDefault();

                    // The word is read here on the UI thread because the worker cannot touch the
                    // TextBlock; the lambda reads m_lastActiveDictKey only when it runs.
                    string entryText = tb.Text;

                    ThreadStart ts = () =>
                    {
                        if (!m_service.DeleteSpecificDictionaryEntry(m_lastActiveDictKey, entryText))
                        {
                            System.Windows.MessageBox.Show(AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                        }

                    };

                    m_ExThread = new Thread(ts);
                    m_ExThread.Start();
                }
            }

            m_mouseSender = null;
            // This rebuild runs at once on the UI thread without waiting for the delete thread.
            UpdateWindow();
        }

        #endregion


        /// <summary>
        /// Swaps the add button for cancel and shows the entry box; the cancel handler and
        /// ProfileUpdateDone restore the opposite state.
        /// </summary>
        private void ClickAddDictionaryEntry(object sender, RoutedEventArgs e)
        {
            BtnAddDictionaryEntry.Visibility = Visibility.Hidden;
            BtnCancelAddDictionaryEntry.Visibility = Visibility.Visible;
            AddDictionaryEntryBox.Visibility = Visibility.Visible;
        }

        private void ClickCancelAddDictionaryEntry(object sender, RoutedEventArgs e)
        {
            BtnAddDictionaryEntry.Visibility = Visibility.Visible;
            BtnCancelAddDictionaryEntry.Visibility = Visibility.Hidden;
            AddDictionaryEntryBox.Visibility = Visibility.Hidden;
        }

        private void ClickCreateDictionaryEntry(object sender, RoutedEventArgs e)
        {
            // Only an exactly empty string is rejected; text made of spaces passes.
            string dictionaryEntry = TxtDictionaryEntry.Text;

            //CHECK DICTIONARY ENTRY VALIDATION
            if ((dictionaryEntry == ""))
            {
                System.Windows.MessageBox.Show(AppWriter.Resources.Translations.You_must_provide_a_word);
                return;
            }

            // Checks the cached profile; if no dictionary matches the key, the duplicate check is
            // skipped and the create call still runs.
            AWDictionary m_AWDictionary = m_service.MyProfile.Dictionaries.GetDictionaryByKey(m_lastActiveDictKey);
            if ((m_AWDictionary != null) && (m_AWDictionary.Entries.Contains(TxtDictionaryEntry.Text)))
            {
                System.Windows.MessageBox.Show(AppWriter.Resources.Translations.The_word_already_exists);
                return;
            }

            #region Create Dictionary Entry

            // The form is not reset here; ProfileUpdateDone clears the text box and hides the
            // form.
            ThreadStart ts = () =>
            {
                if (!m_service.CreateSpecificDictionaryEntry(m_lastActiveDictKey, dictionaryEntry))
                {
                    System.Windows.MessageBox.Show(AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                }

            };

            m_ExThread = new Thread(ts);
            m_ExThread.Start();
            #endregion
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists once the window has loaded, so it is passed to the
            // service's ignore list here.
            m_service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
        }

        private void _service_APIRequestStart(object sender, EventArgs e)
        {
        }

        private void _service_APIRequestEnd(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the work through the dispatcher so the controls are touched on the UI thread
        /// whichever thread raises the event; Invoke blocks the raiser until the work is done. A
        /// hidden window skips the rebuild and refreshes when shown.
        /// </summary>
        private void _service_ProfileUpdateDone(object sender, EventArgs e)
        {
            BtnAddDictionaryEntry.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {

                        TxtDictionaryEntry.Text = "";
                        BtnAddDictionaryEntry.Visibility = Visibility.Visible;
                        BtnCancelAddDictionaryEntry.Visibility = Visibility.Hidden;
                        AddDictionaryEntryBox.Visibility = Visibility.Hidden;
                        if (this.Visibility == Visibility.Visible)
                            UpdateWindow();
                    }));
        }


        public void SetHeader(string Header)
        {
            AWDictWindowHeader.Text = Header;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when the window becomes visible.
            if ((bool)e.NewValue) {
                UpdateWindow();
            }
        }
    }   
}
