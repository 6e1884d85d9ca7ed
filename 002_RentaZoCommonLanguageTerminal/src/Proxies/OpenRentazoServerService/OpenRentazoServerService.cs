using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System;

namespace RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "serviceEndpoint", Namespace = "http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum serviceEndpoint
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MQS,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SYNC,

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
        ENTERPRISE,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        USER_SYNC,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MQS_USER,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "page", Namespace = "http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum page
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUBJECTS,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LANGUAGES,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNITS,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRICING_STRATEGIES,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "userStatus", Namespace = "http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum userStatus
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        deleted,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        active,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://v1.mqs.services.rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName = "RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.OpenRentazoServer" +
        "Service")]
    public interface OpenRentazoServerService
    {

        [OperationContract(Action = "getServiceEndpoint", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.DeprecatedOperationException), Action = "getServiceEndpoint", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.getServiceEndpointResponse getServiceEndpoint(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.getServiceEndpoint request);

        [OperationContract(Action = "getUserStatus", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.DeprecatedOperationException), Action = "getUserStatus", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.RentaZoServerNotFoundException), Action = "getUserStatus", Name = "RentaZoServerNotFoundException")]
        [XmlSerializerFormat]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.getUserStatusResponse getUserStatus(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.getUserStatus request);

        [OperationContract(Action = "getPageURL", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.DeprecatedOperationException), Action = "getPageURL", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.getPageURLResponse getPageURL(RentaZo.Common.LanguageTerminal.Proxies.OpenRentazoServerService.getPageURL request);
    }
}
