// Stand-in for the AGT translation service (outside this program; 189's plug-in points at it through its custom
// service URL setting): on 127.0.0.1 it answers api/service/v1.0/regions (itself as the one region),
// api/service/v1.0/languages and api/service/v1.0/translate for the API keys in its key store (X-API-KEY header; any
// other key gets 401). A translation is each source unit's text marked with the request's target language
// ("[ger] text"), in the service's snake_case JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace AGTService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ICollection<string> apiKeys;
        private readonly string[] languages;

        /// <summary>The service address, for the plug-in's custom service URL setting.</summary>
        public string Url { get; }

        /// <summary>Starts the service with its accepted API keys and the languages it serves.</summary>
        public StandInServer(ICollection<string> apiKeys, params string[] languages)
        {
            this.apiKeys = apiKeys;
            this.languages = languages;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose() => listener.Close();

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); }
            catch (Exception) { return; } // closed
            listener.BeginGetContext(OnRequest, null);
            int status = 200;
            JObject answer;
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            if (path.EndsWith("/regions"))
                answer = new JObject { ["supported_regions"] = new JArray(new JObject { ["id"] = "local", ["display_name"] = "Local", ["url"] = Url }) };
            else if (!apiKeys.Contains(ctx.Request.Headers["X-API-KEY"] ?? ""))
            {
                status = 401;
                answer = new JObject { ["detail"] = "Invalid API key." };
            }
            else if (path.EndsWith("/languages"))
                answer = new JObject { ["supported_languages"] = new JArray(languages) };
            else if (path.EndsWith("/translate") && ctx.Request.HttpMethod == "POST")
            {
                JObject request;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    request = JObject.Parse(reader.ReadToEnd());
                string target = (string)request["target_lang"];
                var units = ((JArray)request["source_units"] ?? new JArray()).Select(u => (string)u["text"]).ToList();
                answer = new JObject
                {
                    ["translations"] = new JArray(units.Select(t => new JObject { ["source_text"] = t, ["target_text"] = "[" + target + "] " + t })),
                    ["content_chars"] = units.Sum(t => t.Length),
                    ["context_chars"] = 0,
                    ["text_type"] = request["text_type"] ?? "plain",
                };
            }
            else
            {
                status = 404;
                answer = new JObject { ["detail"] = "Not found." };
            }
            byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
