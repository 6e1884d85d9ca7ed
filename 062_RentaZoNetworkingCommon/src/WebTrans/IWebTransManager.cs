/*
 * WCF contract for web translation: delivering documents and divisions after checks, reading and
 * saving rows and comments, running lookups, handing out and renewing dynamic licences, editing
 * entries addressed by project, tmGuid and key, and listing tasks and packages. Several calls pass
 * raw byte arrays instead of typed messages, so both ends must agree on that encoding outside this
 * contract.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ServiceModel;
using static RentaZo.Activator.Common.Edition;
using Bridarix.Utils.WCF;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.WebTrans
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    public interface IWebTransManager
    {
        /// <summary>
        /// Takes no arguments and returns raw bytes rather than a typed list, so the server must
        /// work out the caller itself.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        byte[] GetProjectHeadersOfCaller();
        
        /// <summary>
        /// A yes/no pre-check; VerifyDocumentForDelivery below takes the same pair of ids but
        /// returns a DeliveryChecksResult instead.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool CanDeliverDocument(System.Guid projectId, System.Guid documentId);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.DeliveryChecksResult VerifyDocumentForDelivery(System.Guid projectId, System.Guid documentId);
        
        /// <summary>
        /// Division-level twins of the document checks, adding a division Guid to the project and
        /// document ids.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool CanDeliverDivision(System.Guid projectId, System.Guid documentId, System.Guid divisionGuid);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.DeliveryChecksResult VerifyDivisionForDelivery(System.Guid projectId, System.Guid documentId, System.Guid divisionGuid);
        
        /// <summary>
        /// Division and document delivery share one request type and one response type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.ServerProject.DeliveryResponse DeliverDivision(RentaZo.Networking.Common.WebTrans.DeliveryRequest deliveryParams);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.ServerProject.DeliveryResponse DeliverDocument(RentaZo.Networking.Common.WebTrans.DeliveryRequest deliveryParams);
        
        /// <summary>
        /// QA checking on delivery and the QA error count are separate calls for the same project
        /// and document pair.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool QACheckIsEnabledOnDelivery(System.Guid projectId, System.Guid documentId);
        
        [System.ServiceModel.OperationContractAttribute()]
        int GetQAErrorCount(System.Guid projectId, System.Guid documentId);
        
        /// <summary>
        /// Despite the Begin prefix, returns a result object rather than a bare Guid.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.BeginGetDocumentResult BeginGetDocument(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.DownloadDocumentsRequest req);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginGetSegmentHistories(RentaZo.Networking.Common.ServerProject.Versioning.GetSegmentHistoriesRequest request);
        
        /// <summary>
        /// Lookups, concordance and row saving take a serialized request byte array whose format
        /// this contract does not fix.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        byte[] GetHits(byte[] requestBytes);
        
        [System.ServiceModel.OperationContractAttribute()]
        byte[] Concordance(byte[] requestBytes);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.SaveRowResponse SaveRow(byte[] requestBytes);
        
        /// <summary>
        /// Takes a typed request instead of bytes, yet returns the same SaveRowResponse as SaveRow.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.SaveRowResponse SaveRowFast(RentaZo.Networking.Common.WebTrans.SaveRowFastRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        byte[] SaveDocumentComments(byte[] requestBytes);
        
        /// <summary>
        /// Reads comments back as bytes; SaveDocumentComments sends them the same way.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        byte[] GetDocumentComments(System.Guid serverProjectGuid, System.Guid documentGuid);
        
        /// <summary>
        /// Marked obsolete, so callers get a compiler warning, yet it remains an operation the
        /// service must serve; the Ex variant takes a request object instead of a bare edition.
        /// </summary>
        [System.ObsoleteAttribute()]
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.DynamicLicenseInfo TakeDynamicLicenseForCaller(RentaZo.Activator.Common.Edition.EditionTypes edition);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.DynamicLicenseInfo TakeDynamicLicenseForCallerEx(RentaZo.Networking.Common.WebTrans.DynamicLicenseRequest licenseRequest);
        
        /// <summary>
        /// Returns several editions at once as a list, whereas taking a licence handles one request
        /// per call.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void ReturnDynamicLicensesForCaller(System.Collections.Generic.List<RentaZo.Activator.Common.Edition.EditionTypes> editions);
        
        /// <summary>
        /// The only operation here marked with AnonymMethodAttribute, set to the WebServer client
        /// type; it renews licences for sessions in bulk through one request object.
        /// </summary>
        [AnonymMethodAttribute(Bridarix.Utils.WCF.AuthorizationClientType.WebServer)]
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebTrans.RenewDynamicLicensesResponse RenewDynamicLicensesForSessions(RentaZo.Networking.Common.WebTrans.RenewDynamicLicensesRequest request);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool IsWebTranslationActivated();
        
        [System.ServiceModel.OperationContractAttribute()]
        bool IsUserAssignedToAnyProject();
        
        /// <summary>
        /// Entries are addressed by project Guid, tmGuid and an integer key; UpdateEntry adds the
        /// new source and target segments.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void DeleteEntry(System.Guid projectGuid, System.Guid tmGuid, int key);
        
        [System.ServiceModel.OperationContractAttribute()]
        void UpdateEntry(System.Guid projectGuid, System.Guid tmGuid, int key, RentaZo.CoreStructures.Segment sourceSegment, RentaZo.CoreStructures.Segment targetSegment);

        /// <summary>
        /// Each remaining call takes one parameter object and returns one typed result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        WebTransTranslationClientData MQWebGetWebTransTranslationClientData(WebTransTranslationParam param);
        
        [System.ServiceModel.OperationContractAttribute()]
        WebTransOnlineTasksClientData ListMyOnlineTasksFiltered(OnlineTaskFilter filter);
        
        [System.ServiceModel.OperationContractAttribute()]
        WebTransPackagesClientData ListMyPackages(ListPackagesParams param);
        
        [System.ServiceModel.OperationContractAttribute()]
        PackageContent GetPackageContent(GetPackageContentParams param);
        
        [System.ServiceModel.OperationContractAttribute()]
        DeliveryContent GetDeliveryContent(GetDeliveryContentParams param);
        
        [System.ServiceModel.OperationContractAttribute()]
        GetProjectPackagesResult GetProjectPackages(GetProjectPackagesParams param);
    }
}
