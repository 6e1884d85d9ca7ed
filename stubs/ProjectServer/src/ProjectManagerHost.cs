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
        // Files the client uploads (by file id) and the results of the server jobs started on them (by job id).
        private readonly Dictionary<Guid, System.IO.MemoryStream> uploads = new Dictionary<Guid, System.IO.MemoryStream>();
        private readonly Dictionary<Guid, byte[]> jobResults = new Dictionary<Guid, byte[]>();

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
                    // The job manager's file transfer and jobs, as a local copy's document sync uses them (LocalCopySyncJob).
                    case "server-job-manager/send-bytes":
                        var chunk = (RentaZo.Server.Api.Desktop.Model.Common.Job.SendBytes_REQUEST)new DataContractSerializer(typeof(RentaZo.Server.Api.Desktop.Model.Common.Job.SendBytes_REQUEST)).ReadObject(context.Request.InputStream);
                        lock (uploads)
                        {
                            if (!uploads.TryGetValue(chunk.id, out var file))
                                uploads[chunk.id] = file = new System.IO.MemoryStream();
                            file.Position = chunk.offset;
                            file.Write(chunk.data, 0, chunk.sentBytes);
                        }
                        return;
                    case "server-document-manager/begin-synchronize-by-file-id":
                        new DataContractSerializer(typeof(Guid)).ReadObject(context.Request.InputStream);
                        // The stand-in's projects hold no documents: the sync job's result is a response with no document changes.
                        var resultStream = new System.IO.MemoryStream();
                        Bridarix.Utils.Serialization.ByteBufferWithStream.CompactSave(new Bridarix.Utils.Serialization.ByteBufferWithStream(resultStream),
                            new RentaZo.Networking.Common.ServerProject.DocumentSync.ServerDocumentSyncResponse(), true);
                        var syncJobId = Guid.NewGuid();
                        lock (jobResults)
                            jobResults[syncJobId] = resultStream.ToArray();
                        result = syncJobId;
                        break;
                    case "server-job-manager/get-job":
                        var jobId = (Guid)new DataContractSerializer(typeof(Guid)).ReadObject(context.Request.InputStream);
                        // The stand-in's jobs finish when they start.
                        result = new RentaZo.Common.Job.JobInfo("ServerJob", jobId, "ServerJob", 100, DateTime.Now) { IsExecutionFinished = true, IsFinishedsuccessfully = true };
                        break;
                    case "server-job-manager/end-job":
                        // The sync job's result is its bytes (get-job-result-bytes): the job itself ends with no result object.
                        response.ContentType = "application/xml; charset=utf-8";
                        new DataContractSerializer(typeof(object)).WriteObject(response.OutputStream, null);
                        return;
                    case "server-job-manager/get-job-result-bytes":
                        var part = (RentaZo.Server.Api.Desktop.Model.Common.Job.GetJobResultBytes_REQUEST)new DataContractSerializer(typeof(RentaZo.Server.Api.Desktop.Model.Common.Job.GetJobResultBytes_REQUEST)).ReadObject(context.Request.InputStream);
                        byte[] all;
                        lock (jobResults)
                            jobResults.TryGetValue(part.jobId, out all);
                        all = all ?? new byte[0];
                        var rest = all.Skip((int)part.offset).ToArray();
                        result = new RentaZo.Server.Api.Desktop.Model.Common.Job.GetJobResultBytes_RESPONSE(rest.Length, rest, all.Length);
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
