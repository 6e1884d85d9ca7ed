using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System;
using System.ComponentModel;

namespace RentaZo.Common.LanguageTerminal.Proxies.TMTBService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ColumnField", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum ColumnField
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prefix,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Middle,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suffix,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Source,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Target,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Meta,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ErrorCode", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum ErrorCode
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceNotFound,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataNotFound,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralError,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ErrorTypes", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum ErrorTypes
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TooManySimilarWords,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TooManySegments,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "FirstLastField", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum FirstLastField
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        First,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Last,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "InlineTagStrictness", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum InlineTagStrictness
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Strict,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Medium,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Permissive,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "MetaField", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum MetaField
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        User,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModifTime,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourceAccessLevel", Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum ResourceAccessLevel
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadOnly,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadWrite,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Admin,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://tmtb.client.services.rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName = "RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TMTBService")]
    public interface TMTBService
    {

        [OperationContract(Action = "GetTMInfo", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "GetTMInfo", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "GetTMInfo", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "GetTMInfo", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "GetTMInfo", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "GetTMInfo", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "GetTMInfo", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTMInfoResponse GetTMInfo(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTMInfo request);

        [OperationContract(Action = "DeleteTBEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "DeleteTBEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "DeleteTBEntry", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "DeleteTBEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "DeleteTBEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "DeleteTBEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "DeleteTBEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeleteTBEntryResponse DeleteTBEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeleteTBEntry request);

        [OperationContract(Action = "LookupTerms", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "LookupTerms", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "LookupTerms", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "LookupTerms", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "LookupTerms", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "LookupTerms", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "LookupTerms", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LookupTermsResponse LookupTerms(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LookupTerms request);

        [OperationContract(Action = "AddTBEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "AddTBEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "AddTBEntry", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "AddTBEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "AddTBEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "AddTBEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "AddTBEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.AddTBEntryResponse AddTBEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.AddTBEntry request);

        [OperationContract(Action = "DeleteTMEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "DeleteTMEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "DeleteTMEntry", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "DeleteTMEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "DeleteTMEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "DeleteTMEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "DeleteTMEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeleteTMEntryResponse DeleteTMEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeleteTMEntry request);

        [OperationContract(Action = "ListTMs", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "ListTMs", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "ListTMs", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "ListTMs", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "ListTMs", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "ListTMs", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TMInfo[] ListTMs();

        [OperationContract(Action = "LookupSegments", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "LookupSegments", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "LookupSegments", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "LookupSegments", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "LookupSegments", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "LookupSegments", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "LookupSegments", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LookupSegmentsResponse LookupSegments(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LookupSegments request);

        [OperationContract(Action = "ListTBs", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "ListTBs", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "ListTBs", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "ListTBs", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "ListTBs", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "ListTBs", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TBInfo[] ListTBs();

        [OperationContract(Action = "Concordance", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "Concordance", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "Concordance", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "Concordance", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "Concordance", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "Concordance", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "Concordance", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceResponse Concordance(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.Concordance request);

        [OperationContract(Action = "GetTMEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "GetTMEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "GetTMEntry", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "GetTMEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "GetTMEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "GetTMEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "GetTMEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTMEntryResponse GetTMEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTMEntry request);

        [OperationContract(Action = "GetTBInfo", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "GetTBInfo", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "GetTBInfo", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "GetTBInfo", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "GetTBInfo", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "GetTBInfo", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "GetTBInfo", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTBInfoResponse GetTBInfo(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTBInfo request);

        [OperationContract(Action = "GetTBEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "GetTBEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "GetTBEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "GetTBEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "GetTBEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "GetTBEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTBEntryResponse GetTBEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GetTBEntry request);

        [OperationContract(Action = "AddTMEntries", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "AddTMEntries", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "AddTMEntries", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "AddTMEntries", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "AddTMEntries", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "AddTMEntries", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "AddTMEntries", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.AddTMEntriesResponse AddTMEntries(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.AddTMEntries request);

        [OperationContract(Action = "UpdateTBEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "UpdateTBEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "UpdateTBEntry", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "UpdateTBEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "UpdateTBEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "UpdateTBEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "UpdateTBEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.UpdateTBEntryResponse UpdateTBEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.UpdateTBEntry request);

        [OperationContract(Action = "UpdateTMEntry", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ServiceNotAvailableFault), Action = "UpdateTMEntry", Name = "ServiceNotAvailableFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.DeprecatedOperationException), Action = "UpdateTMEntry", Name = "DeprecatedOperationException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.GenericFault), Action = "UpdateTMEntry", Name = "GenericFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.MaintenanceFault), Action = "UpdateTMEntry", Name = "MaintenanceFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.PermissionFault), Action = "UpdateTMEntry", Name = "PermissionFault")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ResourceNotFoundFault), Action = "UpdateTMEntry", Name = "ResourceNotFoundFault")]
        RentaZo.Common.LanguageTerminal.Proxies.TMTBService.UpdateTMEntryResponse UpdateTMEntry(RentaZo.Common.LanguageTerminal.Proxies.TMTBService.UpdateTMEntry request);
    }
}
