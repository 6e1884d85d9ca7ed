using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using System;

namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://ws.cs.bridarix.weblib.hu/", ConfigurationName = "RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.AuthenticatedStor" +
        "ageWS")]
    public interface AuthenticatedStorageWS
    {

        [OperationContract(Action = "retrieve", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.InvalidUriException), Action = "retrieve", Name = "InvalidUriException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.IOException), Action = "retrieve", Name = "IOException")]
        [XmlSerializerFormat]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.retrieveResponse retrieve(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.retrieve request);

        [OperationContract(Action = "store", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.IOException), Action = "store", Name = "IOException")]
        [XmlSerializerFormat]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.storeResponse store(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.store request);

        [OperationContract(Action = "delete", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.InsufficientPrivilegesException), Action = "delete", Name = "InsufficientPrivilegesException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.InvalidUriException), Action = "delete", Name = "InvalidUriException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.IOException), Action = "delete", Name = "IOException")]
        [XmlSerializerFormat]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.deleteResponse delete(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.delete request);

        [OperationContract(Action = "batchDelete", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.InsufficientPrivilegesException), Action = "batchDelete", Name = "InsufficientPrivilegesException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.IOException), Action = "batchDelete", Name = "IOException")]
        [XmlSerializerFormat]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.batchDeleteResponse batchDelete(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS.batchDelete request);
    }
}
