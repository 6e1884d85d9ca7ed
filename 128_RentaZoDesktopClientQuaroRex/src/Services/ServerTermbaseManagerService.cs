/*
 * Implements the termbase manager contract on the client as a thin forwarder: apart from two
 * overloads that throw NotSupportedException, each operation makes exactly one call to the
 * inherited PostSync or PostSyncWith helper. Each call passes a route built from the
 * "server-termbase-manager" prefix, an optional request body and the method's own name from
 * nameof. Operations with one parameter send that value as the body, those with several first pack
 * them in order into a matching _REQUEST object, and those with none use PostSync. The class keeps
 * no state of its own, so any link between Begin, follow-up and End calls is carried only by the
 * Guids the caller passes back in.
 */
using System;
using System.Collections.Generic;

using Bridarix.Utils.WCF.Server;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.WCFCommunication.Compatibility;

using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Server.Api.Desktop.Model.Termbase.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.Common.Server.MultiTermExport;
using RentaZo.Termbase.Common.Server.TBEntryRelationship;
using RentaZo.Termbase.Common.Server.TBSearchHistory;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// Serves both as the IServerTermbaseManager implementation and as its own
    /// ICompatibilityService wrapper, so a caller resolving either interface reaches the same
    /// instance and the same forwarding methods.
    /// </summary>
    public class ServerTermbaseManagerService : CompatibilityServiceBase, IServerTermbaseManager, ICompatibilityService<IServerTermbaseManager>
    {
        /// <summary>
        /// Shared route prefix; each method appends a hand-written kebab-case segment, so
        /// BeginRepairTB posts to "server-termbase-manager/begin-repair-t-b". The segment is a
        /// string literal, not derived from the method name, so renaming a method changes the name
        /// sent through nameof but leaves its route as it was.
        /// </summary>
        private const string apiUrl = "server-termbase-manager";

        /// <summary>
        /// Hands the logger, API client and awaiter straight to the base class with null as the
        /// fourth argument; nothing else is set up here and no fields are initialised.
        /// </summary>
        public ServerTermbaseManagerService(
            ILogger<ServerTermbaseManagerService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter, null)
        {
        }

        /// <summary>
        /// Reports no contract address; operations in this class are identified only by the route
        /// strings they give to the helper methods.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        /// <summary>
        /// Exposes this same instance as the wrapped service, so no separate proxy object is
        /// created.
        /// </summary>
        public IServerTermbaseManager Service => this;

        /// <summary>
        /// Identifies the contract by the interface type, which is the same interface this class
        /// implements.
        /// </summary>
        public override Type GetServiceContractType() => typeof(IServerTermbaseManager);

        /// <summary>
        /// Single-argument form: the options object goes as the body unchanged, and the Guid
        /// produced by the helper is returned without inspection.
        /// </summary>
        public Guid BeginMultitermExamine(BeginExamineMultiTermParams options) =>
            PostSyncWith<BeginExamineMultiTermParams, Guid>($"{apiUrl}/begin-multiterm-examine", options, nameof(BeginMultitermExamine));

        /// <summary>
        /// Two arguments cannot travel as one body, so the termbase Guid and the options are packed
        /// into a _REQUEST object in parameter order; every multi-argument method below that
        /// reaches the helper follows the same pattern.
        /// </summary>
        public Guid BeginImportFromMultiTermIntoExistingTb(Guid tbGuid, BeginImportFromMultiTermParams options) =>
            PostSyncWith<BeginImportFromMultiTermIntoExistingTb_REQUEST, Guid>($"{apiUrl}/begin-import-from-multi-term-into-existing-tb", new BeginImportFromMultiTermIntoExistingTb_REQUEST(tbGuid, options), nameof(BeginImportFromMultiTermIntoExistingTb));

        /// <summary>
        /// Acronyms in the route are split one letter per word, so TBX becomes "t-b-x" and TB
        /// becomes "t-b", giving "begin-import-from-t-b-x-into-existing-t-b" for this call.
        /// </summary>
        public Guid BeginImportFromTBXIntoExistingTB(Guid tbGuid, BeginImportFromTBXParams param) =>
            PostSyncWith<BeginImportFromTBXIntoExistingTB_REQUEST, Guid>($"{apiUrl}/begin-import-from-t-b-x-into-existing-t-b", new BeginImportFromTBXIntoExistingTB_REQUEST(tbGuid, param), nameof(BeginImportFromTBXIntoExistingTB));

        /// <summary>
        /// Always throws NotSupportedException with the message "Obsolete API." and sends nothing;
        /// BeginPrepareTabularDataForImport below takes the same parameter type and does reach the
        /// helper.
        /// </summary>
        public PrepareTabularDataResult PrepareTabularDataForImport(PrepareTabularDataForImportParams param)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// Takes the same parameter as the throwing method above, but forwards it as the body and
        /// returns only a Guid instead of a PrepareTabularDataResult.
        /// </summary>
        public Guid BeginPrepareTabularDataForImport(PrepareTabularDataForImportParams param) =>
            PostSyncWith<PrepareTabularDataForImportParams, Guid>($"{apiUrl}/begin-prepare-tabular-data-for-import", param, nameof(BeginPrepareTabularDataForImport));

        /// <summary>
        /// No parameters, so PostSync is used and no body is sent; the generic argument alone fixes
        /// the result type as a list of encodings.
        /// </summary>
        public List<FileEncoding> GetSupportedEncodings() =>
            PostSync<List<FileEncoding>>($"{apiUrl}/get-supported-encodings", nameof(GetSupportedEncodings));

        /// <summary>
        /// The upload Guid and the preview settings are packed into one request; the Preview object
        /// from the helper is returned directly, with no caching or paging in this class.
        /// </summary>
        public Preview GetCsvPreview(Guid fileUploadId, PreviewParams param) =>
            PostSyncWith<GetCsvPreview_REQUEST, Preview>($"{apiUrl}/get-csv-preview", new GetCsvPreview_REQUEST(fileUploadId, param), nameof(GetCsvPreview));

        public List<ColumnMappingOption> GetCsvColumnMappingOptions(Guid tbGuid, GetCsvColumnMappingOptionsParams param) =>
            PostSyncWith<GetCsvColumnMappingOptions_REQUEST, List<ColumnMappingOption>>($"{apiUrl}/get-csv-column-mapping-options", new GetCsvColumnMappingOptions_REQUEST(tbGuid, param), nameof(GetCsvColumnMappingOptions));

        /// <summary>
        /// Both leading arguments are Guids, so handing them to the request constructor in the
        /// wrong order would still compile; here the upload id goes first and the termbase id
        /// second, and the same holds for the other CSV mapping calls.
        /// </summary>
        public GetDefaultCsvLanguageMappingsResult GetDefaultCsvLanguageMappings(Guid fileUploadId, Guid tbId, GetDefaultCsvLanguageMappingsParams param) =>
            PostSyncWith<GetDefaultCsvLanguageMappings_REQUEST, GetDefaultCsvLanguageMappingsResult>($"{apiUrl}/get-default-csv-language-mappings", new GetDefaultCsvLanguageMappings_REQUEST(fileUploadId, tbId, param), nameof(GetDefaultCsvLanguageMappings));

        /// <summary>
        /// Synchronous counterpart of BeginApplyCsvImportMappingToFile further down: same three
        /// arguments in the same order, but this one returns the CsvImportMapping itself rather
        /// than a Guid.
        /// </summary>
        public CsvImportMapping ApplyCsvImportMappingToFile(Guid fileUploadId, Guid mappingId, ApplyCsvImportMappingToFileParams param) =>
            PostSyncWith<ApplyCsvImportMappingToFile_REQUEST, CsvImportMapping>($"{apiUrl}/apply-csv-import-mapping-to-file", new ApplyCsvImportMappingToFile_REQUEST(fileUploadId, mappingId, param), nameof(ApplyCsvImportMappingToFile));

        /// <summary>
        /// One of many Begin methods here that return only a Guid; this class neither stores nor
        /// polls that value, so whatever follows up on it is up to the caller.
        /// </summary>
        public Guid BeginGetDefaultCsvMappings(Guid fileUploadId, Guid tbId, GetDefaultCsvMappingsParams param) =>
            PostSyncWith<BeginGetDefaultCsvMappings_REQUEST, Guid>($"{apiUrl}/begin-get-default-csv-mappings", new BeginGetDefaultCsvMappings_REQUEST(fileUploadId, tbId, param), nameof(BeginGetDefaultCsvMappings));

        public Guid BeginGetDefaultCsvLanguageMappings(Guid fileUploadId, Guid tbId, GetDefaultCsvLanguageMappingsParams param) =>
            PostSyncWith<BeginGetDefaultCsvLanguageMappings_REQUEST, Guid>($"{apiUrl}/begin-get-default-csv-language-mappings", new BeginGetDefaultCsvLanguageMappings_REQUEST(fileUploadId, tbId, param), nameof(BeginGetDefaultCsvLanguageMappings));

        public Guid BeginApplyCsvImportMappingToFile(Guid fileUploadId, Guid mappingId, ApplyCsvImportMappingToFileParams param) =>
            PostSyncWith<BeginApplyCsvImportMappingToFile_REQUEST, Guid>($"{apiUrl}/begin-apply-csv-import-mapping-to-file", new BeginApplyCsvImportMappingToFile_REQUEST(fileUploadId, mappingId, param), nameof(BeginApplyCsvImportMappingToFile));

        /// <summary>
        /// The termbase Guid alone is the body, so the first generic argument is Guid rather than a
        /// _REQUEST type.
        /// </summary>
        public List<CsvImportMappingNameAndId> ListCsvImportMappings(Guid tbId) =>
            PostSyncWith<Guid, List<CsvImportMappingNameAndId>>($"{apiUrl}/list-csv-import-mappings", tbId, nameof(ListCsvImportMappings));

        /// <summary>
        /// The result type is Guid, taken straight from the helper, not a bool; the name and
        /// termbase Guid are packed together because two values cannot go as a single body.
        /// </summary>
        public Guid CsvImportMappingNameExists(string mappingName, Guid tbId) =>
            PostSyncWith<CsvImportMappingNameExists_REQUEST, Guid>($"{apiUrl}/csv-import-mapping-name-exists", new CsvImportMappingNameExists_REQUEST(mappingName, tbId), nameof(CsvImportMappingNameExists));

        public CsvImportMapping GetCsvImportMapping(Guid mappingId) =>
            PostSyncWith<Guid, CsvImportMapping>($"{apiUrl}/get-csv-import-mapping", mappingId, nameof(GetCsvImportMapping));

        /// <summary>
        /// Void operations use the non-generic PostSyncWith, so no response value is read back; any
        /// failure can reach the caller only as an exception.
        /// </summary>
        public void DeleteCsvImportMapping(Guid mappingId) =>
            PostSyncWith($"{apiUrl}/delete-csv-import-mapping", mappingId, nameof(DeleteCsvImportMapping));

        /// <summary>
        /// Create returns the Guid produced by the helper, while UpdateCsvImportMapping below sends
        /// the whole mapping and reads nothing back; neither checks the mapping locally.
        /// </summary>
        public Guid CreateCsvImportMapping(CsvImportMapping mapping) =>
            PostSyncWith<CsvImportMapping, Guid>($"{apiUrl}/create-csv-import-mapping", mapping, nameof(CreateCsvImportMapping));

        public void UpdateCsvImportMapping(CsvImportMapping mapping) =>
            PostSyncWith($"{apiUrl}/update-csv-import-mapping", mapping, nameof(UpdateCsvImportMapping));

        /// <summary>
        /// Upload id first, termbase id second, both Guids, the same order rule as the CSV mapping
        /// calls above, plus the import options.
        /// </summary>
        public Guid BeginCsvImport(Guid fileUploadId, Guid tbId, CsvImportOptions options) =>
            PostSyncWith<BeginCsvImport_REQUEST, Guid>($"{apiUrl}/begin-csv-import", new BeginCsvImport_REQUEST(fileUploadId, tbId, options), nameof(BeginCsvImport));

        public Guid BeginExportToMultiTerm(Guid tbGuid, ExportToMultitermOptions options) =>
            PostSyncWith<BeginExportToMultiTerm_REQUEST, Guid>($"{apiUrl}/begin-export-to-multi-term", new BeginExportToMultiTerm_REQUEST(tbGuid, options), nameof(BeginExportToMultiTerm));

        public GetTBSearchHistoryResult GetTbSearchHistory(GetTBSearchHistoryParam param) =>
            PostSyncWith<GetTBSearchHistoryParam, GetTBSearchHistoryResult>($"{apiUrl}/get-tb-search-history", param, nameof(GetTbSearchHistory));

        /// <summary>
        /// The MQWeb group below shares one shape: a dedicated parameter type goes in as the body,
        /// a matching client-data type comes back, and each method has its own route literal.
        /// </summary>
        public QTermBrowseTermsClientData MQWebGetQTermBrowseTermsClientData(QTermBrowseTermsParam param) =>
            PostSyncWith<QTermBrowseTermsParam, QTermBrowseTermsClientData>($"{apiUrl}/m-q-web-get-q-term-browse-terms-client-data", param, nameof(MQWebGetQTermBrowseTermsClientData));

        public QTermSearchTermsClientData MQWebGetQTermSearchTermsClientData(QTermSearchTermsParam param) =>
            PostSyncWith<QTermSearchTermsParam, QTermSearchTermsClientData>($"{apiUrl}/m-q-web-get-q-term-search-terms-client-data", param, nameof(MQWebGetQTermSearchTermsClientData));

        public QTermHomeClientData MQWebGetQTermHomeClientData(QTermHomeParam param) =>
            PostSyncWith<QTermHomeParam, QTermHomeClientData>($"{apiUrl}/m-q-web-get-q-term-home-client-data", param, nameof(MQWebGetQTermHomeClientData));

        public QTermPermissionsClientData MQWebGetQTermPermissionsClientData(QTermPermissionsParam param) =>
            PostSyncWith<QTermPermissionsParam, QTermPermissionsClientData>($"{apiUrl}/m-q-web-get-q-term-permissions-client-data", param, nameof(MQWebGetQTermPermissionsClientData));

        public QTermTermbasesClientData MQWebGetQTermTermbasesClientData(QTermTermbasesParam param) =>
            PostSyncWith<QTermTermbasesParam, QTermTermbasesClientData>($"{apiUrl}/m-q-web-get-q-term-termbases-client-data", param, nameof(MQWebGetQTermTermbasesClientData));

        public QTermPropertiesClientData MQWebGetQTermPropertiesClientData(QTermPropertiesParam param) =>
            PostSyncWith<QTermPropertiesParam, QTermPropertiesClientData>($"{apiUrl}/m-q-web-get-q-term-properties-client-data", param, nameof(MQWebGetQTermPropertiesClientData));

        public QTermNewTermBaseClientData MQWebGetQTermNewTermBaseClientData(QTermNewTermBaseParam param) =>
            PostSyncWith<QTermNewTermBaseParam, QTermNewTermBaseClientData>($"{apiUrl}/m-q-web-get-q-term-new-term-base-client-data", param, nameof(MQWebGetQTermNewTermBaseClientData));

        public QTermLanguagesClientData MQWebGetQTermLanguagesClientData(QTermLanguagesParam param) =>
            PostSyncWith<QTermLanguagesParam, QTermLanguagesClientData>($"{apiUrl}/m-q-web-get-q-term-languages-client-data", param, nameof(MQWebGetQTermLanguagesClientData));

        public QTermDefinitionClientData MQWebGetQTermDefinitionClientData(QTermDefinitionParam param) =>
            PostSyncWith<QTermDefinitionParam, QTermDefinitionClientData>($"{apiUrl}/m-q-web-get-q-term-definition-client-data", param, nameof(MQWebGetQTermDefinitionClientData));

        public QTermFiltersClientData MQWebGetQTermFiltersClientData(QTermFiltersParam param) =>
            PostSyncWith<QTermFiltersParam, QTermFiltersClientData>($"{apiUrl}/m-q-web-get-q-term-filters-client-data", param, nameof(MQWebGetQTermFiltersClientData));

        public QTermEditFilterClientData MQWebGetQTermEdtitFilterClientData(QTermEditFilterParam param) =>
            PostSyncWith<QTermEditFilterParam, QTermEditFilterClientData>($"{apiUrl}/m-q-web-get-q-term-edtit-filter-client-data", param, nameof(MQWebGetQTermEdtitFilterClientData));

        public QTermPrintTermsClientData MQWebGetQTermPrintTermsClientData(QTermPrintTermsParam param) =>
            PostSyncWith<QTermPrintTermsParam, QTermPrintTermsClientData>($"{apiUrl}/m-q-web-get-q-term-print-terms-client-data", param, nameof(MQWebGetQTermPrintTermsClientData));

        public QTermGeneralClientData MQWebGetQTermGeneralClientData(QTermGeneralParam param) =>
            PostSyncWith<QTermGeneralParam, QTermGeneralClientData>($"{apiUrl}/m-q-web-get-q-term-general-client-data", param, nameof(MQWebGetQTermGeneralClientData));

        public void AddTBEntryRelationShip(NewTBEntryRelationshipInfo newRelationship) =>
            PostSyncWith($"{apiUrl}/add-t-b-entry-relation-ship", newRelationship, nameof(AddTBEntryRelationShip));

        public void DeleteTBEntryRelationShip(DeleteTBEntryRelationshipInfo deleteRelationship) =>
            PostSyncWith($"{apiUrl}/delete-t-b-entry-relation-ship", deleteRelationship, nameof(DeleteTBEntryRelationShip));

        public List<TBEntryRelationshipInfoEx> ListTBEntryRelationships(ListTBEntryRelationshipsParam param) =>
            PostSyncWith<ListTBEntryRelationshipsParam, List<TBEntryRelationshipInfoEx>>($"{apiUrl}/list-t-b-entry-relationships", param, nameof(ListTBEntryRelationships));

        /// <summary>
        /// Returns the handler interface exactly as the helper produces it; this class adds no
        /// wrapper, so the handler's behavior rests entirely on the returned object.
        /// </summary>
        public ITBExportHandler CreateExportHandler(Guid tbGuid) =>
            PostSyncWith<Guid, ITBExportHandler>($"{apiUrl}/create-export-handler", tbGuid, nameof(CreateExportHandler));

        /// <summary>
        /// Returns the raw byte array with no decoding here; interpreting the payload is left to
        /// the caller, as for the other byte[] results below.
        /// </summary>
        public byte[] ListTBs(HeavyResourceFilterInfo filter) =>
            PostSyncWith<HeavyResourceFilterInfo, byte[]>($"{apiUrl}/list-t-bs", filter, nameof(ListTBs));

        public byte[] ListTBsForProject(Guid projectGuid, HeavyResourceFilterInfo filter) =>
            PostSyncWith<ListTBsForProject_REQUEST, byte[]>($"{apiUrl}/list-t-bs-for-project", new ListTBsForProject_REQUEST(projectGuid, filter), nameof(ListTBsForProject));

        /// <summary>
        /// This two-argument overload always throws NotSupportedException; only the one-argument
        /// overload below forwards to the helper, and it has no updateFromEngine choice.
        /// </summary>
        public byte[] GetTBInfos(Guid[] tbGuids, bool updateFromEngine)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// The route carries a "-_guidii" suffix matching the Guid[] parameter, while nameof still
        /// yields the plain name "GetTBInfos".
        /// </summary>
        public byte[] GetTBInfos(Guid[] tbGuids) =>
            PostSyncWith<Guid[], byte[]>($"{apiUrl}/get-t-b-infos-_guidii", tbGuids, nameof(GetTBInfos));

        public byte[] GetTBInfo(Guid tbGuid) =>
            PostSyncWith<Guid, byte[]>($"{apiUrl}/get-t-b-info", tbGuid, nameof(GetTBInfo));

        /// <summary>
        /// Publish and unpublish take the same Guid array and differ only by route; an empty or
        /// null array is forwarded as is, since nothing here checks it.
        /// </summary>
        public void PublishTBs(Guid[] tbGuids) =>
            PostSyncWith($"{apiUrl}/publish-t-bs", tbGuids, nameof(PublishTBs));

        public void UnpublishTBs(Guid[] tbGuids) =>
            PostSyncWith($"{apiUrl}/unpublish-t-bs", tbGuids, nameof(UnpublishTBs));

        public ITBDirectEditHandler CreateDirectEditHandler(Guid tbGuid) =>
            PostSyncWith<Guid, ITBDirectEditHandler>($"{apiUrl}/create-direct-edit-handler", tbGuid, nameof(CreateDirectEditHandler));

        public ITBImportHandler CreateImportHandler(Guid tbGuid) =>
            PostSyncWith<Guid, ITBImportHandler>($"{apiUrl}/create-import-handler", tbGuid, nameof(CreateImportHandler));

        /// <summary>
        /// The termbase Guid is sent alone and a Guid comes back, so both generic arguments are
        /// Guid.
        /// </summary>
        public Guid BeginRepairTB(Guid tbGuid) =>
            PostSyncWith<Guid, Guid>($"{apiUrl}/begin-repair-t-b", tbGuid, nameof(BeginRepairTB));

        /// <summary>
        /// Termbase Guid first, uploaded-file Guid second; since both are Guids, their order in the
        /// request constructor is not checked by the compiler.
        /// </summary>
        public Guid BeginImportFromZip(Guid tbguid, Guid uploadedFileGuid) =>
          PostSyncWith<BeginImportFromZip_REQUEST, Guid>($"{apiUrl}/begin-import-from-zip", new BeginImportFromZip_REQUEST(tbguid, uploadedFileGuid), nameof(BeginImportFromZip));

        public Guid BeginExportToZip(Guid tbguid) =>
            PostSyncWith<Guid, Guid>($"{apiUrl}/begin-export-to-zip", tbguid, nameof(BeginExportToZip));

        /// <summary>
        /// One method serves both directions through the enable flag, packed with a single termbase
        /// Guid; the Ex form below takes an array of resource Guids instead.
        /// </summary>
        public void EnableOfflineMode(Guid tbGuid, bool enable) =>
            PostSyncWith($"{apiUrl}/enable-offline-mode", new EnableOfflineMode_REQUEST(tbGuid, enable), nameof(EnableOfflineMode));

        public void EnableOfflineModeEx(Guid[] resourceGuids, bool enable) =>
            PostSyncWith($"{apiUrl}/enable-offline-mode-ex", new EnableOfflineModeEx_REQUEST(resourceGuids, enable), nameof(EnableOfflineModeEx));

        /// <summary>
        /// The offline download, synchronize and end-synchronize calls each take the termbase Guid
        /// again; nothing inside this class ties one call to the next.
        /// </summary>
        public Guid BeginDownloadOfflineTB(Guid tbGuid) =>
            PostSyncWith<Guid, Guid>($"{apiUrl}/begin-download-offline-t-b", tbGuid, nameof(BeginDownloadOfflineTB));

        public Guid BeginSynchronizeOfflineTB(Guid tbGuid, BeginSynchronizeOfflineTBParams par) =>
            PostSyncWith<BeginSynchronizeOfflineTB_REQUEST, Guid>($"{apiUrl}/begin-synchronize-offline-t-b", new BeginSynchronizeOfflineTB_REQUEST(tbGuid, par), nameof(BeginSynchronizeOfflineTB));

        public void EndSynchronizeOfflineTB(Guid tbguid, EndSynchronizeOfflineTBParams par) =>
            PostSyncWith($"{apiUrl}/end-synchronize-offline-t-b", new EndSynchronizeOfflineTB_REQUEST(tbguid, par), nameof(EndSynchronizeOfflineTB));

        public TBEntry GetEntry(Guid tbGuid, GetEntryParams param) =>
            PostSyncWith<GetEntry_REQUEST, TBEntry>($"{apiUrl}/get-entry", new GetEntry_REQUEST(tbGuid, param), nameof(GetEntry));

        public ITBSatelliteResource GetSatelliteResource(Guid tbGuid, GetSatelliteResourceParams param) =>
            PostSyncWith<GetSatelliteResource_REQUEST, ITBSatelliteResource>($"{apiUrl}/get-satellite-resource", new GetSatelliteResource_REQUEST(tbGuid, param), nameof(GetSatelliteResource));

        public LookupResult ManualLookup(ManualLookupParams param) =>
            PostSyncWith<ManualLookupParams, LookupResult>($"{apiUrl}/manual-lookup", param, nameof(ManualLookup));

        public LookupResult Lookup(LookupParams lookupParams) =>
            PostSyncWith<LookupParams, LookupResult>($"{apiUrl}/lookup", lookupParams, nameof(Lookup));


        /// <summary>
        /// By signature batch lookup is a three-step sequence: BeginBatchLookup returns a Guid,
        /// then BatchLookup and EndBatchLookup each take a Guid session id first; this class does
        /// not remember that id, so the caller must carry it between calls.
        /// </summary>
        public Guid BeginBatchLookup(BeginBatchLookupRequest request) =>
            PostSyncWith<BeginBatchLookupRequest, Guid>($"{apiUrl}/begin-batch-lookup", request, nameof(BeginBatchLookup));

        public TBBatchLookupResults BatchLookup(Guid sessionId, BatchLookupRequest request) =>
            PostSyncWith<BatchLookup_REQUEST, TBBatchLookupResults>($"{apiUrl}/batch-lookup", new BatchLookup_REQUEST(sessionId, request), nameof(BatchLookup));

        /// <summary>
        /// Sends the bare session Guid as the body, unlike BatchLookup above, which packs it
        /// together with the request.
        /// </summary>
        public void EndBatchLookup(Guid sessionId) =>
            PostSyncWith($"{apiUrl}/end-batch-lookup", sessionId, nameof(EndBatchLookup));

        /// <summary>
        /// The termbase Guid, entry and project Guid travel in one request; UpdateEntry and
        /// DeleteEntry use the same three-part layout, while ApproveEntry takes no project Guid.
        /// </summary>
        public AddEntryResult AddEntry(Guid guid, TBEntry entry, Guid projectGuid) =>
            PostSyncWith<AddEntry_REQUEST, AddEntryResult>($"{apiUrl}/add-entry", new AddEntry_REQUEST(guid, entry, projectGuid), nameof(AddEntry));

        public UpdateEntryResult UpdateEntry(Guid guid, TBEntry entry, Guid projectGuid) =>
            PostSyncWith<UpdateEntry_REQUEST, UpdateEntryResult>($"{apiUrl}/update-entry", new UpdateEntry_REQUEST(guid, entry, projectGuid), nameof(UpdateEntry));

        public UpdateEntryResult ApproveEntry(Guid guid, TBEntry entry) =>
            PostSyncWith<ApproveEntry_REQUEST, UpdateEntryResult>($"{apiUrl}/approve-entry", new ApproveEntry_REQUEST(guid, entry), nameof(ApproveEntry));

        public void DeleteEntry(Guid tbGuid, TBEntry entry, Guid projectGuid) =>
            PostSyncWith($"{apiUrl}/delete-entry", new DeleteEntry_REQUEST(tbGuid, entry, projectGuid), nameof(DeleteEntry));

        /// <summary>
        /// Takes no arguments and sends no body, so nothing on this side identifies which operation
        /// is cancelled.
        /// </summary>
        public void CancelOperation() =>
            PostSync($"{apiUrl}/cancel-operation", nameof(CancelOperation));

        /// <summary>
        /// Combines the global info and the publish parameters into one request and returns the
        /// helper's Guid.
        /// </summary>
        public Guid CreateAndPublish(TBGlobalInfo info, CreateAndPublishParams param) =>
            PostSyncWith<CreateAndPublish_REQUEST, Guid>($"{apiUrl}/create-and-publish", new CreateAndPublish_REQUEST(info, param), nameof(CreateAndPublish));

        public bool CheckReviewRight(Guid guid) =>
            PostSyncWith<Guid, bool>($"{apiUrl}/check-review-right", guid, nameof(CheckReviewRight));

        public bool TryToUnloadTB(Guid tmGuid) =>
            PostSyncWith<Guid, bool>($"{apiUrl}/try-to-unload-t-b", tmGuid, nameof(TryToUnloadTB));

        public void DeleteTB(Guid tbGuid) =>
            PostSyncWith($"{apiUrl}/delete-t-b", tbGuid, nameof(DeleteTB));

        /// <summary>
        /// Batch deletion returns a result object describing the batch, whereas DeleteTB above
        /// returns nothing.
        /// </summary>
        public BatchOperationResultResources DeleteMultipleTBs(BatchOperationInputResources deleteableResources) =>
            PostSyncWith<BatchOperationInputResources, BatchOperationResultResources>($"{apiUrl}/delete-multiple-t-bs", deleteableResources, nameof(DeleteMultipleTBs));

        public void UpdateProperties(TBGlobalInfo tb) =>
            PostSyncWith($"{apiUrl}/update-properties", tb, nameof(UpdateProperties));

        /// <summary>
        /// Parameterless checks such as this one use PostSync&lt;bool&gt;; there is no body, and
        /// the generic argument alone sets the result type.
        /// </summary>
        public bool IsQTermActivated() =>
            PostSync<bool>($"{apiUrl}/is-q-term-activated", nameof(IsQTermActivated));

        /// <summary>
        /// The string is sent as the body on its own; a null or empty name is forwarded without a
        /// local check.
        /// </summary>
        public bool TBExists(string tbName) =>
            PostSyncWith<string, bool>($"{apiUrl}/t-b-exists", tbName, nameof(TBExists));

        public bool TBExistsWithGuid(Guid tbGuid) =>
            PostSyncWith<Guid, bool>($"{apiUrl}/t-b-exists-with-guid", tbGuid, nameof(TBExistsWithGuid));

        public List<TBMetaDefinition> GetDefaultMetaDefinitions() =>
            PostSync<List<TBMetaDefinition>>($"{apiUrl}/get-default-meta-definitions", nameof(GetDefaultMetaDefinitions));

        public TBHeaderInfo[] GetQTermTBInfos(GetQTermTBInfosParams param) =>
            PostSyncWith<GetQTermTBInfosParams, TBHeaderInfo[]>($"{apiUrl}/get-q-term-t-b-infos", param, nameof(GetQTermTBInfos));

        public Guid CreateAndAddNew(TBCreateServerInfo createInfo) =>
            PostSyncWith<TBCreateServerInfo, Guid>($"{apiUrl}/create-and-add-new", createInfo, nameof(CreateAndAddNew));

        /// <summary>
        /// The project Guid is packed after the termbase Guid; both are Guids, so swapping them
        /// would not be caught at compile time.
        /// </summary>
        public TBMetaDefinitionData GetMetaDefinitions(Guid tbGuid, Guid projectGuid) =>
            PostSyncWith<GetMetaDefinitions_REQUEST, TBMetaDefinitionData>($"{apiUrl}/get-meta-definitions", new GetMetaDefinitions_REQUEST(tbGuid, projectGuid), nameof(GetMetaDefinitions));

        public void UpdateMetaDefinitions(Guid tbGuid, TBMetaDefinitionData metaDefs) =>
            PostSyncWith($"{apiUrl}/update-meta-definitions", new UpdateMetaDefinitions_REQUEST(tbGuid, metaDefs), nameof(UpdateMetaDefinitions));

        public TBTermExtract[] ManualLookupLite(Guid tbGuid, ManualLookupLiteParams param) =>
            PostSyncWith<ManualLookupLite_REQUEST, TBTermExtract[]>($"{apiUrl}/manual-lookup-lite", new ManualLookupLite_REQUEST(tbGuid, param), nameof(ManualLookupLite));

        public Guid CreateTBFilter(TBFilterInfo createInfo) =>
            PostSyncWith<TBFilterInfo, Guid>($"{apiUrl}/create-t-b-filter", createInfo, nameof(CreateTBFilter));

        public void UpdateTBFilter(TBFilterInfo updateInfo) =>
            PostSyncWith($"{apiUrl}/update-t-b-filter", updateInfo, nameof(UpdateTBFilter));

        /// <summary>
        /// The same GetTBFiltersParams type is sent with a termbase Guid here and with a filter
        /// Guid in the next method; only the request type and route tell the two meanings apart.
        /// </summary>
        public TBFilterInfo[] GetTBFilters(Guid tbGuid, GetTBFiltersParams param) =>
            PostSyncWith<GetTBFilters_REQUEST, TBFilterInfo[]>($"{apiUrl}/get-t-b-filters", new GetTBFilters_REQUEST(tbGuid, param), nameof(GetTBFilters));

        public TBFilterInfo[] GetTBFiltersFromFilterGuid(Guid filterGuid, GetTBFiltersParams param) =>
            PostSyncWith<GetTBFiltersFromFilterGuid_REQUEST, TBFilterInfo[]>($"{apiUrl}/get-t-b-filters-from-filter-guid", new GetTBFiltersFromFilterGuid_REQUEST(filterGuid, param), nameof(GetTBFiltersFromFilterGuid));

        public TBFilterInfo GetTBFilter(Guid filterGuid, GetTBFilterParams param) =>
            PostSyncWith<GetTBFilter_REQUEST, TBFilterInfo>($"{apiUrl}/get-t-b-filter", new GetTBFilter_REQUEST(filterGuid, param), nameof(GetTBFilter));

        public void DeleteTBFilter(Guid tbGuid, Guid filterGuid) =>
            PostSyncWith($"{apiUrl}/delete-t-b-filter", new DeleteTBFilter_REQUEST(tbGuid, filterGuid), nameof(DeleteTBFilter));

        public bool TBFilterExists(Guid tbFilterGuid) =>
            PostSyncWith<Guid, bool>($"{apiUrl}/t-b-filter-exists", tbFilterGuid, nameof(TBFilterExists));

        public Guid GetDefaultTBFilterGuid(Guid tbGuid) =>
            PostSyncWith<Guid, Guid>($"{apiUrl}/get-default-t-b-filter-guid", tbGuid, nameof(GetDefaultTBFilterGuid));

        public bool IsDefaultTBFilter(Guid tbFilterGuid) =>
            PostSyncWith<Guid, bool>($"{apiUrl}/is-default-t-b-filter", tbFilterGuid, nameof(IsDefaultTBFilter));

        public bool ConvertToQTerm(Guid tbGuid) =>
            PostSyncWith<Guid, bool>($"{apiUrl}/convert-to-q-term", tbGuid, nameof(ConvertToQTerm));

        /// <summary>
        /// Sends the sequence of termbase Guids itself as the body and returns the helper's result
        /// typed as IEnumerable&lt;ConvertResult&gt;.
        /// </summary>
        public IEnumerable<ConvertResult> ConvertToQTermBatch(IEnumerable<Guid> tbGuids) =>
            PostSyncWith<IEnumerable<Guid>, IEnumerable<ConvertResult>>($"{apiUrl}/convert-to-q-term-batch", tbGuids, nameof(ConvertToQTermBatch));

        public void DeleteEntries(DeleteEntryParams param) =>
            PostSyncWith($"{apiUrl}/delete-entries", param, nameof(DeleteEntries));

        public void DeleteTerms(DeleteTermsParam param) =>
            PostSyncWith($"{apiUrl}/delete-terms", param, nameof(DeleteTerms));

        public void ApproveEntries(ApproveEntriesParams param) =>
            PostSyncWith($"{apiUrl}/approve-entries", param, nameof(ApproveEntries));

        public bool IsLanguageSupported(string language) =>
            PostSyncWith<string, bool>($"{apiUrl}/is-language-supported", language, nameof(IsLanguageSupported));

        /// <summary>
        /// A ref value cannot come back through a plain return, so the in-parameters and the
        /// current outParam are sent together and the response object carries both the new out
        /// value and the return value.
        /// </summary>
        public bool TryParseWildcards(TryParseWildcardInParams inParam, ref TryParseWildcardOutParams outParam)
        {
            var response = PostSyncWith<TryParseWildcards_REQUEST, TryParseWildcards_RESPONSE>($"{apiUrl}/try-parse-wildcards", new TryParseWildcards_REQUEST(inParam, outParam), nameof(TryParseWildcards));
            // outParam is assigned only after the helper call returns, so if that call throws, the
            // caller's variable keeps its previous value; the returned bool is read from RETURN
            // after the copy.
            outParam = response.outParam;
            return response.RETURN;
        }

        public bool AnyQTermTBExists() =>
            PostSync<bool>($"{apiUrl}/any-q-term-t-b-exists", nameof(AnyQTermTBExists));

        public string[] GetLangsOfAllTBs(GetLangsOfAllTBsParams param) =>
            PostSyncWith<GetLangsOfAllTBsParams, string[]>($"{apiUrl}/get-langs-of-all-t-bs", param, nameof(GetLangsOfAllTBs));

        public ServerProjectTBProperties[] GetTBsOfServerProject(Guid serverProjectGuid) =>
            PostSyncWith<Guid, ServerProjectTBProperties[]>($"{apiUrl}/get-t-bs-of-server-project", serverProjectGuid, nameof(GetTBsOfServerProject));

        /// <summary>
        /// Metadata value calls follow the Begin pattern: termbase Guid plus parameters packed in,
        /// a Guid returned.
        /// </summary>
        public Guid BeginGetMetadataValueInfo(Guid tbGuid, GetMetadataValueInfoParams param) =>
            PostSyncWith<BeginGetMetadataValueInfo_REQUEST, Guid>($"{apiUrl}/begin-get-metadata-value-info", new BeginGetMetadataValueInfo_REQUEST(tbGuid, param), nameof(BeginGetMetadataValueInfo));

        public Guid BeginReplaceMetadataValues(Guid tbGuid, ReplaceMetadataValuesParams param) =>
            PostSyncWith<BeginReplaceMetadataValues_REQUEST, Guid>($"{apiUrl}/begin-replace-metadata-values", new BeginReplaceMetadataValues_REQUEST(tbGuid, param), nameof(BeginReplaceMetadataValues));

        public Guid BeginBrowseTerms(Guid tbGuid, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginBrowseTerms_REQUEST, Guid>($"{apiUrl}/begin-browse-terms", new BeginBrowseTerms_REQUEST(tbGuid, param), nameof(BeginBrowseTerms));

        public Guid BeginBrowseTermsWithDbProps(Guid tbGuid, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginBrowseTermsWithDbProps_REQUEST, Guid>($"{apiUrl}/begin-browse-terms-with-db-props", new BeginBrowseTermsWithDbProps_REQUEST(tbGuid, param), nameof(BeginBrowseTermsWithDbProps));

        public void SetEntryStarred(SetEntryStarredParams param) =>
            PostSyncWith($"{apiUrl}/set-entry-starred", param, nameof(SetEntryStarred));

        public List<TBEntry> ListStarredEntries(ListStarredEntriesParams param) =>
            PostSyncWith<ListStarredEntriesParams, List<TBEntry>>($"{apiUrl}/list-starred-entries", param, nameof(ListStarredEntries));

        /// <summary>
        /// BeginSearchTerms and SearchTerms take the same arguments; the first returns only a Guid,
        /// the second a full SearchTermsQueryJobResult.
        /// </summary>
        public Guid BeginSearchTerms(Guid[] tbGuids, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginSearchTerms_REQUEST, Guid>($"{apiUrl}/begin-search-terms", new BeginSearchTerms_REQUEST(tbGuids, param), nameof(BeginSearchTerms));

        public SearchTermsQueryJobResult SearchTerms(Guid[] tbGuids, SearchPatternInTBsParams param) =>
            PostSyncWith<SearchTerms_REQUEST, SearchTermsQueryJobResult>($"{apiUrl}/search-terms", new SearchTerms_REQUEST(tbGuids, param), nameof(SearchTerms));

        public TBTermExtract GetFirstTerm(Guid tbGuid, SearchPatternInTBsParams param) =>
            PostSyncWith<GetFirstTerm_REQUEST, TBTermExtract>($"{apiUrl}/get-first-term", new GetFirstTerm_REQUEST(tbGuid, param), nameof(GetFirstTerm));

        public List<TBEntryHistoryBase> GetTBEntryHistory(GetEntryHistoryParams param) =>
            PostSyncWith<GetEntryHistoryParams, List<TBEntryHistoryBase>>($"{apiUrl}/get-t-b-entry-history", param, nameof(GetTBEntryHistory));

        /// <summary>
        /// The entry ids travel as an IEnumerable&lt;int&gt; inside the request object, together
        /// with the termbase Guid and the satellite resource type.
        /// </summary>
        public TBEntry[] GetTBEntries(Guid tbGuid, IEnumerable<int> entryIds, SatelliteResourceTypes resType) =>
            PostSyncWith<GetTBEntries_REQUEST, TBEntry[]>($"{apiUrl}/get-t-b-entries", new GetTBEntries_REQUEST(tbGuid, entryIds, resType), nameof(GetTBEntries));

        public ListTBEntriesDetailedResult ListTBEntriesDetailed(ListTBEntriesDetailedParams param) =>
            PostSyncWith<ListTBEntriesDetailedParams, ListTBEntriesDetailedResult>($"{apiUrl}/list-t-b-entries-detailed", param, nameof(ListTBEntriesDetailed));

        public Guid BeginListTBEntriesDetailed(ListTBEntriesDetailedParams param) =>
            PostSyncWith<ListTBEntriesDetailedParams, Guid>($"{apiUrl}/begin-list-t-b-entries-detailed", param, nameof(BeginListTBEntriesDetailed));

        /// <summary>
        /// Both overloads of BeginGetEntryInfos pass "BeginGetEntryInfos" through nameof, so the
        /// route suffixes "-_guid-" and "-_guidii-" and the separate request types are what
        /// distinguish the single-termbase form from the array form.
        /// </summary>
        public Guid BeginGetEntryInfos(Guid tbGuid, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST, Guid>($"{apiUrl}/begin-get-entry-infos-_guid-_searchpatternintbsparams", new BeginGetEntryInfos_guid_searchpatternintbsparams_REQUEST(tbGuid, param), nameof(BeginGetEntryInfos));

        public Guid BeginGetEntryInfos(Guid[] tbGuids, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST, Guid>($"{apiUrl}/begin-get-entry-infos-_guidii-_searchpatternintbsparams", new BeginGetEntryInfos_guidii_searchpatternintbsparams_REQUEST(tbGuids, param), nameof(BeginGetEntryInfos));

        /// <summary>
        /// Same overload scheme as BeginGetEntryInfos: one termbase Guid versus a Guid array, told
        /// apart by route suffix and request type.
        /// </summary>
        public Guid BeginGetTBEntries(Guid tbGuid, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST, Guid>($"{apiUrl}/begin-get-t-b-entries-_guid-_searchpatternintbsparams", new BeginGetTBEntries_guid_searchpatternintbsparams_REQUEST(tbGuid, param), nameof(BeginGetTBEntries));

        public Guid BeginGetTBEntries(Guid[] tbGuidList, SearchPatternInTBsParams param) =>
            PostSyncWith<BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST, Guid>($"{apiUrl}/begin-get-t-b-entries-_guidii-_searchpatternintbsparams", new BeginGetTBEntries_guidii_searchpatternintbsparams_REQUEST(tbGuidList, param), nameof(BeginGetTBEntries));


        public Guid BeginExportToTBX(Guid tbGuid, BeginExportToTBXParams options) =>
            PostSyncWith<BeginExportToTBX_REQUEST, Guid>($"{apiUrl}/begin-export-to-t-b-x", new BeginExportToTBX_REQUEST(tbGuid, options), nameof(BeginExportToTBX));

        /// <summary>
        /// CSV and XLSX exports take the same CSVExportOptions and differ only by route and request
        /// type.
        /// </summary>
        public Guid BeginExportToCSV(Guid tbGuid, CSVExportOptions options) =>
            PostSyncWith<BeginExportToCSV_REQUEST, Guid>($"{apiUrl}/begin-export-to-c-s-v", new BeginExportToCSV_REQUEST(tbGuid, options), nameof(BeginExportToCSV));

        public Guid BeginExportToXLSX(Guid tbGuid, CSVExportOptions options) =>
            PostSyncWith<BeginExportToXLSX_REQUEST, Guid>($"{apiUrl}/begin-export-to-x-l-s-x", new BeginExportToXLSX_REQUEST(tbGuid, options), nameof(BeginExportToXLSX));

        /// <summary>
        /// Imports into a new termbase take TBGlobalInfo instead of a termbase Guid, unlike
        /// BeginImportFromTBXIntoExistingTB near the top.
        /// </summary>
        public Guid BeginImportFromTBX(TBGlobalInfo globalInfo, BeginImportFromTBXParams options) =>
            PostSyncWith<BeginImportFromTBX_REQUEST, Guid>($"{apiUrl}/begin-import-from-t-b-x", new BeginImportFromTBX_REQUEST(globalInfo, options), nameof(BeginImportFromTBX));

        public Guid BeginImportFromMultiTerm(TBGlobalInfo globalInfo, BeginImportFromMultiTermParams options) =>
            PostSyncWith<BeginImportFromMultiTerm_REQUEST, Guid>($"{apiUrl}/begin-import-from-multi-term", new BeginImportFromMultiTerm_REQUEST(globalInfo, options), nameof(BeginImportFromMultiTerm));

        /// <summary>
        /// The whole byte array is received before the MemoryStream wraps it, so the caller gets an
        /// in-memory stream it owns rather than a live connection; a null array would make the
        /// MemoryStream constructor throw ArgumentNullException.
        /// </summary>
        public System.IO.Stream BeginOfflineSession(Guid guid) =>
            new System.IO.MemoryStream(PostSyncWith<Guid, byte[]>($"{apiUrl}/begin-offline-session", guid, nameof(BeginOfflineSession)));

    }
}
