using System;
using System.Runtime.Serialization;
using System.ServiceModel;

using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Transport;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
    /// <summary>
    /// Tells the server why a batch lookup session is opened.
    /// </summary>
    [DataContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public enum CorpusBatchLookupReason
    {
        [EnumMember]
        Statistics,
        [EnumMember]
        Pretranslation,
	    [EnumMember]
	    ProjectFuzzyLookup,
	    // 158's RemoteHandler: a batch lookup in all of the server's corpora.
	    [EnumMember]
	    BatchLookupAllCorpora,
    }
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IServerCorpusManager
	{
		/// <summary>
		/// WCF cannot overload operations, so this overload is exposed under an explicit name to
		/// avoid clashing with the Guid[] overload.
		/// </summary>
		[OperationContract(Name = "GetCorpusInfos_Filtered")]
		byte[] GetCorpusInfos(CorpusListFilter filter);
		[OperationContract]
		byte[] GetCorpusInfosForProject(Guid serverProjectGuid, CorpusListFilter filter);
		[OperationContract]
		byte[] GetCorpusInfos(Guid[] corpusGuids);
		/// <summary>
		/// Parameters and results travel as serialized byte arrays rather than data contracts.
		/// </summary>
		[OperationContract]
		byte[] CreateAndPublishCorpus(byte[] createCorpusParamsBytes);
		[OperationContract]
		void DeleteCorpus(Guid corpusGuid);
		[OperationContract]
		BatchOperationResultResources DeleteMultipleCorpora(BatchOperationInputResources deleteableResources);
		[OperationContract]
		byte[] GetUpdatedCorpusInfo(Guid corpusGuid);
		[OperationContract]
		void SetPublished(Guid guid, bool published);
		[OperationContract]
		void ModifyCorpus(byte[] corpusInfoBytes);
		[OperationContract]
		Guid[] GetCorporaUsedInProject();
		[OperationContract]
		byte[] Lookup(CorpusLookupServerInfo[] lookupServerInfos, byte[] lookupParamsBytes);
        /// <summary>
        /// Batch lookup is a session: begin returns an id, each BatchLookupBest call passes it, and
        /// EndBatchLookupBest releases it.
        /// </summary>
        [OperationContract]
        string BeginBatchLookupBest(CorpusLookupServerInfo[] lookupServerInfos, CorpusBatchLookupReason reason);
		[OperationContract]
		byte[] BatchLookupBest(string sessionId, byte[] batchLookupParamsBytes);
		[OperationContract]
        void EndBatchLookupBest(string sessionId);
        [OperationContract]
        void CancelOperation();
        [OperationContract]
		byte[] Concordance(Guid[] corpusGuids, byte[] concordanceParamsBytes);
		[OperationContract]
        IndexInfo[] GetIndexInfo(Guid corpusGuid);
        [OperationContract]
        bool HasIndexForLangPair(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed);

        [OperationContract]
        CorpusManagerIndexingInfo GetIndexingInfoBlock();
        
        /// <summary>
        /// Lists the documents under the given corpus.
        /// </summary>
        /// <param name="corpusGuid">GUID of the corpus.</param>
        /// <param name="filter">Filter to use when listing.</param>
        /// <returns>List of ResDocInfoBlocks.</returns>
		[OperationContract]
		byte[] ListDocuments(Guid corpusGuid, RefDocFilter filter);

        [OperationContract]
        void UpdateDocumentInfo(Guid corpusGuid, RefDocInfo rdi);
        [OperationContract]
        void RemoveDocuments(Guid corpusGuid, Guid[] documentIds);

        [OperationContract]
        void UpdateKeywords(Guid corpusGuid, Guid docGuid, string[] keywords);
        [OperationContract]
        void SetAlignmentDocFinished(Guid corpusGuid, Guid docGuid, bool value);

        /// <summary>
        /// These Begin calls return a Guid identifying the started operation, not its result.
        /// </summary>
        [OperationContract]
        Guid BeginGetDocument(Guid corpusGuid, Guid documentGuid);
        /// <summary>
        /// uploadedDataId refers to data uploaded before this call.
        /// </summary>
        [OperationContract]
        Guid BeginAddDocument(Guid corpusGuid, Guid uploadedDataId);
        
        [OperationContract]
        Guid BeginExportDocuments(ReferenceDocumentsExportOptions options);
        [OperationContract]
        Guid BeginImportDocuments(ReferenceDocumentsImportOptions options);

        [OperationContract]
        Guid BeginImportFromZip(Guid corpusGuid, Guid uploadedFileGuid);
        [OperationContract]
        Guid BeginExportToZip(Guid corpusGuid);

        /// <summary>
        /// Kept for callers still on the handler-based edit mode.
        /// </summary>
        [OperationContract]
        [Obsolete]	// replaced by BeginDocumentEdit, EndDocumentEdit
        IDocumentEditHandler BeginDocumentEditMode(Guid corpusGuid, Guid documentGuid);

        /// <summary>
        /// Begins an edit session for a reference document so that individual rows can be edited.
        /// The edit session should be closed using <see cref="EndDocumentEdit"/> to free server 
        /// and client resources.
        /// </summary>
        /// <param name="corpusGuid">GUID of the corpus being edited.</param>
        /// <param name="documentGuid">GUID of the document in the corpus being edited.</param>
        /// <param name="docLastModifiedUTC">MaxDateTime if the document was locally created and therefore was not yet committed back to a Corpus. 
        ///     If it was committed back, this parameter must contain the Last modified time in UTC of the document (most significant digits masked).</param>
        /// <returns>ID of the edit session that has just been created.</returns>
        [OperationContract]
        Guid BeginDocumentEdit(Guid corpusGuid, Guid documentGuid, DateTime docLastModifiedUTC);

        /// <summary>
        /// Ends the specified edit session. This means that on the client side and on the server 
        /// side all the resources related to that edit session will be freed. If an unknown edit session 
        /// GUID is entered as the parameter, no action will be taken.
        /// </summary>
        /// <param name="editSessionId">GUID of the edit session to close.</param>
        [OperationContract]
        void EndDocumentEdit(Guid editSessionId);

        /// <summary>
        /// These calls take the session id returned by BeginDocumentEdit and apply to that session
        /// only.
        /// </summary>
        [OperationContract]
        RowTagBase DESharpUpdateRow(Guid editSessionId, byte[] sharUpdateRowParamsBytes);
        [OperationContract]
        RowTagBase[][] DEReplaceRows(Guid editSessionId, byte[] replaceRowsParamsBytes);
        /// <summary>
        /// Call periodically during long edits so the session is kept alive.
        /// </summary>
        [OperationContract]
        void DEExtendEditSession(Guid editSessionId);
	}
}
