namespace RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService {
    using System;
    
    
    /// <summary>Written from its callers (no part holds it): LanguageTerminalAccountManager and ClientUrlResolver; made like 002's OpenRentazoServerServiceClient (unauthenticated, address from the endpoint configuration).</summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OpenRentazoServiceClient : System.ServiceModel.ClientBase<OpenRentazoService>, OpenRentazoService {
        
        private const string endpointConfigName = "OpenRentazoServicePort";
        
        private RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<OpenRentazoService> channelFactoryProvider;
        
        public static OpenRentazoServiceClient CreateClient() {
            return new OpenRentazoServiceClient() {
                channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<OpenRentazoService>(endpointConfigName, false, null, null, new RentaZo.Common.LanguageTerminal.CustomProxy.DefaultLTUserAgentProvider())
            };
        }
        
        protected override OpenRentazoService CreateChannel() {
            if (channelFactoryProvider == null) {
                throw new InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
            }
            return channelFactoryProvider.ChannelFactory.CreateChannel();
        }
        
        public OpenRentazoServiceClient() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getVersionResponse OpenRentazoService.getVersion(getVersion request) {
            return base.Channel.getVersion(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getStaticLinkResponse OpenRentazoService.getStaticLink(getStaticLink request) {
            return base.Channel.getStaticLink(request);
        }
        
        public string getStaticLink(staticLink arg0) {
            getStaticLink inValue = new getStaticLink();
            inValue.arg0 = arg0;
            getStaticLinkResponse retVal = ((OpenRentazoService)(this)).getStaticLink(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getServiceEndpointResponse OpenRentazoService.getServiceEndpoint(getServiceEndpoint request) {
            return base.Channel.getServiceEndpoint(request);
        }
        
        public string getServiceEndpoint(serviceEndpoint arg0) {
            getServiceEndpoint inValue = new getServiceEndpoint();
            inValue.arg0 = arg0;
            getServiceEndpointResponse retVal = ((OpenRentazoService)(this)).getServiceEndpoint(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        activateResponse OpenRentazoService.activate(activate request) {
            return base.Channel.activate(request);
        }
        
        public bool activate(string arg0, string arg1) {
            activate inValue = new activate();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            activateResponse retVal = ((OpenRentazoService)(this)).activate(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        helloResponse OpenRentazoService.hello(hello request) {
            return base.Channel.hello(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        registerResponse OpenRentazoService.register(register request) {
            return base.Channel.register(request);
        }
        
        public void register(string arg0, string arg1, string arg2, string arg3, string arg4) {
            register inValue = new register();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            inValue.arg3 = arg3;
            inValue.arg4 = arg4;
            ((OpenRentazoService)(this)).register(inValue);
        }
    }
}
