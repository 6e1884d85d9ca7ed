// Stand-in for the TaaS term service's REST API (outside this program; 146's plug-in points at it through the program's
// "TaasClient.ApiRootUrl" setting) on 127.0.0.1. Each access key has a private collection of its own (ids 1, 2, ...);
// collection 100 is public. POST entries adds an entry of terms by language to a collection, PUT entries/{id} replaces
// its terms; GET terms finds, in the sent text, the source terms (whole words, any case) of the entries kept in the
// asked kinds of collection the key may read (private: its own; public) and answers each with the entry's TBX markup;
// GET languages lists the server's languages, GET domains the domains of the kept entries, GET collections the key's.
// A request whose "X-TaaS-Key" is none of the server's keys gets 401; another call 404.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace TaasService
{
    public sealed class StandInServer : IDisposable
    {
        private const int PublicCollection = 100;
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] keys, languages;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();
        private readonly List<Entry> entries = new List<Entry>();

        private class Entry
        {
            public int Id, Collection;
            public string Domain;
            public Dictionary<string, string[]> Terms;
        }

        /// <summary>The API's root (ending in "/"), for the program's TaasClient.ApiRootUrl setting.</summary>
        public string Url { get; }

        public StandInServer(string[] keys, params string[] languages)
        {
            this.keys = keys;
            this.languages = languages;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/api/";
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
            string call = ctx.Request.Url.AbsolutePath.Substring(new Uri(Url).AbsolutePath.Length);
            int key = Array.IndexOf(keys, ctx.Request.Headers["X-TaaS-Key"]);
            var query = ctx.Request.QueryString;
            object answer = null;
            lock (entries)
            {
                if (key < 0)
                {
                    ctx.Response.StatusCode = 401;
                    answer = new { message = "Invalid access key" };
                }
                else if (call == "languages")
                    answer = languages.Select(l => new { code = l, name = l }).ToArray();
                else if (call == "domains")
                    answer = entries.Where(e => !string.IsNullOrEmpty(e.Domain)).Select(e => e.Domain).Distinct().Select(d => new { id = d, name = d }).ToArray();
                else if (call == "collections")
                    answer = new[] { new { id = key + 1, name = "Private " + (key + 1), type = "private" }, new { id = PublicCollection, name = "Public", type = "public" } };
                else if (call == "entries" && ctx.Request.HttpMethod == "POST")
                {
                    var request = read(ctx);
                    int collection = Convert.ToInt32(request["collection"]);
                    if (collection != key + 1 && collection != PublicCollection)
                        ctx.Response.StatusCode = 403;
                    else
                    {
                        var entry = new Entry { Id = entries.Count + 1, Collection = collection, Domain = request["domain"] as string, Terms = terms(request) };
                        entries.Add(entry);
                        answer = new { id = entry.Id };
                    }
                }
                else if (call.StartsWith("entries/") && ctx.Request.HttpMethod == "PUT")
                {
                    Entry entry = entries.FirstOrDefault(e => "entries/" + e.Id == call && readable(e, key));
                    if (entry == null)
                        ctx.Response.StatusCode = 404;
                    else
                    {
                        entry.Terms = terms(read(ctx));
                        answer = new { id = entry.Id };
                    }
                }
                else if (call == "terms")
                    answer = lookup(query["text"] ?? "", query["sourceLang"], query["targetLang"], query["domain"], (query["collections"] ?? "").Split(','), key);
                else
                    ctx.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : json.Serialize(answer));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private Dictionary<string, object> read(HttpListenerContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                return json.Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
        }

        private static Dictionary<string, string[]> terms(Dictionary<string, object> request)
        {
            return ((Dictionary<string, object>)request["terms"]).ToDictionary(l => l.Key, l => ((IEnumerable)l.Value).Cast<string>().ToArray());
        }

        private static bool readable(Entry entry, int key) => entry.Collection == key + 1 || entry.Collection == PublicCollection;

        private object[] lookup(string text, string source, string target, string domain, string[] collections, int key)
        {
            var hits = new List<object>();
            foreach (Entry entry in entries.Where(e => readable(e, key) && e.Terms.ContainsKey(source) && e.Terms.ContainsKey(target)
                && collections.Contains(e.Collection == PublicCollection ? "Public" : "Private") && (string.IsNullOrEmpty(domain) || e.Domain == domain)))
                foreach (string term in entry.Terms[source])
                    foreach (Match m in Regex.Matches(text, @"\b" + Regex.Escape(term) + @"\b", RegexOptions.IgnoreCase))
                        hits.Add(new { start = m.Index, length = m.Length, entry = tbx(entry).ToString() });
            return hits.ToArray();
        }

        private static XElement tbx(Entry entry)
        {
            return new XElement("termEntry", new XAttribute("id", entry.Id),
                string.IsNullOrEmpty(entry.Domain) ? null : new XElement("descrip", new XAttribute("type", "subjectField"), entry.Domain),
                entry.Terms.Select(l => new XElement("langSet", new XAttribute(XNamespace.Xml + "lang", l.Key),
                    l.Value.Select(t => new XElement("termGrp", new XElement("term", t))))));
        }
    }
}
