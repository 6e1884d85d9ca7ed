namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService
{
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OpenRentazoServerServiceClient : System.ServiceModel.ClientBase<OpenRentazoServerService>, OpenRentazoServerService
    {
        private const string endpointConfigName = "OpenRentazoServerServicePort";
        private RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<OpenRentazoServerService> channelFactoryProvider;

        public static OpenRentazoServerServiceClient CreateClient()
        {
            return CreateClient(new RentaZo.Common.LanguageTerminal.CustomProxy.DefaultLTUserAgentProvider());
        }

        public static OpenRentazoServerServiceClient CreateClient(RentaZo.Common.LanguageTerminal.CustomProxy.ILTUserAgentProvider ltUserAgentProvider)
        {
            return new OpenRentazoServerServiceClient()
            {
                channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<OpenRentazoServerService>(endpointConfigName, false, null, null,  ltUserAgentProvider)
            };
        }

        protected override OpenRentazoServerService CreateChannel()
        {
            if (channelFactoryProvider == null)
            {
                throw new InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
            }
            return channelFactoryProvider.ChannelFactory.CreateChannel();
        }

        public OpenRentazoServerServiceClient()
        {
        }

        public OpenRentazoServerServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public OpenRentazoServerServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public OpenRentazoServerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public OpenRentazoServerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getServiceEndpointResponse OpenRentazoServerService.getServiceEndpoint(getServiceEndpoint request)
        {
            return base.Channel.getServiceEndpoint(request);
        }

        public string getServiceEndpoint(serviceEndpoint endPointName)
        {
            getServiceEndpoint inValue = new getServiceEndpoint();
            inValue.endPointName = endPointName;
            getServiceEndpointResponse retVal = ((OpenRentazoServerService)(this)).getServiceEndpoint(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserStatusResponse OpenRentazoServerService.getUserStatus(getUserStatus request)
        {
            return base.Channel.getUserStatus(request);
        }

        public userStatus getUserStatus()
        {
            getUserStatus inValue = new getUserStatus();
            getUserStatusResponse retVal = ((OpenRentazoServerService)(this)).getUserStatus(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getPageURLResponse OpenRentazoServerService.getPageURL(getPageURL request)
        {
            return base.Channel.getPageURL(request);
        }

        public string getPageURL(page page, kvPair[] @params)
        {
            getPageURL inValue = new getPageURL();
            inValue.page = page;
            inValue.@params = @params;
            getPageURLResponse retVal = ((OpenRentazoServerService)(this)).getPageURL(inValue);
            return retVal.@return;
        }
    }
}
