// Stand-in for a Moses MT server (outside this program; 236's plug-in points at it through its ServerURL setting): the
// XML-RPC call "translate" on 127.0.0.1. A Moses server serves one language pair: the answer is the request's text
// marked with the server's target language ("[ger] text"); any other method gets an XML-RPC fault.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace MosesServer
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string targetLanguage;

        /// <summary>The server's address, for the plug-in's ServerURL setting.</summary>
        public string Url { get; }

        public StandInServer(string targetLanguage)
        {
            this.targetLanguage = targetLanguage;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/RPC2";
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
            string answer;
            try
            {
                XElement call = XElement.Load(ctx.Request.InputStream);
                if ((string)call.Element("methodName") != "translate")
                    throw new InvalidOperationException("unknown method " + (string)call.Element("methodName"));
                XElement text = call.Descendants("member").First(m => (string)m.Element("name") == "text").Element("value");
                string source = text.Element("string")?.Value ?? text.Value;
                answer = new XElement("methodResponse", new XElement("params", new XElement("param", new XElement("value",
                    new XElement("struct", new XElement("member", new XElement("name", "text"),
                        new XElement("value", new XElement("string", "[" + targetLanguage + "] " + source)))))))).ToString();
            }
            catch (Exception e)
            {
                answer = new XElement("methodResponse", new XElement("fault", new XElement("value", new XElement("struct",
                    new XElement("member", new XElement("name", "faultString"), new XElement("value", new XElement("string", e.Message))))))).ToString();
            }
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>" + answer);
            ctx.Response.ContentType = "text/xml";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
