// Stand-in for a SYSTRAN version 8 translation server (outside this program; 015's plug-in points at it through its Url
// setting): translation/text/translate, translation/profiles and translation/supportedLanguages on 127.0.0.1, authorized
// by "Authorization: Key <API key>". A translation is each input marked with the requested target language
// ("[de] text"); the profiles and pairs are the ones the server is made with. A key the server does not know gets
// 401 with a SYSTRAN error body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace SystranServer
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> apiKeys;
        private readonly string[][] pairs;

        /// <summary>The server's address, for the plug-in's Url setting.</summary>
        public string Url { get; }

        /// <param name="pairs">The language pairs served, as { source, target } (one profile each).</param>
        public StandInServer(IEnumerable<string> apiKeys, params string[][] pairs)
        {
            this.apiKeys = new HashSet<string>(apiKeys);
            this.pairs = pairs;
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
            int status = 200;
            object answer;
            string auth = ctx.Request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Key ") || !apiKeys.Contains(auth.Substring(4)))
            {
                status = 401;
                answer = new { error = new { message = "Invalid API key" } };
            }
            else
            {
                switch (ctx.Request.Url.AbsolutePath)
                {
                    case "/translation/text/translate":
                        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        var form = HttpUtility.ParseQueryString(body);
                        answer = new { outputs = (form.GetValues("input") ?? new string[0]).Select(i => new { output = "[" + form["target"] + "] " + i }).ToArray() };
                        break;
                    case "/translation/profiles":
                        answer = new { profiles = pairs.Select(p => new { id = p[0] + p[1], name = "General " + p[0] + "-" + p[1], source = p[0], target = p[1] }).ToArray() };
                        break;
                    case "/translation/supportedLanguages":
                        answer = new { languagePairs = pairs.Select(p => new { source = p[0], target = p[1] }).ToArray() };
                        break;
                    default:
                        status = 404;
                        answer = new { error = new { message = "Unknown route " + ctx.Request.Url.AbsolutePath } };
                        break;
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
