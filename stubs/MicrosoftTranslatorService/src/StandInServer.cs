// Stand-in for the Microsoft Translator Text API v3 (outside this program; 194's plug-in points at it through its
// CustomEndpoint setting): POST /translate?api-version=3.0&from=..&to=.. on 127.0.0.1 with a JSON array of {"Text"}.
// Each translation is its text marked with the target code ("[de] text"); a subscription key that is not one of the
// server's gets 401 with the service's error body, another call 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;

namespace MicrosoftTranslatorService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] keys;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        /// <summary>The endpoint, for the plug-in's CustomEndpoint setting.</summary>
        public string Url { get; }

        public StandInServer(params string[] keys)
        {
            this.keys = keys;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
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
            object answer;
            if (!keys.Contains(ctx.Request.Headers["Ocp-Apim-Subscription-Key"]))
            {
                ctx.Response.StatusCode = 401;
                answer = new { error = new { code = 401000, message = "The request is not authorized because credentials are missing or invalid." } };
            }
            else if (ctx.Request.HttpMethod != "POST" || ctx.Request.Url.AbsolutePath != "/translate")
            {
                ctx.Response.StatusCode = 404;
                answer = new { error = new { code = 404000, message = "The requested resource was not found." } };
            }
            else
            {
                string to = ctx.Request.QueryString["to"];
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                answer = json.Deserialize<List<Dictionary<string, string>>>(body)
                    .Select(t => new { translations = new[] { new { text = "[" + to + "] " + t["Text"], to } } }).ToList();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(json.Serialize(answer));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
