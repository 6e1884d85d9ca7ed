namespace RentaZo.Common.LTService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RentazoWSClient : System.ServiceModel.ClientBase<RentazoWS>, RentazoWS {
        
        public RentazoWSClient() {
        }
        
        public RentazoWSClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RentazoWSClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RentazoWSClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RentazoWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.setProjectSubjectResponse RentaZo.Common.LTService.RentazoWS.setProjectSubject(RentaZo.Common.LTService.setProjectSubject request) {
            return base.Channel.setProjectSubject(request);
        }
        
        public void setProjectSubject(string guid, string subjectName) {
            RentaZo.Common.LTService.setProjectSubject inValue = new RentaZo.Common.LTService.setProjectSubject();
            inValue.guid = guid;
            inValue.subjectName = subjectName;
            ((RentaZo.Common.LTService.RentazoWS)(this)).setProjectSubject(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getAuthenticatedLinkResponse RentaZo.Common.LTService.RentazoWS.getAuthenticatedLink(RentaZo.Common.LTService.getAuthenticatedLink request) {
            return base.Channel.getAuthenticatedLink(request);
        }
        
        public string getAuthenticatedLink(RentaZo.Common.LTService.authenticatedLink link) {
            RentaZo.Common.LTService.getAuthenticatedLink inValue = new RentaZo.Common.LTService.getAuthenticatedLink();
            inValue.link = link;
            RentaZo.Common.LTService.getAuthenticatedLinkResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getAuthenticatedLink(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getStaticLinkResponse RentaZo.Common.LTService.RentazoWS.getStaticLink(RentaZo.Common.LTService.getStaticLink request) {
            return base.Channel.getStaticLink(request);
        }
        
        public string getStaticLink(RentaZo.Common.LTService.staticLink link) {
            RentaZo.Common.LTService.getStaticLink inValue = new RentaZo.Common.LTService.getStaticLink();
            inValue.link = link;
            RentaZo.Common.LTService.getStaticLinkResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getStaticLink(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getSubjectsResponse RentaZo.Common.LTService.RentazoWS.getSubjects(RentaZo.Common.LTService.getSubjects request) {
            return base.Channel.getSubjects(request);
        }
        
        public string[] getSubjects() {
            RentaZo.Common.LTService.getSubjects inValue = new RentaZo.Common.LTService.getSubjects();
            RentaZo.Common.LTService.getSubjectsResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getSubjects(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getClientsResponse RentaZo.Common.LTService.RentazoWS.getClients(RentaZo.Common.LTService.getClients request) {
            return base.Channel.getClients(request);
        }
        
        public string[] getClients() {
            RentaZo.Common.LTService.getClients inValue = new RentaZo.Common.LTService.getClients();
            RentaZo.Common.LTService.getClientsResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getClients(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.helloResponse RentaZo.Common.LTService.RentazoWS.hello(RentaZo.Common.LTService.hello request) {
            return base.Channel.hello(request);
        }
        
        public string hello() {
            RentaZo.Common.LTService.hello inValue = new RentaZo.Common.LTService.hello();
            RentaZo.Common.LTService.helloResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).hello(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.loginResponse RentaZo.Common.LTService.RentazoWS.login(RentaZo.Common.LTService.login request) {
            return base.Channel.login(request);
        }
        
        public RentaZo.Common.LTService.userInfo login(string login1, string password, string clientId, string clientVer) {
            RentaZo.Common.LTService.login inValue = new RentaZo.Common.LTService.login();
            inValue.login1 = login1;
            inValue.password = password;
            inValue.clientId = clientId;
            inValue.clientVer = clientVer;
            RentaZo.Common.LTService.loginResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).login(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getQuotaResponse RentaZo.Common.LTService.RentazoWS.getQuota(RentaZo.Common.LTService.getQuota request) {
            return base.Channel.getQuota(request);
        }
        
        public long getQuota() {
            RentaZo.Common.LTService.getQuota inValue = new RentaZo.Common.LTService.getQuota();
            RentaZo.Common.LTService.getQuotaResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getQuota(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getVersionResponse RentaZo.Common.LTService.RentazoWS.getVersion(RentaZo.Common.LTService.getVersion request) {
            return base.Channel.getVersion(request);
        }
        
        public string getVersion() {
            RentaZo.Common.LTService.getVersion inValue = new RentaZo.Common.LTService.getVersion();
            RentaZo.Common.LTService.getVersionResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getVersion(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.registerQuietlyResponse RentaZo.Common.LTService.RentazoWS.registerQuietly(RentaZo.Common.LTService.registerQuietly request) {
            return base.Channel.registerQuietly(request);
        }
        
        public void registerQuietly(string login, string email, string password, string firstName, string lastName) {
            RentaZo.Common.LTService.registerQuietly inValue = new RentaZo.Common.LTService.registerQuietly();
            inValue.login = login;
            inValue.email = email;
            inValue.password = password;
            inValue.firstName = firstName;
            inValue.lastName = lastName;
            ((RentaZo.Common.LTService.RentazoWS)(this)).registerQuietly(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.listBackupsResponse RentaZo.Common.LTService.RentazoWS.listBackups(RentaZo.Common.LTService.listBackups request) {
            return base.Channel.listBackups(request);
        }
        
        public RentaZo.Common.LTService.projectBackup[] listBackups() {
            RentaZo.Common.LTService.listBackups inValue = new RentaZo.Common.LTService.listBackups();
            RentaZo.Common.LTService.listBackupsResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).listBackups(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.createProjectResponse RentaZo.Common.LTService.RentazoWS.createProject(RentaZo.Common.LTService.createProject request) {
            return base.Channel.createProject(request);
        }
        
        public RentaZo.Common.LTService.projectInfo createProject(RentaZo.Common.LTService.projectCreateInfo project) {
            RentaZo.Common.LTService.createProject inValue = new RentaZo.Common.LTService.createProject();
            inValue.project = project;
            RentaZo.Common.LTService.createProjectResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).createProject(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.setProjectProgressResponse RentaZo.Common.LTService.RentazoWS.setProjectProgress(RentaZo.Common.LTService.setProjectProgress request) {
            return base.Channel.setProjectProgress(request);
        }
        
        public void setProjectProgress(string guid, int progress) {
            RentaZo.Common.LTService.setProjectProgress inValue = new RentaZo.Common.LTService.setProjectProgress();
            inValue.guid = guid;
            inValue.progress = progress;
            ((RentaZo.Common.LTService.RentazoWS)(this)).setProjectProgress(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.projectAnalysisFileUploadedResponse RentaZo.Common.LTService.RentazoWS.projectAnalysisFileUploaded(RentaZo.Common.LTService.projectAnalysisFileUploaded request) {
            return base.Channel.projectAnalysisFileUploaded(request);
        }
        
        public string projectAnalysisFileUploaded(RentaZo.Common.LTService.projectAnalysisFile analysisFile) {
            RentaZo.Common.LTService.projectAnalysisFileUploaded inValue = new RentaZo.Common.LTService.projectAnalysisFileUploaded();
            inValue.analysisFile = analysisFile;
            RentaZo.Common.LTService.projectAnalysisFileUploadedResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).projectAnalysisFileUploaded(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.projectDocumentUploadedResponse RentaZo.Common.LTService.RentazoWS.projectDocumentUploaded(RentaZo.Common.LTService.projectDocumentUploaded request) {
            return base.Channel.projectDocumentUploaded(request);
        }
        
        public string projectDocumentUploaded(RentaZo.Common.LTService.projectDocument pd, string guid, RentaZo.Common.LTService.projectDocumentType projectDocumentType) {
            RentaZo.Common.LTService.projectDocumentUploaded inValue = new RentaZo.Common.LTService.projectDocumentUploaded();
            inValue.pd = pd;
            inValue.guid = guid;
            inValue.projectDocumentType = projectDocumentType;
            RentaZo.Common.LTService.projectDocumentUploadedResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).projectDocumentUploaded(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.setProjectClientResponse RentaZo.Common.LTService.RentazoWS.setProjectClient(RentaZo.Common.LTService.setProjectClient request) {
            return base.Channel.setProjectClient(request);
        }
        
        public void setProjectClient(string guid, string clientName) {
            RentaZo.Common.LTService.setProjectClient inValue = new RentaZo.Common.LTService.setProjectClient();
            inValue.guid = guid;
            inValue.clientName = clientName;
            ((RentaZo.Common.LTService.RentazoWS)(this)).setProjectClient(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.backupUploadedResponse RentaZo.Common.LTService.RentazoWS.backupUploaded(RentaZo.Common.LTService.backupUploaded request) {
            return base.Channel.backupUploaded(request);
        }
        
        public void backupUploaded(RentaZo.Common.LTService.projectBackup pb) {
            RentaZo.Common.LTService.backupUploaded inValue = new RentaZo.Common.LTService.backupUploaded();
            inValue.pb = pb;
            ((RentaZo.Common.LTService.RentazoWS)(this)).backupUploaded(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.activateResponse RentaZo.Common.LTService.RentazoWS.activate(RentaZo.Common.LTService.activate request) {
            return base.Channel.activate(request);
        }
        
        public bool activate(string login, string code) {
            RentaZo.Common.LTService.activate inValue = new RentaZo.Common.LTService.activate();
            inValue.login = login;
            inValue.code = code;
            RentaZo.Common.LTService.activateResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).activate(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getProjectsResponse RentaZo.Common.LTService.RentazoWS.getProjects(RentaZo.Common.LTService.getProjects request) {
            return base.Channel.getProjects(request);
        }
        
        public RentaZo.Common.LTService.projectInfo[] getProjects() {
            RentaZo.Common.LTService.getProjects inValue = new RentaZo.Common.LTService.getProjects();
            RentaZo.Common.LTService.getProjectsResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getProjects(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.removeBackupResponse RentaZo.Common.LTService.RentazoWS.removeBackup(RentaZo.Common.LTService.removeBackup request) {
            return base.Channel.removeBackup(request);
        }
        
        public void removeBackup(int id) {
            RentaZo.Common.LTService.removeBackup inValue = new RentaZo.Common.LTService.removeBackup();
            inValue.id = id;
            ((RentaZo.Common.LTService.RentazoWS)(this)).removeBackup(inValue);
        }
        
        public void logout() {
            base.Channel.logout();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.projectExistsWithNameResponse RentaZo.Common.LTService.RentazoWS.projectExistsWithName(RentaZo.Common.LTService.projectExistsWithName request) {
            return base.Channel.projectExistsWithName(request);
        }
        
        public bool projectExistsWithName(string name) {
            RentaZo.Common.LTService.projectExistsWithName inValue = new RentaZo.Common.LTService.projectExistsWithName();
            inValue.name = name;
            RentaZo.Common.LTService.projectExistsWithNameResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).projectExistsWithName(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.registerResponse RentaZo.Common.LTService.RentazoWS.register(RentaZo.Common.LTService.register request) {
            return base.Channel.register(request);
        }
        
        public void register(string login, string email, string password, string firstName, string lastName) {
            RentaZo.Common.LTService.register inValue = new RentaZo.Common.LTService.register();
            inValue.login = login;
            inValue.email = email;
            inValue.password = password;
            inValue.firstName = firstName;
            inValue.lastName = lastName;
            ((RentaZo.Common.LTService.RentazoWS)(this)).register(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.getProjectResponse RentaZo.Common.LTService.RentazoWS.getProject(RentaZo.Common.LTService.getProject request) {
            return base.Channel.getProject(request);
        }
        
        public RentaZo.Common.LTService.projectInfo getProject(string guid) {
            RentaZo.Common.LTService.getProject inValue = new RentaZo.Common.LTService.getProject();
            inValue.guid = guid;
            RentaZo.Common.LTService.getProjectResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).getProject(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTService.projectExistsResponse RentaZo.Common.LTService.RentazoWS.projectExists(RentaZo.Common.LTService.projectExists request) {
            return base.Channel.projectExists(request);
        }
        
        public bool projectExists(string guid) {
            RentaZo.Common.LTService.projectExists inValue = new RentaZo.Common.LTService.projectExists();
            inValue.guid = guid;
            RentaZo.Common.LTService.projectExistsResponse retVal = ((RentaZo.Common.LTService.RentazoWS)(this)).projectExists(inValue);
            return retVal.@return;
        }
    }
}
