namespace RentaZo.Common.LTContentService {
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.IO;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AuthenticatedStorageWSClient : System.ServiceModel.ClientBase<RentaZo.Common.LTContentService.AuthenticatedStorageWS>, RentaZo.Common.LTContentService.AuthenticatedStorageWS {
        
        public AuthenticatedStorageWSClient() {
        }
        
        public AuthenticatedStorageWSClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AuthenticatedStorageWSClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AuthenticatedStorageWSClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AuthenticatedStorageWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTContentService.deleteResponse RentaZo.Common.LTContentService.AuthenticatedStorageWS.delete(RentaZo.Common.LTContentService.delete request) {
            return base.Channel.delete(request);
        }
        
        public void delete(string uri) {
            RentaZo.Common.LTContentService.delete inValue = new RentaZo.Common.LTContentService.delete();
            inValue.uri = uri;
            ((RentaZo.Common.LTContentService.AuthenticatedStorageWS)(this)).delete(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTContentService.retrieveResponse RentaZo.Common.LTContentService.AuthenticatedStorageWS.retrieve(RentaZo.Common.LTContentService.retrieve request) {
            return base.Channel.retrieve(request);
        }
        
        public System.IO.Stream retrieve(string uri) {
            RentaZo.Common.LTContentService.retrieve inValue = new RentaZo.Common.LTContentService.retrieve();
            inValue.uri = uri;
            RentaZo.Common.LTContentService.retrieveResponse retVal = ((RentaZo.Common.LTContentService.AuthenticatedStorageWS)(this)).retrieve(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTContentService.batchDeleteResponse RentaZo.Common.LTContentService.AuthenticatedStorageWS.batchDelete(RentaZo.Common.LTContentService.batchDelete request) {
            return base.Channel.batchDelete(request);
        }
        
        public void batchDelete(string[] uris) {
            RentaZo.Common.LTContentService.batchDelete inValue = new RentaZo.Common.LTContentService.batchDelete();
            inValue.uris = uris;
            ((RentaZo.Common.LTContentService.AuthenticatedStorageWS)(this)).batchDelete(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RentaZo.Common.LTContentService.storeResponse RentaZo.Common.LTContentService.AuthenticatedStorageWS.store(RentaZo.Common.LTContentService.store request) {
            return base.Channel.store(request);
        }
        
        public string store(System.IO.Stream stream) {
            RentaZo.Common.LTContentService.store inValue = new RentaZo.Common.LTContentService.store();
            inValue.stream = stream;
            RentaZo.Common.LTContentService.storeResponse retVal = ((RentaZo.Common.LTContentService.AuthenticatedStorageWS)(this)).store(inValue);
            return retVal.@return;
        }
    }
}
