// Stand-in for the ZalnoRa machine translation service (outside this program; 005's plug-in reaches it through its proxy
// IP and port settings) on 127.0.0.1: clientIdVerify (user_name, client_id) and mt_translate (text, from, to, user_name,
// client_id) for the accounts of its user store (user name to client id); a translation is the text marked with the
// target code ("[en-US] text"). An unknown account gets the service's error code and message.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;

namespace ZalnoRaService
{
    public sealed class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly IDictionary<string, string> users;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        /// <summary>The port to give the plug-in's proxy port setting (its proxy IP: 127.0.0.1).</summary>
        public int Port { get; }

        public StandInServer(IDictionary<string, string> users)
        {
            this.users = users;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/v1/http/");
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
            object answer;
            if (!users.TryGetValue(user, out string clientId) || clientId != q["client_id"])
                answer = new { error_code = "52003", error_msg = "unauthorized user " + user };
            else if (call == "clientIdVerify")
                answer = new { error_code = "0", error_msg = "" };
            else if (call == "mt_translate")
                answer = new { error_code = "0", error_msg = "", tgt = "[" + q["to"] + "] " + q["text"] };
            else
                answer = new { error_code = "54004", error_msg = "unknown call " + call };
            byte[] bytes = Encoding.UTF8.GetBytes(json.Serialize(answer));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
