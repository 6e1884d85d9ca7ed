using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RentaZo.FenneVia.Core.Model;

namespace RentaZo.FenneVia.Core.Api
{
    /// <summary>
    /// Client of the FenneVia translation service (written from its callers: the plug-in manager, the session and the
    /// TMX import form). Every call sends the licence key and the plug-in's identity as headers and reads a JSON answer
    /// {"status":..., "data":...}; a status other than 200 is thrown as an <see cref="ApiException"/>.
    /// </summary>
    public class ServiceApi
    {
        private const string DefaultServiceUrl = "https://api.fennevia.example/";

        private readonly string pluginVersion;
        private readonly string platform;
        private readonly string platformVersion;

        public string LicenseKey { get; set; }

        /// <summary>The service's address (the plug-in's ServiceUrl setting); empty: the service's own.</summary>
        public string ServiceUrl { get; set; }

        public ServiceApi(string pluginVersion, string platform, string platformVersion)
        {
            this.pluginVersion = pluginVersion;
            this.platform = platform;
            this.platformVersion = platformVersion;
        }

        public List<string> GetLanguages()
        {
            return Send("GET", "languages", null).ToObject<List<string>>();
        }

        public Translation[] Translate(string source, string target, string[] q, string contextVector, long[] hints, string session, string mimeType)
        {
            return Send("POST", "translate", new JObject
            {
                ["source"] = source, ["target"] = target, ["q"] = new JArray(q), ["context_vector"] = contextVector,
                ["hints"] = hints == null ? null : new JArray(hints), ["session"] = session, ["mime_type"] = mimeType
            }).ToObject<Translation[]>();
        }

        public void AddOrReplaceToDefaultMemoryContent(string source, string target, string sentence, string translation, string tuid, string session)
        {
            Send("POST", "memories/content", Content(source, target, sentence, translation, tuid, session));
        }

        public void AddOrReplaceToMemoryContent(long memory, string source, string target, string sentence, string translation, string tuid, string session)
        {
            Send("POST", "memories/" + memory + "/content", Content(source, target, sentence, translation, tuid, session));
        }

        public ContextVector GetContextVectorFromString(string source, string target, string text)
        {
            return Send("POST", "context-vector", new JObject { ["source"] = source, ["targets"] = target, ["text"] = text }).ToObject<ContextVector>();
        }

        public ContextVector GetContextVectorFromFile(string source, string target, string file, bool compressed)
        {
            return Send("POST", "context-vector", new JObject { ["source"] = source, ["targets"] = target, ["content"] = Convert.ToBase64String(File.ReadAllBytes(file)),
                ["compression"] = compressed ? "gzip" : null }).ToObject<ContextVector>();
        }

        public ImportJob ImportIntoMemoryContent(long memory, string tmx, bool compressed)
        {
            return Send("POST", "memories/" + memory + "/content", new JObject { ["tmx"] = Convert.ToBase64String(File.ReadAllBytes(tmx)),
                ["compression"] = compressed ? "gzip" : null }).ToObject<ImportJob>();
        }

        public ImportJob GetImportJob(string id)
        {
            return Send("GET", "import-jobs/" + id, null).ToObject<ImportJob>();
        }

        private static JObject Content(string source, string target, string sentence, string translation, string tuid, string session)
        {
            return new JObject { ["source"] = source, ["target"] = target, ["sentence"] = sentence, ["translation"] = translation, ["tuid"] = tuid, ["session"] = session };
        }

        private JToken Send(string method, string path, JObject body)
        {
            var baseUrl = string.IsNullOrEmpty(ServiceUrl) ? DefaultServiceUrl : ServiceUrl;
            var request = (HttpWebRequest)WebRequest.Create(baseUrl.TrimEnd('/') + "/" + path);
            request.Method = method;
            request.Headers["FenneVia-ApiKey"] = LicenseKey ?? "";
            request.Headers["FenneVia-Platform"] = platform;
            request.Headers["FenneVia-PlatformVersion"] = platformVersion;
            request.Headers["FenneVia-PluginVersion"] = pluginVersion;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                request.ContentType = "application/json";
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }

            string text;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
            }
            catch (WebException e) when (e.Response != null)
            {
                using (var reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                if (!text.TrimStart().StartsWith("{"))
                    throw new ApiException((int)((HttpWebResponse)e.Response).StatusCode, e.Message);
            }

            var json = JObject.Parse(text);
            var status = (int?)json["status"] ?? 500;
            if (status != 200)
                throw new ApiException(status, (string)json["error"]?["message"] ?? ("HTTP " + status));
            return json["data"];
        }
    }

    /// <summary>A refusal or failure the service reported: its status code and message.</summary>
    public class ApiException : Exception
    {
        public int Code { get; }

        public ApiException(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}
