// Stand-in for the TAUS Data API (outside this program; the TAUS plug-in reaches it through its ServiceUrl setting): on
// 127.0.0.1 it answers the segment search (GET <url>/segment.json with source_lang, target_lang, limit, auth_username,
// auth_password and q) for the accounts of its user store (others get 401) from its own small store of units: the units of
// the language pair whose source shares a word with q, at most limit of them, as the API's JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TAUSDataService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly IDictionary<string, string> users;
        private readonly IList<string[]> units;

        /// <summary>The API address to give the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <summary>
        /// Starts the server with its user store (user name to password) and its units (source language, target language,
        /// source, target, provider), in the API's language codes (en-US, de-DE, ...).
        /// </summary>
        public StandInServer(IDictionary<string, string> users, IList<string[]> units)
        {
            this.users = users;
            this.units = units;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/api";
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
            var q = ctx.Request.QueryString;
            int status = 200;
            string body;
            if (!ctx.Request.Url.AbsolutePath.EndsWith("/segment.json"))
            {
                status = 404;
                body = "{\"status\":404,\"reason\":\"Not found\"}";
            }
            else if (!users.TryGetValue(q["auth_username"] ?? "", out string password) || password != q["auth_password"])
            {
                status = 401;
                body = "{\"status\":401,\"reason\":\"Unauthorized\"}";
            }
            else
                body = Search(q["source_lang"], q["target_lang"], q["q"] ?? "", int.TryParse(q["limit"], out int limit) ? limit : 5);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Search(string srcLang, string trgLang, string text, int limit)
        {
            var words = new HashSet<string>(Words(text), StringComparer.OrdinalIgnoreCase);
            var found = units.Where(u => u[0] == srcLang && u[1] == trgLang && Words(u[2]).Any(words.Contains)).Take(limit)
                .Select((u, i) => "{\"source\":" + Json(u[2]) + ",\"target\":" + Json(u[3]) + ",\"provider\":{\"name\":" + Json(u[4]) + "}"
                    + ",\"industry\":{\"id\":" + (i + 1) + ",\"name\":\"Industry " + (i + 1) + "\"},\"content_type\":{\"id\":" + (i + 1)
                    + ",\"name\":\"Content " + (i + 1) + "\"},\"product\":{\"name\":\"Product " + (i + 1) + "\"}}");
            return "{\"status\":200,\"reason\":\"OK\",\"segment\":[" + string.Join(",", found) + "]}";
        }

        private static string[] Words(string s) => s.Split(new[] { ' ', '.', ',', '!', '?' }, StringSplitOptions.RemoveEmptyEntries);

        private static string Json(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
                sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            return sb.Append('"').ToString();
        }
    }
}
