// Stand-in for the GarriVo translation web service (outside this program; 240's plug-in points at it through its
// ServiceUrl setting) on 127.0.0.1: the SOAP 1.1 calls of its translation contract that the plug-in makes: TranslateArray
// answers each text marked with the target language of the system asked ("[de] text"); GetUserInfo (the login's check)
// answers the client's user, its one group named after the client ID. A client ID (appID) the server was not started
// with, or a system it lacks, gets a SOAP fault with its reason; another call a fault too.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace GarriVoService
{
    public sealed class StandInServer : IDisposable
    {
        private static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", api = "http://peltetor.eu/translationAPI",
            arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays", data = "http://schemas.datacontract.org/2004/07/PelteTor";
        private readonly HttpListener listener = new HttpListener();
        private readonly string[] clientIds;
        private readonly string[][] systems;

        /// <summary>The service's address, for the plug-in's ServiceUrl setting.</summary>
        public string Url { get; }

        /// <param name="systems">Each system as { id, source language, target language }.</param>
        public StandInServer(string[] clientIds, params string[][] systems)
        {
            this.clientIds = clientIds;
            this.systems = systems;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/TranslationService/";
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
                call = XDocument.Parse(reader.ReadToEnd()).Root.Element(soap + "Body").Elements().First();
            string appId = (string)call.Element(api + "appID"), systemId = (string)call.Element(api + "systemID");
            string[] system = systems.FirstOrDefault(s => s[0] == systemId);
            XElement body;
            if (call.Name != api + "TranslateArray" && call.Name != api + "GetUserInfo")
                body = fault("Unknown call " + call.Name.LocalName);
            else if (!clientIds.Contains(appId))
                body = fault("Invalid client ID");
            else if (call.Name == api + "GetUserInfo")
                body = new XElement(api + "GetUserInfoResponse", new XElement(api + "GetUserInfoResult", new XAttribute(XNamespace.Xmlns + "b", data),
                    new XElement(data + "activeGroup", "1"), new XElement(data + "userGroups", new XElement(data + "UserGroup",
                        new XElement(data + "id", "1"), new XElement(data + "name", "Group of " + appId)))));
            else if (system == null)
                body = fault("Unknown system " + systemId);
            else
                body = new XElement(api + "TranslateArrayResponse", new XElement(api + "TranslateArrayResult", new XAttribute(XNamespace.Xmlns + "a", arrays),
                    call.Element(api + "textArray").Elements(arrays + "string").Select(t => new XElement(arrays + "string", "[" + system[2] + "] " + t.Value))));
            if (body.Name == soap + "Fault")
                ctx.Response.StatusCode = 500;
            byte[] bytes = Encoding.UTF8.GetBytes(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", soap), new XElement(soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static XElement fault(string reason) =>
            new XElement(soap + "Fault", new XElement("faultcode", new XAttribute(XNamespace.Xmlns + "a", soap), "a:Client"), new XElement("faultstring", reason));
    }
}
