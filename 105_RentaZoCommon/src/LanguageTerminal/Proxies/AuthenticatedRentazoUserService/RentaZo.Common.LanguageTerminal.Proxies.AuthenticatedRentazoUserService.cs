namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService {
    [System.Runtime.Serialization.DataContractAttribute(Name="authenticatedLink", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum authenticatedLink {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        index,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        profile,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        storage,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        project,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        vendor,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        login,
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName="RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.AuthenticatedMem" +
        "oqUserService")]
    public interface AuthenticatedRentazoUserService {
        
        [System.ServiceModel.OperationContractAttribute(Action="setTgt", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.setTGTResponse setTGT(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.setTGT request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getAuthenticatedLink", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.getAuthenticatedLinkResponse getAuthenticatedLink(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.getAuthenticatedLink request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getQuota", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.getQuotaResponse getQuota(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.getQuota request);
        
        [System.ServiceModel.OperationContractAttribute(Action="hello", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.helloResponse hello(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoUserService.hello request);
    }
}
