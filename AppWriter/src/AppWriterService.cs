using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using AppWriter.Configuration;
using AppWriter.GarveTec_API;
using AppWriter.Helpers;
using AxPDFXCviewAxLib;
using Newtonsoft.Json.Linq;
using static AppWriter.Helpers.NativeMethods;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AppWriter.Tests")]

namespace AppWriter
{
    /// <summary>
    /// The session with the services (user, profile, dictionaries, error types, OCR), reading aloud, and the global
    /// mouse and keyboard hooks. The hooks and reading the selection are Win32 and run only on Windows.
    /// </summary>
    public class AppWriterService
    {
        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private readonly HashSet<IntPtr> _ignoredHandles = new HashSet<IntPtr>();
        private readonly object _playerLock = new object();
        private readonly StringBuilder _word = new StringBuilder();
        private readonly StringBuilder _sentence = new StringBuilder();
        private Dispatcher _uiDispatcher;
        private HookProc _mouseProc, _keyboardProc;
        private IntPtr _mouseHook, _keyboardHook;
        private SoundPlayer _player;
        private string _language;
        private bool _forgetSessionOnClose;

        public AppWriterService(AppWriterConfiguration configuration)
        {
            Configuration = configuration;
            ApiRequests = new ApiRequests(configuration);
        }

        public AppWriterConfiguration Configuration { get; }
        public string ApplicationCulture => string.IsNullOrEmpty(Configuration.CultureCode) ? Configuration.ProfileName : Configuration.CultureCode;
        public string Version => GetType().Assembly.GetName().Version.ToString(3);
        public Dispatcher PdfThreadDispatcher { get; private set; }
        public User User { get; private set; }
        public ApiRequests ApiRequests { get; private set; }
        public Profile MyProfile { get; private set; }
        public string SelectedPDF_Url_In_IE { get; private set; }
        private AxCoPDFXCview PDFXChangeApp { get; set; }

        /// <summary>
        /// Offline content files ({language}.json, listing the language's voices) kept by the download window.
        /// </summary>
        public static class OfflineContentManager
        {
            public static string ContentFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Solleria", "AppWriter", "Offline");

            public static List<string> OfflineVoices => !Directory.Exists(ContentFolder) ? new List<string>() :
                Directory.GetFiles(ContentFolder, "*.json").SelectMany(f => JObject.Parse(File.ReadAllText(f))["voices"].ToObject<List<string>>()).ToList();

            public static bool IsOffline(string language) => File.Exists(Path.Combine(ContentFolder, language + ".json"));
        }

        public event EventHandler<UserEventArgs> LoggedIn;
        public event EventHandler<string> CurrentWordChanged;
        public event EventHandler LoggedOut;
        public event EventHandler ProfileUpdateDone;
        public event EventHandler APIRequestStart;
        public event EventHandler APIRequestEnd;
        public event EventHandler<Args.PlaybackEventArgs> PlaybackStarted;
        public event EventHandler<EventArgs> PlaybackLoading;
        public event EventHandler<EventArgs> PlaybackStopped;
        public event EventHandler<HandledMouseEventArgs> MouseDown;
        public event EventHandler<HandledMouseEventArgs> MouseUp;

        /// <summary>Runs on the UI thread: the hooks call back on it, and MouseDown/MouseUp are raised there.</summary>
        public void Initialize()
        {
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            ReHookMouseHook();
            ReHookKeyboardHook(false);
            Logger.Add("AppWriter " + Version + " initialized");
        }

        public void Close()
        {
            StopPlayback();
            Unhook(ref _mouseHook);
            Unhook(ref _keyboardHook);
            // A session not remembered lasts only while the program runs.
            if (_forgetSessionOnClose) Configuration.SessionId = "";
        }

        public void SetPdfThreadDispatcher(Dispatcher dispatcher) => PdfThreadDispatcher = dispatcher;

        public void SetPDFXChangeApp(AxCoPDFXCview viewer) => PDFXChangeApp = viewer;

        public void AddHandleToIgnoreList(IntPtr hwnd)
        {
            lock (_ignoredHandles) _ignoredHandles.Add(hwnd);
        }

        #region Session and user
        public bool ValidateSession(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId)) return false;
            var previous = ApiRequests.SessionId;
            ApiRequests.SessionId = sessionId;
            if (Api("user", "validate", null) != null) return true;
            ApiRequests.SessionId = previous;
            return false;
        }

        public bool Login(string user, string password, bool rememberMe)
        {
            var result = Api("user", "login", new { username = user, password });
            if (result == null) return false;
            SignedIn((string)result["sessionId"], rememberMe);
            return true;
        }

        /// <summary>Signs in with a session made elsewhere (UNI-Login).</summary>
        public bool LoginWithSession(string sessionId)
        {
            if (!ValidateSession(sessionId)) return false;
            SignedIn(sessionId, false);
            return true;
        }

        private void SignedIn(string sessionId, bool rememberMe)
        {
            ApiRequests.SessionId = sessionId;
            Configuration.SessionId = sessionId;
            _forgetSessionOnClose = !rememberMe;
            GetUserInfo();
            LoggedIn?.Invoke(this, new UserEventArgs());
        }

        public void Logout()
        {
            Api("user", "logout", null);
            ApiRequests.SessionId = null;
            Configuration.SessionId = "";
            MyProfile = null;
            LoggedOut?.Invoke(this, EventArgs.Empty);
        }

        public void GetUserInfo()
        {
            User = Api("user", "info", null)?.ToObject<User>() ?? new User();
        }

        public bool ForgotUsernameOrPassword(string email, string culture) => Api("user", "forgot", new { email, culture }) != null;

        public void SetMachineId(string machineId) => Configuration.MachineId = machineId;

        public void GetOCRRequests()
        {
            var result = Api("ocr", "requests", null);
            if (result == null) return;
            if (User == null) User = new User();
            User.OCRRequests = result.ToObject<OCRRequests>();
        }

        /// <summary>Sends one page to OCR and writes the answer to outPdf; on failure GetError tells why.</summary>
        public bool OCRForSingleFile(string language, string inPdf, string outPdf)
        {
            var pdf = ApiBytes("ocr", "page", new { language }, File.ReadAllBytes(inPdf));
            if (pdf == null) return false;
            File.WriteAllBytes(outPdf, pdf);
            return true;
        }
        #endregion

        #region Profile
        public List<string> GetProfiles() => Api("profile", "list", null)?.ToObject<List<string>>() ?? new List<string>();

        public void GetProfile(string name) => LoadProfile(name);

        public bool SetProfile(string cultureCode)
        {
            if (!LoadProfile(cultureCode)) return false;
            Configuration.ProfileName = cultureCode;
            return true;
        }

        /// <summary>Reloads MyProfile; it raises no ProfileUpdateDone, whose handlers call it.</summary>
        public void UpdateProfile() => LoadProfile(_language ?? Configuration.ProfileName);

        private bool LoadProfile(string language)
        {
            var result = Api("profile", "get", new { language });
            if (result == null) return false;
            MyProfile = result.ToObject<Profile>();
            _language = language;
            return true;
        }

        public bool ToggleWordPrediction() => SetSetting("WordPredictions", !MyProfile.WordPredictions);
        public bool ToggleReadWords() => SetSetting("ReadWords", !MyProfile.ReadWords);
        public bool ToggleReadSentences() => SetSetting("ReadSentences", !MyProfile.ReadSentences);
        public bool ToggleWordPredictionContextIndependent() => SetSetting("WordPredictionsContextIndependent", !MyProfile.WordPredictionsContextIndependent);
        public bool SetReaderVoice(string id) => SetSetting("ReaderVoice", id);
        public bool SetProsodyRate(int rate) => SetSetting("ProsodyRate", rate);

        private bool SetSetting(string name, object value)
        {
            var result = Api("profile", "set", new { language = _language, name, value });
            if (result == null) return false;
            MyProfile = result.ToObject<Profile>();
            return true;
        }

        public bool CreateSpecificDictionary(string name) => Api("dictionary", "create", new { language = _language, name }) != null;
        public bool DeleteSpecificDictionary(string key) => Api("dictionary", "delete", new { language = _language, key }) != null;
        public void EnableOrDisableDictionary(string key, bool enabled) => Api("dictionary", "enable", new { language = _language, key, enabled });
        public void RenameSpecificDictionary(string key, string newName) => Api("dictionary", "rename", new { language = _language, key, name = newName });

        public bool CreateSpecificDictionaryEntry(string key, string word) => ProfileChanged(Api("dictionary", "addentry", new { language = _language, key, word }));
        public bool DeleteSpecificDictionaryEntry(string key, string word) => ProfileChanged(Api("dictionary", "removeentry", new { language = _language, key, word }));
        public bool CreateErrorType(string error, string correct) => ProfileChanged(Api("errortype", "create", new { language = _language, error, correct }));
        public bool ToggleErrorType(ErrorType errorType) => ProfileChanged(Api("errortype", "toggle", new { language = _language, error = errorType.Error, correct = errorType.Correct }));
        public bool DeleteErrorType(ErrorType errorType) => ProfileChanged(Api("errortype", "delete", new { language = _language, error = errorType.Error, correct = errorType.Correct }));

        private bool ProfileChanged(JToken result)
        {
            if (result == null) return false;
            UpdateProfile();
            ProfileUpdateDone?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Words that start with the prefix, from the user's enabled dictionaries and the language's word list.</summary>
        public List<string> GetPredictions(string prefix)
        {
            var parameters = new { language = _language ?? Configuration.ProfileName, prefix, contextIndependent = MyProfile?.WordPredictionsContextIndependent ?? false };
            return Api("predictions", "get", parameters)?.ToObject<List<string>>() ?? new List<string>();
        }
        #endregion

        #region Reading aloud
        /// <summary>Reads the foreground window's selection aloud: PlaybackLoading, PlaybackStarted, PlaybackStopped.</summary>
        public void ReadDocument()
        {
            // Set before returning: the toolbar reads it right after this call.
            if (IsWindows) SelectedPDF_Url_In_IE = InternetExplorerPdfUrl(GetForegroundWindow());
            new Thread(() => ReadText(GetSelectedText())) { IsBackground = true }.Start();
        }

        private void ReadText(string text)
        {
            StopPlayback();
            if (!string.IsNullOrWhiteSpace(text))
            {
                PlaybackLoading?.Invoke(this, EventArgs.Empty);
                var wav = GetSpeech(text);
                if (wav != null)
                {
                    var player = new SoundPlayer(new MemoryStream(wav));
                    lock (_playerLock) _player = player;
                    PlaybackStarted?.Invoke(this, new Args.PlaybackEventArgs());
                    // Returns at the end, or when StopPlayback stops the sound.
                    player.PlaySync();
                    lock (_playerLock) if (_player == player) _player = null;
                }
            }
            PlaybackStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The WAV of the text (sent as the body, as it may be long) in the profile's voice and speech rate.</summary>
        internal byte[] GetSpeech(string text) =>
            ApiBytes("speech", "speak", new { voice = MyProfile?.ReaderVoice, rate = MyProfile?.ProsodyRate ?? 0 }, Encoding.UTF8.GetBytes(text));

        private void StopPlayback()
        {
            lock (_playerLock)
            {
                _player?.Stop();
                _player = null;
            }
        }

        /// <summary>Copies the foreground window's selection through the clipboard (Windows only; null otherwise).</summary>
        public string GetSelectedText()
        {
            if (!IsWindows) return null;
            var window = GetForegroundWindow();
            if (IsIgnored(window)) return null;
            string text = null;
            // The clipboard needs an STA thread; callers are pool threads.
            var thread = new Thread(() =>
            {
                var saved = Clipboard.ContainsText() ? Clipboard.GetText() : null;
                Clipboard.Clear();
                keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                keybd_event((byte)'C', 0, 0, UIntPtr.Zero);
                keybd_event((byte)'C', 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                for (var i = 0; i < 20 && !Clipboard.ContainsText(); i++) Thread.Sleep(25);
                text = Clipboard.ContainsText() ? Clipboard.GetText() : null;
                if (saved != null) Clipboard.SetText(saved);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return text;
        }

        /// <summary>The address shown by an Internet Explorer window when it holds a PDF, else null.</summary>
        private static string InternetExplorerPdfUrl(IntPtr window)
        {
            var className = new StringBuilder(64);
            GetClassName(window, className, className.Capacity);
            if (className.ToString() != "IEFrame") return null;
            try
            {
                // Shell.Application's Windows() lists the Explorer and Internet Explorer windows with their HWND and address.
                var shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                var windows = (System.Collections.IEnumerable)shell.GetType().InvokeMember("Windows", BindingFlags.InvokeMethod, null, shell, null);
                foreach (var w in windows)
                {
                    var hwnd = Convert.ToInt64(w.GetType().InvokeMember("HWND", BindingFlags.GetProperty, null, w, null));
                    var url = (string)w.GetType().InvokeMember("LocationURL", BindingFlags.GetProperty, null, w, null);
                    if (new IntPtr(hwnd) == window && url.ToLowerInvariant().Contains(".pdf")) return url;
                }
            }
            catch (COMException) { }
            return null;
        }

        public void ClearPDFURL() => SelectedPDF_Url_In_IE = null;
        #endregion

        #region Hooks (Windows only)
        public void ReHookMouseHook()
        {
            Unhook(ref _mouseHook);
            if (!IsWindows) return;
            _mouseProc = _mouseProc ?? MouseHookProc;
            _mouseHook = SetWindowsHookEx(WH_MOUSE_LL, _mouseProc, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
            Logger.Add("Mouse hook " + (_mouseHook == IntPtr.Zero ? "failed" : "set"));
        }

        /// <summary>Sets the keyboard hook again; the word and sentence being typed are kept only if asked.</summary>
        public void ReHookKeyboardHook(bool keepTypedText)
        {
            Unhook(ref _keyboardHook);
            if (!keepTypedText)
            {
                _word.Clear();
                _sentence.Clear();
            }
            if (!IsWindows) return;
            _keyboardProc = _keyboardProc ?? KeyboardHookProc;
            _keyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, _keyboardProc, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
            Logger.Add("Keyboard hook " + (_keyboardHook == IntPtr.Zero ? "failed" : "set"));
        }

        private static void Unhook(ref IntPtr hook)
        {
            if (hook != IntPtr.Zero) UnhookWindowsHookEx(hook);
            hook = IntPtr.Zero;
        }

        /// <summary>Admin check: writes the state of the session, hooks and profile to the log.</summary>
        public void Test()
        {
            Logger.Add("Test: session " + (ValidateSession(ApiRequests.SessionId) ? "valid" : "invalid") + ", mouse hook " + (_mouseHook != IntPtr.Zero)
                + ", keyboard hook " + (_keyboardHook != IntPtr.Zero) + ", ignored windows " + _ignoredHandles.Count + ", profile " + _language
                + ", viewer " + (PDFXChangeApp != null) + ", offline voices " + OfflineContentManager.OfflineVoices.Count);
        }

        private bool IsIgnored(IntPtr window)
        {
            lock (_ignoredHandles) return _ignoredHandles.Contains(window) || _ignoredHandles.Contains(GetAncestor(window, GA_ROOT));
        }

        /// <summary>
        /// Every press stops the playback; presses and releases are reported on the UI thread (where the hook runs),
        /// MouseDown before the playback stops so the toolbar still sees it playing.
        /// </summary>
        private IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            var message = wParam.ToInt32();
            var button = message == WM_LBUTTONDOWN || message == WM_LBUTTONUP ? MouseButtons.Left
                : message == WM_RBUTTONDOWN || message == WM_RBUTTONUP ? MouseButtons.Right
                : message == WM_MBUTTONDOWN || message == WM_MBUTTONUP ? MouseButtons.Middle : MouseButtons.None;
            if (nCode >= 0 && button != MouseButtons.None)
            {
                var data = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
                var down = message == WM_LBUTTONDOWN || message == WM_RBUTTONDOWN || message == WM_MBUTTONDOWN;
                var args = new HandledMouseEventArgs(button, 1, data.pt.X, data.pt.Y, 0);
                OnUiThread(() => (down ? MouseDown : MouseUp)?.Invoke(this, args));
                if (down) StopPlayback();
            }
            return CallNextHookEx(_mouseHook, nCode, wParam, lParam);
        }

        private void OnUiThread(Action action)
        {
            if (_uiDispatcher == null || _uiDispatcher.CheckAccess()) action();
            else _uiDispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        /// <summary>Follows the word typed outside AppWriter's own windows; finished words and sentences are read aloud if the profile says so.</summary>
        private IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            var message = wParam.ToInt32();
            if (nCode >= 0 && (message == WM_KEYDOWN || message == WM_SYSKEYDOWN) && !IsIgnored(GetForegroundWindow()))
            {
                var data = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));
                // Shortcuts (also this program's copy of the selection) are no typing; a predicted word it types is.
                if (GetAsyncKeyState(VK_CONTROL) >= 0 && GetAsyncKeyState(VK_MENU) >= 0)
                    TypedKey(data.vkCode, data.scanCode);
            }
            return CallNextHookEx(_keyboardHook, nCode, wParam, lParam);
        }

        private void TypedKey(uint key, uint scanCode)
        {
            if (key == VK_BACK)
            {
                if (_word.Length > 0) _word.Length--;
                CurrentWordChanged?.Invoke(this, _word.ToString());
                return;
            }
            var state = new byte[256];
            state[VK_SHIFT] = (byte)(GetAsyncKeyState(VK_SHIFT) < 0 ? 0x80 : 0);
            state[VK_CAPITAL] = (byte)(GetKeyState(VK_CAPITAL) & 1);
            var typed = new StringBuilder(4);
            // Flag 4 leaves the keyboard state (dead keys) of the typing application alone.
            if (ToUnicode(key, scanCode, state, typed, typed.Capacity, 4) != 1) return;
            var c = typed[0];
            if (char.IsLetterOrDigit(c) || c == '\'' || c == '-')
            {
                _word.Append(c);
                CurrentWordChanged?.Invoke(this, _word.ToString());
                return;
            }
            var word = _word.ToString();
            _word.Clear();
            _sentence.Append(word).Append(char.IsWhiteSpace(c) ? ' ' : c);
            CurrentWordChanged?.Invoke(this, "");
            var sentence = ".!?\r".IndexOf(c) >= 0 ? _sentence.ToString().Trim() : null;
            if (sentence != null) _sentence.Clear();
            var profile = MyProfile;
            if (profile == null) return;
            if (sentence != null && profile.ReadSentences && sentence.Any(char.IsLetterOrDigit)) Read(sentence);
            else if (word != "" && profile.ReadWords) Read(word);
        }

        private void Read(string text) => new Thread(() => ReadText(text)) { IsBackground = true }.Start();
        #endregion

        private JToken Api(string module, string action, object parameters)
        {
            APIRequestStart?.Invoke(this, EventArgs.Empty);
            try { return ApiRequests.Request(module, action, parameters); }
            finally { APIRequestEnd?.Invoke(this, EventArgs.Empty); }
        }

        private byte[] ApiBytes(string module, string action, object parameters, byte[] upload = null)
        {
            APIRequestStart?.Invoke(this, EventArgs.Empty);
            try { return ApiRequests.RequestBytes(module, action, parameters, upload); }
            finally { APIRequestEnd?.Invoke(this, EventArgs.Empty); }
        }
    }
}
