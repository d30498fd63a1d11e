// Stands in for the vendor's web services: answers {module}/{action}?application=..&sessionId=..&parameters={json}
// on 127.0.0.1 with {"success":true,"result":..} / {"success":false,"error":"CODE"}, or raw bytes for files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServicesStub
{
    /// <summary>
    /// A background loop accepts requests and hands each one to a pool thread. Handle reads the
    /// body, takes module/action from the path and parses the parameters query as JSON, then routes
    /// OCR, speech and UNI-Login posts to their own methods and everything else to Dispatch, under
    /// one lock guarding accounts and sessions. OCR and speech hold that lock only for their checks
    /// and the credit count, so the ocrmypdf and espeak-ng runs overlap. An ApiError returns its
    /// code, and bad casts or formats return PARAMETERS_INVALID. Anything else is logged and
    /// returns 500. A null result means the handler has already answered.
    /// </summary>
    public class Server
    {
        class ApiError : Exception { public ApiError(string code) : base(code) { } }
        class Answer { public byte[] Bytes; public string ContentType; }

        public string LatestVersion { get; set; } = "1.2.0";

        private readonly object _lock = new object();
        private readonly List<Account> _accounts;
        private readonly Dictionary<string, Account> _sessions = new Dictionary<string, Account>();
        private HttpListener _listener;

        public Server()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            _accounts = JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(Path.Combine(folder, "accounts.json")));
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => _listener.Close();

        /// <summary>For tests only: OCR credits are paid, so a user has none unless granted here.</summary>
        public void GrantOcrCredits(string username, int count)
        {
            lock (_lock) _accounts.First(a => a.Username == username).OcrTotal += count;
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var request = context.Request;
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                var parts = request.Url.AbsolutePath.Trim('/').Split('/');
                var action = parts.Length == 2 ? parts[0] + "/" + parts[1] : "";
                var sessionId = request.QueryString["sessionId"];
                JObject parameters;
                try { parameters = JObject.Parse(string.IsNullOrEmpty(request.QueryString["parameters"]) ? "{}" : request.QueryString["parameters"]); }
                catch (JsonException) { throw new ApiError("PARAMETERS_INVALID"); }

                object result;
                if (action == "ocr/page") result = Ocr(sessionId, parameters, body.ToArray());
                else if (action == "speech/speak") result = Speak(sessionId, parameters, Encoding.UTF8.GetString(body.ToArray()));
                else if (action == "unilogin/submit") result = UniLoginSubmit(Form(Encoding.UTF8.GetString(body.ToArray())), response);
                else lock (_lock) result = Dispatch(action, sessionId, parameters);

                if (result is Answer answer) Write(response, answer.Bytes, answer.ContentType);
                else if (result != null) WriteJson(response, new JObject { ["success"] = true, ["result"] = JToken.FromObject(result) });
            }
            catch (ApiError e) { WriteJson(response, new JObject { ["success"] = false, ["error"] = e.Message }); }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is ArgumentException)
            {
                WriteJson(response, new JObject { ["success"] = false, ["error"] = "PARAMETERS_INVALID" });
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
                WriteJson(response, new JObject { ["success"] = false, ["error"] = "REQUEST_ERROR" });
            }
        }

        private object Dispatch(string action, string sessionId, JObject p)
        {
            var language = (string)p["language"];
            switch (action)
            {
                case "user/login":
                    var account = _accounts.FirstOrDefault(a => a.Username == (string)p["username"] && a.Password == (string)p["password"]);
                    if (account == null) throw new ApiError("USER_LOGIN_INVALID");
                    return new { sessionId = NewSession(account) };
                case "user/validate":
                    User(sessionId);
                    return true;
                case "user/logout":
                    return _sessions.Remove(sessionId ?? "");
                case "user/forgot":
                    var email = ((string)p["email"] ?? "").Trim();
                    if (email == "") throw new ApiError("USER_EMAIL_NOT_SET");
                    if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) throw new ApiError("USER_EMAIL_INVALID");
                    if (!_accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))) throw new ApiError("USER_EMAIL_UNKNOWN");
                    return true;
                case "user/info":
                    var user = User(sessionId);
                    // Licences are not given by the stand-in: the answer never holds one.
                    return new { email = user.Email, ocrRequests = OcrRequests(user) };
                case "ocr/requests":
                    return OcrRequests(User(sessionId));
                case "profile/list":
                    User(sessionId);
                    return Languages.Voices.Keys;
                case "profile/get":
                    return Profile(sessionId, language);
                case "profile/set":
                    return SetSetting(Profile(sessionId, language), language, (string)p["name"], p["value"]);
                case "dictionary/create":
                    var profile = Profile(sessionId, language);
                    var name = ((string)p["name"] ?? "").Trim();
                    if (name == "") throw new ApiError("DICTIONARY_NAME_NOT_SET");
                    if (profile.Dictionaries.Any(d => d.Name == name)) throw new ApiError("DICTIONARY_NAME_EXISTS");
                    var created = new UserDictionary { Key = "dictionary" + ++User(sessionId).NextDictionary, Name = name, Enabled = true };
                    profile.Dictionaries.Add(created);
                    return created.Key;
                case "dictionary/rename":
                    Dictionary(sessionId, p).Name = (string)p["name"];
                    return true;
                case "dictionary/enable":
                    Dictionary(sessionId, p).Enabled = (bool)p["enabled"];
                    return true;
                case "dictionary/delete":
                    if ((string)p["key"] == "default") throw new ApiError("DICTIONARY_DEFAULT_UNDELETABLE");
                    return Profile(sessionId, language).Dictionaries.Remove(Dictionary(sessionId, p));
                case "dictionary/addentry":
                    var word = ((string)p["word"] ?? "").Trim();
                    var entries = Dictionary(sessionId, p).Entries;
                    if (word == "" || entries.Contains(word)) throw new ApiError("DICTIONARY_ENTRY_INVALID");
                    entries.Add(word);
                    return true;
                case "dictionary/removeentry":
                    if (!Dictionary(sessionId, p).Entries.Remove((string)p["word"])) throw new ApiError("DICTIONARY_ENTRY_UNKNOWN");
                    return true;
                case "dictionary/lookup":
                    return Lookup(sessionId, language, (string)p["word"] ?? "");
                case "errortype/create":
                    var types = Profile(sessionId, language);
                    if (string.IsNullOrWhiteSpace((string)p["error"]) || string.IsNullOrWhiteSpace((string)p["correct"])) throw new ApiError("ERRORTYPE_NOT_SET");
                    if (FindErrorType(types, p, true) != null) throw new ApiError("ERRORTYPE_EXISTS");
                    types.CustomErrorTypes.Add(new ErrorType { Error = (string)p["error"], Correct = (string)p["correct"] });
                    return true;
                case "errortype/toggle":
                    var toggled = ErrorType(sessionId, p, true);
                    toggled.Enabled = !toggled.Enabled;
                    return true;
                case "errortype/delete":
                    return Profile(sessionId, language).CustomErrorTypes.Remove(ErrorType(sessionId, p, false));
                case "predictions/get":
                    var prefix = (string)p["prefix"] ?? "";
                    var own = Profile(sessionId, language).Dictionaries.Where(d => d.Enabled).SelectMany(d => d.Entries);
                    return own.Concat(Languages.WordList(language))
                        .Where(w => prefix != "" && w.Length > prefix.Length && w.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        .Distinct().Take(10).ToList();
                case "offline/content":
                    if (language == null || !Languages.Voices.ContainsKey(language)) throw new ApiError("OFFLINE_LANGUAGE_INVALID");
                    var content = JsonConvert.SerializeObject(new { language, voices = Languages.Voices[language] });
                    return new Answer { Bytes = Encoding.UTF8.GetBytes(content), ContentType = "application/octet-stream" };
                case "version/latest":
                    return new { version = LatestVersion, file = "AppWriterSetup.cmd" };
                case "version/installer":
                    return new Answer { Bytes = Encoding.ASCII.GetBytes("@echo Stand-in for the installer of version " + LatestVersion + "\r\n"), ContentType = "application/octet-stream" };
                case "unilogin/page":
                    return UniLoginPage("");
                case "unilogin/done":
                    return Html("<p>Signed in.</p>");
                default:
                    throw new ApiError("ACTION_INVALID");
            }
        }

        private string NewSession(Account account)
        {
            var sessionId = Guid.NewGuid().ToString("N");
            _sessions[sessionId] = account;
            return sessionId;
        }

        private Account User(string sessionId)
        {
            if (sessionId == null || !_sessions.TryGetValue(sessionId, out var account)) throw new ApiError("SESSION_INVALID");
            return account;
        }

        private static object OcrRequests(Account user) => new { used = user.OcrUsed, total = user.OcrTotal };

        private Profile Profile(string sessionId, string language)
        {
            var user = User(sessionId);
            if (language == null || !Languages.Voices.ContainsKey(language)) throw new ApiError("PROFILE_LANGUAGE_INVALID");
            if (!user.Profiles.TryGetValue(language, out var profile)) user.Profiles[language] = profile = Languages.NewProfile(language);
            return profile;
        }

        private static Profile SetSetting(Profile profile, string language, string name, JToken value)
        {
            switch (name)
            {
                case "WordPredictions": profile.WordPredictions = (bool)value; break;
                case "WordPredictionsContextIndependent": profile.WordPredictionsContextIndependent = (bool)value; break;
                case "ReadWords": profile.ReadWords = (bool)value; break;
                case "ReadSentences": profile.ReadSentences = (bool)value; break;
                case "ReaderVoice":
                    if (!Languages.Voices[language].Contains((string)value)) throw new ApiError("PROFILE_VOICE_INVALID");
                    profile.ReaderVoice = (string)value;
                    break;
                case "ProsodyRate":
                    if ((int)value < -50 || (int)value > 50) throw new ApiError("PROFILE_RATE_INVALID");
                    profile.ProsodyRate = (int)value;
                    break;
                default: throw new ApiError("PROFILE_SETTING_INVALID");
            }
            return profile;
        }

        private UserDictionary Dictionary(string sessionId, JObject p) =>
            Profile(sessionId, (string)p["language"]).Dictionaries.FirstOrDefault(d => d.Key == (string)p["key"]) ?? throw new ApiError("DICTIONARY_UNKNOWN");

        private ErrorType ErrorType(string sessionId, JObject p, bool withDefaults) =>
            FindErrorType(Profile(sessionId, (string)p["language"]), p, withDefaults) ?? throw new ApiError("ERRORTYPE_UNKNOWN");

        private static ErrorType FindErrorType(Profile profile, JObject p, bool withDefaults)
        {
            var types = withDefaults ? profile.CustomErrorTypes.Concat(profile.DefaultErrorTypes) : profile.CustomErrorTypes;
            return types.FirstOrDefault(t => t.Error == (string)p["error"] && t.Correct == (string)p["correct"]);
        }

        private Answer Lookup(string sessionId, string language, string word)
        {
            var html = new StringBuilder("<h1>" + WebUtility.HtmlEncode(word) + "</h1>");
            var known = Languages.WordList(language).Contains(word, StringComparer.OrdinalIgnoreCase);
            html.Append("<p>" + (known ? "In the word list." : "Not in the word list.") + "</p>");
            if (sessionId != null && _sessions.ContainsKey(sessionId) && Languages.Voices.ContainsKey(language ?? ""))
                foreach (var d in Profile(sessionId, language).Dictionaries.Where(d => d.Entries.Contains(word)))
                    html.Append("<p>In your dictionary " + WebUtility.HtmlEncode(d.Name) + ".</p>");
            var start = word.Length > 3 ? word.Substring(0, 3) : word;
            var similar = Languages.WordList(language).Where(w => start != "" && w.StartsWith(start, StringComparison.OrdinalIgnoreCase) && w != word);
            html.Append("<p>Words that begin alike: " + WebUtility.HtmlEncode(string.Join(", ", similar)) + "</p>");
            return Html(html.ToString());
        }

        private Answer UniLoginPage(string error) => Html(
            (error == "" ? "" : "<p style=\"color:red\">" + error + "</p>") +
            "<form method=\"post\" action=\"submit?application=appwriter_windows\">" +
            "<p>UNI-Login user name <input name=\"username\"></p><p>Password <input name=\"password\" type=\"password\"></p>" +
            "<p><input type=\"submit\" value=\"Sign in\"></p></form>");

        private static Dictionary<string, string> Form(string body) => body.Split('&').Select(f => f.Split('='))
            .GroupBy(f => WebUtility.UrlDecode(f[0])).ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().ElementAtOrDefault(1) ?? ""));

        private object UniLoginSubmit(Dictionary<string, string> form, HttpListenerResponse response)
        {
            lock (_lock)
            {
                var account = _accounts.FirstOrDefault(a => form.TryGetValue("username", out var u) && a.Username == u && form.TryGetValue("password", out var pw) && a.Password == pw);
                if (account == null) return UniLoginPage("Wrong user name or password.");
                response.Redirect("done?sessionId=" + NewSession(account));
                response.Close();
                return null;
            }
        }

        private static Answer Html(string body) =>
            new Answer { Bytes = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>" + body + "</body></html>"), ContentType = "text/html; charset=utf-8" };

        private Answer Ocr(string sessionId, JObject p, byte[] pdf)
        {
            Account user;
            string tesseract;
            lock (_lock)
            {
                user = User(sessionId);
                if (pdf.Length == 0) throw new ApiError("OCR_FILE_EMPTY");
                if (pdf.Length < 4 || Encoding.ASCII.GetString(pdf, 0, 4) != "%PDF") throw new ApiError("OCR_FILE_TYPE_INVALID");
                if (string.IsNullOrEmpty((string)p["language"])) throw new ApiError("OCR_LANGUAGES_NOT_SET");
                if (!Languages.Tesseract.TryGetValue(Languages.Short((string)p["language"]), out tesseract)) throw new ApiError("OCR_LANGUAGES_INVALID");
                if (user.OcrUsed >= user.OcrTotal) throw new ApiError("OCR_NO_REQUESTS_AVAILABLE");
            }
            var folder = Path.Combine(Path.GetTempPath(), "ocr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllBytes(Path.Combine(folder, "in.pdf"), pdf);
                // --skip-text keeps pages that already carry text as they are.
                if (Run("ocrmypdf", "-q --skip-text -l " + tesseract + " in.pdf out.pdf", folder, null) != 0) throw new ApiError("OCR_REQUEST_ERROR");
                lock (_lock) user.OcrUsed++;
                return new Answer { Bytes = File.ReadAllBytes(Path.Combine(folder, "out.pdf")), ContentType = "application/pdf" };
            }
            finally { Directory.Delete(folder, true); }
        }

        /// <summary>The text comes as the body (or as the parameter "text").</summary>
        private Answer Speak(string sessionId, JObject p, string body)
        {
            lock (_lock) User(sessionId);
            var text = body != "" ? body : (string)p["text"];
            var voice = (string)p["voice"] ?? "";
            var rate = (int?)p["rate"] ?? 0;
            if (string.IsNullOrWhiteSpace(text)) throw new ApiError("SPEECH_TEXT_NOT_SET");
            if (!Languages.Voices.Values.Any(v => v.Contains(voice))) throw new ApiError("SPEECH_VOICE_INVALID");
            if (rate < -50 || rate > 50) throw new ApiError("SPEECH_RATE_INVALID");
            // "en_au_nicole" is espeak's "en-au"; rate -50..50 gives 100..250 words a minute.
            var espeakVoice = voice.Substring(0, voice.LastIndexOf('_')).Replace('_', '-');
            var wav = Path.GetTempFileName();
            try
            {
                if (Run("espeak-ng", "-v " + espeakVoice + " -s " + (175 + rate * 3 / 2) + " -w " + wav + " --stdin", null, text) != 0)
                    throw new ApiError("SPEECH_REQUEST_ERROR");
                return new Answer { Bytes = File.ReadAllBytes(wav), ContentType = "audio/wav" };
            }
            finally { File.Delete(wav); }
        }

        private static int Run(string program, string arguments, string folder, string input)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardInput = true, WorkingDirectory = folder ?? "" };
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(input ?? "");
                process.StandardInput.Close();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static void WriteJson(HttpListenerResponse response, JObject json) =>
            Write(response, Encoding.UTF8.GetBytes(json.ToString(Formatting.None)), "application/json; charset=utf-8");

        private static void Write(HttpListenerResponse response, byte[] bytes, string contentType)
        {
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
