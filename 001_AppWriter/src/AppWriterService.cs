// SKELETON: signatures only, to be filled with the real behaviour.
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using AppWriter.Configuration;
using AppWriter.GarveTec_API;
using AxPDFXCviewAxLib;

namespace AppWriter
{
    public class AppWriterService
    {
        public AppWriterService(AppWriterConfiguration configuration) { Configuration = configuration; }

        public AppWriterConfiguration Configuration { get; }
        public string ApplicationCulture => throw new NotImplementedException();
        public string Version => throw new NotImplementedException();
        public Dispatcher PdfThreadDispatcher { get; private set; }
        public User User { get; private set; }
        public ApiRequests ApiRequests { get; private set; }
        public Profile MyProfile { get; private set; }
        public string SelectedPDF_Url_In_IE { get; private set; }

        public static class OfflineContentManager
        {
            public static string ContentFolder => throw new NotImplementedException();
            public static List<string> OfflineVoices => throw new NotImplementedException();
            public static bool IsOffline(string language) => throw new NotImplementedException();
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
        public event EventHandler<System.Windows.Forms.HandledMouseEventArgs> MouseDown;
        public event EventHandler<System.Windows.Forms.HandledMouseEventArgs> MouseUp;

        public void Initialize() => throw new NotImplementedException();
        public void Close() => throw new NotImplementedException();
        public void SetPdfThreadDispatcher(Dispatcher dispatcher) => throw new NotImplementedException();
        public void SetPDFXChangeApp(AxCoPDFXCview viewer) => throw new NotImplementedException();
        public void AddHandleToIgnoreList(IntPtr hwnd) => throw new NotImplementedException();
        public bool ValidateSession(string sessionId) => throw new NotImplementedException();
        public bool Login(string user, string password, bool rememberMe) => throw new NotImplementedException();
        public void Logout() => throw new NotImplementedException();
        public void GetUserInfo() => throw new NotImplementedException();
        public bool ForgotUsernameOrPassword(string email, string culture) => throw new NotImplementedException();
        public List<string> GetProfiles() => throw new NotImplementedException();
        public void GetProfile(string name) => throw new NotImplementedException();
        public bool SetProfile(string cultureCode) => throw new NotImplementedException();
        public void UpdateProfile() => throw new NotImplementedException();
        public bool ToggleWordPrediction() => throw new NotImplementedException();
        public bool ToggleReadWords() => throw new NotImplementedException();
        public bool ToggleReadSentences() => throw new NotImplementedException();
        public bool ToggleWordPredictionContextIndependent() => throw new NotImplementedException();
        public bool SetReaderVoice(string id) => throw new NotImplementedException();
        public bool SetProsodyRate(int rate) => throw new NotImplementedException();
        public bool CreateSpecificDictionary(string name) => throw new NotImplementedException();
        public bool DeleteSpecificDictionary(string key) => throw new NotImplementedException();
        public void EnableOrDisableDictionary(string key, bool enabled) => throw new NotImplementedException();
        public void RenameSpecificDictionary(string key, string newName) => throw new NotImplementedException();
        public bool CreateSpecificDictionaryEntry(string key, string word) => throw new NotImplementedException();
        public bool DeleteSpecificDictionaryEntry(string key, string word) => throw new NotImplementedException();
        public bool CreateErrorType(string error, string correct) => throw new NotImplementedException();
        public bool ToggleErrorType(ErrorType errorType) => throw new NotImplementedException();
        public bool DeleteErrorType(ErrorType errorType) => throw new NotImplementedException();
        public void ReadDocument() => throw new NotImplementedException();
        public string GetSelectedText() => throw new NotImplementedException();
        public void ClearPDFURL() => throw new NotImplementedException();
        public void ReHookKeyboardHook(bool enable) => throw new NotImplementedException();
        public void ReHookMouseHook() => throw new NotImplementedException();
        public void Test() => throw new NotImplementedException();
        public bool LoginWithSession(string sessionId) => throw new NotImplementedException();
        public List<string> GetPredictions(string prefix) => throw new NotImplementedException();
        public void SetMachineId(string machineId) => throw new NotImplementedException();
        public void GetOCRRequests() => throw new NotImplementedException();
        public bool OCRForSingleFile(string language, string inPdf, string outPdf) => throw new NotImplementedException();
    }
}
