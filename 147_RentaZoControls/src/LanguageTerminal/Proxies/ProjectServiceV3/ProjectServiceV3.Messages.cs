namespace RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3 {
    
    // The request and reply messages of ProjectServiceV3 (the wrappers of each operation that ProjectServiceV3Client.cs unpacks).
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthenticatedProjectLink", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getAuthenticatedProjectLink {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectLinkType", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectLinkType projectLinkType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        public getAuthenticatedProjectLink() {
        }
        
        public getAuthenticatedProjectLink(projectLinkType projectLinkType, string projectUUID) {
            this.projectLinkType = projectLinkType;
            this.projectUUID = projectUUID;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthenticatedProjectLinkResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getAuthenticatedProjectLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public getAuthenticatedProjectLinkResponse() {
        }
        
        public getAuthenticatedProjectLinkResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="create", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class create {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("project", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectCreateInfo project;
        
        public create() {
        }
        
        public create(projectCreateInfo project) {
            this.project = project;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class createResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public createResponse() {
        }
        
        public createResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="calculateQuote", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class calculateQuote {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        public calculateQuote() {
        }
        
        public calculateQuote(string projectUUID) {
            this.projectUUID = projectUUID;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="calculateQuoteResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class calculateQuoteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public quote @return;
        
        public calculateQuoteResponse() {
        }
        
        public calculateQuoteResponse(quote @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="renameProject", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class renameProject {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("newName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string newName;
        
        public renameProject() {
        }
        
        public renameProject(string projectUUID, string newName) {
            this.projectUUID = projectUUID;
            this.newName = newName;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="renameProjectResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class renameProjectResponse {
        
        public renameProjectResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="projectNameExists", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class projectNameExists {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name;
        
        public projectNameExists() {
        }
        
        public projectNameExists(string name) {
            this.name = name;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="projectNameExistsResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class projectNameExistsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
        
        public projectNameExistsResponse() {
        }
        
        public projectNameExistsResponse(bool @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setPricing", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class setPricing {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("pricingStrategyUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string pricingStrategyUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("flatFee", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public flatFee flatFee;
        
        public setPricing() {
        }
        
        public setPricing(string projectUUID, string pricingStrategyUUID, flatFee flatFee) {
            this.projectUUID = projectUUID;
            this.pricingStrategyUUID = pricingStrategyUUID;
            this.flatFee = flatFee;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setPricingResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class setPricingResponse {
        
        public setPricingResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class delete {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        public delete() {
        }
        
        public delete(string projectUUID) {
            this.projectUUID = projectUUID;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class deleteResponse {
        
        public deleteResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="uploadDocument", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class uploadDocument {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("csFileUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string csFileUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectDocumentType type;
        
        public uploadDocument() {
        }
        
        public uploadDocument(string projectUUID, string csFileUUID, projectDocumentType type) {
            this.projectUUID = projectUUID;
            this.csFileUUID = csFileUUID;
            this.type = type;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="uploadDocumentResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class uploadDocumentResponse {
        
        public uploadDocumentResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getProjectStatus", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getProjectStatus {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        public getProjectStatus() {
        }
        
        public getProjectStatus(string projectUUID) {
            this.projectUUID = projectUUID;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getProjectStatusResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getProjectStatusResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectStatus @return;
        
        public getProjectStatusResponse() {
        }
        
        public getProjectStatusResponse(projectStatus @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setActivity", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class setActivity {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("activity", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectActivity activity;
        
        public setActivity() {
        }
        
        public setActivity(string projectUUID, projectActivity activity) {
            this.projectUUID = projectUUID;
            this.activity = activity;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setActivityResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class setActivityResponse {
        
        public setActivityResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="update", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class update {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("project", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public projectUpdateInfo project;
        
        public update() {
        }
        
        public update(string projectUUID, projectUpdateInfo project) {
            this.projectUUID = projectUUID;
            this.project = project;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class updateResponse {
        
        public updateResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="disconnect", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class disconnect {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("projectUUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string projectUUID;
        
        public disconnect() {
        }
        
        public disconnect(string projectUUID) {
            this.projectUUID = projectUUID;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="disconnectResponse", WrapperNamespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class disconnectResponse {
        
        public disconnectResponse() {
        }
    }
    }
