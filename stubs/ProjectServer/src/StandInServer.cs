// Stand-in for the project server (the real server is not available): hosts the authentication service the
// client's login flow calls, over WCF, on 127.0.0.1 and a free port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using RentaZo.Security;

namespace ProjectServer
{
    public sealed class StandInServer : IDisposable
    {
        private readonly ServiceHost host;

        /// <summary>The server address the client is given ("host:port"), as users type it in the client.</summary>
        public string ServerUrl { get; }

        /// <summary>Starts the server with its user store (user name to password).</summary>
        public StandInServer(IDictionary<string, string> users)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ServerUrl = "127.0.0.1:" + port;
            // The address the client builds for a server object: {scheme}://host:port/rentazo/{instance}/{object}.
            host = new ServiceHost(new AuthenticationProvider(users));
            // Plain HTTP that closes each connection: the client probes its other kinds on the same port in parallel, and under
            // Mono a call that reuses a connection a refused probe left open waits until it times out.
            var plainHttp = new System.ServiceModel.Channels.CustomBinding(new BasicHttpBinding());
            plainHttp.Elements.Find<System.ServiceModel.Channels.HttpTransportBindingElement>().KeepAliveEnabled = false;
            host.AddServiceEndpoint(typeof(IAuthenticationProvider), plainHttp,
                $"http://127.0.0.1:{port}/rentazo/default/AuthenticationProvider");
            host.Open();
        }

        public void Dispose() => host.Close();
    }
}
