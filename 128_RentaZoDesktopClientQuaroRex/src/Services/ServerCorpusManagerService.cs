/*
 * Maps the corpus manager contract onto the API client. Each method either builds a route under
 * "server-corpus-manager" and calls a synchronous post helper from the base class, or throws
 * without contacting the server. Methods with several parameters pack them into a matching
 * *_REQUEST object, because each call posts a single body. Much of the payload crosses as raw byte
 * arrays, so building and reading those bytes is left to callers. Batch lookup and document
 * editing work as sessions: a Begin call returns an id, and the later calls for that session take
 * it as a parameter.
 */
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using Bridarix.Utils.WCF.Server;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerCorpusManagerService : CompatibilityServiceBase, IServerCorpusManager, ICompatibilityService<IServerCorpusManager>
    {
        /// <summary>
        /// Each route is this prefix, a slash and an action name, for example
        /// "server-corpus-manager/lookup".
        /// </summary>
        private const string apiUrl = "server-corpus-manager";

        public ServerCorpusManagerService(
            ILogger<ServerCorpusManagerService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// Returning null here and this from Service follows the same pattern as the other
        /// adapters: the instance is its own contract implementation.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;
        public IServerCorpusManager Service => this;

        public override Type GetServiceContractType() => typeof(IServerCorpusManager);

        /// <inheritdoc/>
        public byte[] GetCorpusInfos(CorpusListFilter filter)
        {
            // The "-_corpuslistfilter" suffix, like "-_guidii" on the Guid[] overload, gives each
            // GetCorpusInfos overload its own route, since both share one method name.
            return PostSyncWith<CorpusListFilter, byte[]>($"{apiUrl}/get-corpus-infos-_corpuslistfilter", filter);
        }

        /// <inheritdoc/>
        public byte[] GetCorpusInfosForProject(Guid serverProjectGuid, CorpusListFilter filter)
        {
            return PostSyncWith<GetCorpusInfosForProject_REQUEST, byte[]>($"{apiUrl}/get-corpus-infos-for-project",
                new GetCorpusInfosForProject_REQUEST(serverProjectGuid, filter));
        }

        /// <inheritdoc/>
        public byte[] GetCorpusInfos(Guid[] corpusGuids)
        {
            return PostSyncWith<Guid[], byte[]>($"{apiUrl}/get-corpus-infos-_guidii", corpusGuids);
        }

        /// <inheritdoc/>
        public byte[] CreateAndPublishCorpus(byte[] createCorpusParamsBytes)
        {
            // Parameters and result are opaque byte arrays; this adapter neither builds nor reads
            // them.
            return PostSyncWith<byte[], byte[]>($"{apiUrl}/create-and-publish-corpus", createCorpusParamsBytes);
        }

        /// <inheritdoc/>
        public void DeleteCorpus(Guid corpusGuid)
        {
            // A bare Guid is posted as the body, and the untyped overload returns nothing.
            PostSyncWith($"{apiUrl}/delete-corpus", corpusGuid);
        }

        /// <inheritdoc/>
        public BatchOperationResultResources DeleteMultipleCorpora(BatchOperationInputResources deleteableResources)
        {
            // Unlike DeleteCorpus, the batch form returns a BatchOperationResultResources, which
            // gives the caller a per-call result object.
            return PostSyncWith<BatchOperationInputResources, BatchOperationResultResources>($"{apiUrl}/delete-multiple-corpora", deleteableResources);
        }

        /// <inheritdoc/>
        public byte[] GetUpdatedCorpusInfo(Guid corpusGuid)
        {
            // Posts one Guid and gets bytes back, while the Guid[] overload of GetCorpusInfos does
            // the same for many corpora in one call.
            return PostSyncWith<Guid, byte[]>($"{apiUrl}/get-updated-corpus-info", corpusGuid);
        }

        /// <inheritdoc/>
        public void SetPublished(Guid guid, bool published)
        {
            PostSyncWith($"{apiUrl}/set-published", new SetPublished_REQUEST(guid, published));
        }

        /// <inheritdoc/>
        public void ModifyCorpus(byte[] corpusInfoBytes)
        {
            PostSyncWith($"{apiUrl}/modify-corpus", corpusInfoBytes);
        }

        /// <inheritdoc/>
        public Guid[] GetCorporaUsedInProject()
        {
            return PostSync<Guid[]>($"{apiUrl}/get-corpora-used-in-project");
        }

        public byte[] Lookup(CorpusLookupServerInfo[] lookupServerInfos, byte[] lookupParamsBytes)
        {
            return PostSyncWith<Lookup_REQUEST, byte[]>($"{apiUrl}/lookup", new Lookup_REQUEST(lookupServerInfos, lookupParamsBytes));
        }

        /// <inheritdoc/>
        public string BeginBatchLookupBest(CorpusLookupServerInfo[] lookupServerInfos, CorpusBatchLookupReason reason)
        {
            // The returned string is what BatchLookupBest and EndBatchLookupBest take as
            // sessionId, so the order is: begin, then batch lookups, then end.
            return PostSyncWith<BeginBatchLookupBest_REQUEST, string>($"{apiUrl}/begin-batch-lookup-best", new BeginBatchLookupBest_REQUEST(lookupServerInfos, reason));
        }

        /// <inheritdoc/>
        public byte[] BatchLookupBest(string sessionId, byte[] batchLookupParamsBytes)
        {
            return PostSyncWith<BatchLookupBest_REQUEST, byte[]>($"{apiUrl}/batch-lookup-best", new BatchLookupBest_REQUEST(sessionId, batchLookupParamsBytes));
        }

        /// <inheritdoc/>
        public void EndBatchLookupBest(string sessionId)
        {
            PostSyncWith($"{apiUrl}/end-batch-lookup-best", sessionId);
        }

        /// <inheritdoc/>
        public void CancelOperation()
        {
            // Sends no body or id, so this call does not name which operation it refers to.
            PostSync($"{apiUrl}/cancel-operation");
        }

        public byte[] Concordance(Guid[] corpusGuids, byte[] concordanceParamsBytes)
        {
            // Concordance selects corpora by a plain Guid[], whereas Lookup takes
            // CorpusLookupServerInfo entries.
            return PostSyncWith<Concordance_REQUEST, byte[]>($"{apiUrl}/concordance", new Concordance_REQUEST(corpusGuids, concordanceParamsBytes));
        }

        /// <inheritdoc />
        public IndexInfo[] GetIndexInfo(Guid corpusGuid)
        {
            return PostSyncWith<Guid, IndexInfo[]>($"{apiUrl}/get-index-info", corpusGuid);
        }

        /// <inheritdoc />
        public bool HasIndexForLangPair(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed)
        {
            // The language codes and monoLingAllowed are forwarded unchanged; this adapter applies
            // no checks to them.
            return PostSyncWith<HasIndexForLangPair_REQUEST, bool>($"{apiUrl}/has-index-for-lang-pair",
                new HasIndexForLangPair_REQUEST(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed));
        }

        /// <inheritdoc />
        public CorpusManagerIndexingInfo GetIndexingInfoBlock()
        {
            // No body is posted, and the reply is read as one CorpusManagerIndexingInfo.
            return PostSync<CorpusManagerIndexingInfo>($"{apiUrl}/get-indexing-info-block");
        }

        /// <inheritdoc />
        public byte[] ListDocuments(Guid corpusGuid, RefDocFilter filter)
        {
            return PostSyncWith<ListDocuments_REQUEST, byte[]>($"{apiUrl}/list-documents", new ListDocuments_REQUEST(corpusGuid, filter));
        }

        /// <inheritdoc />
        public void UpdateDocumentInfo(Guid corpusGuid, RefDocInfo rdi)
        {
            PostSyncWith($"{apiUrl}/update-document-info", new UpdateDocumentInfo_REQUEST(corpusGuid, rdi));
        }

        /// <inheritdoc />
        public void RemoveDocuments(Guid corpusGuid, Guid[] documentIds)
        {
            PostSyncWith($"{apiUrl}/remove-documents", new RemoveDocuments_REQUEST(corpusGuid, documentIds));
        }

        /// <inheritdoc />
        public void UpdateKeywords(Guid corpusGuid, Guid docGuid, string[] keywords)
        {
            PostSyncWith($"{apiUrl}/update-keywords", new UpdateKeywords_REQUEST(corpusGuid, docGuid, keywords));
        }

        /// <inheritdoc />
        public void SetAlignmentDocFinished(Guid corpusGuid, Guid docGuid, bool value)
        {
            PostSyncWith($"{apiUrl}/set-alignment-doc-finished", new SetAlignmentDocFinished_REQUEST(corpusGuid, docGuid, value));
        }

        /// <inheritdoc />
        public Guid BeginGetDocument(Guid corpusGuid, Guid documentGuid)
        {
            // Returns a Guid from the server rather than the document itself.
            return PostSyncWith<BeginGetDocument_REQUEST, Guid>($"{apiUrl}/begin-get-document", new BeginGetDocument_REQUEST(corpusGuid, documentGuid));
        }

        /// <inheritdoc />
        public Guid BeginAddDocument(Guid corpusGuid, Guid uploadedDataId)
        {
            return PostSyncWith<BeginAddDocument_REQUEST, Guid>($"{apiUrl}/begin-add-document", new BeginAddDocument_REQUEST(corpusGuid, uploadedDataId));
        }

        /// <inheritdoc />
        public Guid BeginExportDocuments(ReferenceDocumentsExportOptions options)
        {
            return PostSyncWith<ReferenceDocumentsExportOptions, Guid>($"{apiUrl}/begin-export-documents", options);
        }

        /// <inheritdoc />
        public Guid BeginImportDocuments(ReferenceDocumentsImportOptions options)
        {
            return PostSyncWith<ReferenceDocumentsImportOptions, Guid>($"{apiUrl}/begin-import-documents", options);
        }

        /// <inheritdoc />
        public Guid BeginImportFromZip(Guid corpusGuid, Guid uploadedFileGuid)
        {
            // Only the two ids are posted, not any file content.
            return PostSyncWith<BeginImportFromZip_REQUEST, Guid>($"{apiUrl}/begin-import-from-zip", new BeginImportFromZip_REQUEST(corpusGuid, uploadedFileGuid));
        }

        /// <inheritdoc />
        public Guid BeginExportToZip(Guid corpusGuid)
        {
            // Posts the corpus Guid alone and returns a Guid, with none of the options that
            // BeginExportDocuments takes.
            return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-export-to-zip", corpusGuid);
        }

        /// <inheritdoc />
        public IDocumentEditHandler BeginDocumentEditMode(Guid corpusGuid, Guid documentGuid)
        {
            // Always throws NotSupportedException without contacting the server; BeginDocumentEdit
            // is the call that opens an edit session in this class.
            throw new NotSupportedException("Obsolete API.");
        }

        /// <inheritdoc />
        public Guid BeginDocumentEdit(Guid corpusGuid, Guid documentGuid, DateTime docLastModifiedUTC)
        {
            // docLastModifiedUTC is sent along with the ids, and the returned Guid is the
            // editSessionId taken by the DE* calls and EndDocumentEdit.
            return PostSyncWith<BeginDocumentEdit_REQUEST, Guid>($"{apiUrl}/begin-document-edit", new BeginDocumentEdit_REQUEST(corpusGuid, documentGuid, docLastModifiedUTC));
        }

        /// <inheritdoc />
        public void EndDocumentEdit(Guid editSessionId)
        {
            // Sends the session id as the whole body, and nothing is returned.
            PostSyncWith($"{apiUrl}/end-document-edit", editSessionId);
        }

        /// <inheritdoc />
        public RowTagBase DESharpUpdateRow(Guid editSessionId, byte[] sharUpdateRowParamsBytes)
        {
            // Returns a single RowTagBase, while DEReplaceRows returns a jagged RowTagBase array;
            // both send their row parameters as opaque bytes.
            return PostSyncWith<DESharpUpdateRow_REQUEST, RowTagBase>($"{apiUrl}/d-e-sharp-update-row",
                new DESharpUpdateRow_REQUEST(editSessionId, sharUpdateRowParamsBytes));
        }

        /// <inheritdoc />
        public RowTagBase[][] DEReplaceRows(Guid editSessionId, byte[] replaceRowsParamsBytes)
        {
            return PostSyncWith<DEReplaceRows_REQUEST, RowTagBase[][]>($"{apiUrl}/d-e-replace-rows",
                new DEReplaceRows_REQUEST(editSessionId, replaceRowsParamsBytes));
        }

        /// <inheritdoc />
        public void DEExtendEditSession(Guid editSessionId)
        {
            // Posts only the session id; no duration or other value is sent.
            PostSyncWith($"{apiUrl}/d-e-extend-edit-session", editSessionId);
        }
    }
}
