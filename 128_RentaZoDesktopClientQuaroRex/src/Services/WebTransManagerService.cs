/*
 * Implements IWebTransManager on the client by turning each interface method into one call to the
 * base PostSync or PostSyncWith helper. Each call passes a route under web-trans-manager and the
 * method's own name from nameof. Methods with several scalar arguments pack them into a matching
 * _REQUEST object, so a single value carries all of them. Methods that already take one parameter
 * object or byte array pass it unchanged, and parameterless methods use PostSync with no value.
 * Void methods use the PostSyncWith overload without type arguments. Like the PM service, the
 * class returns itself as Service and has a null ContractWithAddress.
 */
using static RentaZo.Activator.Common.Edition;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.CoreStructures;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Versioning;
using RentaZo.Networking.Common.WebTrans;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.WebTrans;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using DeliveryRequest = RentaZo.Networking.Common.WebTrans.DeliveryRequest;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class WebTransManagerService : CompatibilityServiceBase, IWebTransManager, ICompatibilityService<IWebTransManager>
    {
        /// <summary>
        /// This is the shared route prefix. Each endpoint adds its method name in kebab case with a
        /// dash before each capital letter, so GetQAErrorCount posts to
        /// web-trans-manager/get-q-a-error-count.
        /// </summary>
        private const string apiUrl = "web-trans-manager";

        public WebTransManagerService(ILogger<WebTransManagerService> logger
            , IApiClient client
            , ICompatibilityServiceAwaiter awaiter
            )
            : base(logger, client, awaiter)
        {
        }

        public override Bridarix.Utils.WCF.Server.ContractWithAddress ContractWithAddress => null;

        public IWebTransManager Service => this;

        public override Type GetServiceContractType() => typeof(IWebTransManager);

        /// <summary>
        /// PostSync gets only the route and the method name, and the headers come back as a byte
        /// array that this class does not decode.
        /// </summary>
        public byte[] GetProjectHeadersOfCaller()
            => PostSync<byte[]>($"{apiUrl}/get-project-headers-of-caller", nameof(GetProjectHeadersOfCaller));

        /// <summary>
        /// Both Guids travel together in CanDeliverDocument_REQUEST, the object named after the
        /// method. The other methods with several arguments below follow the same pattern.
        /// </summary>
        public bool CanDeliverDocument(Guid projectId, Guid documentId)
            => PostSyncWith<CanDeliverDocument_REQUEST, bool>(
                $"{apiUrl}/can-deliver-document"
                , new CanDeliverDocument_REQUEST(projectId, documentId)
                , nameof(CanDeliverDocument)
                );

        /// <summary>
        /// This takes the same arguments as CanDeliverDocument but returns a DeliveryChecksResult
        /// instead of a bool.
        /// </summary>
        public DeliveryChecksResult VerifyDocumentForDelivery(Guid projectId, Guid documentId)
            => PostSyncWith<VerifyDocumentForDelivery_REQUEST, DeliveryChecksResult>(
                $"{apiUrl}/verify-document-for-delivery"
                , new VerifyDocumentForDelivery_REQUEST(projectId,documentId)
                , nameof(VerifyDocumentForDelivery)
                );

        /// <summary>
        /// The division calls add the division Guid as a third value in their request object.
        /// </summary>
        public bool CanDeliverDivision(Guid projectId, Guid documentId, Guid divisionGuid)
            => PostSyncWith<CanDeliverDivision_REQUEST, bool>(
                $"{apiUrl}/can-deliver-division"
                , new CanDeliverDivision_REQUEST(projectId, documentId, divisionGuid)
                , nameof(CanDeliverDivision)
                );

        public DeliveryChecksResult VerifyDivisionForDelivery(Guid projectId, Guid documentId, Guid divisionGuid)
            => PostSyncWith<VerifyDivisionForDelivery_REQUEST, DeliveryChecksResult>(
                $"{apiUrl}/verify-division-for-delivery"
                , new VerifyDivisionForDelivery_REQUEST(projectId, documentId, divisionGuid)
                , nameof(VerifyDivisionForDelivery)
                );

        /// <summary>
        /// DeliveryRequest resolves through the file's alias to
        /// RentaZo.Networking.Common.WebTrans.DeliveryRequest. DeliverDocument uses the same type
        /// and differs only in its route.
        /// </summary>
        public DeliveryResponse DeliverDivision(DeliveryRequest deliveryParams)
            => PostSyncWith<DeliveryRequest, DeliveryResponse>(
                $"{apiUrl}/deliver-division"
                , deliveryParams
                , nameof(DeliverDivision)
                );

        public DeliveryResponse DeliverDocument(DeliveryRequest deliveryParams)
            => PostSyncWith<DeliveryRequest, DeliveryResponse>(
                $"{apiUrl}/deliver-document"
                , deliveryParams
                , nameof(DeliverDocument)
                );

        public bool QACheckIsEnabledOnDelivery(Guid projectId, Guid documentId)
            => PostSyncWith<QACheckIsEnabledOnDelivery_REQUEST, bool>(
                $"{apiUrl}/q-a-check-is-enabled-on-delivery"
                , new QACheckIsEnabledOnDelivery_REQUEST(projectId, documentId)
                , nameof(QACheckIsEnabledOnDelivery)
                );

        public int GetQAErrorCount(Guid projectId, Guid documentId)
            => PostSyncWith<GetQAErrorCount_REQUEST, int>(
                $"{apiUrl}/get-q-a-error-count"
                , new GetQAErrorCount_REQUEST(projectId, documentId)
                , nameof(GetQAErrorCount)
                );

        /// <summary>
        /// The project Guid and the DownloadDocumentsRequest are wrapped together because each call
        /// passes exactly one request value.
        /// </summary>
        public BeginGetDocumentResult BeginGetDocument(Guid serverProjectGuid, DownloadDocumentsRequest req)
            => PostSyncWith<BeginGetDocument_REQUEST, BeginGetDocumentResult>(
                $"{apiUrl}/begin-get-document"
                , new BeginGetDocument_REQUEST(serverProjectGuid, req)
                , nameof(BeginGetDocument)
                );

        /// <summary>
        /// Only a Guid comes back, and the histories themselves are not part of this result.
        /// </summary>
        public Guid BeginGetSegmentHistories(GetSegmentHistoriesRequest request)
            => PostSyncWith<GetSegmentHistoriesRequest, Guid>($"{apiUrl}/begin-get-segment-histories", request, nameof(BeginGetSegmentHistories));

        /// <summary>
        /// GetHits, Concordance and SaveDocumentComments pass byte arrays both ways, and this class
        /// neither builds nor parses them.
        /// </summary>
        public byte[] GetHits(byte[] requestBytes)
            => PostSyncWith<byte[], byte[]>($"{apiUrl}/get-hits", requestBytes, nameof(GetHits));

        public byte[] Concordance(byte[] requestBytes)
            => PostSyncWith<byte[], byte[]>($"{apiUrl}/concordance", requestBytes, nameof(Concordance));

        /// <summary>
        /// SaveRow takes raw bytes but returns a typed SaveRowResponse. SaveRowFast sends a typed
        /// request to its own route and returns the same response type.
        /// </summary>
        public SaveRowResponse SaveRow(byte[] requestBytes)
            => PostSyncWith<byte[], SaveRowResponse>($"{apiUrl}/save-row", requestBytes, nameof(SaveRow));

        public SaveRowResponse SaveRowFast(SaveRowFastRequest request)
            => PostSyncWith<SaveRowFastRequest, SaveRowResponse>($"{apiUrl}/save-row-fast", request, nameof(SaveRowFast));

        public byte[] SaveDocumentComments(byte[] requestBytes)
            => PostSyncWith<byte[], byte[]>($"{apiUrl}/save-document-comments", requestBytes, nameof(SaveDocumentComments));           

        public byte[] GetDocumentComments(Guid serverProjectGuid, Guid documentGuid)
            => PostSyncWith<GetDocumentComments_REQUEST, byte[]>(
                $"{apiUrl}/get-document-comments"
                , new GetDocumentComments_REQUEST(serverProjectGuid, documentGuid)
                , nameof(GetDocumentComments)
                );

        /// <summary>
        /// This throws NotSupportedException at once without calling the base helpers.
        /// TakeDynamicLicenseForCallerEx is the working call and takes a DynamicLicenseRequest
        /// instead of an edition.
        /// </summary>
        public DynamicLicenseInfo TakeDynamicLicenseForCaller(EditionTypes edition) 
            => throw new NotSupportedException("Obsolete API.");

        public DynamicLicenseInfo TakeDynamicLicenseForCallerEx(DynamicLicenseRequest licenseRequest)
            => PostSyncWith<DynamicLicenseRequest, DynamicLicenseInfo>($"{apiUrl}/take-dynamic-license-for-caller-ex", licenseRequest, nameof(TakeDynamicLicenseForCallerEx));

        /// <summary>
        /// The whole editions list goes as one request value, and no result is read.
        /// </summary>
        public void ReturnDynamicLicensesForCaller(List<EditionTypes> editions)
            => PostSyncWith($"{apiUrl}/return-dynamic-licenses-for-caller", editions, nameof(ReturnDynamicLicensesForCaller));

        public RenewDynamicLicensesResponse RenewDynamicLicensesForSessions(RenewDynamicLicensesRequest request)
            => PostSyncWith<RenewDynamicLicensesRequest, RenewDynamicLicensesResponse>($"{apiUrl}/renew-dynamic-licenses-for-sessions", request, nameof(RenewDynamicLicensesForSessions));

        /// <summary>
        /// Like GetProjectHeadersOfCaller, this check and the next pass no arguments to PostSync.
        /// </summary>
        public bool IsWebTranslationActivated()
            => PostSync<bool>($"{apiUrl}/is-web-translation-activated", nameof(IsWebTranslationActivated));            

        public bool IsUserAssignedToAnyProject() 
            => PostSync<bool>($"{apiUrl}/is-user-assigned-to-any-project", nameof(IsUserAssignedToAnyProject));

        /// <summary>
        /// The int key travels with both Guids in DeleteEntry_REQUEST. UpdateEntry adds the source
        /// and target Segments to the same three values.
        /// </summary>
        public void DeleteEntry(Guid projectGuid, Guid tmGuid, int key) 
            => PostSyncWith(
                $"{apiUrl}/delete-entry"
                , new DeleteEntry_REQUEST(projectGuid, tmGuid, key)
                , nameof(DeleteEntry)
                );

        public void UpdateEntry(Guid projectGuid, Guid tmGuid, int key, Segment sourceSegment, Segment targetSegment) 
            => PostSyncWith(
                $"{apiUrl}/update-entry"
                , new UpdateEntry_REQUEST(projectGuid, tmGuid, key, sourceSegment, targetSegment)
                , nameof(UpdateEntry)
                );

        /// <summary>
        /// The route follows the same kebab rule, so the MQ prefix becomes m-q-web.
        /// </summary>
        public WebTransTranslationClientData MQWebGetWebTransTranslationClientData(WebTransTranslationParam param)
            => PostSyncWith<WebTransTranslationParam, WebTransTranslationClientData>($"{apiUrl}/m-q-web-get-web-trans-translation-client-data", param, nameof(MQWebGetWebTransTranslationClientData));

        /// <summary>
        /// From here to the end, each method passes its parameter object unchanged and returns the
        /// type named in the second generic argument.
        /// </summary>
        public WebTransOnlineTasksClientData ListMyOnlineTasksFiltered(OnlineTaskFilter filter)
            => PostSyncWith<OnlineTaskFilter, WebTransOnlineTasksClientData>($"{apiUrl}/list-my-online-tasks-filtered", filter, nameof(ListMyOnlineTasksFiltered));

        public WebTransPackagesClientData ListMyPackages(ListPackagesParams param)
            => PostSyncWith<ListPackagesParams, WebTransPackagesClientData>($"{apiUrl}/list-my-packages", param, nameof(ListMyPackages));

        public PackageContent GetPackageContent(GetPackageContentParams param)
            => PostSyncWith<GetPackageContentParams, PackageContent>($"{apiUrl}/get-package-content", param, nameof(GetPackageContent));

        public DeliveryContent GetDeliveryContent(GetDeliveryContentParams param)
            => PostSyncWith<GetDeliveryContentParams, DeliveryContent>($"{apiUrl}/get-delivery-content", param, nameof(GetDeliveryContent));

        public GetProjectPackagesResult GetProjectPackages(GetProjectPackagesParams param)
            => PostSyncWith<GetProjectPackagesParams, GetProjectPackagesResult>($"{apiUrl}/get-project-packages", param, nameof(GetProjectPackages));
    }
}
