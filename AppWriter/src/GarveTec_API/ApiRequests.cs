using System;
using System.IO;
using System.Net;
using System.Text;
using AppWriter.Configuration;
using AppWriter.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppWriter.GarveTec_API
{
    /// <summary>
    /// Calls {ServicesUrl}/{module}/{action}. JSON answers are {"success":true,"result":..} or
    /// {"success":false,"error":"CODE"}; files come as the raw body. A failed call keeps its code for GetError.
    /// </summary>
    public class ApiRequests
    {
        private readonly AppWriterConfiguration _configuration;
        private string _error;

        public ApiRequests(AppWriterConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>The session the requests are made in (null before sign-in).</summary>
        public string SessionId { get; set; }

        public string GetError() => _error;

        public string BuildUrl(string module, string action, object parameters)
        {
            return _configuration.ServicesUrl.TrimEnd('/') + "/" + module + "/" + action + "?application=appwriter_windows&sessionId="
                + Uri.EscapeDataString(SessionId ?? "") + "&parameters=" + Uri.EscapeDataString(JsonConvert.SerializeObject(parameters ?? new object()));
        }

        public JToken Request(string module, string action, object parameters)
        {
            if (Send(module, action, parameters, null, out var json) == null) return null;
            if (json != null) return json["result"];
            Fail(module, action, "RESPONSE_INVALID");
            return null;
        }

        public byte[] RequestBytes(string module, string action, object parameters, byte[] upload = null)
        {
            return Send(module, action, parameters, upload, out _);
        }

        /// <summary>The body of a successful answer (json is set when it is JSON), else null.</summary>
        private byte[] Send(string module, string action, object parameters, byte[] upload, out JObject json)
        {
            json = null;
            Logger.Add("Request " + module + "/" + action);
            try
            {
                var request = WebRequestFactory.CreateWebRequest(BuildUrl(module, action, parameters));
                if (upload != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/octet-stream";
                    using (var stream = request.GetRequestStream()) stream.Write(upload, 0, upload.Length);
                }
                using (var response = request.GetResponse())
                {
                    var body = Read(response, out json);
                    if (json == null || (bool)json["success"]) return body;
                    Fail(module, action, (string)json["error"]);
                }
            }
            // An HTTP error status may still carry the JSON error answer.
            catch (WebException e) when (e.Response?.ContentType?.StartsWith("application/json") == true)
            {
                Read(e.Response, out json);
                Fail(module, action, (string)json["error"]);
            }
            catch (Exception e) when (e is WebException || e is JsonException || e is IOException)
            {
                Logger.Add("Error " + module + "/" + action + ": " + e.Message);
                Fail(module, action, "REQUEST_ERROR");
            }
            return null;
        }

        private static byte[] Read(WebResponse response, out JObject json)
        {
            var body = new MemoryStream();
            using (var stream = response.GetResponseStream()) stream.CopyTo(body);
            json = response.ContentType.StartsWith("application/json") ? JObject.Parse(Encoding.UTF8.GetString(body.ToArray())) : null;
            return body.ToArray();
        }

        private void Fail(string module, string action, string code)
        {
            _error = code;
            Logger.Add("Error " + module + "/" + action + ": " + code);
        }
    }
}
