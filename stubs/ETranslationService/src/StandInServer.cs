// Stand-in for the eTranslation service's web page (outside this program; 004's web driver points at it through the
// general settings' ServiceUrl) on 127.0.0.1: POST login (form username, password: the account it was started with
// gets a session cookie and the translation page, others the login page with a "loginError" element), GET translate
// (the translation page of the session: the select elements "domainSelect", "srcLangSelect" and "targetL", the targets
// being its languages but the selected source) and POST translate (form domain, source, target, text: the page with
// the text marked with the target language, "[de] text", in the "targetText" element). Without a session cookie the
// login page is answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace ETranslationService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string userName, password;
        private readonly string[] languages;
        private readonly HashSet<string> sessions = new HashSet<string>();
        private static readonly Dictionary<string, string> Domains = new Dictionary<string, string> { { "GEN", "General Text" }, { "SPD", "EU Formal Language" } };

        /// <summary>The page's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <summary>The texts posted to the translation form.</summary>
        public List<string> Translated { get; } = new List<string>();

        public StandInServer(string userName, string password, params string[] languages)
        {
            this.userName = userName;
            this.password = password;
            this.languages = languages;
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
            var form = HttpUtility.ParseQueryString(ctx.Request.HttpMethod == "POST" ? new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd() : ctx.Request.Url.Query);
            var cookie = ctx.Request.Cookies["session"];
            string html;
            lock (sessions)
            {
                if (path == "login" && ctx.Request.HttpMethod == "POST")
                {
                    if (form["username"] == userName && form["password"] == password)
                    {
                        var session = Guid.NewGuid().ToString("N");
                        sessions.Add(session);
                        ctx.Response.SetCookie(new Cookie("session", session, "/"));
                        html = Page("GEN", "", null);
                    }
                    else
                        html = LoginPage("<div id=\"loginError\">Invalid username or password</div>");
                }
                else if (cookie == null || !sessions.Contains(cookie.Value))
                    html = LoginPage("");
                else if (path == "translate" && ctx.Request.HttpMethod == "POST")
                {
                    Translated.Add(form["text"]);
                    html = !languages.Contains(form["target"]) || form["target"] == form["source"]
                        ? Page(form["domain"], form["source"], "<div id=\"translationError\">Language pair not available: " + HttpUtility.HtmlEncode(form["source"] + "-" + form["target"]) + "</div>")
                        : Page(form["domain"], form["source"], "<textarea id=\"targetText\">" + HttpUtility.HtmlEncode("[" + form["target"].ToLowerInvariant() + "] " + form["text"]) + "</textarea>");
                }
                else if (path == "translate")
                    html = Page(form["domain"] ?? "GEN", form["source"] ?? "", null);
                else
                {
                    ctx.Response.StatusCode = 404;
                    html = "<html><body>No such page: " + HttpUtility.HtmlEncode(path) + "</body></html>";
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(html);
            ctx.Response.ContentType = "text/html; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static string LoginPage(string error) =>
            "<html><body><form method=\"post\" action=\"login\">" + error + "<input name=\"username\"/><input name=\"password\" type=\"password\"/></form></body></html>";

        private string Page(string domain, string source, string content) =>
            "<html><body>" +
            Select("domainSelect", Domains.Select(d => new KeyValuePair<string, string>(d.Key, d.Value)), domain) +
            Select("srcLangSelect", languages.Select(l => new KeyValuePair<string, string>(l, l)), source) +
            Select("targetL", languages.Where(l => l != source).Select(l => new KeyValuePair<string, string>(l, l)), null) +
            content + "</body></html>";

        private static string Select(string id, IEnumerable<KeyValuePair<string, string>> options, string selected) =>
            "<select id=\"" + id + "\">" + string.Concat(options.Select(o => "<option value=\"" + HttpUtility.HtmlAttributeEncode(o.Key) + "\"" +
                (o.Key == selected ? " selected=\"selected\"" : "") + ">" + HttpUtility.HtmlEncode(o.Value) + "</option>")) + "</select>";
    }
}
