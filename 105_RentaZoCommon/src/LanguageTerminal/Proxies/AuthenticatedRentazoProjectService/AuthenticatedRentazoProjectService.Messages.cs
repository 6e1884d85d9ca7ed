// The request/reply messages, data types and faults of AuthenticatedRentazoProjectService: the other half of the service reference
// (interface and enums in RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.cs, client in AuthenticatedRentazoProjectServiceClient.cs),
// written from that client and its callers (120's LT jobs, controllers and quoting screens).
namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService {
    // The request/reply message contracts of the AuthenticatedRentazoProjectService service client (AuthenticatedRentazoProjectServiceClient.cs), written from
    // that client: the arguments it sets on each request and the reply parts it reads (XmlSerializer format, unqualified elements, as in 002's built proxies).

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectClient", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectClient {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public setProjectClient() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectClientResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectClientResponse {

        public setProjectClientResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectProgress", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectProgress {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int arg1;

        public setProjectProgress() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectProgressResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectProgressResponse {

        public setProjectProgressResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setRentazoProjectConnectionTypeWithNewGuid", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setRentazoProjectConnectionTypeWithNewGuid {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public guidUpdateInfo arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectConnectionType arg1;

        public setRentazoProjectConnectionTypeWithNewGuid() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setRentazoProjectConnectionTypeWithNewGuidResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setRentazoProjectConnectionTypeWithNewGuidResponse {

        public setRentazoProjectConnectionTypeWithNewGuidResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getSubjects", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getSubjects {

        public getSubjects() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getSubjectsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getSubjectsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;

        public getSubjectsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectDetails", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectDetails {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getProjectDetails() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectDetailsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectDetailsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectFullInfo @return;

        public getProjectDetailsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectsAndInvitations", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectsAndInvitations {

        public getProjectsAndInvitations() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectsAndInvitationsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectsAndInvitationsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo[] @return;

        public getProjectsAndInvitationsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="rejectPriceOfferWithCounterOffer", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class rejectPriceOfferWithCounterOffer {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public rejectPriceOfferWithCounterOffer() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="rejectPriceOfferWithCounterOfferResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class rejectPriceOfferWithCounterOfferResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public rejectPriceOfferWithCounterOfferResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectDocumentGuid", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectDocumentGuid {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docGuidUpdateInfo arg0;

        public updateProjectDocumentGuid() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectDocumentGuidResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectDocumentGuidResponse {

        public updateProjectDocumentGuidResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deliverDocument", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deliverDocument {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int arg2;

        public deliverDocument() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deliverDocumentResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deliverDocumentResponse {

        public deliverDocumentResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="splitDocument", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class splitDocument {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocument[] arg1;

        public splitDocument() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="splitDocumentResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class splitDocumentResponse {

        public splitDocumentResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectDocumentGuids", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectDocumentGuids {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public docGuidUpdateInfo[] arg0;

        public updateProjectDocumentGuids() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectDocumentGuidsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectDocumentGuidsResponse {

        public updateProjectDocumentGuidsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setDocumentDelivered", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setDocumentDelivered {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int arg1;

        public setDocumentDelivered() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setDocumentDeliveredResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setDocumentDeliveredResponse {

        public setDocumentDeliveredResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="acceptInvitation", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class acceptInvitation {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string invitationGuid;

        public acceptInvitation() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="acceptInvitationResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class acceptInvitationResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public acceptInvitationResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getAuthenticatedProjectLink", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getAuthenticatedProjectLink {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public authenticatedProjectLink arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public getAuthenticatedProjectLink() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getAuthenticatedProjectLinkResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getAuthenticatedProjectLinkResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public getAuthenticatedProjectLinkResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setDocumentStatus", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setDocumentStatus {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentStatusInfo status;

        public setDocumentStatus() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setDocumentStatusResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setDocumentStatusResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentStatusUpdateInfo @return;

        public setDocumentStatusResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getSpecifiedProjectDocuments", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getSpecifiedProjectDocuments {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectGuid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] rentaZoDocumentGuids;

        public getSpecifiedProjectDocuments() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getSpecifiedProjectDocumentsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getSpecifiedProjectDocumentsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocument[] @return;

        public getSpecifiedProjectDocumentsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectDocument", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectDocument {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocumentUpdateInfo arg0;

        public updateProjectDocument() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectDocumentResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectDocumentResponse {

        public updateProjectDocumentResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="createProject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class createProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectCreateInfo arg0;

        public createProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="createProjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class createProjectResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo @return;

        public createProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getLastPriceOfferOfProject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getLastPriceOfferOfProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getLastPriceOfferOfProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getLastPriceOfferOfProjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getLastPriceOfferOfProjectResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public getLastPriceOfferOfProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo @return;

        public getProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getClients", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getClients {

        public getClients() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getClientsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getClientsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;

        public getClientsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="applyDocChanges", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class applyDocChanges {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocument[] arg1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocumentUpdateInfo[] arg2;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] arg3;

        public applyDocChanges() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="applyDocChangesResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class applyDocChangesResponse {

        public applyDocChangesResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectAnalysisFileUploaded", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectAnalysisFileUploaded {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectAnalysisFile analysisFile;

        public projectAnalysisFileUploaded() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectAnalysisFileUploadedResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectAnalysisFileUploadedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public projectAnalysisFileUploadedResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getRegisteredServers", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getRegisteredServers {

        public getRegisteredServers() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getRegisteredServersResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getRegisteredServersResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public registeredServerInfo[] @return;

        public getRegisteredServersResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectUpdateInfo arg0;

        public updateProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectResponse {

        public updateProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setDocumentStatuses", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setDocumentStatuses {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentStatusInfo[] statuses;

        public setDocumentStatuses() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setDocumentStatusesResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setDocumentStatusesResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentStatusUpdateInfo[] @return;

        public setDocumentStatusesResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectDocuments2", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectDocuments2 {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectGuid;

        public getProjectDocuments2() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectDocuments2Response", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectDocuments2Response {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocument2[] @return;

        public getProjectDocuments2Response() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectGuid", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectGuid {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public guidUpdateInfo arg0;

        public updateProjectGuid() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="updateProjectGuidResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class updateProjectGuidResponse {

        public updateProjectGuidResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deliverPackage", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deliverPackage {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int arg2;

        public deliverPackage() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deliverPackageResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deliverPackageResponse {

        public deliverPackageResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deleteProjectDocument", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deleteProjectDocument {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public deleteProjectDocument() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deleteProjectDocumentResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deleteProjectDocumentResponse {

        public deleteProjectDocumentResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setRentazoProjectConnectionType", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setRentazoProjectConnectionType {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectConnectionType arg1;

        public setRentazoProjectConnectionType() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setRentazoProjectConnectionTypeResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setRentazoProjectConnectionTypeResponse {

        public setRentazoProjectConnectionTypeResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deliveryFileUploaded", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deliveryFileUploaded {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uploadedFileUUID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string rentazoUUID;

        public deliveryFileUploaded() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="deliveryFileUploadedResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class deliveryFileUploadedResponse {

        public deliveryFileUploadedResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="processImportResult", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class processImportResult {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public importResult[] documents;

        public processImportResult() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="processImportResultResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class processImportResultResponse {

        public processImportResultResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="connectMqProjectToLtProject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class connectMqProjectToLtProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public guidUpdateInfo guidUpdateInfo;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool throwException;

        public connectMqProjectToLtProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="connectMqProjectToLtProjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class connectMqProjectToLtProjectResponse {

        public connectMqProjectToLtProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getQuotingStatus", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getQuotingStatus {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getQuotingStatus() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getQuotingStatusResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getQuotingStatusResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public quotingStatus @return;

        public getQuotingStatusResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExistsWithName", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExistsWithName {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public projectExistsWithName() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExistsWithNameResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExistsWithNameResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;

        public projectExistsWithNameResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="acceptPriceOffer", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class acceptPriceOffer {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public acceptPriceOffer() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="acceptPriceOfferResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class acceptPriceOfferResponse {

        public acceptPriceOfferResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectDocuments", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectDocuments {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getProjectDocuments() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectDocumentsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectDocumentsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocument[] @return;

        public getProjectDocumentsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="rejectPriceOffer", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class rejectPriceOffer {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public rejectPriceOffer() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="rejectPriceOfferResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class rejectPriceOfferResponse {

        public rejectPriceOfferResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjects", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjects {

        public getProjects() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo[] @return;

        public getProjectsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectSubject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectSubject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public setProjectSubject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectSubjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectSubjectResponse {

        public setProjectSubjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getPriceOffer", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getPriceOffer {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getPriceOffer() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getPriceOfferResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getPriceOfferResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public priceOfferInfo @return;

        public getPriceOfferResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectDocumentUploaded", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectDocumentUploaded {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectDocument arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectDocumentType arg2;

        public projectDocumentUploaded() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectDocumentUploadedResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectDocumentUploadedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public projectDocumentUploadedResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="createProjectWithAgent", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class createProjectWithAgent {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectCreateInfo arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public createProjectWithAgent() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="createProjectWithAgentResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class createProjectWithAgentResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo @return;

        public createProjectWithAgentResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectUrl", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectUrl {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getProjectUrl() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectUrlResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectUrlResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public getProjectUrlResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="disconnectMqProjectFromLtProject", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class disconnectMqProjectFromLtProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectGuid;

        public disconnectMqProjectFromLtProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="disconnectMqProjectFromLtProjectResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class disconnectMqProjectFromLtProjectResponse {

        public disconnectMqProjectFromLtProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectPackage", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectPackage {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public getProjectPackage() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectPackageResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectPackageResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uploadedFile @return;

        public getProjectPackageResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="processAnalysisFile", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class processAnalysisFile {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;

        public processAnalysisFile() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="processAnalysisFileResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class processAnalysisFileResponse {

        public processAnalysisFileResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExists", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExists {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        public projectExists() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExistsResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExistsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;

        public projectExistsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectsFiltered", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectsFiltered {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectFilterBean[] arg0;

        public getProjectsFiltered() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectsFilteredResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectsFilteredResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo[] @return;

        public getProjectsFilteredResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="addProjectDocument", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class addProjectDocument {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public rentazoProjectDocument arg1;

        public addProjectDocument() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="addProjectDocumentResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class addProjectDocumentResponse {

        public addProjectDocumentResponse() {
        }
    }

    /// <summary>Written from its callers (no part holds it): LTLocalImportController sets the project's new and original guid.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class guidUpdateInfo {
        
        private string newGuidField;
        
        private string originalGuidField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string newGuid {
            get {
                return this.newGuidField;
            }
            set {
                this.newGuidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string originalGuid {
            get {
                return this.originalGuidField;
            }
            set {
                this.originalGuidField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class docGuidUpdateInfo {
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class documentStatusInfo {
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class documentStatusUpdateInfo {
    }
    
    /// <summary>Written from its callers (no part holds it): 120's LTClientCommon.ProcessImportResults tells the project service, for each portal document, the document it became and whether its import succeeded.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class importResult {
        
        private string rentazoUUIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string rentazoUUID {
            get {
                return this.rentazoUUIDField;
            }
            set {
                this.rentazoUUIDField = value;
            }
        }
        
        private string documentGuidField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string documentGuid {
            get {
                return this.documentGuidField;
            }
            set {
                this.documentGuidField = value;
            }
        }
        
        private bool successField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public bool success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectAnalysisFile {
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectDocument {
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectFilterBean {
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectFullInfo {
    }
    
    /// <summary>Written from its callers (no part holds it): 120's ImportLTServerSelector lists the registered servers by their address.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class registeredServerInfo {
        
        private string urlField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): the client hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class rentazoProjectDocumentUpdateInfo {
    }
    
    /// <summary>Written from its callers (no part holds it): 120's LTServerContentSyncJob groups a project's documents by their uploaded file, keeps each document's id under it and reads its language and change time.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class rentazoProjectDocument2 {
        
        private string rentazoUUIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string rentazoUUID {
            get {
                return this.rentazoUUIDField;
            }
            set {
                this.rentazoUUIDField = value;
            }
        }
        
        private string uploadedFileUUIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string uploadedFileUUID {
            get {
                return this.uploadedFileUUIDField;
            }
            set {
                this.uploadedFileUUIDField = value;
            }
        }
        
        private string languageCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string languageCode {
            get {
                return this.languageCodeField;
            }
            set {
                this.languageCodeField = value;
            }
        }
        
        private System.DateTime lastChangedAtField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public System.DateTime lastChangedAt {
            get {
                return this.lastChangedAtField;
            }
            set {
                this.lastChangedAtField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): LTLocalContentSyncJob reads the size of a document's uploaded file.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class uploadedFile {
        
        private long sizeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public long size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        private string uriField;
        
        /// <summary>Written from its caller (120's LTProjectDownloadJob): the content service address of the file.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string uri {
            get {
                return this.uriField;
            }
            set {
                this.uriField = value;
            }
        }
        
        private string fileNameField;
        
        /// <summary>Written from its caller (120's LTProjectDownloadJob): the name the file was uploaded under.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string fileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): the LT content sync jobs read the documents of a project.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class rentazoProjectDocument {
        
        private string fileNameField;
        
        private System.DateTime lastChangedAtField;
        
        private uploadedFile uploadedFileField;
        
        private string uploadedFileUUIDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string fileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public System.DateTime lastChangedAt {
            get {
                return this.lastChangedAtField;
            }
            set {
                this.lastChangedAtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public uploadedFile uploadedFile {
            get {
                return this.uploadedFileField;
            }
            set {
                this.uploadedFileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string uploadedFileUUID {
            get {
                return this.uploadedFileUUIDField;
            }
            set {
                this.uploadedFileUUIDField = value;
            }
        }
        
        private string languageField;
        
        /// <summary>Written from its callers (120's LT content sync jobs and LTProjectDownloadJob): the document's target language.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        private string rentazoUUIDField;
        
        /// <summary>Written from its caller (120's LTProjectDownloadJob): the portal's id of the document.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string rentazoUUID {
            get {
                return this.rentazoUUIDField;
            }
            set {
                this.rentazoUUIDField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): QuotingViewModel lists the analysis rows of a price offer.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class analysisDetail {
        
        private string typeField;
        
        private double weightField;
        
        private double wordsField;
        
        private double charactersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public double weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public double words {
            get {
                return this.wordsField;
            }
            set {
                this.wordsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public double characters {
            get {
                return this.charactersField;
            }
            set {
                this.charactersField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): QuotingViewModel and ServerProjectQuotingControl show the price offer.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class priceOfferInfo {
        
        private analysisDetail[] analysisDetailsField;
        
        private string currencyField;
        
        private string pricingUnitField;
        
        private double totalPriceField;
        
        private double totalWordsField;
        
        private double unitPriceField;
        
        private string uuidField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public analysisDetail[] analysisDetails {
            get {
                return this.analysisDetailsField;
            }
            set {
                this.analysisDetailsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string pricingUnit {
            get {
                return this.pricingUnitField;
            }
            set {
                this.pricingUnitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public double totalPrice {
            get {
                return this.totalPriceField;
            }
            set {
                this.totalPriceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public double totalWords {
            get {
                return this.totalWordsField;
            }
            set {
                this.totalWordsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public double unitPrice {
            get {
                return this.unitPriceField;
            }
            set {
                this.unitPriceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): LanguageTerminalProjectManager and LTProjectCreateHandler fill it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectCreateInfo {
        
        private string clientField;
        
        private System.DateTime deadlineField;
        
        private bool deadlineSpecifiedField;
        
        private string descriptionField;
        
        private string projectNameField;
        
        private string srcLangField;
        
        private string subjectField;
        
        private string targetLangField;
        
        private string[] targetLanguagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string client {
            get {
                return this.clientField;
            }
            set {
                this.clientField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public System.DateTime deadline {
            get {
                return this.deadlineField;
            }
            set {
                this.deadlineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public bool deadlineSpecified {
            get {
                return this.deadlineSpecifiedField;
            }
            set {
                this.deadlineSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string projectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string srcLang {
            get {
                return this.srcLangField;
            }
            set {
                this.srcLangField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string targetLang {
            get {
                return this.targetLangField;
            }
            set {
                this.targetLangField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string[] targetLanguages {
            get {
                return this.targetLanguagesField;
            }
            set {
                this.targetLanguagesField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): LanguageTerminalProjectManager fills it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectUpdateInfo {
        
        private string clientField;
        
        private System.DateTime deadlineField;
        
        private bool deadlineSpecifiedField;
        
        private string descriptionField;
        
        private string guidField;
        
        private string projectNameField;
        
        private string srcLangField;
        
        private string subjectField;
        
        private string[] targetLanguagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string client {
            get {
                return this.clientField;
            }
            set {
                this.clientField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public System.DateTime deadline {
            get {
                return this.deadlineField;
            }
            set {
                this.deadlineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public bool deadlineSpecified {
            get {
                return this.deadlineSpecifiedField;
            }
            set {
                this.deadlineSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string projectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string srcLang {
            get {
                return this.srcLangField;
            }
            set {
                this.srcLangField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string[] targetLanguages {
            get {
                return this.targetLanguagesField;
            }
            set {
                this.targetLanguagesField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): the LT import controllers and project manager read it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectInfo {
        
        private string clientField;
        
        private System.DateTime deadlineField;
        
        private string descriptionField;
        
        private string guidField;
        
        private string projectNameField;
        
        private projectSourceType projectSourceTypeField;
        
        private string srcLangField;
        
        private projectStatus statusField;
        
        private string subjectField;
        
        private string[] targetLanguagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string client {
            get {
                return this.clientField;
            }
            set {
                this.clientField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public System.DateTime deadline {
            get {
                return this.deadlineField;
            }
            set {
                this.deadlineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string projectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public projectSourceType projectSourceType {
            get {
                return this.projectSourceTypeField;
            }
            set {
                this.projectSourceTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public string srcLang {
            get {
                return this.srcLangField;
            }
            set {
                this.srcLangField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public projectStatus status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public string[] targetLanguages {
            get {
                return this.targetLanguagesField;
            }
            set {
                this.targetLanguagesField = value;
            }
        }
        
        private string rentazoServerUrlField;
        
        private rentazoProjectConnectionType rentazoProjectConnectionTypeField;
        
        /// <summary>Written from its caller (120's ProjectItemLtViewModel): the address of the server the project is connected to.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        public string rentazoServerUrl {
            get {
                return this.rentazoServerUrlField;
            }
            set {
                this.rentazoServerUrlField = value;
            }
        }
        
        /// <summary>Written from its caller (120's ProjectItemLtViewModel): how the project is connected.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public rentazoProjectConnectionType rentazoProjectConnectionType {
            get {
                return this.rentazoProjectConnectionTypeField;
            }
            set {
                this.rentazoProjectConnectionTypeField = value;
            }
        }
        
        private bool isInvitationField;
        
        /// <summary>Written from its caller (120's older project list, ManageProjectsControl): the listed project is an invitation.</summary>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public bool isInvitation {
            get {
                return this.isInvitationField;
            }
            set {
                this.isInvitationField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class AcceptInvitationException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class AcceptPriceOfferException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class AssignmentNotFoundException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class DelegationNotFoundException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class DuplicateProjectNameException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class IOException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class IllegalArgumentException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class IllegalValueException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class InvalidProgressParameterException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class InvalidProjectStatusException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class LoginAccountNotFoundException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class NullOrEmptyParameterException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class PriceOfferNotFoundException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class ProjectAlreadyConnectedException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class ProjectNotFoundException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class RejectPriceOfferException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class RentazoProjectDocumentNotFoundException {
    }
    
    /// <summary>Written from its callers (no part holds it): a fault contract of AuthenticatedRentazoProjectService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class WithdrawDelegationException {
    }
    
}
