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

        private readonly TcpListener front;

        /// <summary>Starts the server with its user store (user name to password).</summary>
        public StandInServer(IDictionary<string, string> users)
        {
            front = new TcpListener(IPAddress.Loopback, 0);
            front.Start();
            int port = ((IPEndPoint)front.LocalEndpoint).Port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int inner = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            ServerUrl = "127.0.0.1:" + port;
            // The address the client builds for a server object: {scheme}://host:port/rentazo/{instance}/{object}. The service
            // listens behind the server's port (see relay), with plain HTTP that closes each connection.
            host = new ServiceHost(new AuthenticationProvider(users));
            var plainHttp = new System.ServiceModel.Channels.CustomBinding(new BasicHttpBinding());
            plainHttp.Elements.Find<System.ServiceModel.Channels.HttpTransportBindingElement>().KeepAliveEnabled = false;
            host.AddServiceEndpoint(typeof(IAuthenticationProvider), plainHttp, $"http://127.0.0.1:{inner}/rentazo/default/AuthenticationProvider");
            host.Open();
            new System.Threading.Thread(() => relay(inner)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The server's port: an HTTP request is handed on to the service; any other kind of connection (the client probes its
        /// TCP kinds on the same port) is closed at once, as a plain HTTP server answers it. Mono's HTTP listener would hold it
        /// until its own time-out, and the client's calls wait behind it.
        /// </summary>
        private void relay(int inner)
        {
            while (true)
            {
                TcpClient client;
                try { client = front.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                System.Threading.Tasks.Task.Run(() =>
                {
                    using (client)
                    {
                        var stream = client.GetStream();
                        int first = stream.ReadByte();
                        if (first < 'A' || first > 'Z')
                            return;
                        // The request's head.
                        var head = new System.Text.StringBuilder(((char)first).ToString());
                        while (!head.ToString().EndsWith("\r\n\r\n"))
                        {
                            int b = stream.ReadByte();
                            if (b < 0)
                                return;
                            head.Append((char)b);
                        }
                        // The service speaks SOAP 1.1 (text/xml): another message kind is refused as a WCF server refuses it.
                        // Mono's listener would stop at the message it can't read, and take no call after it.
                        if (head.ToString().IndexOf("Content-Type: text/xml", StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            byte[] refused = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 415 Unsupported Media Type\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            stream.Write(refused, 0, refused.Length);
                            return;
                        }
                        byte[] headBytes = System.Text.Encoding.ASCII.GetBytes(head.ToString());
                        using (var service = new TcpClient("127.0.0.1", inner))
                        {
                            var serviceStream = service.GetStream();
                            serviceStream.Write(headBytes, 0, headBytes.Length);
                            var up = stream.CopyToAsync(serviceStream);
                            var down = serviceStream.CopyToAsync(stream);
                            System.Threading.Tasks.Task.WaitAny(up, down);
                        }
                    }
                });
            }
        }

        public void Dispose()
        {
            front.Stop();
            host.Close();
        }
    }
}
