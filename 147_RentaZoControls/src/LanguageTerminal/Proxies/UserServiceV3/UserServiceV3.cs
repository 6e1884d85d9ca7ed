namespace RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrencyCodesResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getCurrencyCodesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
        
        public getCurrencyCodesResponse() {
        }
        
        public getCurrencyCodesResponse(string[] @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguagesResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getLanguagesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
        
        public getLanguagesResponse() {
        }
        
        public getLanguagesResponse(string[] @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getClientsResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getClientsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client[] @return;
        
        public getClientsResponse() {
        }
        
        public getClientsResponse(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client[] @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguagePairsResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getLanguagePairsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair[] @return;
        
        public getLanguagePairsResponse() {
        }
        
        public getLanguagePairsResponse(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair[] @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getPricingStrategiesResponse", WrapperNamespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", IsWrapped=true)]
    public class getPricingStrategiesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://v3.user.ws.frontend.lt.bridarix.fenveza.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy[] @return;
        
        public getPricingStrategiesResponse() {
        }
        
        public getPricingStrategiesResponse(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy[] @return) {
            this.@return = @return;
        }
    }
}
