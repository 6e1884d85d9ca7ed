// The RentazoWS service contract, its request/reply messages and data types: the other half of RentazoWSClient.cs, written from that client and its callers.
namespace RentaZo.Common.LTService {
    // The request/reply message contracts of the LTService service client (RentazoWSClient.cs), written from
    // that client: the arguments it sets on each request and the reply parts it reads (XmlSerializer format, unqualified elements, as in 002's built proxies).

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName="RentaZo.Common.LTService.RentazoWS")]
    public interface RentazoWS {
        [System.ServiceModel.OperationContractAttribute(Action="logout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void logout();

        [System.ServiceModel.OperationContractAttribute(Action="setProjectSubject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        setProjectSubjectResponse setProjectSubject(setProjectSubject request);

        [System.ServiceModel.OperationContractAttribute(Action="getAuthenticatedLink", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getAuthenticatedLinkResponse getAuthenticatedLink(getAuthenticatedLink request);

        [System.ServiceModel.OperationContractAttribute(Action="getStaticLink", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getStaticLinkResponse getStaticLink(getStaticLink request);

        [System.ServiceModel.OperationContractAttribute(Action="getSubjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getSubjectsResponse getSubjects(getSubjects request);

        [System.ServiceModel.OperationContractAttribute(Action="getClients", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getClientsResponse getClients(getClients request);

        [System.ServiceModel.OperationContractAttribute(Action="hello", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        helloResponse hello(hello request);

        [System.ServiceModel.OperationContractAttribute(Action="login", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        loginResponse login(login request);

        [System.ServiceModel.OperationContractAttribute(Action="getQuota", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getQuotaResponse getQuota(getQuota request);

        [System.ServiceModel.OperationContractAttribute(Action="getVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getVersionResponse getVersion(getVersion request);

        [System.ServiceModel.OperationContractAttribute(Action="registerQuietly", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        registerQuietlyResponse registerQuietly(registerQuietly request);

        [System.ServiceModel.OperationContractAttribute(Action="listBackups", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        listBackupsResponse listBackups(listBackups request);

        [System.ServiceModel.OperationContractAttribute(Action="createProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        createProjectResponse createProject(createProject request);

        [System.ServiceModel.OperationContractAttribute(Action="setProjectProgress", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        setProjectProgressResponse setProjectProgress(setProjectProgress request);

        [System.ServiceModel.OperationContractAttribute(Action="projectAnalysisFileUploaded", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        projectAnalysisFileUploadedResponse projectAnalysisFileUploaded(projectAnalysisFileUploaded request);

        [System.ServiceModel.OperationContractAttribute(Action="projectDocumentUploaded", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        projectDocumentUploadedResponse projectDocumentUploaded(projectDocumentUploaded request);

        [System.ServiceModel.OperationContractAttribute(Action="setProjectClient", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        setProjectClientResponse setProjectClient(setProjectClient request);

        [System.ServiceModel.OperationContractAttribute(Action="backupUploaded", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        backupUploadedResponse backupUploaded(backupUploaded request);

        [System.ServiceModel.OperationContractAttribute(Action="activate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        activateResponse activate(activate request);

        [System.ServiceModel.OperationContractAttribute(Action="getProjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getProjectsResponse getProjects(getProjects request);

        [System.ServiceModel.OperationContractAttribute(Action="removeBackup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeBackupResponse removeBackup(removeBackup request);

        [System.ServiceModel.OperationContractAttribute(Action="projectExistsWithName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        projectExistsWithNameResponse projectExistsWithName(projectExistsWithName request);

        [System.ServiceModel.OperationContractAttribute(Action="register", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        registerResponse register(register request);

        [System.ServiceModel.OperationContractAttribute(Action="getProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getProjectResponse getProject(getProject request);

        [System.ServiceModel.OperationContractAttribute(Action="projectExists", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        projectExistsResponse projectExists(projectExists request);

    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectSubject", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectSubject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string subjectName;

        public setProjectSubject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectSubjectResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectSubjectResponse {

        public setProjectSubjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getAuthenticatedLink", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getAuthenticatedLink {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public authenticatedLink link;

        public getAuthenticatedLink() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getAuthenticatedLinkResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getAuthenticatedLinkResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public getAuthenticatedLinkResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getStaticLink", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getStaticLink {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public staticLink link;

        public getStaticLink() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getStaticLinkResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getStaticLinkResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public getStaticLinkResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getSubjects", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getSubjects {

        public getSubjects() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getSubjectsResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getSubjectsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;

        public getSubjectsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getClients", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getClients {

        public getClients() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getClientsResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getClientsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;

        public getClientsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="hello", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class hello {

        public hello() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="helloResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class helloResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public helloResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="login", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class login {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string login1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientVer;

        public login() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="loginResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class loginResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public userInfo @return;

        public loginResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getQuota", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getQuota {

        public getQuota() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getQuotaResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getQuotaResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long @return;

        public getQuotaResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getVersion", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getVersion {

        public getVersion() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getVersionResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getVersionResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public getVersionResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="registerQuietly", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class registerQuietly {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string login;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string email;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string firstName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lastName;

        public registerQuietly() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="registerQuietlyResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class registerQuietlyResponse {

        public registerQuietlyResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="listBackups", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class listBackups {

        public listBackups() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="listBackupsResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class listBackupsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectBackup[] @return;

        public listBackupsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="createProject", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class createProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectCreateInfo project;

        public createProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="createProjectResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class createProjectResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo @return;

        public createProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectProgress", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectProgress {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int progress;

        public setProjectProgress() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectProgressResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectProgressResponse {

        public setProjectProgressResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectAnalysisFileUploaded", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectAnalysisFileUploaded {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectAnalysisFile analysisFile;

        public projectAnalysisFileUploaded() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectAnalysisFileUploadedResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectAnalysisFileUploadedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public projectAnalysisFileUploadedResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectDocumentUploaded", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectDocumentUploaded {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectDocument pd;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectDocumentType projectDocumentType;

        public projectDocumentUploaded() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectDocumentUploadedResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectDocumentUploadedResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;

        public projectDocumentUploadedResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectClient", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectClient {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;

        public setProjectClient() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setProjectClientResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setProjectClientResponse {

        public setProjectClientResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="backupUploaded", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class backupUploaded {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectBackup pb;

        public backupUploaded() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="backupUploadedResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class backupUploadedResponse {

        public backupUploadedResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="activate", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class activate {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string login;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string code;

        public activate() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="activateResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class activateResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;

        public activateResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjects", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjects {

        public getProjects() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectsResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo[] @return;

        public getProjectsResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="removeBackup", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class removeBackup {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int id;

        public removeBackup() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="removeBackupResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class removeBackupResponse {

        public removeBackupResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExistsWithName", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExistsWithName {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name;

        public projectExistsWithName() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExistsWithNameResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExistsWithNameResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;

        public projectExistsWithNameResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="register", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class register {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string login;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string email;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string firstName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lastName;

        public register() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="registerResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class registerResponse {

        public registerResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProject", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProject {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string guid;

        public getProject() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getProjectResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getProjectResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectInfo @return;

        public getProjectResponse() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExists", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExists {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string guid;

        public projectExists() {
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="projectExistsResponse", WrapperNamespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class projectExistsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;

        public projectExistsResponse() {
        }
    }

    /// <summary>Written from its callers (no part holds it): DeliverToLTJob and PrepareQuoteJob read the project's guid.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectInfo {
        
        private string guidField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): PrepareQuoteJob fills it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectCreateInfo {
        
        private string descriptionField;
        
        private string projectNameField;
        
        private string srcLangField;
        
        private string targetLangField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string projectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string srcLang {
            get {
                return this.srcLangField;
            }
            set {
                this.srcLangField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string targetLang {
            get {
                return this.targetLangField;
            }
            set {
                this.targetLangField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): DeliverToLTJob registers the uploaded delivery with it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectDocument {
        
        private string fileNameField;
        
        private string uriField;
        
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
        public string uri {
            get {
                return this.uriField;
            }
            set {
                this.uriField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): PrepareQuoteJob registers the uploaded analysis with it.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectAnalysisFile {
        
        private string fileNameField;
        
        private string projectIdField;
        
        private string uriField;
        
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
        public string projectId {
            get {
                return this.projectIdField;
            }
            set {
                this.projectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string uri {
            get {
                return this.uriField;
            }
            set {
                this.uriField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): RentazoWSClient.backupUploaded hands it on; no caller reads a member.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class projectBackup {
    }
    
    /// <summary>Written from its callers (no part holds it): LanguageTerminalAccountManager reads the logged-in user's name from login.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class userInfo {
        
        private string nameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <summary>Written from its callers (no part holds it): LanguageTerminalAccountManager asks for these pages.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum staticLink {
        
        LANGUAGE_TERMINAL_TERMS_OF_USE,
        
        BENEFITS,
    }
    
    /// <summary>Written from its callers (no part holds it): LTLoginManager and LanguageTerminalAccountManager ask for these pages.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum authenticatedLink {
        
        profile,
        
        LOGGED_USER_SETTINGS,
    }
    
    /// <summary>Written from its callers (no part holds it): DeliverToLTJob registers its delivery as a normal document.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum projectDocumentType {
        
        normal,
    }
    
    /// <summary>Written from its callers (no part holds it): the fault ExtendedProxy catches to log in again and retry.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class InvalidSessionException {
    }
    
    /// <summary>Written from its callers (no part holds it): the fault PrepareQuoteJob catches when the service knows no such project.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rentazo.ws.ev.bridarix.weblib.hu/")]
    public partial class ProjectNotFoundException {
    }
}
