// Stand-in for the Mirai (COTOHA) translation service (outside this program; 084's plug-in points at it through its
// Url setting): the translate call on 127.0.0.1, a JSON POST of {key, from, to, profile, texts}. The answer's
// translations are the texts marked with the target language ("[en] text"); a key that is not one of the server's gets
// 401 with {"error": ...}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;

namespace MiraiTranslatorService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] keys;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        /// <summary>The translate call's address, for the plug-in's Url setting.</summary>
        public string Url { get; }

        public StandInServer(params string[] keys)
        {
            this.keys = keys;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Url = "http://127.0.0.1:" + port + "/translate";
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
            Dictionary<string, object> request;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                request = json.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
            object answer;
            if (!keys.Contains(request["key"] as string))
            {
                ctx.Response.StatusCode = 401;
                answer = new { error = "invalid API key" };
            }
            else
                answer = new { translations = ((IEnumerable)request["texts"]).Cast<string>().Select(t => "[" + request["to"] + "] " + t).ToArray() };
            byte[] bytes = Encoding.UTF8.GetBytes(json.Serialize(answer));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
