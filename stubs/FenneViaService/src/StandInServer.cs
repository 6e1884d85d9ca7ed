// Stand-in for the FenneVia translation service (outside this program; 192's plug-in points at it through its ServiceUrl
// setting) on 127.0.0.1: GET languages (the languages it was started with), POST translate (each text marked with the
// target language: "[de] text") and POST memories/content (kept in Stored). translate and memories/content refuse,
// with status 401, a request whose licence key is not the one the service was started with. Answers are JSON
// {"status":..., "data":...} or {"status":..., "error":{"message":...}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace FenneViaService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string licenseKey;
        private readonly string[] languages;

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <summary>The (sentence, translation) pairs stored into memories.</summary>
        public List<string[]> Stored { get; } = new List<string[]>();

        public StandInServer(string licenseKey, params string[] languages)
        {
            this.licenseKey = licenseKey;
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
            var path = ctx.Request.Url.AbsolutePath.Trim('/');
            JObject answer;
            if (path == "languages")
                answer = Data(new JArray(languages));
            else if (ctx.Request.Headers["FenneVia-ApiKey"] != licenseKey)
                answer = Error(401, "Invalid license key");
            else
            {
                JObject body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = JObject.Parse(reader.ReadToEnd());
                if (path == "translate")
                    answer = Data(new JArray(body["q"].Select(q => new JObject { ["translation"] = "[" + body["target"] + "] " + q })));
                else if (path.StartsWith("memories/") && path.EndsWith("/content") || path == "memories/content")
                {
                    lock (Stored) Stored.Add(new[] { (string)body["sentence"], (string)body["translation"] });
                    answer = Data(null);
                }
                else
                    answer = Error(404, "No such call: " + path);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
            ctx.Response.StatusCode = (int)answer["status"];
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static JObject Data(JToken data) => new JObject { ["status"] = 200, ["data"] = data };

        private static JObject Error(int status, string message) => new JObject { ["status"] = status, ["error"] = new JObject { ["message"] = message } };
    }
}
