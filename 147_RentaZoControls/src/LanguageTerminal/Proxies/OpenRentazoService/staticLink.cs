namespace RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="staticLink", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
    public enum staticLink {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        index,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        protectedBase,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        termsOfUse,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        whatIs,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        storageService,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        casTicketStore,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ltAuthServiceUrl,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        csAuthServiceUrl,

    }
}
