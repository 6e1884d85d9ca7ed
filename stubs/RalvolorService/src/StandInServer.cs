// Stand-in for the Ralvolor online TM service (outside this program; the Ralvolor TM plug-in reaches it through its
// ServiceUrl setting): on 127.0.0.1 it answers clientIdVerify (user_name, client_id) and translate (text, user_name,
// client_id, fuzzy_threshold, tu_num) for the accounts of its user store (user name to client id) from its own small
// memory: the units whose source scores at least the threshold against the text (word edit distance), best first, at most
// tu_num of them. An unknown account gets the service's error code, with no segments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace RalvolorService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly IDictionary<string, string> users;
        private readonly IDictionary<string, string> memory;

        /// <summary>The service address to give the plug-in's ServiceUrl setting (its calls' names follow it).</summary>
        public string Url { get; }

        /// <summary>Starts the server with its user store (user name to client id) and its memory (source to target).</summary>
        public StandInServer(IDictionary<string, string> users, IDictionary<string, string> memory)
        {
            this.users = users;
            this.memory = memory;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/v1/http/";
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
            var q = ctx.Request.QueryString;
            string user = q["user_name"] ?? "", call = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
            string body;
            if (!users.TryGetValue(user, out string clientId) || clientId != q["client_id"])
                body = "{\"error_code\":\"52003\",\"error_msg\":\"unauthorized user " + user.Replace("\"", "") + "\"}";
            else if (call == "clientIdVerify")
                body = "{\"error_code\":\"0\",\"error_msg\":\"\"}";
            else if (call == "translate")
                body = Translate(q["text"] ?? "", user, double.Parse(q["fuzzy_threshold"] ?? "0", CultureInfo.InvariantCulture),
                    int.TryParse(q["tu_num"], out int n) ? n : 3);
            else
                body = "{\"error_code\":\"54004\",\"error_msg\":\"unknown call " + call.Replace("\"", "") + "\"}";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Translate(string text, string user, double threshold, int count)
        {
            var units = memory.Select(u => new { u, fuzzy = Rate(text, u.Key) }).Where(h => h.fuzzy >= threshold)
                .OrderByDescending(h => h.fuzzy).Take(count)
                .Select(h => "{\"src\":" + Json(h.u.Key) + ",\"tgt\":" + Json(h.u.Value) + ",\"user\":" + Json(user)
                    + ",\"fuzzy\":" + h.fuzzy.ToString("0.##", CultureInfo.InvariantCulture) + "}");
            return "{\"error_code\":\"0\",\"segment\":[" + string.Join(",", units) + "]}";
        }

        /// <summary>The similarity as a 0 to 1 fraction, by word edit distance.</summary>
        private static double Rate(string a, string b)
        {
            string[] x = Words(a), y = Words(b);
            int n = Math.Max(x.Length, y.Length);
            if (n == 0) return 0;
            var d = new int[x.Length + 1, y.Length + 1];
            for (int i = 0; i <= x.Length; i++) d[i, 0] = i;
            for (int j = 0; j <= y.Length; j++) d[0, j] = j;
            for (int i = 1; i <= x.Length; i++)
                for (int j = 1; j <= y.Length; j++)
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                        d[i - 1, j - 1] + (string.Equals(x[i - 1], y[j - 1], StringComparison.OrdinalIgnoreCase) ? 0 : 1));
            return (double)(n - d[x.Length, y.Length]) / n;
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
