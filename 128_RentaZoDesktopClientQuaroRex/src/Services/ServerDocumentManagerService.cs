/*
 * Implements the IServerDocumentManager contract on the desktop client by handing each operation
 * to the PostSyncWith helper inherited from CompatibilityServiceBase. Each contract operation
 * passes three things: a fixed relative route under server-document-manager, a single payload, and
 * its own name through nameof. It returns the helper's result, typed as the contract's result
 * type. Operations with more than one argument first pack them into one request object, because
 * the helper call takes a single payload. The class stores no state of its own; its dependencies
 * go to the base constructor.
 */
using Bridarix.Utils.WCF.Server;
using RentaZo.CoreStructures.Versioning;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Versioning;
using RentaZo.Server.Api.Desktop.Model.NetworkingCommon.ServerDocumentManager;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using RentaZo.Common.WCFCommunication.Compatibility;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerDocumentManagerService : CompatibilityServiceBase, IServerDocumentManager, ICompatibilityService<IServerDocumentManager>
    {
        /// <summary>
        /// All three dependencies are handed straight to the base class, and this constructor keeps
        /// no copies.
        /// </summary>
        public ServerDocumentManagerService(ILogger<ServerDocumentManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// Returns null rather than an address object; the operations below carry their routes as
        /// string arguments instead.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        /// <summary>
        /// Returns this same instance, so the compatibility wrapper and the contract implementation
        /// are one object.
        /// </summary>
        public IServerDocumentManager Service => this;

        /// <summary>
        /// Reports the contract interface this instance implements, matching the type argument
        /// given to ICompatibilityService.
        /// </summary>
        public override System.Type GetServiceContractType()
        {
            return typeof(IServerDocumentManager);
        }

        public byte[] Synchronize(byte[] requestBytes)
        {
            // The raw byte array is sent as the payload and the reply is typed as bytes;
            // CheckBeforeSynchronization uses the same shape.
            return PostSyncWith<byte[], byte[]>("server-document-manager/synchronize", requestBytes, nameof(Synchronize));
        }

        /// <summary>
        /// Both BeginSynchronize overloads yield the same nameof value. Only the route suffix,
        /// by-file-id versus by-bytes, separates the two requests.
        /// </summary>
        public System.Guid BeginSynchronize(System.Guid uploadFileId)
        {
            return PostSyncWith<System.Guid, System.Guid>("server-document-manager/begin-synchronize-by-file-id", uploadFileId, nameof(BeginSynchronize));
        }

        public System.Guid BeginSynchronize(byte[] requestBytes)
        {
            return PostSyncWith<byte[], System.Guid>("server-document-manager/begin-synchronize-by-bytes", requestBytes, nameof(BeginSynchronize));
        }

        public byte[] QuickSynchronize(System.Guid serverProjectId, byte[] requestBytes)
        {
            // The project id and the bytes are wrapped in a QuickSynchronize object because the
            // helper accepts a single payload.
            return PostSyncWith<QuickSynchronize, byte[]>("server-document-manager/quick-synchronize", new QuickSynchronize(serverProjectId, requestBytes), nameof(QuickSynchronize));
        }

        public byte[] CheckBeforeSynchronization(byte[] requestBytes)
        {
            return PostSyncWith<byte[], byte[]>("server-document-manager/check-before-synchronization", requestBytes, nameof(CheckBeforeSynchronization));
        }

        public DeliveryResponse DeliverDocument(DeliveryRequest deliveryParams)
        {
            return PostSyncWith<DeliveryRequest, DeliveryResponse>("server-document-manager/deliver-document", deliveryParams, nameof(DeliverDocument));
        }

        /// <summary>
        /// Uses the same DeliveryRequest and DeliveryResponse types as DeliverDocument and differs
        /// only in route and operation name.
        /// </summary>
        public DeliveryResponse DeliverDocumentDivision(DeliveryRequest deliveryParams)
        {
            return PostSyncWith<DeliveryRequest, DeliveryResponse>("server-document-manager/deliver-document-division", deliveryParams, nameof(DeliverDocumentDivision));
        }

        public System.Guid BeginGetDocuments(System.Guid serverProjectGuid, DownloadDocumentsRequest req)
        {
            // The project Guid and the DownloadDocumentsRequest travel together in one
            // BeginGetDocuments object.
            return PostSyncWith<BeginGetDocuments, System.Guid>("server-document-manager/begin-get-documents", new BeginGetDocuments(serverProjectGuid, req), nameof(BeginGetDocuments));
        }

        /// <summary>
        /// Unlike the other Begin methods here, this one is typed to return a
        /// GetDocumentsForCheckoutResult rather than a Guid.
        /// </summary>
        public GetDocumentsForCheckoutResult BeginGetDocumentsForCheckout(
            System.Guid serverProjectGuid,
            GetDocumentsForCheckoutRequest req)
        {
            return PostSyncWith<BeginGetDocumentsForCheckout, GetDocumentsForCheckoutResult>("server-document-manager/begin-get-documents-for-checkout", new BeginGetDocumentsForCheckout(serverProjectGuid, req), nameof(BeginGetDocumentsForCheckout));
        }

        public System.Guid BeginGetDocumentSkeletonsForExport(
            System.Guid serverProjectGuid,
            GetDocumentSkeletonsForExportRequest req)
        {
            return PostSyncWith<BeginGetDocumentSkeletonsForExport, System.Guid>("server-document-manager/begin-get-document-skeletons-for-export", new BeginGetDocumentSkeletonsForExport(serverProjectGuid, req), nameof(BeginGetDocumentSkeletonsForExport));
        }

        public System.Guid BeginCreateDocumentMinorVersion(CreateMinorVersionRequest req)
        {
            return PostSyncWith<CreateMinorVersionRequest, System.Guid>("server-document-manager/begin-create-document-minor-version", req, nameof(BeginCreateDocumentMinorVersion));
        }

        /// <summary>
        /// Both Guids are packed into a ListMajorVersions request, and the reply is typed as a list
        /// of MajorVersionInfo.
        /// </summary>
        public List<MajorVersionInfo> ListMajorVersions(
                System.Guid serverProjectGuid,
                System.Guid documentGuid)
        {
            return PostSyncWith<ListMajorVersions, List<MajorVersionInfo>>("server-document-manager/list-major-versions", new ListMajorVersions(serverProjectGuid, documentGuid), nameof(ListMajorVersions));
        }

        /// <summary>
        /// From here to the end, each method sends its request object unchanged and gets back a
        /// Guid.
        /// </summary>
        public System.Guid BeginGetDocumentVersion(GetDocumentVersionRequest request)
        {
            return PostSyncWith<GetDocumentVersionRequest, System.Guid>("server-document-manager/begin-get-document-version", request, nameof(BeginGetDocumentVersion));
        }

        public System.Guid BeginGetSegmentVersions(GetSegmentVersionHistoryRequest request)
        {
            return PostSyncWith<GetSegmentVersionHistoryRequest, System.Guid>("server-document-manager/begin-get-segment-versions", request, nameof(BeginGetSegmentVersions));
        }

        public System.Guid BeginRevertToMinorVersion(RevertToMinorVersionRequest req)
        {
            return PostSyncWith<RevertToMinorVersionRequest, System.Guid>("server-document-manager/begin-revert-to-minor-version", req, nameof(BeginRevertToMinorVersion));
        }

        public System.Guid BeginExportDifferencesAsDocx(DocxDiffExportRequest request)
        {
            return PostSyncWith<DocxDiffExportRequest, System.Guid>("server-document-manager/begin-export-differences-as-docx", request, nameof(BeginExportDifferencesAsDocx));
        }
    }
}
