using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using System;

namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum statusCode
    {

        QUEUED,

        IN_PROGRESS,

        STORING,

        RETRIEVING,

        FINISHED,

        CANCELLED,

        ERROR,

        UNKNOWN,
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName = "RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.Authentic" +
        "atedRentazoInDesignService")]
    public interface AuthenticatedRentazoInDesignService
    {

        [OperationContract(Action = "createIndesignExportTask", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.InDesignProcessingException), Action = "createIndesignExportTask", Name = "InDesignProcessingException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.DeprecatedOperationException), Action = "createIndesignExportTask", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.inDesignTaskCreationInfo))]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.createIndesignExportTaskResponse createIndesignExportTask(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.createIndesignExportTask request);

        [OperationContract(Action = "getTaskStatus", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.InDesignProcessingException), Action = "getTaskStatus", Name = "InDesignProcessingException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.DeprecatedOperationException), Action = "getTaskStatus", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.inDesignTaskCreationInfo))]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.getTaskStatusResponse getTaskStatus(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.getTaskStatus request);

        [OperationContract(Action = "purgeTask", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.InDesignProcessingException), Action = "purgeTask", Name = "InDesignProcessingException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.DeprecatedOperationException), Action = "purgeTask", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.inDesignTaskCreationInfo))]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.purgeTaskResponse purgeTask(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.purgeTask request);

        [OperationContract(Action = "cancelTask", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.InDesignProcessingException), Action = "cancelTask", Name = "InDesignProcessingException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.DeprecatedOperationException), Action = "cancelTask", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.inDesignTaskCreationInfo))]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.cancelTaskResponse cancelTask(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.cancelTask request);

        [OperationContract(Action = "createIndesignImportTask", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.InDesignProcessingException), Action = "createIndesignImportTask", Name = "InDesignProcessingException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.DeprecatedOperationException), Action = "createIndesignImportTask", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.inDesignTaskCreationInfo))]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.createIndesignImportTaskResponse createIndesignImportTask(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.createIndesignImportTask request);

        [OperationContract(Action = "getTaskStatuses", ReplyAction = "*")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.InDesignProcessingException), Action = "getTaskStatuses", Name = "InDesignProcessingException")]
        [FaultContract(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.DeprecatedOperationException), Action = "getTaskStatuses", Name = "DeprecatedOperationException")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.inDesignTaskCreationInfo))]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.getTaskStatusesResponse getTaskStatuses(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.getTaskStatuses request);
    }
}
