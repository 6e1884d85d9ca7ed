// Stand-in for the WelvoTia translation service (outside this program; 143's plug-in points at it through its ServiceUrl
// setting) on 127.0.0.1. Its client profiles are given at start ("name:source:target", all running; one alias "all"
// holds them): GET profiles, GET aliases, GET profiles/{name}/status, GET aliases/{alias}/status, POST
// profiles/{name}/launch and shutdown (the engine's new state), POST profiles/{name}/translate (each text marked with
// the target language: "[de] text"; refused with 409 unless the engine runs). A bearer token other than the one the
// service was started with is refused with 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WelvoTiaService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string apiToken;
        private readonly List<string[]> profiles;
        private readonly Dictionary<string, string> states = new Dictionary<string, string>();

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        public StandInServer(string apiToken, params string[] profiles)
        {
            this.apiToken = apiToken;
            this.profiles = profiles.Select(p => p.Split(':')).ToList();
            foreach (var p in this.profiles)
                states[p[0]] = "running";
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

        private JObject Profile(string[] p) => new JObject { ["name"] = p[0], ["source"] = p[1], ["target"] = p[2] };

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); }
            catch (Exception) { return; } // closed
            listener.BeginGetContext(OnRequest, null);
            var path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            int status = 200;
            JToken answer;
            lock (states)
            {
                var profile = path.Length > 1 && path[0] == "profiles" ? profiles.FirstOrDefault(p => p[0] == path[1]) : null;
                if (ctx.Request.Headers["Authorization"] != "Bearer " + apiToken)
                    (status, answer) = (401, "Invalid token");
                else if (path.Length == 1 && path[0] == "profiles")
                    answer = new JArray(profiles.Select(Profile));
                else if (path.Length == 1 && path[0] == "aliases")
                    answer = new JArray(new JObject { ["alias"] = "all", ["profiles"] = new JArray(profiles.Select(Profile)) });
                else if (path.Length == 3 && path[0] == "aliases" && path[2] == "status")
                    answer = new JArray(profiles.Select(p => states[p[0]]));
                else if (profile == null || path.Length != 3)
                    (status, answer) = (404, "No such call");
                else if (path[2] == "status")
                    answer = states[profile[0]];
                else if (path[2] == "launch" || path[2] == "shutdown")
                    answer = states[profile[0]] = path[2] == "launch" ? "running" : "offline";
                else if (path[2] == "translate" && states[profile[0]] != "running")
                    (status, answer) = (409, "The engine is " + states[profile[0]]);
                else if (path[2] == "translate")
                {
                    JObject body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = JObject.Parse(reader.ReadToEnd());
                    answer = new JArray(body["texts"].Select(t => "[" + profile[2] + "] " + t));
                }
                else
                    (status, answer) = (404, "No such call");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
