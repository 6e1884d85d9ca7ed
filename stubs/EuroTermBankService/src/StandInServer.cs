// Stand-in for the online term bank's SOAP web service (outside this program; the plug-in's client points at it
// through its Url setting): answers login, search, get_entry_with_id and analyze_segment on 127.0.0.1 from its own
// small store of TBX entries, for the accounts in its user store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace EuroTermBankService
{
    public sealed class StandInServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://tempuri.org/";

        private const string DefaultStore =
            "<store>" +
            "<termEntry id=\"2379\"><descrip type=\"subjectField\">6836</descrip>" +
            "<langSet lang=\"en\"><ntig><termGrp><term>mouse</term></termGrp></ntig></langSet>" +
            "<langSet lang=\"et\"><ntig><termGrp><term>hiir</term></termGrp></ntig></langSet>" +
            "<langSet lang=\"lv\"><ntig><termGrp><term>pele</term></termGrp></ntig></langSet></termEntry>" +
            "<termEntry id=\"4100\"><descrip type=\"subjectField\">3226</descrip>" +
            "<langSet lang=\"en\"><ntig><termGrp><term>keyboard</term></termGrp></ntig></langSet>" +
            "<langSet lang=\"et\"><ntig><termGrp><term>klaviatuur</term></termGrp></ntig></langSet></termEntry>" +
            "</store>";

        private readonly HttpListener listener = new HttpListener();
        private readonly IDictionary<string, string> users;
        private readonly XElement store;

        /// <summary>The service address to give the client's Url setting.</summary>
        public string Url { get; }

        /// <summary>Starts the server with its user store (user name to password hash) and, if given, its own entries.</summary>
        public StandInServer(IDictionary<string, string> users, string storeXml = null)
        {
            this.users = users;
            store = XElement.Parse(storeXml ?? DefaultStore);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/Service.asmx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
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
            try
            {
                XElement call = XDocument.Load(ctx.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                Func<string, string> arg = n => (string)call.Element(Ns + n) ?? "";
                bool known = users.TryGetValue(arg("uname"), out string hash) && hash == arg("pwd");
                string op = call.Name.LocalName;
                object result;
                switch (op)
                {
                    case "login": result = known ? 1 : 0; break;
                    case "search": result = known ? Search(arg("search_text"), arg("term_language"), arg("target_language")).ToString() : ""; break;
                    case "get_entry_with_id": result = known ? (Entries().FirstOrDefault(e => (string)e.Attribute("id") == arg("entry_id"))?.ToString() ?? "") : ""; break;
                    case "analyze_segment": result = Analyze(known, arg("segment"), arg("term_language"), arg("target_language")); break;
                    default: throw new NotSupportedException(op);
                }
                var body = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                    new XElement(Ns + (op + "Response"), new XElement(Ns + (op + "Result"), result))));
                Reply(ctx, 200, body);
            }
            catch (Exception ex)
            {
                Reply(ctx, 500, new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Soap + "Fault",
                    new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message)))));
            }
        }

        private static void Reply(HttpListenerContext ctx, int status, XElement envelope)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private IEnumerable<XElement> Entries() => store.Elements("termEntry");

        private static IEnumerable<XElement> Terms(XElement entry, string lang) =>
            entry.Elements("langSet").Where(l => lang == "" || (string)l.Attribute("lang") == lang).Descendants("term");

        /// <summary>Entries holding the text as a term of the source language (any, if none given) and a target-language side.</summary>
        private XElement Search(string text, string srcLang, string trgLang)
        {
            var results = new XElement("results");
            foreach (XElement entry in Entries())
            {
                XElement hit = Terms(entry, srcLang).FirstOrDefault(t => string.Equals(t.Value, text, StringComparison.OrdinalIgnoreCase));
                if (hit != null && (trgLang == "" || Terms(entry, trgLang).Any()))
                    results.Add(ResultItem(entry, hit, 100));
            }
            return results;
        }

        private static XElement ResultItem(XElement entry, XElement term, int rank)
        {
            string lang = (string)term.Ancestors("langSet").First().Attribute("lang");
            return new XElement("result_item",
                new XAttribute("id", (string)entry.Attribute("id")), new XAttribute("concept", (string)entry.Attribute("id")),
                new XAttribute("entry_title", term.Value), new XAttribute("rank", rank), new XAttribute("language", lang.ToUpperInvariant()),
                new XAttribute("iscompounded", 0),
                new XAttribute("subject_ids", string.Concat(entry.Elements("descrip").Where(d => (string)d.Attribute("type") == "subjectField").Select(d => d.Value + ";"))),
                new XAttribute("preview", string.Join(" ", entry.Elements("langSet").Select(l => ((string)l.Attribute("lang")).ToUpperInvariant()).Where(l => l != lang.ToUpperInvariant()))));
        }

        /// <summary>
        /// The segment with each whole-word occurrence of a stored source-language term marked as a term element
        /// holding its hits (the longest wins where terms overlap); unknown accounts get the segment unmarked.
        /// </summary>
        private XElement Analyze(bool known, string segment, string srcLang, string trgLang)
        {
            var found = new List<Tuple<int, int, XElement>>();
            if (known)
            {
                foreach (XElement entry in Entries().Where(e => trgLang == "" || Terms(e, trgLang).Any()))
                    foreach (XElement term in Terms(entry, srcLang))
                        foreach (Match m in Regex.Matches(segment, @"\b" + Regex.Escape(term.Value) + @"\b", RegexOptions.IgnoreCase))
                            found.Add(Tuple.Create(m.Index, m.Length, ResultItem(entry, term, 100)));
            }
            var result = new XElement("segment");
            int pos = 0;
            foreach (var group in found.GroupBy(f => new { Start = f.Item1, Length = f.Item2 }).OrderBy(g => g.Key.Start).ThenByDescending(g => g.Key.Length))
            {
                if (group.Key.Start < pos)
                    continue;
                result.Add(segment.Substring(pos, group.Key.Start - pos),
                    new XElement("term", segment.Substring(group.Key.Start, group.Key.Length), new XElement("results", group.Select(g => g.Item3))));
                pos = group.Key.Start + group.Key.Length;
            }
            result.Add(segment.Substring(pos));
            return result;
        }
    }
}
