// Stand-in for the Tortalia (EvraDor) translation service (outside this program; 244's service client points at it
// through the general settings' ServiceUrl) on 127.0.0.1: GET engines (its engines: {"data": [{id, uuid, group_id, name,
// source_language, target_language}], "meta": {}}) and POST engines/{id}/translate ({"texts": [...]}: {"data":
// [{"text": ...}]}, each text marked with the engine's target language, "[de] text"). A bearer token other than the API
// key it was started with gets 401, an unknown engine 404, each with {"error": message}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TortaliaService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string apiKey;
        private readonly string[][] engines;

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <param name="engines">Each engine: id, name, source and target language (two-letter codes).</param>
        public StandInServer(string apiKey, params string[][] engines)
        {
            this.apiKey = apiKey;
            this.engines = engines;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/v1/";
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
            var path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/').Skip(1).ToArray(); // after "v1"
            int status = 200;
            JObject answer;
            if (ctx.Request.Headers["Authorization"] != "Bearer " + apiKey)
                answer = Error(401, "Invalid API key", out status);
            else if (path.Length == 1 && path[0] == "engines")
                answer = new JObject
                {
                    ["data"] = new JArray(engines.Select(e => new JObject { ["id"] = int.Parse(e[0]), ["uuid"] = "engine-" + e[0], ["group_id"] = 1,
                        ["name"] = e[1], ["source_language"] = e[2], ["target_language"] = e[3] })),
                    ["meta"] = new JObject()
                };
            else if (path.Length == 3 && path[0] == "engines" && path[2] == "translate" && ctx.Request.HttpMethod == "POST")
            {
                var engine = engines.FirstOrDefault(e => e[0] == path[1]);
                JObject body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = JObject.Parse(reader.ReadToEnd());
                answer = engine == null ? Error(404, "No such engine: " + path[1], out status)
                    : new JObject { ["data"] = new JArray(body["texts"].Select(t => new JObject { ["text"] = "[" + engine[3] + "] " + t })) };
            }
            else
                answer = Error(404, "No such call: " + string.Join("/", path), out status);
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static JObject Error(int code, string message, out int status)
        {
            status = code;
            return new JObject { ["error"] = message };
        }
    }
}
