// Stand-in for a TexTra translation server (outside this program; 139's plug-in points at it through its server URL and
// protocol settings) on 127.0.0.1. POST oauth2/token.php (client credentials) gives a token for a known key and secret,
// else 401. The API calls (form POSTs with the token) answer the server's XML result set: api/mt/<engine>/ the text
// marked with the engine's target language ("[ja] text"), api/split/ the text split after each ". ",
// api/list/bilingual/ no dictionaries, api/register/bilingual/ done; an unknown token gets code 521.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace TexTraServer
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string key, secret;

        /// <summary>The server's host and port, for the plug-in's server URL setting (protocol http).</summary>
        public string HostAndPort { get; }

        public StandInServer(string key, string secret)
        {
            this.key = key;
            this.secret = secret;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HostAndPort = "127.0.0.1:" + port;
            listener.Prefixes.Add("http://" + HostAndPort + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose() => listener.Close();

        private string Token => "token-" + key;

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); }
            catch (Exception) { return; } // closed
            listener.BeginGetContext(OnRequest, null);
            System.Collections.Specialized.NameValueCollection form;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            string path = ctx.Request.Url.AbsolutePath.Trim('/'), answer, type = "text/xml";
            if (path == "oauth2/token.php")
            {
                type = "application/json";
                if (form["client_id"] == key && form["client_secret"] == secret)
                    answer = "{\"access_token\":\"" + Token + "\",\"token_type\":\"Bearer\",\"expires_in\":3600}";
                else
                {
                    ctx.Response.StatusCode = 401;
                    answer = "{\"error\":\"invalid_client\"}";
                }
            }
            else
            {
                string text = form["text"] ?? "";
                XElement result = null;
                string code = "0", message = "";
                if (form["access_token"] != Token)
                {
                    code = "521";
                    message = "invalid access token";
                }
                else if (path.StartsWith("api/mt/"))
                    result = new XElement("result", new XElement("text", "[" + path.Split('_').Last() + "] " + text));
                else if (path == "api/split")
                    result = new XElement("result", new XElement("text", text.Split(new[] { ". " }, StringSplitOptions.None).Select(s => new XElement("item", s))));
                else if (path == "api/list/bilingual")
                    result = new XElement("result", new XElement("list"));
                else if (path == "api/register/bilingual")
                    result = new XElement("result");
                else
                {
                    code = "510";
                    message = "unknown API";
                }
                answer = new XElement("resultset", new XElement("code", code), new XElement("message", message),
                    new XElement("request", new XElement("url", ctx.Request.Url.ToString()), new XElement("text", text)), result).ToString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
