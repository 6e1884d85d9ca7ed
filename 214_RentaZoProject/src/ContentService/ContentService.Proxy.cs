#pragma warning disable 1591

// The content provider's ASMX client proxy (the web reference "ContentService" of 214's ContentSource folder): the
// proxy class and the data types its calls carry, which no file of the first commit holds (the web reference's
// delegates, event-args and enums are in 214_RentaZoProject/src/ContentService). Written from its callers
// (AsmxContentService, ContentSourceHelper, References.cs): the calls go to the service contract
// the service namespace that the reference's enums carry, as document/literal SOAP.

namespace RentaZo.Project.ContentService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;


    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ContentServiceSoap", Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class ContentService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private const string ServiceNamespace = "http://bridarix.com/memoqcpservices/v1";

        /// <remarks>The callers set Url (CpHelper.GetContentServiceUrl) before the first call.</remarks>
        public ContentService() {
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/ListConnections", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ConnectionInfo[] ListConnections(bool isServerProject, string authId) {
            object[] results = this.Invoke("ListConnections", new object[] {
                        isServerProject,
                        authId});
            return ((ConnectionInfo[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/GetConnectionContentInfo", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ConnectionContentInfo GetConnectionContentInfo(GetConnectionContentInfoRequest request, bool isServerProject, string authId) {
            object[] results = this.Invoke("GetConnectionContentInfo", new object[] {
                        request,
                        isServerProject,
                        authId});
            return ((ConnectionContentInfo)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/ExportContent", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ExportResultInfo ExportContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version, bool isServerProject, string authId) {
            object[] results = this.Invoke("ExportContent", new object[] {
                        connectionGuid,
                        projectGuid,
                        contentId,
                        version,
                        isServerProject,
                        authId});
            return ((ExportResultInfo)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/GetContent", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetContentResultInfo GetContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version, bool isServerProject, string authId) {
            object[] results = this.Invoke("GetContent", new object[] {
                        connectionGuid,
                        projectGuid,
                        contentId,
                        version,
                        isServerProject,
                        authId});
            return ((GetContentResultInfo)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/ImportContent", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ImportContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version, string targetLangCode, System.Guid fileGuid, bool isServerProject, string authId) {
            this.Invoke("ImportContent", new object[] {
                        connectionGuid,
                        projectGuid,
                        contentId,
                        version,
                        targetLangCode,
                        fileGuid,
                        isServerProject,
                        authId});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/SetContent", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetContent(System.Guid connectionGuid, System.Guid projectGuid, string contentId, string version, string targetLangCode, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] data, bool isServerProject, string authId) {
            this.Invoke("SetContent", new object[] {
                        connectionGuid,
                        projectGuid,
                        contentId,
                        version,
                        targetLangCode,
                        data,
                        isServerProject,
                        authId});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/StoreReport", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void StoreReport(System.Guid connectionGuid, System.Guid projectGuid, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] data, string authId) {
            this.Invoke("StoreReport", new object[] {
                        connectionGuid,
                        projectGuid,
                        data,
                        authId});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/LogEvent", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void LogEvent(System.Guid connectionGuid, System.Guid projectGuid, LogSeverity severity, string message, string info, string details) {
            this.Invoke("LogEvent", new object[] {
                        connectionGuid,
                        projectGuid,
                        severity,
                        message,
                        info,
                        details});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/ReConnectProject", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReConnectProject(System.Guid connectionGuid, System.Guid projectGuid, string authId) {
            this.Invoke("ReConnectProject", new object[] {
                        connectionGuid,
                        projectGuid,
                        authId});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/DisconnectProject", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DisconnectProject(System.Guid connectionGuid, System.Guid projectGuid, string authId) {
            this.Invoke("DisconnectProject", new object[] {
                        connectionGuid,
                        projectGuid,
                        authId});
        }
    }

    /// <remarks>A content source connection as the service lists it; the target languages come as one comma-separated string.</remarks>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class ConnectionInfo {

        public System.Guid ConnectionGuid { get; set; }

        public string ConnectorPrefix { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public UpdateMethod UpdateMethod { get; set; }

        public string SourceLangCode { get; set; }

        public string TargetLangCodes { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class GetConnectionContentInfoRequest {

        public System.Guid ConnectionGuid { get; set; }

        public System.Guid ProjectGuid { get; set; }

        public string ProjectName { get; set; }

        public string CallbackUrl { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class ConnectionContentInfo {

        public string Name { get; set; }

        public string Description { get; set; }

        public string[] TargetLangsInProject { get; set; }

        public ContentLangInfo[] Content { get; set; }
    }

    /// <remarks>One content item; its target languages come as one comma-separated string (ContentSource.ContentLangInfo splits it).</remarks>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class ContentLangInfo {

        public string ContentId { get; set; }

        public string Version { get; set; }

        public string Name { get; set; }

        public int Size { get; set; }

        public string TargetLangCodes { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class ExportResultInfo {

        public System.Guid FileGuid { get; set; }

        public string Version { get; set; }

        public string FilterConfig { get; set; }

        public bool ImportEmbeddedObjects { get; set; }

        public bool ImportEmbeddedImages { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class GetContentResultInfo {

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data { get; set; }

        public string Version { get; set; }

        public string FilterConfig { get; set; }

        public bool ImportEmbeddedObjects { get; set; }

        public bool ImportEmbeddedImages { get; set; }
    }
}

#pragma warning restore 1591
