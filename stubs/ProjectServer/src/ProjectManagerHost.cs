// Stand-in for the project server's desktop API (the real server is not available): answers over HTTP on 127.0.0.1
// the server-project-manager calls a checkout makes (list the caller's projects, get one project's data or import info), from its
// own small project store, in the data-contract format the desktop client sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectSync;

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
                    case "server-project-manager/get-project-import-info":
                        var projectId = (Guid)new DataContractSerializer(typeof(Guid)).ReadObject(context.Request.InputStream);
                        if (projects.TryGetValue(projectId, out var p))
                            result = new ServerProjectImportInfo
                            {
                                ServerProjectInfo = p.ServerProjectInfo,
                                // The stand-in's projects carry no TMs, termbases, corpora, muses or light resources.
                                ResourceInfo = new ServerProjectResourceSyncInfo
                                {
                                    Corpora = new List<RentaZo.ReferenceDocuments.Common.CorpusInfo>(),
                                    LightResources = new List<ServerProjectLightResourceSyncInfo>(),
                                    Muses = new List<RentaZo.Muse.Common.MuseInfo>(),
                                    TermBases = new List<ServerProjectTermBaseSyncInfo>(),
                                    TranslationMemories = new List<ServerProjectTranslationMemorySyncInfo>()
                                },
                                ResourceLastChangeTime = p.ResourceLastChangedTimestamp,
                                // A server project always has its TM entries' default metadata (empty when none is set).
                                TMMetaDefaultValues = p.TMMetaDefaultValues ?? new RentaZo.TranslationMemory.Common.TMEntryMetadata(),
                                ChangeTrackingSettings = p.ChangeTrackingSettings
                            };
                        break;
                }
                if (result == null)
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }
                var body = new System.IO.MemoryStream();
                try
                {
                    new DataContractSerializer(result.GetType()).WriteObject(body, result);
                }
                catch (Exception ex)
                {
                    // An answer the stand-in cannot write is a server error, with its reason.
                    response.StatusCode = (int)HttpStatusCode.InternalServerError;
                    var reason = System.Text.Encoding.UTF8.GetBytes(ex.ToString());
                    response.OutputStream.Write(reason, 0, reason.Length);
                    return;
                }
                response.ContentType = "application/xml; charset=utf-8";
                body.WriteTo(response.OutputStream);
            }
        }

        public void Dispose() => listener.Close();
    }
}
