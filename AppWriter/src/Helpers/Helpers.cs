using System;

namespace AppWriter.Helpers
{
    public static class WebRequestFactory
    {
        public static System.Net.WebRequest CreateWebRequest(string url)
        {
            return System.Net.WebRequest.Create(url);
        }
    }

    /// <summary>
    /// The service's log of its requests and errors; the log window listens to OnLogEntryAdded.
    /// </summary>
    public static class Logger
    {
        public static event EventHandler<LogEventArgs> OnLogEntryAdded;

        public static void Add(string message)
        {
            OnLogEntryAdded?.Invoke(null, new LogEventArgs(DateTime.Now.ToString("HH:mm:ss") + " " + message));
        }
    }

    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(string message) { Message = message; }

        public string Message { get; }
    }
}

namespace AppWriter
{
    public class UserEventArgs : EventArgs { }
}

namespace AppWriter.Args
{
    public class PlaybackEventArgs : EventArgs { }
}
