// The request/reply messages of AuthenticatedRentazoUserService (its contract in
// RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.cs): no client or caller of this generation
// sets or reads a part, so they carry none.
namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService {
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setTGT", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setTGT {
        
        public setTGT() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="setTGTResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class setTGTResponse {
        
        public setTGTResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getAuthenticatedLink", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getAuthenticatedLink {
        
        public getAuthenticatedLink() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getAuthenticatedLinkResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getAuthenticatedLinkResponse {
        
        public getAuthenticatedLinkResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getQuota", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getQuota {
        
        public getQuota() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="getQuotaResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class getQuotaResponse {
        
        public getQuotaResponse() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="hello", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class hello {
        
        public hello() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="helloResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class helloResponse {
        
        public helloResponse() {
        }
    }
    
}
