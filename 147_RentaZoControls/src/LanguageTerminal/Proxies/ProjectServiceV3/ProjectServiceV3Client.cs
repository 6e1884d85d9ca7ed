namespace RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProjectServiceV3Client : System.ServiceModel.ClientBase<RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3>, RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3 {
        private const string endpointConfigName = "ProjectServicePort";
        private RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<ProjectServiceV3> channelFactoryProvider;

        public static ProjectServiceV3Client CreateClient()
        {
            ProjectServiceV3Client proxy = new ProjectServiceV3Client();
            proxy.channelFactoryProvider =
                new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<ProjectServiceV3>(
                    endpointConfigName, true, null, null, RentaZo.Common.LanguageTerminal.LTServiceEndpoints.CLIENT_PROJECT, null);

            return proxy;
        }

        protected override ProjectServiceV3 CreateChannel()
        {
            if (channelFactoryProvider == null)
            {
                throw new InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
            }

            return channelFactoryProvider.ChannelFactory.CreateChannel();
        }
        
        public ProjectServiceV3Client() {
        }

        // The older wrappers' constructor (105's ProxyWrappers/ProjectServiceClientWrapper): any session type but None calls with the session's authentication.
        public ProjectServiceV3Client(RentaZo.Common.LanguageTerminal.CasSessionType sessionType) {
            this.channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<ProjectServiceV3>(
                endpointConfigName, sessionType != RentaZo.Common.LanguageTerminal.CasSessionType.None, null, null, RentaZo.Common.LanguageTerminal.LTServiceEndpoints.CLIENT_PROJECT, null);
        }
        
        public ProjectServiceV3Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ProjectServiceV3Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProjectServiceV3Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProjectServiceV3Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getAuthenticatedProjectLinkResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.getAuthenticatedProjectLink(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getAuthenticatedProjectLink request) {
            return base.Channel.getAuthenticatedProjectLink(request);
        }
        
        public string getAuthenticatedProjectLink(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectLinkType projectLinkType, string projectUUID) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getAuthenticatedProjectLink inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getAuthenticatedProjectLink();
            inValue.projectLinkType = projectLinkType;
            inValue.projectUUID = projectUUID;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getAuthenticatedProjectLinkResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).getAuthenticatedProjectLink(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.createResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.create(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.create request) {
            return base.Channel.create(request);
        }
        
        public string create(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectCreateInfo project) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.create inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.create();
            inValue.project = project;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.createResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).create(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.calculateQuoteResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.calculateQuote(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.calculateQuote request) {
            return base.Channel.calculateQuote(request);
        }
        
        public RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.quote calculateQuote(string projectUUID) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.calculateQuote inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.calculateQuote();
            inValue.projectUUID = projectUUID;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.calculateQuoteResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).calculateQuote(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.renameProjectResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.renameProject(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.renameProject request) {
            return base.Channel.renameProject(request);
        }
        
        public void renameProject(string projectUUID, string newName) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.renameProject inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.renameProject();
            inValue.projectUUID = projectUUID;
            inValue.newName = newName;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.renameProjectResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).renameProject(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectNameExistsResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.projectNameExists(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectNameExists request) {
            return base.Channel.projectNameExists(request);
        }
        
        public bool projectNameExists(string name) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectNameExists inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectNameExists();
            inValue.name = name;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectNameExistsResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).projectNameExists(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setPricingResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.setPricing(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setPricing request) {
            return base.Channel.setPricing(request);
        }
        
        public void setPricing(string projectUUID, string pricingStrategyUUID, RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.flatFee flatFee) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setPricing inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setPricing();
            inValue.projectUUID = projectUUID;
            inValue.pricingStrategyUUID = pricingStrategyUUID;
            inValue.flatFee = flatFee;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setPricingResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).setPricing(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.deleteResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.delete(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.delete request) {
            return base.Channel.delete(request);
        }
        
        public void delete(string projectUUID) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.delete inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.delete();
            inValue.projectUUID = projectUUID;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.deleteResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).delete(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.uploadDocumentResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.uploadDocument(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.uploadDocument request) {
            return base.Channel.uploadDocument(request);
        }
        
        public void uploadDocument(string projectUUID, string csFileUUID, RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectDocumentType type) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.uploadDocument inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.uploadDocument();
            inValue.projectUUID = projectUUID;
            inValue.csFileUUID = csFileUUID;
            inValue.type = type;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.uploadDocumentResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).uploadDocument(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getProjectStatusResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.getProjectStatus(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getProjectStatus request) {
            return base.Channel.getProjectStatus(request);
        }
        
        public RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectStatus getProjectStatus(string projectUUID) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getProjectStatus inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getProjectStatus();
            inValue.projectUUID = projectUUID;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.getProjectStatusResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).getProjectStatus(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setActivityResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.setActivity(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setActivity request) {
            return base.Channel.setActivity(request);
        }
        
        public void setActivity(string projectUUID, RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectActivity activity) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setActivity inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setActivity();
            inValue.projectUUID = projectUUID;
            inValue.activity = activity;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.setActivityResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).setActivity(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.updateResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.update(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.update request) {
            return base.Channel.update(request);
        }
        
        public void update(string projectUUID, RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.projectUpdateInfo project) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.update inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.update();
            inValue.projectUUID = projectUUID;
            inValue.project = project;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.updateResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).update(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.disconnectResponse RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3.disconnect(RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.disconnect request) {
            return base.Channel.disconnect(request);
        }
        
        public void disconnect(string projectUUID) {
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.disconnect inValue = new RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.disconnect();
            inValue.projectUUID = projectUUID;
            RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.disconnectResponse retVal = ((RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3)(this)).disconnect(inValue);
        }
    }
}
