/*
 * Declares a WCF service contract for server memories: lookups, concordance, batch sessions, entry
 * edits, listing and info queries, creating, cloning, deleting, and long background jobs. Most
 * payloads travel as byte arrays, so both sides must serialize and deserialize them the same way.
 * Batch lookups and batch adds work as sessions: Begin returns a GUID, the batch and End calls
 * take it, and each Begin… job returns a GUID for the job it started.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using System;
using System.Linq;
using RentaZo.Networking.BLL.TranslationMemory;
using System.ServiceModel;
using RentaZo.TranslationMemory.Common.TMRepository;

namespace RentaZo.TranslationMemory.Common
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
#pragma warning disable 618
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerTranslationMemoryManager>))]
#pragma warning restore 618
    public interface IServerTranslationMemoryManager
    {
        [OperationContract]
        Byte[] Lookup(Byte[] lookupParamsBytes);

        [OperationContract]
        Byte[] Concordance(Byte[] concordanceParamsBytes);

        [OperationContract]
        void CancelOperation();

        /// <summary>
        /// This overload has no OperationContract, so WCF does not expose it. Only the overload
        /// with a reason is sent over the wire.
        /// </summary>
        [Obsolete]
        Guid BeginBatchLookupBest(LookupServerInfo[] lookupServerInfos);

        [OperationContract]
        Guid BeginBatchLookupBest(LookupServerInfo[] lookupServerInfos, TMBatchLookupReason reason);

        [OperationContract]
        Byte[] BatchLookupBest(Guid sessionId, Byte[] batchLookupParamsBytes);

        [OperationContract]
        void EndBatchLookupBest(Guid sessionId);

        /// <summary>
        /// Also has no OperationContract, so remote clients can only reach the overload that takes
        /// a reason.
        /// </summary>
        [Obsolete]
        Guid BeginBatchAddEntry(Guid tmGuid);

        [OperationContract]
        Guid BeginBatchAddEntry(Guid tmGuid, TMBatchAddReason reason);

        [OperationContract]
        Byte[] BatchAddEntry(Guid sessionId, Byte[] batchAddEntryParamsBytes);

        [OperationContract]
        void EndBatchAddEntry(Guid sessionId);

        [OperationContract]
        [Obsolete]
        Byte[] GetTMInfo(Guid tmGuid, bool updateFromEngine);

        /// <summary>
        /// WCF operation names must be unique, so this overload is given its own wire name.
        /// </summary>
        [OperationContract(Name = "GetTMInfo_AutoUpdateFromEngine")]
        Byte[] GetTMInfo(Guid tmGuid);

        [OperationContract]
        [Obsolete]
        Byte[] GetTMInfos(Guid[] tmGuids, bool publishedOnly, bool updateFromEngine = false);

        /// <summary>
        /// Renamed for the same reason as the single GetTMInfo.
        /// </summary>
        [OperationContract(Name = "GetTMInfos_AutoUpdateFromEngine")]
        Byte[] GetTMInfos(Guid[] tmGuids, bool publishedOnly);

        [OperationContract]
        Byte[] ListTMs(HeavyResourceFilterInfo filter);

        [OperationContract]
        Byte[] ListTMsForProject(Guid projectGuid, HeavyResourceFilterInfo filter);

        [OperationContract]
        void SetPublished(Guid tmGuid, bool published);

        [OperationContract]
        Byte[] GetEntry(Guid tmGuid, int key);

        [OperationContract]
        void AddEntry(Guid tmguid, Byte[] addEntryParamsBytes);

        /// <summary>
        /// IsOneWay = false is the default, so the caller waits for the reply and receives any
        /// fault.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        void UpdateEntry(Guid tmguid, Byte[] updateEntryParamsBytes);

        [OperationContract]
        void DeleteEntry(Guid tmguid, int entryId);

        [OperationContract]
        bool TryToUnloadTM(Guid tmGuid);

        [OperationContract]
        void DeleteTM(Guid tmGuid);

        /// <summary>
        /// Deletes a batch and returns a per-batch result object instead of throwing.
        /// </summary>
        [OperationContract]
        BatchOperationResultResources DeleteMultipleTMs(BatchOperationInputResources deleteableResources);

        [OperationContract]
        Guid CreateAndPublishTM(Byte[] createParamBytes);

        [OperationContract]
        Guid CloneTM(Guid tmToCloneGuid, Byte[] cloneParamsBytes);

        [OperationContract]
        void UpdateProperties(Guid tmguid, Byte[] tminfoBytes);

        /// <summary>
        /// Starts the load in the background; the returned GUID identifies the job.
        /// </summary>
        [OperationContract]
        Guid BeginAssureTMLoaded(Guid tmGuid);

        [OperationContract]
        Guid BeginImportFromZip(Guid tmGuid, Guid uploadedFileGuid, TMImportParams importSettings);

        [OperationContract]
        Guid BeginExportToZip(Guid tmGuid, TMExportParams exportParams);

        [OperationContract]
        Guid BeginDumpServerTM(Guid tmGuid);

        [OperationContract]
        Guid BeginServerTMRepair(Guid tmGuid);

        [OperationContract]
        Guid BeginNGTMConvert(Guid tmGuid);

        [OperationContract]
        Guid BeginNGTMMigration(Guid tmGuid);

        /// <summary>
        /// Still an operation, but marked obsolete. The direct-edit session operations are declared
        /// on the separate direct-edit service contract.
        /// </summary>
        [OperationContract]
        [Obsolete]
        IRemoteTMDirectEditHandler CreateDirectEditHandler(Guid tmguid);

        [OperationContract]
        Guid BeginRepoQueryAndImport(Guid tmGuid, TMRepoRunQueryOptions options);

        [OperationContract]
        Guid BeginExportTMAndUpdateRepoQuery(Guid tmGuid, TMRepoQueryUpdateOptions options);

        [OperationContract]
        Guid BeginExportTMAndAddToRepo(Guid tmGuid);

        [OperationContract]
        Byte[] GetMetaScheme(Guid guid);

        [OperationContract]
        void SetMetaScheme(Guid guid, byte[] newscheme);

        /// <summary>
        /// The filter list and the metadata arrive serialized, and only a bool comes back.
        /// </summary>
        [OperationContract]
        bool AreFiltersApplicable(Guid guid, Byte[] fList);

        [OperationContract]
        bool ArePropertiesApplicable(Guid guid, Byte[] metadata);

        [OperationContract]
        void EnableOfflineMode(Guid guid, bool enable);

        [OperationContract]
        void EnableOfflineModeEx(Guid[] resourceGuids, bool enable);

        [OperationContract]
        Guid BeginSynchronizeOffline(Guid tmGuid, BeginSynchronizeOfflineParams param);
    }
}
