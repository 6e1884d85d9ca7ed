// Stand-in for Google's Cloud Translation API v2 (outside this program; 098's plug-in points at it through its
// ServiceUrl setting) on 127.0.0.1: the translate call (a form POST of key, source, target, format and q) answers the
// text marked with the target code ("[de] text"); GET .../languages?key= lists the server's languages. A key that is
// not one of the server's gets 400 with the service's error body.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace GoogleTranslateV2Service
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] keys, languages;

        /// <summary>The translate call's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        public StandInServer(string[] keys, params string[] languages)
        {
            this.keys = keys;
            this.languages = languages;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Url = "http://127.0.0.1:" + port + "/language/translate/v2";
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
            var form = ctx.Request.QueryString;
            if (ctx.Request.HttpMethod == "POST")
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            string answer;
            if (!keys.Contains(form["key"]))
            {
                ctx.Response.StatusCode = 400;
                answer = "{\n  \"error\": {\n    \"code\": 400,\n    \"message\": \"API key not valid. Please pass a valid API key.\",\n    \"status\": \"INVALID_ARGUMENT\"\n  }\n}";
            }
            else if (ctx.Request.Url.AbsolutePath.EndsWith("/languages"))
                answer = "{\n  \"data\": {\n    \"languages\": [" + string.Join(",", languages.Select(l => "{ \"language\": " + Str(l) + " }")) + "]\n  }\n}";
            else
                answer = "{\n  \"data\": {\n    \"translations\": [\n      {\n        \"translatedText\": " + Str("[" + form["target"] + "] " + form["q"]) + "\n      }\n    ]\n  }\n}";
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.ContentType = "application/json; charset=UTF-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
