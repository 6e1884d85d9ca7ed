namespace RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService {
    
    // The request, reply and fault messages of OpenRentazoService (OpenRentazoService.cs), in the form of the older RentaZo.Common copy of this service
    // (105 src/LanguageTerminal/Proxies/OpenRentazoService): arguments arg0..argN and the reply "return" as unqualified elements.
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getVersion", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class getVersion {
        
        public getVersion() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getVersionResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class getVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="return", Namespace="", Order=0)]
        public string @return;
        
        public getVersionResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getStaticLink", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class getStaticLink {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg0", Namespace="", Order=0)]
        public staticLink arg0;
        
        public getStaticLink() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getStaticLinkResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class getStaticLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="return", Namespace="", Order=0)]
        public string @return;
        
        public getStaticLinkResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getServiceEndpoint", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class getServiceEndpoint {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg0", Namespace="", Order=0)]
        public serviceEndpoint arg0;
        
        public getServiceEndpoint() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getServiceEndpointResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class getServiceEndpointResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="return", Namespace="", Order=0)]
        public string @return;
        
        public getServiceEndpointResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="activate", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class activate {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg0", Namespace="", Order=0)]
        public string arg0;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg1", Namespace="", Order=1)]
        public string arg1;
        
        public activate() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="activateResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class activateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="return", Namespace="", Order=0)]
        public bool @return;
        
        public activateResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="hello", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class hello {
        
        public hello() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class helloResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="return", Namespace="", Order=0)]
        public string @return;
        
        public helloResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="register", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class register {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg0", Namespace="", Order=0)]
        public string arg0;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg1", Namespace="", Order=1)]
        public string arg1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg2", Namespace="", Order=2)]
        public string arg2;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg3", Namespace="", Order=3)]
        public string arg3;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="arg4", Namespace="", Order=4)]
        public string arg4;
        
        public register() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="registerResponse", WrapperNamespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped=true)]
    public class registerResponse {
        
        public registerResponse() {
        }
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeprecatedOperationException", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
    public class DeprecatedOperationException {
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegistrationException", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
    public class RegistrationException {
    }
    
    /// <summary>Written from its callers (no part holds it).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BridarixAccountNotFoundException", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
    public class BridarixAccountNotFoundException {
    }
    }
