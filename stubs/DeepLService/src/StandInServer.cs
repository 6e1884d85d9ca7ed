// Stand-in for the DeepL API v2 (outside this program; 093's plug-in points at it through its ServiceUrl setting) on
// 127.0.0.1: POST translate (JSON) answers each text marked with the target code ("[DE] text"); GET languages lists the
// server's languages (as source, or as target with English by variant); GET glossaries and glossary-language-pairs
// answer none. A request whose "DeepL-Auth-Key" is not one of the server's keys gets 403, another call 404.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;

namespace DeepLService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] keys, languages;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        /// <summary>The API's address (ending in "/"), for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        public StandInServer(string[] keys, params string[] languages)
        {
            this.keys = keys;
            this.languages = languages;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/v2/";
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
            string call = ctx.Request.Url.AbsolutePath.Substring("/v2/".Length);
            object answer = null;
            if (!keys.Any(k => ctx.Request.Headers["Authorization"] == "DeepL-Auth-Key " + k))
            {
                ctx.Response.StatusCode = 403;
                answer = new { message = "Wrong auth key" };
            }
            else if (call == "translate" && ctx.Request.HttpMethod == "POST")
            {
                Dictionary<string, object> request;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    request = json.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
                string target = (string)request["target_lang"];
                answer = new { translations = ((IEnumerable)request["text"]).Cast<string>().Select(t => new { detected_source_language = languages[0], text = "[" + target + "] " + t }).ToArray() };
            }
            else if (call == "languages")
                answer = languages.SelectMany(l => ctx.Request.QueryString["type"] == "target" && l == "EN" ? new[] { "EN-GB", "EN-US" } : new[] { l })
                    .Select(l => new { language = l, name = l, supports_formality = false }).ToArray();
            else if (call == "glossaries")
                answer = new { glossaries = new object[0] };
            else if (call == "glossary-language-pairs")
                answer = new { supported_languages = new object[0] };
            else
                ctx.Response.StatusCode = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : json.Serialize(answer));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
