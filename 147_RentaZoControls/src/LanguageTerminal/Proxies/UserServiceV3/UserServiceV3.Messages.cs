namespace RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3 {
    
    // The request and reply messages of UserServiceV3 (the wrappers of each operation that UserServiceV3Client.cs unpacks).
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSubjects", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getSubjects {
        
        public getSubjects() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addClient", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class addClient {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("client", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public client client;
        
        public addClient() {
        }
        
        public addClient(client client) {
            this.client = client;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addClientResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class addClientResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public addClientResponse() {
        }
        
        public addClientResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPricingStrategy", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getPricingStrategy {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("uuid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uuid;
        
        public getPricingStrategy() {
        }
        
        public getPricingStrategy(string uuid) {
            this.uuid = uuid;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPricingStrategyResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getPricingStrategyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public pricingStrategy @return;
        
        public getPricingStrategyResponse() {
        }
        
        public getPricingStrategyResponse(pricingStrategy @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSubject", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class addSubject {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("subject", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public subject subject;
        
        public addSubject() {
        }
        
        public addSubject(subject subject) {
            this.subject = subject;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addSubjectResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class addSubjectResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public addSubjectResponse() {
        }
        
        public addSubjectResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrencyCodes", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getCurrencyCodes {
        
        public getCurrencyCodes() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUsername", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getUsername {
        
        public getUsername() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUsernameResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getUsernameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public getUsernameResponse() {
        }
        
        public getUsernameResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getQuota", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getQuota {
        
        public getQuota() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getQuotaResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getQuotaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long @return;
        
        public getQuotaResponse() {
        }
        
        public getQuotaResponse(long @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguages", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getLanguages {
        
        public getLanguages() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRole", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getRole {
        
        public getRole() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRoleResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getRoleResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public role @return;
        
        public getRoleResponse() {
        }
        
        public getRoleResponse(role @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getClients", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getClients {
        
        public getClients() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthenticatedLink", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getAuthenticatedLink {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public authenticatedLink link;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("param", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public linkParam[] param;
        
        public getAuthenticatedLink() {
        }
        
        public getAuthenticatedLink(authenticatedLink link, linkParam[] param) {
            this.link = link;
            this.param = param;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthenticatedLinkResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getAuthenticatedLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public getAuthenticatedLinkResponse() {
        }
        
        public getAuthenticatedLinkResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addLanguagePair", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class addLanguagePair {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("languagePair", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public languagePair languagePair;
        
        public addLanguagePair() {
        }
        
        public addLanguagePair(languagePair languagePair) {
            this.languagePair = languagePair;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addLanguagePairResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class addLanguagePairResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public addLanguagePairResponse() {
        }
        
        public addLanguagePairResponse(string @return) {
            this.@return = @return;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setTgt", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class setTGT {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("tgt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tgt;
        
        public setTGT() {
        }
        
        public setTGT(string tgt) {
            this.tgt = tgt;
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setTgtResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class setTGTResponse {
        
        public setTGTResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguagePairs", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getLanguagePairs {
        
        public getLanguagePairs() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPricingStrategies", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getPricingStrategies {
        
        public getPricingStrategies() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="hello", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class hello {
        
        public hello() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class helloResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
        
        public helloResponse() {
        }
        
        public helloResponse(string @return) {
            this.@return = @return;
        }
    }
    }
