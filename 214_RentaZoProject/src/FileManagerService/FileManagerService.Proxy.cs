#pragma warning disable 1591

// The content provider's file manager ASMX client proxy (the web reference "FileManagerService"): the proxy class,
// which no file of the first commit holds (the web reference's delegates and event-args are in
// 214_RentaZoProject/src/FileManagerService). Written from its caller (AsmxFileManagerService): the calls go to the
// service namespace that IFileManagerService names (http://www.bridarix.com/memoqcpservices/v1, as the content
// service's proxy), as document/literal SOAP.

namespace RentaZo.Project.FileManagerService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;


    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FileManagerServiceSoap", Namespace="http://bridarix.com/memoqcpservices/v1")]
    public partial class FileManagerService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private const string ServiceNamespace = "http://bridarix.com/memoqcpservices/v1";

        /// <remarks>The caller sets Url (CpHelper.GetFileManagerServiceUrl) before the first call.</remarks>
        public FileManagerService() {
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/BeginChunkedFileUpload", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid BeginChunkedFileUpload(string fileName, bool isZipped) {
            object[] results = this.Invoke("BeginChunkedFileUpload", new object[] {
                        fileName,
                        isZipped});
            return ((System.Guid)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/AddNextFileChunk", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddNextFileChunk(System.Guid fileIdAndSessionId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] fileData) {
            this.Invoke("AddNextFileChunk", new object[] {
                        fileIdAndSessionId,
                        fileData});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/EndChunkedFileUpload", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EndChunkedFileUpload(System.Guid fileIdAndSessionId) {
            this.Invoke("EndChunkedFileUpload", new object[] {
                        fileIdAndSessionId});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/BeginChunkedFileDownload", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid BeginChunkedFileDownload(System.Guid fileGuid, bool zip, out string fileName, out int fileSize) {
            object[] results = this.Invoke("BeginChunkedFileDownload", new object[] {
                        fileGuid,
                        zip});
            fileName = ((string)(results[1]));
            fileSize = ((int)(results[2]));
            return ((System.Guid)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/GetNextFileChunk", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetNextFileChunk(System.Guid sessionId, int byteCount) {
            object[] results = this.Invoke("GetNextFileChunk", new object[] {
                        sessionId,
                        byteCount});
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/EndChunkedFileDownload", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EndChunkedFileDownload(System.Guid sessionId) {
            this.Invoke("EndChunkedFileDownload", new object[] {
                        sessionId});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute(ServiceNamespace + "/DeleteFile", RequestNamespace=ServiceNamespace, ResponseNamespace=ServiceNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteFile(System.Guid fileGuid) {
            this.Invoke("DeleteFile", new object[] {
                        fileGuid});
        }
    }
}

#pragma warning restore 1591
