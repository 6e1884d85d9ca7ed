namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class getServiceEndpointBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public serviceEndpoint endPointName;
        
        public getServiceEndpointBody()
        {
        }
        
        public getServiceEndpointBody(serviceEndpoint endPointName)
        {
            this.endPointName = endPointName;
        }
    }
}
