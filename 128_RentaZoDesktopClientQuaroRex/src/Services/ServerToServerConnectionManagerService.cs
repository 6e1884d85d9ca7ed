/*
 * Carries the server-to-server connection manager contract over HTTP. Project listing, handoff
 * package preparation and download by offset, delivery processing, byte upload, job polling and
 * cancellation, TM lookups and termbase lookups each become one synchronous POST under a shared
 * prefix. Calls with several arguments are packed into _REQUEST objects. GetHandoffPackageBytes
 * unpacks a _RESPONSE object into its out parameters and return value. The class also implements
 * the login provider contract explicitly, but it forwards those three calls to an injected login
 * provider service instead of posting them itself, and it hands that same provider to the base
 * constructor as a dependency.
 */
using System;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Common.WCFCommunication.Compatibility;
using Box = Bridarix.Utils.WCF.Server.ContractWithAddress;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Muse.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerConnection;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerToServerConnection;
using RentaZo.Security.Client.Login;
using RentaZo.Security;
using RentaZo.Termbase.Common.Server;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common.Remoting;
using RentaZo.TranslationMemory.Common;
using RentaZo.Server.Api.Desktop.Model.ReferenceDocuments;
using RentaZo.Server.Api.Desktop.Model.Termbase;
using RentaZo.Server.Api.Desktop.Model.TranslationMemory;
using RentaZo.Server.Api.Desktop.Model.Networking.Common;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerToServerConnectionManagerService : CompatibilityServiceBase, IServerToServerConnectionManager, IServerToServerConnectionLoginProvider, ICompatibilityService<IServerToServerConnectionManager>
    {
        /// <summary>
        /// Login provider whose Service handles the explicit IServerToServerConnectionLoginProvider
        /// members. It is assigned only in the constructor.
        /// </summary>
        private ICompatibilityService<IServerToServerConnectionLoginProvider> am;

        // The login service is a dependency of this one, as AuthenticationProviderService's IServerCommon service is of it.
        public ServerToServerConnectionManagerService(ILogger<ServerToServerConnectionManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter,
            ICompatibilityService<IServerToServerConnectionLoginProvider> am) : base(logger, client, awaiter, new ICompatibilityService[] { am })
        {
            // The provider is kept in a field as well as being passed to base, so the explicit
            // login members can reach it directly.
            this.am = am;
        }
        /// <summary>
        /// Prefix for every route this class posts itself. The login members don't use it, because
        /// they forward to am.
        /// </summary>
        private const string apiUrl = "server-to-server-connection-manager";
        /// <summary>
        /// Returns null, so no WCF contract address is offered and the only path to the server is
        /// through the HTTP routes.
        /// </summary>
        public override Box ContractWithAddress { get { return null; } }
        public IServerToServerConnectionManager Service { get { return this; } }
        public override Type GetServiceContractType() { return typeof(IServerToServerConnectionManager); }

        public RentaZo.Networking.Common.ServerProject.ServerProjectInfoCollecion ListServerProjectsForChildServer()
        {
            // The route is the method name in kebab case, so ListServerProjectsForChildServer
            // becomes list-server-projects-for-child-server.
            return PostSync<RentaZo.Networking.Common.ServerProject.ServerProjectInfoCollecion>($"{apiUrl}/list-server-projects-for-child-server", "ListServerProjectsForChildServer");
        }

        public System.Guid BeginPrepareHandoffPackages(RentaZo.Networking.Common.PackageHub.PrepareHandoffPackagesRequest request)
        {
            // Only the Guid the server returns comes back from this call, not any package data.
            return PostSyncWith<RentaZo.Networking.Common.PackageHub.PrepareHandoffPackagesRequest, System.Guid>($"{apiUrl}/begin-prepare-handoff-packages", request, "BeginPrepareHandoffPackages");
        }

        public int GetHandoffPackageBytes(System.Guid projectId, System.Guid packageId, out byte[] data, out long fileSize, long offset)
        {
            // The three inputs go out as one request object and the reply comes back as one
            // response object, because a post carries a single body in each direction.
            RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.GetHandoffPackageBytes_RESPONSE __RESPONSE = PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.GetHandoffPackageBytes_REQUEST, RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.GetHandoffPackageBytes_RESPONSE>($"{apiUrl}/get-handoff-package-bytes", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.GetHandoffPackageBytes_REQUEST(projectId, packageId, offset), "GetHandoffPackageBytes");
            // data and fileSize fill the out parameters, and RETURN becomes the method's int
            // result. The offset is only sent and is never adjusted here.
            data = __RESPONSE.data;
            fileSize = __RESPONSE.fileSize;
            return __RESPONSE.RETURN;
        }

        public void HandoffPackageDownloaded(System.Guid projectGuid, System.Guid packageId)
        {
            // The project and package Guids are sent together, and nothing is returned.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.HandoffPackageDownloaded_REQUEST>($"{apiUrl}/handoff-package-downloaded", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.HandoffPackageDownloaded_REQUEST(projectGuid, packageId), "HandoffPackageDownloaded");
        }

        public System.Guid BeginProcessDelivery(System.Guid projectGuid, System.Guid uploadFileId)
        {
            // The project Guid and upload file id are wrapped together, and the server's Guid is
            // returned unchanged.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BeginProcessDelivery_REQUEST, System.Guid>($"{apiUrl}/begin-process-delivery", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BeginProcessDelivery_REQUEST(projectGuid, uploadFileId), "BeginProcessDelivery");
        }

        public bool ValidatePackage(RentaZo.Networking.Common.ServerToServerConnection.ValidatePackageRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerToServerConnection.ValidatePackageRequest, bool>($"{apiUrl}/validate-package", request, "ValidatePackage");
        }

        public void SendBytes(System.Guid id, byte[] data, int sentBytes, long offset)
        {
            // The whole data array is posted along with sentBytes and offset. This method does not
            // trim data to sentBytes, so every element of the array is sent.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.SendBytes_REQUEST>($"{apiUrl}/send-bytes", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.SendBytes_REQUEST(id, data, sentBytes, offset), "SendBytes");
        }

        public bool IsJobFinished(System.Guid id)
        {
            // The job calls below each take one job Guid or an array of them, and they differ only
            // in route and return type.
            return PostSyncWith<System.Guid, bool>($"{apiUrl}/is-job-finished", id, "IsJobFinished");
        }

        public RentaZo.Common.Job.JobInfo[] GetJobUpdates(System.Guid[] jobIds)
        {
            return PostSyncWith<System.Guid[], RentaZo.Common.Job.JobInfo[]>($"{apiUrl}/get-job-updates", jobIds, "GetJobUpdates");
        }

        public object EndJob(System.Guid jobId)
        {
            // The result is read as a plain object, so its runtime type depends on how an untyped
            // value is deserialised.
            return PostSyncWith<System.Guid, object>($"{apiUrl}/end-job", jobId, "EndJob");
        }

        public object[] EndJobs(System.Guid[] jobIds)
        {
            return PostSyncWith<System.Guid[], object[]>($"{apiUrl}/end-jobs", jobIds, "EndJobs");
        }

        public void CancelJob(System.Guid id)
        {
            PostSyncWith<System.Guid>($"{apiUrl}/cancel-job", id, "CancelJob");
        }

        public void CancelJobs(System.Guid[] id)
        {
            // The parameter is named id but holds an array, and the whole array goes out in one
            // post.
            PostSyncWith<System.Guid[]>($"{apiUrl}/cancel-jobs", id, "CancelJobs");
        }

        public byte[] Lookup(byte[] lookupParamsBytes)
        {
            // Lookup parameters and results are raw bytes. This class neither builds nor parses
            // them; it only carries them to and from the route.
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/lookup", lookupParamsBytes, "Lookup");
        }

        public byte[] Concordance(byte[] concordanceParamsBytes)
        {
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/concordance", concordanceParamsBytes, "Concordance");
        }

        public System.Guid BeginBatchLookupBest(RentaZo.TranslationMemory.Common.LookupServerInfo[] lookupServerInfos, RentaZo.TranslationMemory.Common.TMBatchLookupReason reason)
        {
            // Starts a batch TM lookup and returns a Guid. BatchLookupBest and EndBatchLookupBest
            // each take a session Guid, so the pattern is begin, query as often as needed, then
            // end.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BeginBatchLookupBest_REQUEST, System.Guid>($"{apiUrl}/begin-batch-lookup-best", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BeginBatchLookupBest_REQUEST(lookupServerInfos, reason), "BeginBatchLookupBest");
        }

        public byte[] BatchLookupBest(System.Guid sessionId, byte[] batchLookupParamsBytes)
        {
            // The session id and parameter bytes are wrapped in one request, and the reply is
            // again raw bytes.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BatchLookupBest_REQUEST, byte[]>($"{apiUrl}/batch-lookup-best", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BatchLookupBest_REQUEST(sessionId, batchLookupParamsBytes), "BatchLookupBest");
        }

        public void EndBatchLookupBest(System.Guid sessionId)
        {
            PostSyncWith<System.Guid>($"{apiUrl}/end-batch-lookup-best", sessionId, "EndBatchLookupBest");
        }

        public RentaZo.Termbase.Common.Server.LookupResult LookupInTB(RentaZo.Termbase.Common.Server.LookupParams lookupParams)
        {
            // Termbase routes split TB letter by letter, so LookupInTB becomes lookup-in-t-b.
            return PostSyncWith<RentaZo.Termbase.Common.Server.LookupParams, RentaZo.Termbase.Common.Server.LookupResult>($"{apiUrl}/lookup-in-t-b", lookupParams, "LookupInTB");
        }

        public RentaZo.Termbase.Common.Server.LookupResult ManualLookupInTB(RentaZo.Termbase.Common.Server.ManualLookupParams lookupParams)
        {
            return PostSyncWith<RentaZo.Termbase.Common.Server.ManualLookupParams, RentaZo.Termbase.Common.Server.LookupResult>($"{apiUrl}/manual-lookup-in-t-b", lookupParams, "ManualLookupInTB");
        }

        public System.Guid BeginBatchLookupInTB(RentaZo.Termbase.Common.Server.BeginBatchLookupRequest request)
        {
            // Termbase batch lookups follow the same begin, lookup and end pattern around a
            // session Guid.
            return PostSyncWith<RentaZo.Termbase.Common.Server.BeginBatchLookupRequest, System.Guid>($"{apiUrl}/begin-batch-lookup-in-t-b", request, "BeginBatchLookupInTB");
        }

        public RentaZo.Termbase.Common.Server.TBBatchLookupResults BatchLookupInTB(System.Guid sessionId, RentaZo.Termbase.Common.Server.BatchLookupRequest request)
        {
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BatchLookupInTB_REQUEST, RentaZo.Termbase.Common.Server.TBBatchLookupResults>($"{apiUrl}/batch-lookup-in-t-b", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.BatchLookupInTB_REQUEST(sessionId, request), "BatchLookupInTB");
        }

        public void EndBatchLookupInTB(System.Guid sessionId)
        {
            PostSyncWith<System.Guid>($"{apiUrl}/end-batch-lookup-in-t-b", sessionId, "EndBatchLookupInTB");
        }

        public void TouchBatchLookupSessions(System.Guid sessionId)
        {
            // Only the session Guid is posted, and nothing comes back.
            PostSyncWith<System.Guid>($"{apiUrl}/touch-batch-lookup-sessions", sessionId, "TouchBatchLookupSessions");
        }

        public RentaZo.Termbase.Common.ITBSatelliteResource GetSatelliteResource(System.Guid tbGuid, RentaZo.Termbase.Common.Server.GetSatelliteResourceParams param)
        {
            // The reply is deserialised into the ITBSatelliteResource interface type, so the
            // concrete object that arrives depends on the deserialiser.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.GetSatelliteResource_REQUEST, RentaZo.Termbase.Common.ITBSatelliteResource>($"{apiUrl}/get-satellite-resource", new RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection.GetSatelliteResource_REQUEST(tbGuid, param), "GetSatelliteResource");
        }

        /// <summary>
        /// This explicit implementation is reachable only through an
        /// IServerToServerConnectionLoginProvider reference. It forwards to am.Service, so the post
        /// goes to that service's routes rather than this class's apiUrl.
        /// </summary>
        RentaZo.Security.Client.Login.LoginWithCertificateResult IServerToServerConnectionLoginProvider.Login(RentaZo.Security.Client.Login.LoginWithCertificateClientInfo clientLoginInfo)
        {
            return am.Service.Login(clientLoginInfo);
        }

        void IServerToServerConnectionLoginProvider.LogOut(System.Guid sessionId)
        {
            // Log-out forwards to the injected provider in the same way, without using this
            // class's prefix.
            am.Service.LogOut(sessionId);
        }

        RentaZo.Security.Client.Login.ServerToServerLoginInfo IServerToServerConnectionLoginProvider.GetServerLoginInfo(RentaZo.Security.Client.Login.ServerToServerLoginInfoRequest request)
        {
            // The request and result pass through to the provider unchanged.
            return am.Service.GetServerLoginInfo(request);
        }
    }
}
