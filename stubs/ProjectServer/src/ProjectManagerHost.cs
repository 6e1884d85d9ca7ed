// Stand-in for the project server's desktop API (the real server is not available): answers over HTTP on 127.0.0.1
// the two server-project-manager calls a checkout makes (list the caller's projects, get one project's data), from its
// own small project store, in the data-contract format the desktop client sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.ServerProject;

namespace ProjectServer
{
    public sealed class ProjectManagerHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<Guid, ServerProjectDetailedInfo> projects;

        /// <summary>The address of the desktop API ("http://127.0.0.1:port/").</summary>
        public Uri BaseAddress { get; }

        public ProjectManagerHost(IEnumerable<ServerProjectDetailedInfo> projects)
        {
            this.projects = projects.ToDictionary(p => p.ServerProjectInfo.Guid);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add(BaseAddress.ToString());
            listener.Start();
            listener.BeginGetContext(onRequest, null);
        }

        private void onRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(ar); listener.BeginGetContext(onRequest, null); }
            catch (Exception) { return; } // stopped
            using (var response = context.Response)
            {
                object result = null;
                switch (context.Request.Url.AbsolutePath.Trim('/'))
                {
                    case "server-project-manager/list-server-projects-of-calling-user-for-checkout":
                        result = new ListServerProjectsOfCallingUserForCheckoutResult(default,
                            projects.Values.Select(p => new ServerProjectInfoForCheckout(p.ServerProjectInfo)).ToList());
                        break;
                    case "server-project-manager/get-project-detailed-info-2":
                        var guid = (Guid)new DataContractSerializer(typeof(Guid)).ReadObject(context.Request.InputStream);
                        projects.TryGetValue(guid, out var info);
                        result = info;
                        break;
                }
                if (result == null)
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }
                response.ContentType = "application/xml; charset=utf-8";
                new DataContractSerializer(result.GetType()).WriteObject(response.OutputStream, result);
            }
        }

        public void Dispose() => listener.Close();
    }
}
