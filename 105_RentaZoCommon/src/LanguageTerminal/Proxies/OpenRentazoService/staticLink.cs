namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoService {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="staticLink", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum staticLink {

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        termsOfUse,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        whatIs,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        storageService,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        casTicketStore,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ltAuthServiceUrl,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        csAuthServiceUrl,
    }
}
