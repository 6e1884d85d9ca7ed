/*
 * Implements the IServerJobManager contract on the desktop client, forwarding each operation to
 * helpers inherited from CompatibilityServiceBase. Every route is built from the
 * server-job-manager prefix. Operations with a result call PostSyncWith with request and response
 * types, while void operations use forms with only a request type or no type arguments, and Ping2
 * uses PostSync with no payload. Operations with several inputs pack them into dedicated request
 * objects. GetBytes, GetBytes2 and GetJobResultBytes unpack a response object into their out
 * parameters and return value.
 */
using RentaZo.Common.Job;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Server.Api.Desktop.Model.Common.Job;
using Microsoft.Extensions.Logging;
using System;
using Bridarix.Utils.WCF.Server;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerJobManagerService : CompatibilityServiceBase, IServerJobManager, ICompatibilityService<IServerJobManager>
    {
        /// <summary>
        /// Shared route prefix: each call appends a slash and its own segment, so apiUrl +
        /// "/get-job" gives server-job-manager/get-job.
        /// </summary>
        private const string apiUrl = "server-job-manager";

        public ServerJobManagerService(
            ILogger<ServerJobManagerService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// Returns null rather than an address object; routes are passed as strings to the helpers
        /// instead.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        public IServerJobManager Service => this;

        public override Type GetServiceContractType()
        {
            return typeof(IServerJobManager);
        }

        public JobInfo GetJob(Guid jobId)
        {
            return PostSyncWith<Guid, JobInfo>(apiUrl + "/get-job", jobId, nameof(GetJob));
        }

        public JobInfo[] GetJobUpdates(Guid[] jobIdsAllChanges, Guid[] jobIdsIsFinished)
        {
            // Both id arrays are sent together in one GetJobUpdates_REQUEST, and the reply is
            // typed as a single JobInfo array.
            return PostSyncWith<GetJobUpdates_REQUEST, JobInfo[]>(apiUrl + "/get-job-updates", new GetJobUpdates_REQUEST(jobIdsAllChanges, jobIdsIsFinished), nameof(GetJobUpdates));
        }

        public FinishedJobInfo[] GetInfoOnFinishedJobs(Guid[] jobIds)
        {
            return PostSyncWith<Guid[], FinishedJobInfo[]>(apiUrl + "/get-info-on-finished-jobs", jobIds, nameof(GetInfoOnFinishedJobs));
        }

        public void CancelJob(Guid jobId)
        {
            // Called without explicit type arguments and with no result used, unlike CancelJobs,
            // which names its request type Guid[].
            PostSyncWith(apiUrl + "/cancel-job", jobId, nameof(CancelJob));
        }

        public void CancelJobs(Guid[] jobIds)
        {
            PostSyncWith<Guid[]>(apiUrl + "/cancel-jobs", jobIds, nameof(CancelJobs));
        }

        public object EndJob(Guid jobId)
        {
            // The reply is typed only as object, so callers have to cast it to the job's actual
            // result type.
            return PostSyncWith<Guid, object>(apiUrl + "/end-job", jobId, nameof(EndJob));
        }

        public void EndJobVoid(Guid jobId)
        {
            PostSyncWith<Guid>(apiUrl + "/end-job-void", jobId, nameof(EndJobVoid));
        }

        public object[] EndJobs(Guid[] jobIds)
        {
            return PostSyncWith<Guid[], object[]>(apiUrl + "/end-jobs", jobIds, nameof(EndJobs));
        }

        public void SetJobNotificationMode(Guid jobId, JobNotificationModeEnum jobNotificationMode, IJobChangedCallback jobChangedClientCallback)
        {
            // Both SetJobNotificationMode overloads share one nameof value, so distinct route
            // suffixes and request classes keep them apart. This overload also places the callback
            // object inside the request.
            PostSyncWith<SetJobNotificationMode_guid_jobnotificationmodeenum_ijobchangedcallback_REQUEST>(apiUrl + "/set-job-notification-mode-_guid-_jobnotificationmodeenum-_ijobchangedcallback", new SetJobNotificationMode_guid_jobnotificationmodeenum_ijobchangedcallback_REQUEST(jobId, jobNotificationMode, jobChangedClientCallback), nameof(SetJobNotificationMode));
        }

        public void SetJobNotificationMode(Guid jobId, JobNotificationModeEnum jobNotificationMode)
        {
            PostSyncWith<SetJobNotificationMode_guid_jobnotificationmodeenum_REQUEST>(apiUrl + "/set-job-notification-mode-_guid-_jobnotificationmodeenum", new SetJobNotificationMode_guid_jobnotificationmodeenum_REQUEST(jobId, jobNotificationMode), nameof(SetJobNotificationMode));
        }

        public void SendBytes(Guid id, byte[] data, int sentBytes, long offset)
        {
            // One SendBytes_REQUEST carries the id, the chunk, the sent-byte count and the offset
            // together; nothing is returned.
            PostSyncWith(apiUrl + "/send-bytes", new SendBytes_REQUEST(id, data, sentBytes, offset), nameof(SendBytes));
        }

        public int GetBytes(Guid id, out byte[] data, out long fileSize, long offset)
        {
            GetBytes_RESPONSE response = PostSyncWith<GetBytes_REQUEST, GetBytes_RESPONSE>(apiUrl + "/get-bytes", new GetBytes_REQUEST(id, offset), nameof(GetBytes));
            // Out parameters must be assigned before the method returns, so data and fileSize are
            // copied from the response fields and RETURN becomes the result.
            data = response.data;
            fileSize = response.fileSize;
            return response.RETURN;
        }

        public int GetBytes2(Guid id, int byteCount, out byte[] data, out long fileSize, long offset)
        {
            // Unpacked the same way as GetBytes, with byteCount added to the request alongside id
            // and offset.
            GetBytes2_RESPONSE response = PostSyncWith<GetBytes2_REQUEST, GetBytes2_RESPONSE>(apiUrl + "/get-bytes-2", new GetBytes2_REQUEST(id, byteCount, offset), nameof(GetBytes2));
            data = response.data;
            fileSize = response.fileSize;
            return response.RETURN;
        }

        public GetBytes3Response GetBytes3(Guid id, int byteCount, long offset)
        {
            // Returns the response object directly instead of splitting it into out parameters.
            return PostSyncWith<GetBytes3_REQUEST, GetBytes3Response>(apiUrl + "/get-bytes-3", new GetBytes3_REQUEST(id, byteCount, offset), nameof(GetBytes3));
        }

        public int GetJobResultBytes(Guid jobId, out byte[] data, out long dataSize, long offset)
        {
            GetJobResultBytes_RESPONSE response = PostSyncWith<GetJobResultBytes_REQUEST, GetJobResultBytes_RESPONSE>(apiUrl + "/get-job-result-bytes", new GetJobResultBytes_REQUEST(jobId, offset), nameof(GetJobResultBytes));
            data = response.data;
            // Unpacked like GetBytes, except the size is read from dataSize rather than fileSize.
            dataSize = response.dataSize;
            return response.RETURN;
        }

        public void ExtendLifetimeOfResources(Guid[] lifecycleManagedResourceGuids)
        {
            // The whole array of resource ids goes out in a single call with no reply.
            PostSyncWith<Guid[]>(apiUrl + "/extend-lifetime-of-resources", lifecycleManagedResourceGuids, nameof(ExtendLifetimeOfResources));
        }

        public object GetResultOfFinishedJob(Guid id)
        {
            return PostSyncWith<Guid, object>(apiUrl + "/get-result-of-finished-job", id, nameof(GetResultOfFinishedJob));
        }

        public void Ping2()
        {
            // Uses the payload-free PostSync form, passing only the route and the operation name.
            PostSync(apiUrl + "/ping-2", nameof(Ping2));
        }
    }
}
