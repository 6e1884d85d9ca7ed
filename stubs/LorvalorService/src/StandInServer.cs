// Stand-in for the lorvalor machine translation REST service (outside this program; the VelroDex plug-in reaches it through
// its server URL setting): on 127.0.0.1 it answers getdomains (its domains, as DomainData XML) and translate (user,
// password, domain, source, target, text and, to store one, translation) for the accounts of its user store. A text is
// translated by the translation stored for it in the domain, else as itself marked with the target language
// ("[de] text", its tags kept); a wrong account or an unknown domain gets an ERROR status with the reason.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Web;

namespace LorvalorService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly IDictionary<string, string> users;
        private readonly IList<string[]> domains;
        private readonly Dictionary<string, string> stored = new Dictionary<string, string>();
        private int lastId;

        /// <summary>The server URL to give the plug-in's settings.</summary>
        public string Url { get; }

        /// <summary>Starts the server with its user store (user name to password) and its domains (name, description, source, target).</summary>
        public StandInServer(IDictionary<string, string> users, IList<string[]> domains)
        {
            this.users = users;
            this.domains = domains;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/lorvalor/";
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
            string path = ctx.Request.Url.AbsolutePath, body;
            if (path.EndsWith("/getdomains"))
                body = "<DomainData>" + string.Concat(domains.Select(d => "<Domain><domain>" + SecurityElement.Escape(d[0]) + "</domain><description>"
                    + SecurityElement.Escape(d[1]) + "</description><source>" + d[2] + "</source><target>" + d[3] + "</target></Domain>")) + "</DomainData>";
            else if (path.EndsWith("/translate"))
                body = Translate(ctx.Request.QueryString);
            else
                body = Data("ERROR", "Unknown call " + path, null);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Translate(System.Collections.Specialized.NameValueCollection q)
        {
            if (!users.TryGetValue(q["user"] ?? "", out string password) || password != q["password"])
                return Data("ERROR", "Invalid user name or password", null);
            string[] domain = domains.FirstOrDefault(d => d[0] == q["domain"] && d[2] == q["source"] && d[3] == q["target"]);
            if (domain == null)
                return Data("ERROR", "Unknown domain " + q["domain"] + " for " + q["source"] + "-" + q["target"], null);
            string text = q["text"] ?? "", key = domain[0] + "\n" + text;
            lock (stored)
            {
                if (q["translation"] != null)
                {
                    stored[key] = q["translation"];
                    return Data("OK", "Stored", q["translation"]);
                }
                return Data("OK", "", stored.TryGetValue(key, out string translation) ? translation : "[" + domain[3] + "] " + text);
            }
        }

        // The reply is read URL-decoded; the translation goes URL-encoded.
        private string Data(string status, string message, string translation) =>
            "<TranslationData><Status>" + status + "</Status><Message>" + SecurityElement.Escape(message) + "</Message>"
            + (translation == null ? "" : "<TranslationId>" + (++lastId) + "</TranslationId><Translation>" + HttpUtility.UrlEncode(translation) + "</Translation>")
            + "</TranslationData>";
    }
}
