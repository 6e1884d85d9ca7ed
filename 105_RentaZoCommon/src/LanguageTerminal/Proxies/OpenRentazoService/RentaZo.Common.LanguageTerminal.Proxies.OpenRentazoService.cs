namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName="RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService")]
    public interface OpenRentazoService {
        
        [System.ServiceModel.OperationContractAttribute(Action="getVersion", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersionResponse getVersion(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getVersion request);
        
        [System.ServiceModel.OperationContractAttribute(Action="hello", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.helloResponse hello(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.hello request);
        
        [System.ServiceModel.OperationContractAttribute(Action="activate", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activateResponse activate(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.activate request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.RegistrationException), Action="register", Name="RegistrationException")]
        [System.ServiceModel.OperationContractAttribute(Action="register", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.registerResponse register(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.register request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getStaticLink", ReplyAction="*")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLinkResponse getStaticLink(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService.getStaticLink request);
    }
}
