using System.Collections.Generic;

namespace AppWriter.GarveTec_API
{
    public class User { public AWLicenseInfo AWLicenseInfo { get; set; } public string Email { get; set; } public OCRRequests OCRRequests { get; set; } }
    public class AWLicenseInfo { public bool Expired { get; set; } public string Status { get; set; } public AWLicenseSettings Settings { get; set; } }
    public class AWLicenseSettings { public List<string> Languages { get; set; } }
    public class OCRRequests { public int Used { get; set; } public int Total { get; set; } }
    public class Profile
    {
        public bool WordPredictions { get; set; } public bool ReadWords { get; set; } public bool ReadSentences { get; set; }
        public bool WordPredictionsContextIndependent { get; set; } public int ProsodyRate { get; set; } public string ReaderVoice { get; set; }
        public AWDictionaryCollection Dictionaries { get; set; } public ErrorTypeCollection CustomErrorTypes { get; set; } public ErrorTypeCollection DefaultErrorTypes { get; set; }
    }
    public class AWDictionary { public string Key { get; set; } public string Name { get; set; } public bool Enabled { get; set; } public List<string> Entries { get; set; } }
    public class AWDictionaryCollection : List<AWDictionary> { public AWDictionary GetDictionaryByKey(string key) => Find(d => d.Key == key); }
    public class ErrorType { public string Error { get; set; } public string Correct { get; set; } public bool Enabled { get; set; } }
    public class ErrorTypeCollection : List<ErrorType> { public ErrorType GetErrorType(string error, string correct) => Find(e => e.Error == error && e.Correct == correct); }
}
