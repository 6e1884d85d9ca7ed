// Stand-in for the PelteTor translation service (outside this program; 037's provider points at it through the
// settings' ServiceUrl) on 127.0.0.1: GET GetSystemList (its systems: <Systems><System ID Name Source Target/></Systems>)
// and GET Translate?systemID=..&text=.. (<TranslateResult>: the text marked with the system's target language,
// "[lv] text"). A request without an account is anonymous use; one whose basic authorization is not the account it was
// started with gets 401, an unknown system 404, each with <Error>message</Error>.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace PelteTorService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string authorization;
        private readonly string[][] systems;

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <param name="systems">Each system: id, name, source and target language (two-letter codes).</param>
        public StandInServer(string login, string password, params string[][] systems)
        {
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            this.systems = systems;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/ws/";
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
            var call = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            call = call.Substring(call.LastIndexOf('/') + 1);
            var account = ctx.Request.Headers["Authorization"];
            int status = 200;
            XElement answer;
            if (account != null && account != authorization)
                answer = Error(401, "Invalid user name or password", out status);
            else if (call == "GetSystemList")
                answer = new XElement("Systems", systems.Select(s => new XElement("System",
                    new XAttribute("ID", s[0]), new XAttribute("Name", s[1]), new XAttribute("Source", s[2]), new XAttribute("Target", s[3]))));
            else if (call == "Translate")
            {
                var system = systems.FirstOrDefault(s => s[0] == ctx.Request.QueryString["systemID"]);
                answer = system == null
                    ? Error(404, "System not found: " + ctx.Request.QueryString["systemID"], out status)
                    : new XElement("TranslateResult", "[" + system[3] + "] " + ctx.Request.QueryString["text"]);
            }
            else
                answer = Error(404, "No such call: " + call, out status);
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static XElement Error(int code, string message, out int status)
        {
            status = code;
            return new XElement("Error", message);
        }
    }
}
