namespace RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3 {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/", ConfigurationName="RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3.ProjectServiceV3")]
    public interface ProjectServiceV3 {

        [System.ServiceModel.OperationContractAttribute(Action="getAuthenticatedProjectLink", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="getAuthenticatedProjectLink", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getAuthenticatedProjectLink", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAuthenticatedProjectLinkResponse getAuthenticatedProjectLink(getAuthenticatedProjectLink request);

        [System.ServiceModel.OperationContractAttribute(Action="create", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="create", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNameExistsException), Action="create", Name="ProjectNameExistsException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        createResponse create(create request);

        [System.ServiceModel.OperationContractAttribute(Action="calculateQuote", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="calculateQuote", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="calculateQuote", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        calculateQuoteResponse calculateQuote(calculateQuote request);

        [System.ServiceModel.OperationContractAttribute(Action="renameProject", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="renameProject", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="renameProject", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNameExistsException), Action="renameProject", Name="ProjectNameExistsException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        renameProjectResponse renameProject(renameProject request);

        [System.ServiceModel.OperationContractAttribute(Action="projectNameExists", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="projectNameExists", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        projectNameExistsResponse projectNameExists(projectNameExists request);

        [System.ServiceModel.OperationContractAttribute(Action="setPricing", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="setPricing", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="setPricing", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        setPricingResponse setPricing(setPricing request);

        [System.ServiceModel.OperationContractAttribute(Action="delete", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="delete", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="delete", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        deleteResponse delete(delete request);

        [System.ServiceModel.OperationContractAttribute(Action="uploadDocument", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="uploadDocument", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="uploadDocument", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        uploadDocumentResponse uploadDocument(uploadDocument request);

        [System.ServiceModel.OperationContractAttribute(Action="getProjectStatus", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="getProjectStatus", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="getProjectStatus", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjectStatusResponse getProjectStatus(getProjectStatus request);

        [System.ServiceModel.OperationContractAttribute(Action="setActivity", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="setActivity", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="setActivity", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        setActivityResponse setActivity(setActivity request);

        [System.ServiceModel.OperationContractAttribute(Action="update", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="update", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="update", Name="DeprecatedOperationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNameExistsException), Action="update", Name="ProjectNameExistsException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateResponse update(update request);

        [System.ServiceModel.OperationContractAttribute(Action="disconnect", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(ProjectNotFoundException), Action="disconnect", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(DeprecatedOperationException), Action="disconnect", Name="DeprecatedOperationException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        disconnectResponse disconnect(disconnect request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum projectDocumentType {

        ANALYSIS,

        DELIVERY,

        TRANSLATION,

        SOURCE,

        BILINGUAL,

        BACKUP,
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/")]
	public enum projectActivity {

		TRANSLATION,
		
		REVIEW1,
		
		REVIEW2,
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum pricingUnit {

        WORD,

        CHARACTER,
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum projectLinkType {

        TASKS,

        FILES,

        HISTORY,

		PRINT_QUOTE,
    }

	[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v3.project.ws.frontend.lt.bridarix.fenveza.com/")]
    public enum projectStatus {

        NOT_STARTED,

        IN_PROGRESS,

        DELIVERED,

        CLOSED,
    }
}
