namespace RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", ConfigurationName="RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService.OpenRentazoService")]
    public interface OpenRentazoService {

        [System.ServiceModel.OperationContractAttribute(Action="getVersion", ReplyAction="*")]
        getVersionResponse getVersion(getVersion request);

        [System.ServiceModel.OperationContractAttribute(Action="getStaticLink", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getStaticLink", Name="DeprecatedOperationException")]
        getStaticLinkResponse getStaticLink(getStaticLink request);

        [System.ServiceModel.OperationContractAttribute(Action="getServiceEndpoint", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getServiceEndpoint", Name="DeprecatedOperationException")]
        getServiceEndpointResponse getServiceEndpoint(getServiceEndpoint request);

        [System.ServiceModel.OperationContractAttribute(Action="activate", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="activate", Name="DeprecatedOperationException")]
        activateResponse activate(activate request);

        [System.ServiceModel.OperationContractAttribute(Action="hello", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="hello", Name="DeprecatedOperationException")]
        helloResponse hello(hello request);

        [System.ServiceModel.OperationContractAttribute(Action="register", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RegistrationException), Action="register", Name="RegistrationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(BridarixAccountNotFoundException), Action="register", Name="BridarixAccountNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="register", Name="DeprecatedOperationException")]
        registerResponse register(register request);
    }
}
