// Stand-in for the iTranslate4 translation service (outside this program; 184's plug-in points at it through its
// ServiceUrl setting): the GET calls Translate, GetLanguages and GetProviders on 127.0.0.1, answered in the service's
// JSON. A translation is the request's text marked with the target code ("[de] text") on the route "r,<src>.<trg>";
// a request whose auth is not one of the server's keys gets 403 Forbidden, an unknown call 400.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace ITranslate4Service
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] keys, languages;

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        public StandInServer(string[] keys, params string[] languages)
        {
            this.keys = keys;
            this.languages = languages;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/api/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose() => listener.Close();

        private static string Str(string s) => "\"" + HttpUtility.JavaScriptStringEncode(s) + "\"";

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); }
            catch (Exception) { return; } // closed
            listener.BeginGetContext(OnRequest, null);
            var query = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
            string call = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.LastIndexOf('/') + 1), answer = null;
            if (!keys.Contains(query["auth"]))
                ctx.Response.StatusCode = 403;
            else if (call == "Translate")
                answer = "{\"dat\":[{\"text\":" + Str("[" + query["trg"] + "] " + query["dat"]) + ",\"rid\":" + Str("r," + query["src"] + "." + query["trg"]) + "}]}";
            else if (call == "GetLanguages")
                answer = "{\"src\":[" + string.Join(",", languages.Select(Str)) + "],\"trg\":[" + string.Join(",", languages.Select(Str)) + "]}";
            else if (call == "GetProviders")
                answer = "{" + string.Join(",", languages.SelectMany(s => languages.Where(t => t != s).Select(t => Str(s + "." + t) + ":" + Str("Stand-in " + s + "-" + t)))) + "}";
            else
                ctx.Response.StatusCode = 400;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
