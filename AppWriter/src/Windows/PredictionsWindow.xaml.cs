using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace AppWriter.Windows
{
    /// <summary>
    /// The word-prediction list. It lives on its own thread (MainWindow) and shows and hides
    /// itself as words are typed; it never takes focus from the application being written in.
    /// </summary>
    public partial class PredictionsWindow : Window
    {
        private const int
            GWL_EXSTYLE = -20,
            WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO info);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref Helpers.NativeMethods.POINT point);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct GUITHREADINFO
        {
            public int cbSize, flags;
            public IntPtr hwndActive, hwndFocus, hwndCapture, hwndMenuOwner, hwndMoveSize, hwndCaret;
            public RECT rcCaret;
        }

        private readonly AppWriterService _service;

        /// <summary>
        /// The word being typed, set by the keyboard hook's thread; results for an older word are
        /// dropped.
        /// </summary>
        private volatile string _prefix = "";

        public PredictionsWindow(AppWriterService service)
        {
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            _service = service;

            // The handle is made now so the window is non-activating from its first show: clicks
            // on a word leave the focus in the application being written in.
            var handle = new WindowInteropHelper(this).EnsureHandle();
            SetWindowLong(handle, GWL_EXSTYLE, GetWindowLong(handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);

            // The fixed place, unless the user drags it elsewhere.
            Left = SystemParameters.WorkArea.Right - Width - 20;
            Top = SystemParameters.WorkArea.Top + 100;

            _service.CurrentWordChanged += _service_CurrentWordChanged;
        }

        private void _service_CurrentWordChanged(object sender, string word)
        {
            _prefix = word;

            if (word == "" || _service.MyProfile == null || !_service.MyProfile.WordPredictions)
            {
                Dispatcher.BeginInvoke(new Action(Hide));
                return;
            }

            // The request goes to the services, so it runs off both the hook's and this window's
            // thread.
            Task.Factory.StartNew(() =>
            {
                var words = _service.GetPredictions(word);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (word == _prefix)
                    {
                        ShowPredictions(words);
                    }
                }));
            });
        }

        /// <summary>
        /// With DictionaryPredictionsVisible on, the words that come from the user's enabled
        /// dictionaries are shown in bold.
        /// </summary>
        private void ShowPredictions(List<string> words)
        {
            WordList.Children.Clear();

            if (words == null || words.Count == 0)
            {
                Hide();
                return;
            }

            var dictionaryWords = new HashSet<string>();
            if (Properties.Settings.Default.DictionaryPredictionsVisible)
            {
                dictionaryWords.UnionWith(_service.MyProfile.Dictionaries.Where(d => d.Enabled).SelectMany(d => d.Entries));
            }

            foreach (var word in words)
            {
                var button = new Button
                {
                    Content = word,
                    Focusable = false,
                    HorizontalContentAlignment = HorizontalAlignment.Left,
                    FontWeight = dictionaryWords.Contains(word) ? FontWeights.Bold : FontWeights.Normal,
                };
                button.Click += ClickWord;
                WordList.Children.Add(button);
            }

            if (!Properties.Settings.Default.PredictionsFixed)
            {
                MoveToCaret();
            }

            Show();
        }

        /// <summary>
        /// Puts the window just below the caret of the foreground window. Without a caret it stays
        /// where it is.
        /// </summary>
        private void MoveToCaret()
        {
            var info = new GUITHREADINFO();
            info.cbSize = Marshal.SizeOf(info);
            if (!GetGUIThreadInfo(0, ref info) || info.hwndCaret == IntPtr.Zero) { return; }

            var point = new Helpers.NativeMethods.POINT { X = info.rcCaret.Left, Y = info.rcCaret.Bottom };
            ClientToScreen(info.hwndCaret, ref point);

            // Screen pixels to WPF units, through the window's HwndSource, which EnsureHandle made.
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            var position = source.CompositionTarget.TransformFromDevice.Transform(new Point(point.X, point.Y));
            Left = position.X;
            Top = position.Y + 2;
        }

        /// <summary>
        /// Types the rest of the word and a space into the application that has focus; the space
        /// ends the word, so the hook's "" then hides this window.
        /// </summary>
        private void ClickWord(object sender, RoutedEventArgs e)
        {
            var word = (string)((Button)sender).Content;
            var rest = word.Substring(Math.Min(_prefix.Length, word.Length)) + " ";

            // SendKeys treats + ^ % ~ ( ) { } [ ] as commands; braces make them plain characters.
            System.Windows.Forms.SendKeys.SendWait(Regex.Replace(rest, @"[+^%~(){}\[\]]", "{$0}"));
        }

        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Hide();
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
