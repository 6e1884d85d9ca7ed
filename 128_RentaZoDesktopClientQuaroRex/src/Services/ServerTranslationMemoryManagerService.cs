/*
 * Forwards every call on the translation-memory manager interface to an API route under the
 * server-translation-memory-manager prefix, using the base class's PostSync and PostSyncWith
 * helpers. Methods with several arguments wrap them into one request object. Single arguments and
 * byte arrays go out as they are, and the helper's typed result becomes the method's result. The
 * class holds no state beyond its constant prefix, so the caller must keep the Guids returned by
 * Begin methods and pass them back in later calls. The overloads that throw NotSupportedException
 * never contact the server.
 */
using System;
using System.Linq;

using Microsoft.Extensions.Logging;

using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Model;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking;
using RentaZo.Networking.BLL.TranslationMemory;
using RentaZo.Networking.Common;
using RentaZo.Security.Model;
using RentaZo.TranslationMemory.Common;
using TMRepository = RentaZo.TranslationMemory.Common.TMRepository;

using Bridarix.Utils.WCF.Server;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

using BeginBatchLookupBest_lookupserverinfoii_tmbatchlookupreason_REQUEST = RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.BeginBatchLookupBest_lookupserverinfoii_tmbatchlookupreason_REQUEST;
using BeginBatchAddEntry_guid_tmbatchaddreason_REQUEST = RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.BeginBatchAddEntry_guid_tmbatchaddreason_REQUEST;
using GetTMInfos_guidii_boolean_REQUEST = RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.GetTMInfos_guidii_boolean_REQUEST;

#nullable enable

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// WCF proxy for IServerTranslationMemoryManager
    /// </summary>
    public class ServerTranslationMemoryManagerService : CompatibilityServiceBase, IServerTranslationMemoryManager, ICompatibilityService<IServerTranslationMemoryManager>
    {
        /// <summary>
        /// Route prefix shared by every call in this class; each method appends its own segment,
        /// e.g. "lookup" gives "server-translation-memory-manager/lookup".
        /// </summary>
        private const string apiUrl = "server-translation-memory-manager";

        // Create one with the awaiter
        public ServerTranslationMemoryManagerService(ILogger<ServerTranslationMemoryManagerService> logger, IApiClient client,
            ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        { }

        /// <summary>
        /// Null instead of a contract address: every operation in this class is reached through the
        /// apiUrl-prefixed routes, not through an address.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;
        
        /// <summary>
        /// Hands out this same instance as the interface implementation, so callers going through
        /// the compatibility wrapper reach the same routes as direct callers.
        /// </summary>
        public IServerTranslationMemoryManager Service => this;

        /// <summary>
        /// Reports the interface this proxy stands in for, matching the generic argument given to
        /// ICompatibilityService.
        /// </summary>
        public override Type GetServiceContractType()
        {
            return typeof(IServerTranslationMemoryManager);
        }

        #region Lookup
        public byte[] Lookup(byte[] lookupParamsBytes)
        {
            // The serialized lookup parameters go out untouched and the reply bytes come back
            // untouched; this proxy never parses either side, so any format change concerns only
            // the caller and the server.
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/lookup", lookupParamsBytes);
        }

        public byte[] Concordance(byte[] concordanceParamsBytes)
        {
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/concordance", concordanceParamsBytes);
        }
        #endregion

        #region Batch lookup

        public void CancelOperation()
        {
            // Posts with no body, so nothing sent here identifies a session or a TM.
            PostSync($"{apiUrl}/cancel-operation");
        }

        public Guid BeginBatchLookupBest(LookupServerInfo[] lookupServerInfos)
        {
            // Throws for any input before any request is made; callers must use the overload that
            // also takes a TMBatchLookupReason.
            throw new NotSupportedException("Obsolete API.");
        }

        public Guid BeginBatchLookupBest(LookupServerInfo[] lookupServerInfos, TMBatchLookupReason reason)
        {
            // Both arguments travel in one request object, and the route suffix spells out the
            // parameter types, following the overload naming used across this class.
            return PostSyncWith<BeginBatchLookupBest_lookupserverinfoii_tmbatchlookupreason_REQUEST, Guid>($"{apiUrl}/begin-batch-lookup-best-_lookupserverinfoii-_tmbatchlookupreason", new BeginBatchLookupBest_lookupserverinfoii_tmbatchlookupreason_REQUEST(lookupServerInfos, reason));
        }

        public byte[] BatchLookupBest(Guid sessionId, byte[] batchLookupParamsBytes)
        {
            // sessionId and the batch bytes are sent together; the proxy stores no session, so
            // every batch call needs the id the caller is holding.
            return PostSyncWith<BatchLookupBest_REQUEST, byte[]>($"{apiUrl}/batch-lookup-best", new BatchLookupBest_REQUEST(sessionId, batchLookupParamsBytes));
        }

        public void EndBatchLookupBest(Guid sessionId)
        {
            // Posts the bare Guid as the body, and no result comes back to the caller.
            PostSyncWith<Guid>($"{apiUrl}/end-batch-lookup-best", sessionId);
        }

        public Guid BeginBatchAddEntry(Guid tmGuid)
        {
            // Like the other reason-less overload, this throws on every call without contacting
            // the server.
            throw new NotSupportedException("Obsolete API.");
        }

        public Guid BeginBatchAddEntry(Guid tmGuid, TMBatchAddReason reason)
        {
            return PostSyncWith<BeginBatchAddEntry_guid_tmbatchaddreason_REQUEST, Guid>($"{apiUrl}/begin-batch-add-entry-_guid-_tmbatchaddreason", new BeginBatchAddEntry_guid_tmbatchaddreason_REQUEST(tmGuid, reason));
        }

        public byte[] BatchAddEntry(Guid sessionId, byte[] batchAddEntryParamsBytes)
        {
            // Mirrors BatchLookupBest: opaque bytes in and out, paired with the sessionId the
            // caller holds.
            return PostSyncWith<BatchAddEntry_REQUEST, byte[]>($"{apiUrl}/batch-add-entry", new BatchAddEntry_REQUEST(sessionId, batchAddEntryParamsBytes));
        }

        public void EndBatchAddEntry(Guid sessionId)
        {
            PostSyncWith<Guid>($"{apiUrl}/end-batch-add-entry", sessionId);
        }

        #endregion

        #region TM Info, functions on TMs

        public byte[] GetTMInfo(Guid tmGuid, bool updateFromEngine)
        {
            // Throws whatever updateFromEngine is; only the single-argument overload below reaches
            // the server.
            throw new NotSupportedException("Obsolete API.");
        }

        public byte[] GetTMInfo(Guid tmGuid)
        {
            // The route suffix names the Guid parameter, following the same overload naming as the
            // batch begin routes.
            return PostSyncWith<Guid, byte[]>($"{apiUrl}/get-t-m-info-_guid", tmGuid);
        }

        public byte[] GetTMInfos(Guid[] tmGuids, bool publishedOnly, bool updateFromEngine)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        public byte[] GetTMInfos(Guid[] tmGuids, bool publishedOnly)
        {
            // tmGuids and publishedOnly travel in one request object; the array is sent as passed,
            // including null or empty, because nothing here checks it.
            return PostSyncWith<GetTMInfos_guidii_boolean_REQUEST, byte[]>($"{apiUrl}/get-t-m-infos-_guidii-_boolean", new GetTMInfos_guidii_boolean_REQUEST(tmGuids, publishedOnly));
        }

        public byte[] ListTMs(HeavyResourceFilterInfo filter)
        {
            // The filter object is the whole body, because a single argument needs no request
            // wrapper.
            return PostSyncWith<HeavyResourceFilterInfo, byte[]>($"{apiUrl}/list-t-ms", filter);
        }

        public byte[] ListTMsForProject(Guid projectGuid, HeavyResourceFilterInfo filter)
        {
            return PostSyncWith<ListTMsForProject_REQUEST, byte[]>($"{apiUrl}/list-t-ms-for-project", new ListTMsForProject_REQUEST(projectGuid, filter));
        }

        public void SetPublished(Guid tmGuid, bool published)
        {
            PostSyncWith<SetPublished_REQUEST>($"{apiUrl}/set-published", new SetPublished_REQUEST(tmGuid, published));
        }

        /// <summary>
        /// The int entry key is sent together with the TM Guid, and the entry comes back as
        /// serialized bytes.
        /// </summary>
        public byte[] GetEntry(Guid tmGuid, int key)
        {
            return PostSyncWith<GetEntry_REQUEST, byte[]>($"{apiUrl}/get-entry", new GetEntry_REQUEST(tmGuid, key));
        }

        public void AddEntry(Guid tmguid, byte[] addEntryParamsBytes)
        {
            PostSyncWith<AddEntry_REQUEST>($"{apiUrl}/add-entry", new AddEntry_REQUEST(tmguid, addEntryParamsBytes));
        }

        public void UpdateEntry(Guid tmguid, byte[] updateEntryParamsBytes)
        {
            PostSyncWith<UpdateEntry_REQUEST>($"{apiUrl}/update-entry", new UpdateEntry_REQUEST(tmguid, updateEntryParamsBytes));
        }

        public void DeleteEntry(Guid tmguid, int entryId)
        {
            PostSyncWith<DeleteEntry_REQUEST>($"{apiUrl}/delete-entry", new DeleteEntry_REQUEST(tmguid, entryId));
        }

        /// <summary>
        /// Returns the boolean the route yields; the proxy does not retry when it is false.
        /// </summary>
        public bool TryToUnloadTM(Guid tmGuid)
        {
            return PostSyncWith<Guid, bool>($"{apiUrl}/try-to-unload-t-m", tmGuid);
        }

        public void DeleteTM(Guid tmGuid)
        {
            PostSyncWith<Guid>($"{apiUrl}/delete-t-m", tmGuid);
        }

        public BatchOperationResultResources DeleteMultipleTMs(BatchOperationInputResources deleteableResources)
        {
            // One request covers the whole batch, and its typed result object is returned as is.
            return PostSyncWith<BatchOperationInputResources, BatchOperationResultResources>($"{apiUrl}/delete-multiple-t-ms", deleteableResources);
        }

        public Guid CreateAndPublishTM(byte[] createParamBytes)
        {
            // The creation parameters are opaque bytes, and the new TM's Guid is the only thing
            // returned.
            return PostSyncWith<byte[], Guid>($"{apiUrl}/create-and-publish-t-m", createParamBytes);
        }

        public Guid CloneTM(Guid tmToCloneGuid, byte[] cloneParamsBytes)
        {
            return PostSyncWith<CloneTM_REQUEST, Guid>($"{apiUrl}/clone-t-m", new CloneTM_REQUEST(tmToCloneGuid, cloneParamsBytes));
        }

        public void UpdateProperties(Guid tmguid, byte[] tminfoBytes)
        {
            PostSyncWith<UpdateProperties_REQUEST>($"{apiUrl}/update-properties", new UpdateProperties_REQUEST(tmguid, tminfoBytes));
        }

        public Guid BeginAssureTMLoaded(Guid tmGuid)
        {
            // Returns only a Guid; like the other Begin methods below, the proxy keeps no record
            // of the operation it starts.
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-assure-t-m-loaded", tmGuid);
        }

        public Guid BeginImportFromZip(Guid tmGuid, Guid uploadedFileGuid, TMImportParams importSettings)
        {
            // The three arguments are packed into one request; no file content is sent here, only
            // uploadedFileGuid.
            return PostSyncWith<BeginImportFromZip_REQUEST, Guid>($"{apiUrl}/begin-import-from-zip", new BeginImportFromZip_REQUEST(tmGuid, uploadedFileGuid, importSettings));
        }

        public Guid BeginExportToZip(Guid tmGuid, TMExportParams exportParams)
        {
            return PostSyncWith<BeginExportToZip_REQUEST, Guid>($"{apiUrl}/begin-export-to-zip", new BeginExportToZip_REQUEST(tmGuid, exportParams));
        }

        public Guid BeginDumpServerTM(Guid tmGuid)
        {
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-dump-server-t-m", tmGuid);
        }

        public Guid BeginServerTMRepair(Guid tmGuid)
        {
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-server-t-m-repair", tmGuid);
        }

        public Guid BeginNGTMConvert(Guid tmGuid)
        {
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-n-g-t-m-convert", tmGuid);
        }

        public Guid BeginNGTMMigration(Guid tmGuid)
        {
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-n-g-t-m-migration", tmGuid);
        }

        public IRemoteTMDirectEditHandler CreateDirectEditHandler(Guid tmguid)
        {
            // Throws for every tmguid, so this proxy never creates a direct-edit handler.
            throw new NotSupportedException("Obsolete API.");
        }

        public Guid BeginRepoQueryAndImport(Guid tmGuid, TMRepository.TMRepoRunQueryOptions options)
        {
            // options is the TMRepository type picked by the alias in the usings, not a type of
            // the same name from another namespace.
            return PostSyncWith<BeginRepoQueryAndImport_REQUEST, Guid>($"{apiUrl}/begin-repo-query-and-import", new BeginRepoQueryAndImport_REQUEST(tmGuid, options));
        }

        public Guid BeginExportTMAndUpdateRepoQuery(Guid tmGuid, TMRepository.TMRepoQueryUpdateOptions options)
        {
            return PostSyncWith<BeginExportTMAndUpdateRepoQuery_REQUEST, Guid>($"{apiUrl}/begin-export-t-m-and-update-repo-query", new BeginExportTMAndUpdateRepoQuery_REQUEST(tmGuid, options));
        }

        public Guid BeginExportTMAndAddToRepo(Guid tmGuid)
        {
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-export-t-m-and-add-to-repo", tmGuid);
        }

        public byte[] GetMetaScheme(Guid guid)
        {
            return PostSyncWith<Guid, byte[]>($"{apiUrl}/get-meta-scheme", guid);
        }

        public void SetMetaScheme(Guid guid, byte[] newscheme)
        {
            // Sends scheme bytes in the same opaque form that GetMetaScheme returns.
            PostSyncWith<SetMetaScheme_REQUEST>($"{apiUrl}/set-meta-scheme", new SetMetaScheme_REQUEST(guid, newscheme));
        }

        public bool AreFiltersApplicable(Guid guid, byte[] fList)
        {
            return PostSyncWith<AreFiltersApplicable_REQUEST, bool>($"{apiUrl}/are-filters-applicable", new AreFiltersApplicable_REQUEST(guid, fList));
        }

        public bool ArePropertiesApplicable(Guid guid, byte[] metadata)
        {
            return PostSyncWith<ArePropertiesApplicable_REQUEST, bool>($"{apiUrl}/are-properties-applicable", new ArePropertiesApplicable_REQUEST(guid, metadata));
        }

        public void EnableOfflineMode(Guid guid, bool enable)
        {
            PostSyncWith<EnableOfflineMode_REQUEST>($"{apiUrl}/enable-offline-mode", new EnableOfflineMode_REQUEST(guid, enable));
        }

        public void EnableOfflineModeEx(Guid[] resourceGuids, bool enable)
        {
            // Batch form of EnableOfflineMode: one request carries every resource Guid together
            // with a single flag for all of them.
            PostSyncWith<EnableOfflineModeEx_REQUEST>($"{apiUrl}/enable-offline-mode-ex", new EnableOfflineModeEx_REQUEST(resourceGuids, enable));
        }

        public Guid BeginSynchronizeOffline(Guid tmGuid, BeginSynchronizeOfflineParams param)
        {
            return PostSyncWith<BeginSynchronizeOffline_REQUEST, Guid>($"{apiUrl}/begin-synchronize-offline", new BeginSynchronizeOffline_REQUEST(tmGuid, param));
        }
        #endregion

        #region Test

        public Guid CreateTestJob()
        {
            // The test operations are mapped the same way as the rest; those without parameters
            // post an empty body and read back the typed result.
            return PostSync<Guid>($"{apiUrl}/create-test-job");
        }

        public Guid CreateTestJob2()
        {
            return PostSync<Guid>($"{apiUrl}/create-test-job-2");
        }

        public Guid TestTimeout()
        {
            return PostSync<Guid>($"{apiUrl}/test-timeout");
        }

        public TestClass1[] Test()
        {
            return PostSync<TestClass1[]>($"{apiUrl}/test");
        }

        public string Test_Simple(int n)
        {
            // The route keeps the interface's underscore as "-_-", e.g. Test_Simple becomes
            // "test-_-simple".
            return PostSyncWith<int, string>($"{apiUrl}/test-_-simple", n);
        }

        public TestClass1 Test2()
        {
            return PostSync<TestClass1>($"{apiUrl}/test-2");
        }

        public void Test_LongOp()
        {
            PostSync($"{apiUrl}/test-_-long-op");
        }

        public Exception Test_GetException()
        {
            // The Exception is this call's return value; this method does not throw it itself.
            return PostSync<Exception>($"{apiUrl}/test-_-get-exception");
        }

        public void Test4()
        {
            PostSync($"{apiUrl}/test-4");
        }

        #endregion
    }
}
