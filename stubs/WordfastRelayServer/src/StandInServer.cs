// Stand-in for the Wordfast relay server (outside this program; the Wordfast TM and TB plug-ins reach it through the
// active profile's relay server address): on 127.0.0.1 it opens and closes sessions for the accounts of its user store
// (cmd 22/25, the session cookie), takes the glossary switch (cmd 49), the segment search (cmd 5) and the concordance
// search (cmd 15), and hands the last search's result over with getdata: TM lines (match rate, date, creator, reuse
// count, languages, source, target) scored against its own small memory, or glossary lines (term, translation) for the
// terms of its glossary that the searched text holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WordfastRelayServer
{
    public sealed class StandInServer : IDisposable
    {
        private const char TBSeparator = (char)0x10;

        private readonly HttpListener listener = new HttpListener();
        private readonly IDictionary<string, string> users;
        private readonly IDictionary<string, string> memory, glossary;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly DateTime created = DateTime.Now;
        private int lastSessionId;

        private class Session
        {
            public string User;
            public bool Glossary;
            public string Command, Para;
        }

        /// <summary>The relay address to give the profile's RelayServerUri.</summary>
        public string Url { get; }

        public string SourceLanguage { get; set; } = "EN-US";
        public string TargetLanguage { get; set; } = "DE-DE";

        /// <summary>
        /// Starts the server with its user store (user name to password; an empty password: none), its memory (source to
        /// target) and its glossary (term to translation).
        /// </summary>
        public StandInServer(IDictionary<string, string> users, IDictionary<string, string> memory, IDictionary<string, string> glossary)
        {
            this.users = users;
            this.memory = memory;
            this.glossary = glossary;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/relay/";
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
            string reply;
            try { reply = Answer(ctx.Request, ctx.Response); }
            catch (Exception ex) { reply = "Relay error: " + ex.Message; }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string cmd = request.QueryString["cmd"], para = request.QueryString["para"] ?? "";
            if (cmd == "22")
            {
                // para: user[:password]@wordfast server
                string account = para.Contains('@') ? para.Substring(0, para.LastIndexOf('@')) : para;
                string user = account.Split(':')[0], password = account.Contains(':') ? account.Substring(account.IndexOf(':') + 1) : "";
                if (!users.TryGetValue(user, out string known) || known != password)
                    return "Login refused for " + user;
                string id;
                lock (sessions)
                {
                    id = (++lastSessionId).ToString(CultureInfo.InvariantCulture);
                    sessions[id] = new Session { User = user };
                }
                response.AppendHeader("Set-Cookie", "sid=" + id);
                return "[1.22]";
            }

            Session session;
            string cookie = request.Headers["Cookie"] ?? "";
            lock (sessions)
                sessions.TryGetValue(cookie.StartsWith("sid=") ? cookie.Substring(4).Split(';')[0] : "", out session);
            if (session == null)
                return "No session";
            if (cmd == "25")
            {
                lock (sessions) sessions.Remove(cookie.Substring(4).Split(';')[0]);
                return "[1.25]";
            }
            if (cmd == "49")
            {
                session.Glossary = para.Contains("GlossarySearch=1");
                return "[1.49]";
            }
            if (cmd == "5" || cmd == "15")
            {
                session.Command = cmd;
                session.Para = para;
                return "[1." + cmd + "]";
            }
            if (request.QueryString["getdata"] != null)
                return session.Command == "15" ? Concordance(session.Para, session.User)
                    : session.Glossary ? Terms(session.Para) : Lookup(session.Para, session.User);
            return "Unknown command " + cmd;
        }

        private string Line(string source, string target, string user) =>
            created.ToString("yyyyMMdd~HHmmss", CultureInfo.InvariantCulture) + "\t" + user + "\t1\t" + SourceLanguage + "\t" + source + "\t" + TargetLanguage + "\t" + target;

        /// <summary>The memory's units scoring 50 or more against the searched text (word edit distance), best first.</summary>
        private string Lookup(string text, string user)
        {
            var lines = memory.Select(u => new { u, rate = Rate(text, u.Key) }).Where(h => h.rate >= 50).OrderByDescending(h => h.rate)
                .Select(h => h.rate.ToString("000", CultureInfo.InvariantCulture) + Line(h.u.Key, h.u.Value, user));
            return string.Join("\n", lines);
        }

        /// <summary>The units whose source holds every word ('+' between words) or any word (spaces between words).</summary>
        private string Concordance(string query, string user)
        {
            bool and = query.Contains('+');
            string[] words = query.Split(and ? '+' : ' ').Where(w => w.Length > 0).Select(w => w.Replace('*', '+')).ToArray();
            Func<string, bool> holds = s => and ? words.All(w => s.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)
                : words.Any(w => s.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
            return string.Join("\n", memory.Where(u => holds(u.Key)).Select(u => Line(u.Key, u.Value, user)));
        }

        /// <summary>The glossary's terms found in the text, after a header with their count and the separator.</summary>
        private string Terms(string text)
        {
            var found = glossary.Where(t => text.IndexOf(t.Key, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            return found.Count + TBSeparator.ToString() + string.Join("\n", found.Select(t => t.Key + "\t" + t.Value));
        }

        private static int Rate(string a, string b)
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
            return 100 * (n - d[x.Length, y.Length]) / n;
        }

        private static string[] Words(string s) => s.Split(new[] { ' ', '.', ',', '!', '?' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
