namespace RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="serviceEndpoint", Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
    public enum serviceEndpoint {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BACKUP,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INDESIGN,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PROJECT,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TOKEN_REFRESH,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CAS_TICKETSTORE,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CAS_SERVICEVALIDATE,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CAS_LOGOUT,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LT_AUTH,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CONTENT_AUTH,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        CONTENT,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TMTB,
    }
}
