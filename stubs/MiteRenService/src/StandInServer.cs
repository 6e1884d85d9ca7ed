// Stand-in for the MiteRen (Talrelor) translation service (outside this program; 020's service client points at it
// through the general settings' ServiceUrl) on 127.0.0.1: GET v2/rentazo_lang_codes/ (its code table: the program's
// language codes to its own, and its languages), POST v2/verify_credentials/ (status OK for its account's credential
// and user name, with its languages; NG else), GET customer/check_user_qualification/<credential> (OK while the
// account has characters of its quota left; NG else) and POST v2/ (each input marked with the target code, "[de] text",
// counted against the quota; 401 for a credential not its account's). Answers are JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace MiteRenService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string credential, userName;
        private readonly Dictionary<string, string> codes;
        private int quotaLeft;

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <summary>The texts it translated.</summary>
        public List<string> Translated { get; } = new List<string>();

        /// <param name="codes">Pairs of a program language code and the service's code for it ("eng", "en").</param>
        public StandInServer(string credential, string userName, int quota, params string[] codes)
        {
            this.credential = credential;
            this.userName = userName;
            quotaLeft = quota;
            this.codes = new Dictionary<string, string>();
            for (int i = 0; i + 1 < codes.Length; i += 2)
                this.codes[codes[i]] = codes[i + 1];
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
            var form = HttpUtility.ParseQueryString(ctx.Request.HttpMethod == "POST" ? new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd() : "");
            int status = 200;
            JObject answer;
            lock (codes)
            {
                var languages = new JArray(codes.Values.Distinct().Select(c => new JObject { ["language"] = c, ["name"] = c }));
                if (path == "v2/rentazo_lang_codes")
                    answer = new JObject
                    {
                        ["rentazo_alexa_lang_code_dict"] = JObject.FromObject(codes),
                        ["supported_languages"] = JObject.FromObject(codes.Values.Distinct().ToDictionary(c => c, c => c))
                    };
                else if (path == "v2/verify_credentials")
                    answer = form["credential"] == credential && (form["username"] ?? "") == userName
                        ? new JObject { ["status"] = "OK", ["supported_languages"] = languages }
                        : new JObject { ["status"] = "NG", ["message"] = "Invalid credential" };
                else if (path.StartsWith("customer/check_user_qualification/"))
                    answer = new JObject { ["status"] = path.Substring(path.LastIndexOf('/') + 1) == credential && quotaLeft > 0 ? "OK" : "NG" };
                else if (path == "v2" && ctx.Request.HttpMethod == "POST")
                {
                    if (form["credential"] != credential)
                    {
                        status = 401;
                        answer = new JObject { ["status"] = "NG", ["message"] = "Invalid credential" };
                    }
                    else
                    {
                        var inputs = form.GetValues("input") ?? new string[0];
                        Translated.AddRange(inputs);
                        quotaLeft -= inputs.Sum(i => i.Length);
                        var targets = inputs.Select(i => "[" + form["to"] + "] " + i).ToArray();
                        answer = new JObject { ["translation"] = new JObject { ["translation"] = new JObject {
                            ["target_text"] = targets.Length == 1 ? (JToken)targets[0] : new JArray(targets) } } };
                    }
                }
                else
                {
                    status = 404;
                    answer = new JObject { ["status"] = "NG", ["message"] = "No such call: " + path };
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
