/*
 * A WCF service contract through which clients manage termbases on a server. It covers listing and
 * info, publishing, entry lookup and editing, filters, metadata definitions, offline copies, CSV,
 * TBX and MultiTerm import and export, entry relationships and the data for the QTerm web pages.
 * Most long-running work starts with a Begin operation that returns a Guid instead of a result. A
 * few Guids are passed back in later calls, as in BeginBatchLookup, BatchLookup and
 * EndBatchLookup. Several operations return interface types, so the serializer relies on the
 * known-type hook on the contract, and overloads are told apart on the wire by explicit operation
 * names.
 */
using System;
using System.ServiceModel;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// The Namespace is part of each message's identity, so changing it stops existing clients'
    /// messages from matching. The ServiceKnownType attribute below tells the serializer to call
    /// KnownTypeProvider&lt;IServerTermbaseManager&gt;.GetKnownTypes for the extra concrete types
    /// that may appear where a parameter or return value is declared as an interface or base type.
    /// </summary>
    [ServiceContract(Namespace = "http://tbservice.example/v1")]
    [ServiceKnownType("GetKnownTypes", typeof(RentaZo.Common.KnownTypeProvider<IServerTermbaseManager>))]
    public interface IServerTermbaseManager
    {
        /// <summary>
        /// The result is an opaque byte[] rather than typed objects, so client and server must
        /// agree on its encoding; ListTBsForProject, GetTBInfos and GetTBInfo answer the same way.
        /// </summary>
        [OperationContract]
        byte[] ListTBs(HeavyResourceFilterInfo filter);

        /// <summary>
        /// Takes the same filter as ListTBs plus a project Guid and answers in the same byte[]
        /// form.
        /// </summary>
        [OperationContract]
        byte[] ListTBsForProject(Guid projectGuid, HeavyResourceFilterInfo filter);
        
        /// <summary>
        /// WCF does not carry C# default values, so a remote caller always sends updateFromEngine;
        /// the default applies only to callers that compile against this interface. Obsolete only
        /// raises a compiler warning and does not remove the operation from the service.
        /// </summary>
        [Obsolete] //use other overload with default param that does the same thing by default
        [OperationContract]
        byte[] GetTBInfos(Guid[] tbGuids, bool updateFromEngine = false);
        
        /// <summary>
        /// The explicit Name is needed because WCF refuses two operations with the same name in one
        /// contract; clients reach this overload as GetTBInfos_AutoUpdateFromEngine.
        /// </summary>
        [OperationContract(Name = "GetTBInfos_AutoUpdateFromEngine")]
        byte[] GetTBInfos(Guid[] tbGuids); 

        [OperationContract]
        byte[] GetTBInfo(Guid tbGuid);

        /// <summary>
        /// PublishTBs and UnpublishTBs take an array, so one call acts on several TBs.
        /// </summary>
        [OperationContract]
        void PublishTBs(Guid[] tbGuids);

        [OperationContract]
        void UnpublishTBs(Guid[] tbGuids);

        /// <summary>
        /// Returns an interface across the service boundary; the concrete type that arrives must be
        /// one the contract's known-type list resolves, as with the other handler and resource
        /// operations.
        /// </summary>
        [OperationContract]
        ITBDirectEditHandler CreateDirectEditHandler(Guid tbGuid);

        [OperationContract]
        ITBImportHandler CreateImportHandler(Guid tbGuid);

        /// <summary>
        /// Like the other Begin operations without an End counterpart here, it answers with a Guid
        /// instead of the repaired state.
        /// </summary>
        [OperationContract]
        Guid BeginRepairTB(Guid tbGuid);

        /// <summary>
        /// Takes the Guid of an uploaded file together with the target TB Guid.
        /// </summary>
        [OperationContract]
        Guid BeginImportFromZip(Guid tbguid, Guid uploadedFileGuid);

        [OperationContract]
        Guid BeginExportToZip(Guid tbguid);

        /// <summary>
        /// Acts on one TB; EnableOfflineModeEx below takes an array of resource Guids with the same
        /// enable flag.
        /// </summary>
        [OperationContract]
        void EnableOfflineMode(Guid tbGuid, bool enable);

        [OperationContract]
        void EnableOfflineModeEx(Guid[] resourceGuids, bool enable);

        [OperationContract]
        Guid BeginDownloadOfflineTB(Guid tbGuid);

        /// <summary>
        /// BeginSynchronizeOfflineTB and EndSynchronizeOfflineTB both take the TB Guid, each with
        /// its own parameter object, so a synchronization is bracketed per TB.
        /// </summary>
        [OperationContract]
        Guid BeginSynchronizeOfflineTB(Guid tbGuid, RentaZo.Termbase.Common.Server.BeginSynchronizeOfflineTBParams par);

        [OperationContract]
        void EndSynchronizeOfflineTB(Guid tbguid, RentaZo.Termbase.Common.Server.EndSynchronizeOfflineTBParams par);

        [OperationContract]
        TBEntry GetEntry(Guid tbGuid, RentaZo.Termbase.Common.Server.GetEntryParams param);

        [OperationContract]
        ITBSatelliteResource GetSatelliteResource(Guid tbGuid, RentaZo.Termbase.Common.Server.GetSatelliteResourceParams param);

        /// <summary>
        /// ManualLookup and Lookup return the same LookupResult type but take different parameter
        /// objects, and neither takes a TB Guid of its own.
        /// </summary>
        [OperationContract]
        RentaZo.Termbase.Common.Server.LookupResult ManualLookup(RentaZo.Termbase.Common.Server.ManualLookupParams param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.LookupResult Lookup(RentaZo.Termbase.Common.Server.LookupParams lookupParams);

        /// <summary>
        /// The Guid returned here matches the sessionId type that BatchLookup and EndBatchLookup
        /// take, so the calls form a begin, repeat, end sequence around one session.
        /// </summary>
        [OperationContract]
        Guid BeginBatchLookup(RentaZo.Termbase.Common.Server.BeginBatchLookupRequest request);

        [OperationContract]
        RentaZo.Termbase.Common.Server.TBBatchLookupResults BatchLookup(Guid sessionId, RentaZo.Termbase.Common.Server.BatchLookupRequest request);

        [OperationContract]
        void EndBatchLookup(Guid sessionId);

        /// <summary>
        /// AddEntry, UpdateEntry and DeleteEntry take a projectGuid; ApproveEntry does not.
        /// </summary>
        [OperationContract]
        RentaZo.Termbase.Common.Server.AddEntryResult AddEntry(Guid guid, TBEntry entry, Guid projectGuid);

        [OperationContract]
        RentaZo.Termbase.Common.Server.UpdateEntryResult UpdateEntry(Guid guid, TBEntry entry, Guid projectGuid);

        [OperationContract]
        RentaZo.Termbase.Common.Server.UpdateEntryResult ApproveEntry(Guid guid, TBEntry entry);

        [OperationContract]
        void DeleteEntry(Guid tbGuid, TBEntry entry, Guid projectGuid);

        /// <summary>
        /// Takes no argument, so the contract itself does not say which running operation it
        /// targets.
        /// </summary>
        [OperationContract]
        void CancelOperation();

        /// <summary>
        /// The null default is not sent on the wire; remote callers always supply the parameter
        /// object, even if it is null.
        /// </summary>
        [OperationContract]
        Guid CreateAndPublish(TBGlobalInfo info, RentaZo.Termbase.Common.Server.CreateAndPublishParams param = null);

        [OperationContract]
        bool CheckReviewRight(Guid guid);

        [OperationContract]
        bool TryToUnloadTB(Guid tmGuid);

        /// <summary>
        /// DeleteTB handles one TB; DeleteMultipleTBs takes a batch and returns a result object
        /// instead of void.
        /// </summary>
        [OperationContract]
        void DeleteTB(Guid tbGuid);

        [OperationContract]
        BatchOperationResultResources DeleteMultipleTBs(BatchOperationInputResources deleteableResources);

        [OperationContract]
        void UpdateProperties(TBGlobalInfo tb);

        [OperationContract]
        bool IsQTermActivated();

        /// <summary>
        /// TBExists looks a TB up by name; TBExistsWithGuid below looks it up by Guid.
        /// </summary>
        [OperationContract]
        bool TBExists(string tbName);

        [OperationContract]
        bool TBExistsWithGuid(Guid tbGuid);

        [OperationContract]
        System.Collections.Generic.List<TBMetaDefinition> GetDefaultMetaDefinitions();

        [OperationContract]
        RentaZo.Termbase.Common.Server.TBHeaderInfo[] GetQTermTBInfos(RentaZo.Termbase.Common.Server.GetQTermTBInfosParams param);
        [OperationContract]
        Guid CreateAndAddNew(TBCreateServerInfo createInfo);

        [OperationContract]
        TBMetaDefinitionData GetMetaDefinitions(Guid tbGuid, Guid projectGuid);

        [OperationContract]
        void UpdateMetaDefinitions(Guid tbGuid, TBMetaDefinitionData metaDefs);

        /// <summary>
        /// Unlike ManualLookup, it is scoped to one TB through tbGuid and returns bare term
        /// extracts.
        /// </summary>
        [OperationContract]
        TBTermExtract[] ManualLookupLite(Guid tbGuid, RentaZo.Termbase.Common.Server.ManualLookupLiteParams param);

        /// <summary>
        /// CreateTBFilter returns the new filter's Guid; UpdateTBFilter takes a TBFilterInfo only,
        /// so the filter to update must be identified inside it, while DeleteTBFilter needs both
        /// the TB and the filter Guid.
        /// </summary>
        [OperationContract]
        Guid CreateTBFilter(TBFilterInfo createInfo);

        [OperationContract]
        void UpdateTBFilter(TBFilterInfo updateInfo);

        [OperationContract]
        TBFilterInfo[] GetTBFilters(Guid tbGuid, RentaZo.Termbase.Common.Server.GetTBFiltersParams param);

        [OperationContract]
        TBFilterInfo[] GetTBFiltersFromFilterGuid(Guid filterGuid, RentaZo.Termbase.Common.Server.GetTBFiltersParams param);

        [OperationContract]
        TBFilterInfo GetTBFilter(Guid filterGuid, RentaZo.Termbase.Common.Server.GetTBFilterParams param);

        [OperationContract]
        void DeleteTBFilter(Guid tbGuid, Guid filterGuid);

        [OperationContract]
        bool TBFilterExists(Guid tbFilterGuid);

        /// <summary>
        /// GetDefaultTBFilterGuid and IsDefaultTBFilter ask the same question from opposite sides:
        /// by TB and by filter.
        /// </summary>
        [OperationContract]
        Guid GetDefaultTBFilterGuid(Guid tbGuid);

        [OperationContract]
        bool IsDefaultTBFilter(Guid tbFilterGuid);

        [OperationContract]
        bool ConvertToQTerm(Guid tbGuid);

        /// <summary>
        /// Both the argument and the result are declared as IEnumerable, but over WCF they are
        /// serialized as complete collections, not as lazy sequences.
        /// </summary>
        [OperationContract]
        System.Collections.Generic.IEnumerable<RentaZo.Termbase.Common.Server.ConvertResult> ConvertToQTermBatch(System.Collections.Generic.IEnumerable<Guid> tbGuids);

        [OperationContract]
        void DeleteEntries(RentaZo.Termbase.Common.Server.DeleteEntryParams param);

        [OperationContract]
        void DeleteTerms(RentaZo.Termbase.Common.Server.DeleteTermsParam param);

        [OperationContract]
        void ApproveEntries(RentaZo.Termbase.Common.Server.ApproveEntriesParams param);

        [OperationContract]
        bool IsLanguageSupported(string language);

        /// <summary>
        /// outParam is ref, so it is sent in the request and returned in the reply together with
        /// the bool.
        /// </summary>
        [OperationContract]
        bool TryParseWildcards(RentaZo.Termbase.Common.Server.TryParseWildcardInParams inParam, ref RentaZo.Termbase.Common.Server.TryParseWildcardOutParams outParam);

        [OperationContract]
        bool AnyQTermTBExists();

        [OperationContract]
        string[] GetLangsOfAllTBs(RentaZo.Termbase.Common.Server.GetLangsOfAllTBsParams param);
        
        [OperationContract]
        ServerProjectTBProperties[] GetTBsOfServerProject(Guid serverProjectGuid);

        [OperationContract]
        Guid BeginGetMetadataValueInfo(Guid tbGuid, RentaZo.Termbase.Common.Server.GetMetadataValueInfoParams param);

        [OperationContract]
        Guid BeginReplaceMetadataValues(Guid tbGuid, RentaZo.Termbase.Common.Server.ReplaceMetadataValuesParams param);

        /// <summary>
        /// BeginBrowseTerms and BeginBrowseTermsWithDbProps take the same arguments and differ only
        /// in the operation invoked.
        /// </summary>
        [OperationContract]
        Guid BeginBrowseTerms(Guid tbGuid, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract]
        Guid BeginBrowseTermsWithDbProps(Guid tbGuid, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract]
        void SetEntryStarred(RentaZo.Termbase.Common.Server.SetEntryStarredParams param);

        [OperationContract]
        System.Collections.Generic.List<TBEntry> ListStarredEntries(RentaZo.Termbase.Common.Server.ListStarredEntriesParams param);

        /// <summary>
        /// BeginSearchTerms and SearchTerms below take the same arguments; the first answers with a
        /// Guid, the second with the result directly.
        /// </summary>
        [OperationContract]
        Guid BeginSearchTerms(Guid[] tbGuids, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);
        
        [OperationContract]
        SearchTermsQueryJobResult SearchTerms(Guid[] tbGuids, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract]
        TBTermExtract GetFirstTerm(Guid tbGuid, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract]
        System.Collections.Generic.List<RentaZo.Termbase.Common.Server.TBEntryHistoryBase> GetTBEntryHistory(RentaZo.Termbase.Common.Server.GetEntryHistoryParams param);

        /// <summary>
        /// The wire name GetTBEntriesForEntryIds differs from the method name, so WSDL-generated
        /// clients see only the former; entryIds travels as a serialized collection.
        /// </summary>
        [OperationContract(Name = "GetTBEntriesForEntryIds")]
        TBEntry[] GetTBEntries(Guid tbGuid, System.Collections.Generic.IEnumerable<int> entryIds, SatelliteResourceTypes resType);

        [OperationContract]
        RentaZo.Termbase.Common.Server.ListTBEntriesDetailedResult ListTBEntriesDetailed(RentaZo.Termbase.Common.Server.ListTBEntriesDetailedParams param);

        /// <summary>
        /// The Begin variant of ListTBEntriesDetailed, with the same parameter object.
        /// </summary>
        [OperationContract]
        Guid BeginListTBEntriesDetailed(RentaZo.Termbase.Common.Server.ListTBEntriesDetailedParams param);

        /// <summary>
        /// The wire names BeginGetEntryInfos and BeginGetEntryInfo2 keep the single-TB and multi-TB
        /// overloads apart; renaming either breaks clients bound to it.
        /// </summary>
        [OperationContract(Name = "BeginGetEntryInfos")]
        Guid BeginGetEntryInfos(Guid tbGuid, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract(Name = "BeginGetEntryInfo2")]
        Guid BeginGetEntryInfos(Guid[] tbGuids, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        /// <summary>
        /// BeginGetTBEntries2 and BeginGetTBEntries3 name the single-TB and TB-list overloads on
        /// the wire.
        /// </summary>
        [OperationContract(Name = "BeginGetTBEntries2")]
        Guid BeginGetTBEntries(Guid tbGuid, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract(Name = "BeginGetTBEntries3")]
        Guid BeginGetTBEntries(Guid[] tbGuidList, RentaZo.Termbase.Common.Server.SearchPatternInTBsParams param);

        [OperationContract]
        Guid BeginExportToTBX(Guid tbGuid, RentaZo.Termbase.Common.Server.BeginExportToTBXParams options);

        /// <summary>
        /// CSV and XLSX export share CSVExportOptions.
        /// </summary>
        [OperationContract]
        Guid BeginExportToCSV(Guid tbGuid, RentaZo.Termbase.Common.Server.CSVExportOptions options);

        [OperationContract]
        Guid BeginExportToXLSX(Guid tbGuid, RentaZo.Termbase.Common.Server.CSVExportOptions options);

        /// <summary>
        /// The imports that take a TBGlobalInfo have no TB Guid, unlike the IntoExisting variants
        /// below, which take tbGuid.
        /// </summary>
        [OperationContract]
        Guid BeginImportFromTBX(TBGlobalInfo globalInfo, RentaZo.Termbase.Common.Server.BeginImportFromTBXParams options);
        
        [OperationContract]
        Guid BeginImportFromMultiTerm(TBGlobalInfo globalInfo, RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options);

        [OperationContract]
        Guid BeginMultitermExamine(RentaZo.Termbase.Common.Server.BeginExamineMultiTermParams options);

        [OperationContract]
        Guid BeginImportFromMultiTermIntoExistingTb(Guid tbGuid, RentaZo.Termbase.Common.Server.BeginImportFromMultiTermParams options);

        [OperationContract]
        Guid BeginImportFromTBXIntoExistingTB(Guid tbGuid, RentaZo.Termbase.Common.Server.BeginImportFromTBXParams param);

        /// <summary>
        /// Obsolete only warns callers at compile time; the operation stays exposed, next to its
        /// Begin variant that takes the same parameter object.
        /// </summary>
        [OperationContract]
        [Obsolete()]
        RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataResult PrepareTabularDataForImport(RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataForImportParams param);

        [OperationContract]
        Guid BeginPrepareTabularDataForImport(RentaZo.Termbase.Common.Server.CsvImport.PrepareTabularDataForImportParams param);

        [OperationContract]
        System.Collections.Generic.List<RentaZo.Termbase.Common.Server.CsvImport.FileEncoding> GetSupportedEncodings();

        /// <summary>
        /// The fileUploadId Guid links the CSV operations: preview, default mappings, applying a
        /// mapping and BeginCsvImport all take it.
        /// </summary>
        [OperationContract]
        RentaZo.Termbase.Common.Server.CsvImport.Preview GetCsvPreview(Guid fileUploadId, RentaZo.Termbase.Common.Server.CsvImport.PreviewParams param);

        [OperationContract]
        System.Collections.Generic.List<RentaZo.Termbase.Common.Server.CsvImport.ColumnMappingOption> GetCsvColumnMappingOptions(Guid tbGuid, RentaZo.Termbase.Common.Server.CsvImport.GetCsvColumnMappingOptionsParams param);

        /// <summary>
        /// GetDefaultCsvLanguageMappings and ApplyCsvImportMappingToFile each have a Begin variant
        /// below with the same arguments.
        /// </summary>
        [OperationContract]
        RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsResult GetDefaultCsvLanguageMappings(Guid fileUploadId, Guid tbId, RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsParams param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping ApplyCsvImportMappingToFile(Guid fileUploadId, Guid mappingId, RentaZo.Termbase.Common.Server.CsvImport.ApplyCsvImportMappingToFileParams param);

        [OperationContract]
        Guid BeginGetDefaultCsvMappings(Guid fileUploadId, Guid tbId, RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvMappingsParams param);

        [OperationContract]
        Guid BeginGetDefaultCsvLanguageMappings(Guid fileUploadId, Guid tbId, RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsParams param);

        [OperationContract]
        Guid BeginApplyCsvImportMappingToFile(Guid fileUploadId, Guid mappingId, RentaZo.Termbase.Common.Server.CsvImport.ApplyCsvImportMappingToFileParams param);

        /// <summary>
        /// The mapping operations form a create, read, update and delete set keyed by mapping Guid,
        /// with ListCsvImportMappings and the name check scoped to a TB.
        /// </summary>
        [OperationContract]
        System.Collections.Generic.List<RentaZo.Termbase.Common.Server.CsvImport.CsvImportMappingNameAndId> ListCsvImportMappings(Guid tbId);

        [OperationContract]
        Guid CsvImportMappingNameExists(string mappingName, Guid tbId);

        [OperationContract]
        RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping GetCsvImportMapping(Guid mappingId);

        [OperationContract]
        void DeleteCsvImportMapping(Guid mappingId);

        [OperationContract]
        Guid CreateCsvImportMapping(RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping mapping);

        [OperationContract]
        void UpdateCsvImportMapping(RentaZo.Termbase.Common.Server.CsvImport.CsvImportMapping mapping);

        [OperationContract]
        Guid BeginCsvImport(Guid fileUploadId, Guid tbId, RentaZo.Termbase.Common.Server.CsvImport.CsvImportOptions options);

        [OperationContract]
        Guid BeginExportToMultiTerm(Guid tbGuid, RentaZo.Termbase.Common.Server.MultiTermExport.ExportToMultitermOptions options);

        [OperationContract]
        RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryResult GetTbSearchHistory(RentaZo.Termbase.Common.Server.TBSearchHistory.GetTBSearchHistoryParam param);

        //QTERM
        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermBrowseTermsClientData MQWebGetQTermBrowseTermsClientData(RentaZo.Termbase.Common.Server.QTermBrowseTermsParam param);

        /// <summary>
        /// Each MQWeb operation takes one param object and returns one ClientData object for a
        /// QTerm page, so each page has its own pair of types.
        /// </summary>
        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermSearchTermsClientData MQWebGetQTermSearchTermsClientData(RentaZo.Termbase.Common.Server.QTermSearchTermsParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermHomeClientData MQWebGetQTermHomeClientData(RentaZo.Termbase.Common.Server.QTermHomeParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermPermissionsClientData MQWebGetQTermPermissionsClientData(RentaZo.Termbase.Common.Server.QTermPermissionsParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermTermbasesClientData MQWebGetQTermTermbasesClientData(RentaZo.Termbase.Common.Server.QTermTermbasesParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermPropertiesClientData MQWebGetQTermPropertiesClientData(RentaZo.Termbase.Common.Server.QTermPropertiesParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermNewTermBaseClientData MQWebGetQTermNewTermBaseClientData(RentaZo.Termbase.Common.Server.QTermNewTermBaseParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermLanguagesClientData MQWebGetQTermLanguagesClientData(RentaZo.Termbase.Common.Server.QTermLanguagesParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermDefinitionClientData MQWebGetQTermDefinitionClientData(RentaZo.Termbase.Common.Server.QTermDefinitionParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermFiltersClientData MQWebGetQTermFiltersClientData(RentaZo.Termbase.Common.Server.QTermFiltersParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermEditFilterClientData MQWebGetQTermEdtitFilterClientData(RentaZo.Termbase.Common.Server.QTermEditFilterParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermPrintTermsClientData MQWebGetQTermPrintTermsClientData(RentaZo.Termbase.Common.Server.QTermPrintTermsParam param);

        [OperationContract]
        RentaZo.Termbase.Common.Server.QTermGeneralClientData MQWebGetQTermGeneralClientData(RentaZo.Termbase.Common.Server.QTermGeneralParam param);

        /// <summary>
        /// Adding and deleting relationships take dedicated info objects, and
        /// ListTBEntryRelationships returns the extended info type.
        /// </summary>
        [OperationContract]
        void AddTBEntryRelationShip(RentaZo.Termbase.Common.Server.TBEntryRelationship.NewTBEntryRelationshipInfo newRelationship);

        [OperationContract]
        void DeleteTBEntryRelationShip(RentaZo.Termbase.Common.Server.TBEntryRelationship.DeleteTBEntryRelationshipInfo deleteRelationship);

        [OperationContract]
        System.Collections.Generic.List<RentaZo.Termbase.Common.Server.TBEntryRelationship.TBEntryRelationshipInfoEx> ListTBEntryRelationships(RentaZo.Termbase.Common.Server.TBEntryRelationship.ListTBEntryRelationshipsParam param);

        /// <summary>
        /// Returns an interface; like CreateDirectEditHandler, the concrete type depends on the
        /// contract's known types.
        /// </summary>
        [OperationContract]
        ITBExportHandler CreateExportHandler(Guid tbGuid);

        /// <summary>
        /// The data an offline copy of the termbase is built from (caller: 044's TBDownloader; the
        /// newer offline download is BeginDownloadOfflineTB).
        /// </summary>
        [OperationContract]
        System.IO.Stream BeginOfflineSession(Guid guid);
    }
}
