// SKELETON
using System;
namespace AppWriter.Helpers
{
    public static class WebRequestFactory { public static System.Net.WebRequest CreateWebRequest(string url) => System.Net.WebRequest.Create(url); }
    public static class Logger { public static event EventHandler<LogEventArgs> OnLogEntryAdded; }
    public class LogEventArgs : EventArgs { public string Message { get; set; } }
}
namespace AppWriter { public class UserEventArgs : EventArgs { } }
namespace AppWriter.Args { public class PlaybackEventArgs : EventArgs { } }
