// Stand-in for the Torvarex gateway web service (outside this program; 232's wrapper calls it at the settings' Uri) on
// 127.0.0.1, SOAP 1.1: getAvailableEngines (the account's engines) and translateFile (the base64 HTML
// document with each segment's div text marked with the engine's target language, "[de] text", base64 again). Each call
// is signed: a base64 HMAC-SHA1 of "user#requesttime" keyed with the account's password; a call of another user or
// with a wrong signature gets the fault "Authentication failed", a key of no engine the fault "Invalid API key".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace TorvarexGateway
{
    public sealed class StandInServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://gateway.torvarex.example/";
        private readonly HttpListener listener = new HttpListener();
        private readonly string userName, password;
        private readonly string[][] engines;

        /// <summary>The gateway's address, for the plug-in's Uri setting.</summary>
        public string Url { get; }

        /// <param name="engines">Each engine: name, source and target language (two-letter codes), API key.</param>
        public StandInServer(string userName, string password, params string[][] engines)
        {
            this.userName = userName;
            this.password = password;
            this.engines = engines;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/services/CLGateway/";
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
            XElement call;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                call = XElement.Parse(reader.ReadToEnd()).Element(Soap + "Body").Elements().First();
            string Arg(string name) => (string)call.Element(Ns + name) ?? (string)call.Element(name);
            XElement answer;
            if (Arg("userName") != userName || Arg("secret") != Sign(Arg("requestTime")))
                answer = Fault("Authentication failed");
            else if (call.Name.LocalName == "getAvailableEngines")
                answer = new XElement(Ns + "getAvailableEnginesResponse", new XElement(Ns + "getAvailableEnginesResult",
                    engines.Select(e => new XElement(Ns + "engine", new XElement(Ns + "apiKey", e[3]), new XElement(Ns + "name", e[0]),
                        new XElement(Ns + "sourceLanguage", e[1]), new XElement(Ns + "targetLanguage", e[2])))));
            else if (call.Name.LocalName == "translateFile")
            {
                var engine = engines.FirstOrDefault(e => e[3] == Arg("apiKey"));
                if (engine == null)
                    answer = Fault("Invalid API key");
                else
                {
                    var document = XElement.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Arg("fileContent"))));
                    foreach (var div in document.Descendants("div").Where(d => ((string)d.Attribute("id") ?? "").StartsWith("clg_rentazo_trans_seg_")))
                        div.Value = "[" + engine[2] + "] " + div.Value;
                    answer = new XElement(Ns + "translateFileResponse", new XElement(Ns + "translateFileResult",
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(document.ToString(SaveOptions.DisableFormatting)))));
                }
            }
            else
                answer = Fault("No such call: " + call.Name.LocalName);
            byte[] bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting));
            ctx.Response.StatusCode = answer.Name == Soap + "Fault" ? 500 : 200;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Sign(string requestTime)
        {
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(password)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(userName + "#" + requestTime)));
        }

        private static XElement Fault(string message) =>
            new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", message));
    }
}
