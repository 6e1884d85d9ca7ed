namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService {
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum projectStatus {
        
        not_started,
        
        quoting,
        
        in_progress,
        
        completed,
        
        delivered,
        
        accepted_and_billing,
        
        billed,
        
        closed,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum projectDocumentType {
        
        quote,
        
        analysis,
        
        document,
        
        deliveryFile,
        
        sourceFile,
        
        bilingualFile,
        
        uncleanDeliveryFile,
        
        translationMemory,
        
        documentPackage,
        
        official_invoice,
        
        rentazoBackup,
        
        backup,
        
        backupPackage,
        
        proformaInvoice,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum projectSourceType {
        
        individualDocs,
        
        handoffPackage,
        
        unknownPackage,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum rentazoProjectConnectionType {
        
        local,
        
        online,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum errorCause {
        
        projectNotFound,
        
        documentNotFound,
        
        assignmentNotFound,
        
        invalidStatusValue,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum assignmentStatus {
        
        pending,
        
        accepted,
        
        rejected,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum importStatus {
        
        ImportSuccessful,
        
        ImportFailed_importErrorOnRentaZoEnd,
        
        ImportFailed_unknownFileFormat,
    }


    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum quotingStatus {
        
        PriceOfferFromClientAvailableNegotiationIsRequired,
        
        PriceOfferFromClientAvailableNoNegotiation,
        
        DefaultPriceFromVendorAvailableNegotiationRequired,
        
        DefaultPriceFromVendorAvailableNoNegotiation,
        
        QuoteRequest,
        
        PriceOfferFromClientAgreed,
        
        DefaultPriceOfferFromVendorAgreed,
        
        QuotedPriceAgreed,
        
        PriceOfferRejectedByClient,
        
        PriceOfferRejectedByVendor,
        
        CounterOfferSentToClientNegotiationRequired,
        
        QuoteSentToClientAwaitingResponse,
        
        Unknown,
        
        /// <summary>Written from its caller (120's QuotingViewModel): no vendor takes the project, so its quote page is the tracking one.</summary>
        NoVendors,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/")]
    public enum authenticatedProjectLink {
        
        projectAnalysis,
        
        projectFiles,
        
        projectWorkspace,
        
        projectVendors,
        
        projectReports,
        
        latestPriceOffer,
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://v2.client.services.rentazo.ws.ev.bridarix.weblib.hu/", ConfigurationName="RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.AuthenticatedRentazoP" +
        "rojectService")]
    public interface AuthenticatedRentazoProjectService {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.processAnalysisFileResponse processAnalysisFile(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.processAnalysisFile request);

        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="setProjectClient", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="setProjectClient", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setProjectClientResponse setProjectClient(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setProjectClient request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.InvalidProgressParameterException), Action="setProjectProgress", Name="InvalidProgressParameterException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="setProjectProgress", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="setProjectProgress", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setProjectProgressResponse setProjectProgress(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setProjectProgress request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="setRentazoProjectConnectionTypeWithNewGuid", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="setRentazoProjectConnectionTypeWithNewGuid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setRentazoProjectConnectionTypeWithNewGuidResponse setRentazoProjectConnectionTypeWithNewGuid(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setRentazoProjectConnectionTypeWithNewGuid request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getSubjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getSubjectsResponse getSubjects(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getSubjects request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getProjectDetails", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectDetailsResponse getProjectDetails(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectDetails request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getProjectsAndInvitations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectsAndInvitationsResponse getProjectsAndInvitations(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectsAndInvitations request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="rejectPriceOfferWithCounterOffer", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="rejectPriceOfferWithCounterOffer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.rejectPriceOfferWithCounterOfferResponse rejectPriceOfferWithCounterOffer(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.rejectPriceOfferWithCounterOffer request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="updateProjectDocumentGuid", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="updateProjectDocumentGuid", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="updateProjectDocumentGuid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectDocumentGuidResponse updateProjectDocumentGuid(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectDocumentGuid request);
        
        [System.ServiceModel.OperationContractAttribute(Action="deliverDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deliverDocumentResponse deliverDocument(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deliverDocument request);
        
        [System.ServiceModel.OperationContractAttribute(Action="splitDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.splitDocumentResponse splitDocument(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.splitDocument request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="updateProjectDocumentGuids", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="updateProjectDocumentGuids", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="updateProjectDocumentGuids", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectDocumentGuidsResponse updateProjectDocumentGuids(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectDocumentGuids request);
        
        [System.ServiceModel.OperationContractAttribute(Action="setDocumentDelivered", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setDocumentDeliveredResponse setDocumentDelivered(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setDocumentDelivered request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.AcceptInvitationException), Action="acceptInvitation", Name="AcceptInvitationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.AssignmentNotFoundException), Action="acceptInvitation", Name="AssignmentNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="acceptInvitation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.acceptInvitationResponse acceptInvitation(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.acceptInvitation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getAuthenticatedProjectLink", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getAuthenticatedProjectLinkResponse getAuthenticatedProjectLink(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getAuthenticatedProjectLink request);
        
        [System.ServiceModel.OperationContractAttribute(Action="setDocumentStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setDocumentStatusResponse setDocumentStatus(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setDocumentStatus request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getSpecifiedProjectDocuments", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="getSpecifiedProjectDocuments", Name="ProjectNotFoundException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getSpecifiedProjectDocumentsResponse getSpecifiedProjectDocuments(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getSpecifiedProjectDocuments request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="updateProjectDocument", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="updateProjectDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectDocumentResponse updateProjectDocument(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectDocument request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.DuplicateProjectNameException), Action="createProject", Name="DuplicateProjectNameException")]
        [System.ServiceModel.OperationContractAttribute(Action="createProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.createProjectResponse createProject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.createProject request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="getLastPriceOfferOfProject", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.DelegationNotFoundException), Action="getLastPriceOfferOfProject", Name="DelegationNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="getLastPriceOfferOfProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getLastPriceOfferOfProjectResponse getLastPriceOfferOfProject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getLastPriceOfferOfProject request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="getProject", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="getProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectResponse getProject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProject request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getClients", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getClientsResponse getClients(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getClients request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="applyDocChanges", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="applyDocChanges", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="applyDocChanges", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.applyDocChangesResponse applyDocChanges(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.applyDocChanges request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.IOException), Action="projectAnalysisFileUploaded", Name="IOException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.IllegalArgumentException), Action="projectAnalysisFileUploaded", Name="IllegalArgumentException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.InvalidProjectStatusException), Action="projectAnalysisFileUploaded", Name="InvalidProjectStatusException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="projectAnalysisFileUploaded", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="projectAnalysisFileUploaded", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectAnalysisFileUploadedResponse projectAnalysisFileUploaded(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectAnalysisFileUploaded request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getRegisteredServers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getRegisteredServersResponse getRegisteredServers(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getRegisteredServers request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.IllegalValueException), Action="updateProject", Name="IllegalValueException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="updateProject", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.DuplicateProjectNameException), Action="updateProject", Name="DuplicateProjectNameException")]
        [System.ServiceModel.OperationContractAttribute(Action="updateProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectResponse updateProject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProject request);
        
        [System.ServiceModel.OperationContractAttribute(Action="setDocumentStatuses", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setDocumentStatusesResponse setDocumentStatuses(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setDocumentStatuses request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="getProjectDocuments2", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="getProjectDocuments2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectDocuments2Response getProjectDocuments2(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectDocuments2 request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="updateProjectGuid", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="updateProjectGuid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectGuidResponse updateProjectGuid(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.updateProjectGuid request);
        
        [System.ServiceModel.OperationContractAttribute(Action="deliverPackage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deliverPackageResponse deliverPackage(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deliverPackage request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="deleteProjectDocument", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="deleteProjectDocument", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="deleteProjectDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deleteProjectDocumentResponse deleteProjectDocument(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deleteProjectDocument request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="setRentazoProjectConnectionType", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="setRentazoProjectConnectionType", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setRentazoProjectConnectionTypeResponse setRentazoProjectConnectionType(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setRentazoProjectConnectionType request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.AssignmentNotFoundException), Action="deliveryFileUploaded", Name="AssignmentNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="deliveryFileUploaded", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="deliveryFileUploaded", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.NullOrEmptyParameterException), Action="deliveryFileUploaded", Name="NullOrEmptyParameterException")]
        [System.ServiceModel.OperationContractAttribute(Action="deliveryFileUploaded", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deliveryFileUploadedResponse deliveryFileUploaded(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.deliveryFileUploaded request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="processImportResult", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.NullOrEmptyParameterException), Action="processImportResult", Name="NullOrEmptyParameterException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RentazoProjectDocumentNotFoundException), Action="processImportResult", Name="RentazoProjectDocumentNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="processImportResult", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.processImportResultResponse processImportResult(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.processImportResult request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="connectMqProjectToLtProject", Name="ProjectNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectAlreadyConnectedException), Action="connectMqProjectToLtProject", Name="ProjectAlreadyConnectedException")]
        [System.ServiceModel.OperationContractAttribute(Action="connectMqProjectToLtProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.connectMqProjectToLtProjectResponse connectMqProjectToLtProject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.connectMqProjectToLtProject request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="getQuotingStatus", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="getQuotingStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getQuotingStatusResponse getQuotingStatus(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getQuotingStatus request);
        
        [System.ServiceModel.OperationContractAttribute(Action="projectExistsWithName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectExistsWithNameResponse projectExistsWithName(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectExistsWithName request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.AcceptPriceOfferException), Action="acceptPriceOffer", Name="AcceptPriceOfferException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.PriceOfferNotFoundException), Action="acceptPriceOffer", Name="PriceOfferNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="acceptPriceOffer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.acceptPriceOfferResponse acceptPriceOffer(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.acceptPriceOffer request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="getProjectDocuments", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="getProjectDocuments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectDocumentsResponse getProjectDocuments(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectDocuments request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.WithdrawDelegationException), Action="rejectPriceOffer", Name="WithdrawDelegationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.PriceOfferNotFoundException), Action="rejectPriceOffer", Name="PriceOfferNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.RejectPriceOfferException), Action="rejectPriceOffer", Name="RejectPriceOfferException")]
        [System.ServiceModel.OperationContractAttribute(Action="rejectPriceOffer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.rejectPriceOfferResponse rejectPriceOffer(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.rejectPriceOffer request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getProjects", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectsResponse getProjects(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjects request);
        
        [System.ServiceModel.OperationContractAttribute(Action="setProjectSubject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="setProjectSubject", Name="ProjectNotFoundException")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setProjectSubjectResponse setProjectSubject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.setProjectSubject request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.PriceOfferNotFoundException), Action="getPriceOffer", Name="PriceOfferNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="getPriceOffer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getPriceOfferResponse getPriceOffer(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getPriceOffer request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.InvalidProjectStatusException), Action="projectDocumentUploaded", Name="InvalidProjectStatusException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.IOException), Action="projectDocumentUploaded", Name="IOException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="projectDocumentUploaded", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="projectDocumentUploaded", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectDocumentUploadedResponse projectDocumentUploaded(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectDocumentUploaded request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.LoginAccountNotFoundException), Action="createProjectWithAgent", Name="LoginAccountNotFoundException")]
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.DuplicateProjectNameException), Action="createProjectWithAgent", Name="DuplicateProjectNameException")]
        [System.ServiceModel.OperationContractAttribute(Action="createProjectWithAgent", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.createProjectWithAgentResponse createProjectWithAgent(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.createProjectWithAgent request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getProjectUrl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectUrlResponse getProjectUrl(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectUrl request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="disconnectMqProjectFromLtProject", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="disconnectMqProjectFromLtProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.disconnectMqProjectFromLtProjectResponse disconnectMqProjectFromLtProject(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.disconnectMqProjectFromLtProject request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getProjectPackage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectPackageResponse getProjectPackage(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectPackage request);
        
        [System.ServiceModel.OperationContractAttribute(Action="projectExists", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectExistsResponse projectExists(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectExists request);
        
        [System.ServiceModel.OperationContractAttribute(Action="getProjectsFiltered", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectsFilteredResponse getProjectsFiltered(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.getProjectsFiltered request);
        
        [System.ServiceModel.FaultContractAttribute(typeof(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.ProjectNotFoundException), Action="addProjectDocument", Name="ProjectNotFoundException")]
        [System.ServiceModel.OperationContractAttribute(Action="addProjectDocument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.addProjectDocumentResponse addProjectDocument(RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.addProjectDocument request);
    }
}
