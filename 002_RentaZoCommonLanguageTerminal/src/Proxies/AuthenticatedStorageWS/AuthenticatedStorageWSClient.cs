namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS
{
    using System;
    using RentaZo.Common.LanguageTerminal.CustomProxy;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AuthenticatedStorageWSClient : System.ServiceModel.ClientBase<AuthenticatedStorageWS>, AuthenticatedStorageWS
    {
        private const string endpointConfigName = "AuthenticatedStorageWSPort";
        private LTChannelFactoryProvider<AuthenticatedStorageWS> channelFactoryProvider;

        public static AuthenticatedStorageWSClient CreateWSClient(bool authenticationNeeded)
        {
            return new AuthenticatedStorageWSClient()
            {
                channelFactoryProvider = new LTChannelFactoryProvider<AuthenticatedStorageWS>(endpointConfigName, authenticationNeeded, null, null, LTServiceEndpoints.CONTENT, null)
            };
        }

        public static AuthenticatedStorageWSClient CreateWSClient(string serviceAddress, bool authenticationNeeded)
        {
            return new AuthenticatedStorageWSClient()
            {
                channelFactoryProvider = new LTChannelFactoryProvider<AuthenticatedStorageWS>(endpointConfigName, authenticationNeeded, null, null, LTServiceEndpoints.CONTENT, serviceAddress)
            };
        }
        protected override AuthenticatedStorageWS CreateChannel()
        {
            if (channelFactoryProvider == null)
            {
                throw new InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
            }
            return channelFactoryProvider.ChannelFactory.CreateChannel();
        }
        public AuthenticatedStorageWSClient()
        {
        }

        public AuthenticatedStorageWSClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public AuthenticatedStorageWSClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuthenticatedStorageWSClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuthenticatedStorageWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveResponse AuthenticatedStorageWS.retrieve(retrieve request)
        {
            return base.Channel.retrieve(request);
        }

        public System.IO.Stream retrieve(string uri)
        {
            retrieve inValue = new retrieve();
            inValue.uri = uri;
            retrieveResponse retVal = ((AuthenticatedStorageWS)(this)).retrieve(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        storeResponse AuthenticatedStorageWS.store(store request)
        {
            return base.Channel.store(request);
        }

        public string store(System.IO.Stream stream)
        {
            store inValue = new store();
            inValue.stream = stream;
            storeResponse retVal = ((AuthenticatedStorageWS)(this)).store(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteResponse AuthenticatedStorageWS.delete(delete request)
        {
            return base.Channel.delete(request);
        }

        public void delete(string uri)
        {
            delete inValue = new delete();
            inValue.uri = uri;
            ((AuthenticatedStorageWS)(this)).delete(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        batchDeleteResponse AuthenticatedStorageWS.batchDelete(batchDelete request)
        {
            return base.Channel.batchDelete(request);
        }

        public void batchDelete(string[] uris)
        {
            batchDelete inValue = new batchDelete();
            inValue.uris = uris;
            ((AuthenticatedStorageWS)(this)).batchDelete(inValue);
        }

        public string store(System.IO.Stream stream, string filename, string checksumAlgorithm, string checksum)
        {
            store inValue = new store();
            inValue.stream = stream;
            inValue.Filename = filename;
            inValue.ChecksumAlgorithm = checksumAlgorithm;
            inValue.Checksum = checksum;
            storeResponse retVal = ((AuthenticatedStorageWS)(this)).store(inValue);
            return retVal.@return;
        }
    }
}
