#pragma warning disable 1591

namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class activate {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="activate", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activateBody Body;
        
        public activate() {
        }
        
        public activate(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activateBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class registerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="registerResponse", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.registerResponseBody Body;
        
        public registerResponse() {
        }
        
        public registerResponse(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.registerResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getStaticLink {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getStaticLink", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkBody Body;
        
        public getStaticLink() {
        }
        
        public getStaticLink(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getStaticLinkResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getStaticLinkResponse", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", Order=0)]
        public RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkResponseBody Body;
        
        public getStaticLinkResponse() {
        }
        
        public getStaticLinkResponse(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class getStaticLinkResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string @return;
        
        public getStaticLinkResponseBody() {
        }
        
        public getStaticLinkResponseBody(string @return) {
            this.@return = @return;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OpenRentazoServiceClient : System.ServiceModel.ClientBase<RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService>, RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService {
        
        public OpenRentazoServiceClient() {
        }
        
        public OpenRentazoServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OpenRentazoServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpenRentazoServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpenRentazoServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersionResponse RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService.getVersion(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersion request) {
            return base.Channel.getVersion(request);
        }
        
        public string getVersion() {
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersion inValue = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersion();
            inValue.Body = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersionBody();
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersionResponse retVal = ((RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService)(this)).getVersion(inValue);
            return retVal.Body.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.helloResponse RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService.hello(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.hello request) {
            return base.Channel.hello(request);
        }
        
        public string hello() {
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.hello inValue = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.hello();
            inValue.Body = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.helloBody();
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.helloResponse retVal = ((RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService)(this)).hello(inValue);
            return retVal.Body.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activateResponse RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService.activate(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activate request) {
            return base.Channel.activate(request);
        }
        
        public bool activate(string arg0, string arg1) {
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activate inValue = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activate();
            inValue.Body = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activateBody();
            inValue.Body.arg0 = arg0;
            inValue.Body.arg1 = arg1;
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activateResponse retVal = ((RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService)(this)).activate(inValue);
            return retVal.Body.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.registerResponse RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService.register(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.register request) {
            return base.Channel.register(request);
        }
        
        public void register(string arg0, string arg1, string arg2, string arg3, string arg4) {
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.register inValue = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.register();
            inValue.Body = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.registerBody();
            inValue.Body.arg0 = arg0;
            inValue.Body.arg1 = arg1;
            inValue.Body.arg2 = arg2;
            inValue.Body.arg3 = arg3;
            inValue.Body.arg4 = arg4;
            ((RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService)(this)).register(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkResponse RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService.getStaticLink(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLink request) {
            return base.Channel.getStaticLink(request);
        }
        
        public string getStaticLink(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.staticLink arg0) {
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLink inValue = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLink();
            inValue.Body = new RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkBody();
            inValue.Body.arg0 = arg0;
            RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkResponse retVal = ((RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService)(this)).getStaticLink(inValue);
            return retVal.Body.@return;
        }
    }
}
#pragma warning restore 1591
