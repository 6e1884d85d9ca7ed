// Stand-in for the QuavaFen (GalnoTro) translation service (outside this program; 106's plug-in points at it through its
// APIEndpoint setting) on 127.0.0.1: GET translation/get-templates-list lists the server's templates (name, source and
// target language), POST translation/get-templates those of the request's pair with their engines, POST
// translation/text_translate_v2 answers each text marked with the template's target language ("[de] text"). A request
// whose "token" header is not one of the server's tokens gets 401 with an error, another call 404.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;

namespace QuavaFenService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] tokens;
        private readonly (string Name, string Source, string Target)[] templates;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        /// <summary>The service's address, for the plug-in's APIEndpoint setting.</summary>
        public string Url { get; }

        /// <param name="templates">each "name:source-target", e.g. "general:en-de"</param>
        public StandInServer(string[] tokens, params string[] templates)
        {
            this.tokens = tokens;
            this.templates = templates.Select(t => t.Split(':', '-')).Select(p => (p[0], p[1], p[2])).ToArray();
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
            string call = ctx.Request.Url.AbsolutePath.TrimStart('/');
            Dictionary<string, object> request = null;
            if (ctx.Request.HttpMethod == "POST")
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    request = json.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
            object answer = null;
            if (!tokens.Contains(ctx.Request.Headers["token"]))
            {
                ctx.Response.StatusCode = 401;
                answer = new { error = "Invalid token" };
            }
            else if (call == "translation/get-templates-list")
                answer = templates.Select(t => new { template_name = t.Name, source_language = t.Source, target_language = t.Target, engines = new[] { "stand-in" } }).ToArray();
            else if (call == "translation/get-templates" && request != null)
                answer = templates.Where(t => t.Source == (string)request["source_language"] && t.Target == (string)request["target_language"])
                    .Select(t => new { template_name = t.Name, engines = new[] { "stand-in" } }).ToArray();
            else if (call == "translation/text_translate_v2" && request != null)
            {
                var template = templates.FirstOrDefault(t => t.Name == (string)request["template_name"]);
                if (template.Name == null)
                {
                    ctx.Response.StatusCode = 400;
                    answer = new { error = "Unknown template " + request["template_name"] };
                }
                else
                    answer = new { translated_text = ((IEnumerable)request["text"]).Cast<string>().Select(t => "[" + template.Target + "] " + t).ToArray(), provider = "stand-in" };
            }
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
