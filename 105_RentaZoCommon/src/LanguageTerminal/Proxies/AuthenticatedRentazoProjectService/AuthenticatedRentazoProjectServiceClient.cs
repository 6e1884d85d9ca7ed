using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using RentaZo.Common.LanguageTerminal.CustomProxy;

namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class AuthenticatedRentazoProjectServiceClient :
      ClientBase<AuthenticatedRentazoProjectService>, AuthenticatedRentazoProjectService
    {
        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        setProjectClientResponse AuthenticatedRentazoProjectService.setProjectClient(
          setProjectClient request)
        {
            return this.Channel.setProjectClient(request);
        }

        public void setProjectClient(string arg0, string arg1)
        {
            setProjectClient inValue = new setProjectClient();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).setProjectClient(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        setProjectProgressResponse AuthenticatedRentazoProjectService.setProjectProgress(
          setProjectProgress request)
        {
            return this.Channel.setProjectProgress(request);
        }

        public void setProjectProgress(string arg0, int arg1)
        {
            setProjectProgress inValue = new setProjectProgress();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).setProjectProgress(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        setRentazoProjectConnectionTypeWithNewGuidResponse
          AuthenticatedRentazoProjectService.setRentazoProjectConnectionTypeWithNewGuid(
            setRentazoProjectConnectionTypeWithNewGuid request)
        {
            return this.Channel.setRentazoProjectConnectionTypeWithNewGuid(request);
        }

        public void setRentazoProjectConnectionTypeWithNewGuid(
          guidUpdateInfo arg0, rentazoProjectConnectionType arg1)
        {
            setRentazoProjectConnectionTypeWithNewGuid inValue =
              new setRentazoProjectConnectionTypeWithNewGuid();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this)
              .setRentazoProjectConnectionTypeWithNewGuid(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getSubjectsResponse AuthenticatedRentazoProjectService.getSubjects(
          getSubjects request)
        {
            return this.Channel.getSubjects(request);
        }

        public string[] getSubjects()
        {
            getSubjects inValue = new getSubjects();
            getSubjectsResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getSubjects(inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getProjectDetailsResponse AuthenticatedRentazoProjectService.getProjectDetails(
          getProjectDetails request)
        {
            return this.Channel.getProjectDetails(request);
        }

        public projectFullInfo getProjectDetails(string arg0)
        {
            getProjectDetails inValue = new getProjectDetails();
            inValue.arg0 = arg0;
            getProjectDetailsResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProjectDetails(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getProjectsAndInvitationsResponse
          AuthenticatedRentazoProjectService.getProjectsAndInvitations(
            getProjectsAndInvitations request)
        {
            return this.Channel.getProjectsAndInvitations(request);
        }

        public projectInfo[] getProjectsAndInvitations()
        {
            getProjectsAndInvitations inValue =
              new getProjectsAndInvitations();
            getProjectsAndInvitationsResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .getProjectsAndInvitations(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        rejectPriceOfferWithCounterOfferResponse
          AuthenticatedRentazoProjectService.rejectPriceOfferWithCounterOffer(
            rejectPriceOfferWithCounterOffer request)
        {
            return this.Channel.rejectPriceOfferWithCounterOffer(request);
        }

        public string rejectPriceOfferWithCounterOffer(
          string arg0)
        {
            rejectPriceOfferWithCounterOffer inValue =
              new rejectPriceOfferWithCounterOffer();
            inValue.arg0 = arg0;
            rejectPriceOfferWithCounterOfferResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .rejectPriceOfferWithCounterOffer(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        updateProjectDocumentGuidResponse
          AuthenticatedRentazoProjectService.updateProjectDocumentGuid(
            updateProjectDocumentGuid request)
        {
            return this.Channel.updateProjectDocumentGuid(request);
        }

        public void updateProjectDocumentGuid(
          docGuidUpdateInfo arg0)
        {
            updateProjectDocumentGuid inValue =
              new updateProjectDocumentGuid();
            inValue.arg0 = arg0;
            ((AuthenticatedRentazoProjectService) this)
              .updateProjectDocumentGuid(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        deliverDocumentResponse AuthenticatedRentazoProjectService.deliverDocument(
          deliverDocument request)
        {
            return this.Channel.deliverDocument(request);
        }

        public void deliverDocument(string arg0, string arg1, int arg2)
        {
            deliverDocument inValue = new deliverDocument();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            ((AuthenticatedRentazoProjectService) this).deliverDocument(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        splitDocumentResponse AuthenticatedRentazoProjectService.splitDocument(
          splitDocument request)
        {
            return this.Channel.splitDocument(request);
        }

        public void splitDocument(string arg0, rentazoProjectDocument[] arg1)
        {
            splitDocument inValue = new splitDocument();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).splitDocument(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        updateProjectDocumentGuidsResponse
          AuthenticatedRentazoProjectService.updateProjectDocumentGuids(
            updateProjectDocumentGuids request)
        {
            return this.Channel.updateProjectDocumentGuids(request);
        }

        public void updateProjectDocumentGuids(
          docGuidUpdateInfo[] arg0)
        {
            updateProjectDocumentGuids inValue =
              new updateProjectDocumentGuids();
            inValue.arg0 = arg0;
            ((AuthenticatedRentazoProjectService) this)
              .updateProjectDocumentGuids(inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        setDocumentDeliveredResponse AuthenticatedRentazoProjectService.setDocumentDelivered(
            setDocumentDelivered request)
        {
            return this.Channel.setDocumentDelivered(request);
        }

        public void setDocumentDelivered(string arg0, int arg1)
        {
            setDocumentDelivered inValue = new setDocumentDelivered();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).setDocumentDelivered(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        acceptInvitationResponse AuthenticatedRentazoProjectService.acceptInvitation(
            acceptInvitation request)
        {
            return this.Channel.acceptInvitation(request);
        }

        public string acceptInvitation(string invitationGuid)
        {
            acceptInvitation inValue = new acceptInvitation();
            inValue.invitationGuid = invitationGuid;
            acceptInvitationResponse response1 =
              ((AuthenticatedRentazoProjectService) this).acceptInvitation(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getAuthenticatedProjectLinkResponse
          AuthenticatedRentazoProjectService.getAuthenticatedProjectLink(
            getAuthenticatedProjectLink request)
        {
            return this.Channel.getAuthenticatedProjectLink(request);
        }

        public string getAuthenticatedProjectLink(
          authenticatedProjectLink arg0, string arg1)
        {
            getAuthenticatedProjectLink inValue =
              new getAuthenticatedProjectLink();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            getAuthenticatedProjectLinkResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .getAuthenticatedProjectLink(inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        setDocumentStatusResponse AuthenticatedRentazoProjectService.setDocumentStatus(
          setDocumentStatus request)
        {
            return this.Channel.setDocumentStatus(request);
        }

        public documentStatusUpdateInfo setDocumentStatus(
          documentStatusInfo status)
        {
            setDocumentStatus inValue = new setDocumentStatus();
            inValue.status = status;
            setDocumentStatusResponse response1 =
              ((AuthenticatedRentazoProjectService) this).setDocumentStatus(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getSpecifiedProjectDocumentsResponse
          AuthenticatedRentazoProjectService.getSpecifiedProjectDocuments(
            getSpecifiedProjectDocuments request)
        {
            return this.Channel.getSpecifiedProjectDocuments(request);
        }

        public rentazoProjectDocument[] getSpecifiedProjectDocuments(
          string projectGuid, string[] rentaZoDocumentGuids)
        {
            getSpecifiedProjectDocuments inValue =
              new getSpecifiedProjectDocuments();
            inValue.projectGuid = projectGuid;
            inValue.rentaZoDocumentGuids = rentaZoDocumentGuids;
            getSpecifiedProjectDocumentsResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .getSpecifiedProjectDocuments(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        updateProjectDocumentResponse AuthenticatedRentazoProjectService.updateProjectDocument(
          updateProjectDocument request)
        {
            return this.Channel.updateProjectDocument(request);
        }

        public void updateProjectDocument(rentazoProjectDocumentUpdateInfo arg0)
        {
            updateProjectDocument inValue = new updateProjectDocument();
            inValue.arg0 = arg0;
            ((AuthenticatedRentazoProjectService) this).updateProjectDocument(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        createProjectResponse AuthenticatedRentazoProjectService.createProject(
          createProject request)
        {
            return this.Channel.createProject(request);
        }

        public projectInfo createProject(projectCreateInfo arg0)
        {
            createProject inValue = new createProject();
            inValue.arg0 = arg0;
            createProjectResponse response1 =
              ((AuthenticatedRentazoProjectService) this).createProject(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getLastPriceOfferOfProjectResponse
          AuthenticatedRentazoProjectService.getLastPriceOfferOfProject(
            getLastPriceOfferOfProject request)
        {
            return this.Channel.getLastPriceOfferOfProject(request);
        }

        public string getLastPriceOfferOfProject(
          string arg0)
        {
            getLastPriceOfferOfProject inValue =
              new getLastPriceOfferOfProject();
            inValue.arg0 = arg0;
            getLastPriceOfferOfProjectResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .getLastPriceOfferOfProject(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getProjectResponse AuthenticatedRentazoProjectService.getProject(
          getProject request)
        {
            return this.Channel.getProject(request);
        }

        public projectInfo getProject(string arg0)
        {
            getProject inValue = new getProject();
            inValue.arg0 = arg0;
            getProjectResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProject(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getClientsResponse AuthenticatedRentazoProjectService.getClients(
          getClients request)
        {
            return this.Channel.getClients(request);
        }

        public string[] getClients()
        {
            getClients inValue = new getClients();
            getClientsResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getClients(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        applyDocChangesResponse AuthenticatedRentazoProjectService.applyDocChanges(
          applyDocChanges request)
        {
            return this.Channel.applyDocChanges(request);
        }

        public void applyDocChanges(
          string arg0, rentazoProjectDocument[] arg1,
          rentazoProjectDocumentUpdateInfo[] arg2, string[] arg3)
        {
            applyDocChanges inValue = new applyDocChanges();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            inValue.arg3 = arg3;
            ((AuthenticatedRentazoProjectService) this).applyDocChanges(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        projectAnalysisFileUploadedResponse
          AuthenticatedRentazoProjectService.projectAnalysisFileUploaded(
            projectAnalysisFileUploaded request)
        {
            return this.Channel.projectAnalysisFileUploaded(request);
        }

        public string projectAnalysisFileUploaded(
          projectAnalysisFile analysisFile)
        {
            projectAnalysisFileUploaded inValue =
              new projectAnalysisFileUploaded();
            inValue.analysisFile = analysisFile;
            projectAnalysisFileUploadedResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .projectAnalysisFileUploaded(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getRegisteredServersResponse AuthenticatedRentazoProjectService.getRegisteredServers(
          getRegisteredServers request)
        {
            return this.Channel.getRegisteredServers(request);
        }

        public registeredServerInfo[] getRegisteredServers()
        {
            getRegisteredServers inValue = new getRegisteredServers();
            getRegisteredServersResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .getRegisteredServers(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        updateProjectResponse AuthenticatedRentazoProjectService.updateProject(
          updateProject request)
        {
            return this.Channel.updateProject(request);
        }

        public void updateProject(projectUpdateInfo arg0)
        {
            updateProject inValue = new updateProject();
            inValue.arg0 = arg0;
            ((AuthenticatedRentazoProjectService) this).updateProject(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        setDocumentStatusesResponse AuthenticatedRentazoProjectService.setDocumentStatuses(
          setDocumentStatuses request)
        {
            return this.Channel.setDocumentStatuses(request);
        }

        public documentStatusUpdateInfo[] setDocumentStatuses(
          documentStatusInfo[] statuses)
        {
            setDocumentStatuses inValue = new setDocumentStatuses();
            inValue.statuses = statuses;
            setDocumentStatusesResponse response1 =
              ((AuthenticatedRentazoProjectService) this).setDocumentStatuses(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getProjectDocuments2Response
          AuthenticatedRentazoProjectService.getProjectDocuments2(
            getProjectDocuments2 request)
        {
            return this.Channel.getProjectDocuments2(request);
        }

        public rentazoProjectDocument2[] getProjectDocuments2(string projectGuid)
        {
            getProjectDocuments2 inValue = new getProjectDocuments2();
            inValue.projectGuid = projectGuid;
            getProjectDocuments2Response response1 =
              ((AuthenticatedRentazoProjectService) this).getProjectDocuments2(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        updateProjectGuidResponse AuthenticatedRentazoProjectService.updateProjectGuid(
          updateProjectGuid request)
        {
            return this.Channel.updateProjectGuid(request);
        }

        public void updateProjectGuid(guidUpdateInfo arg0)
        {
            updateProjectGuid inValue = new updateProjectGuid();
            inValue.arg0 = arg0;
            ((AuthenticatedRentazoProjectService) this).updateProjectGuid(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        deliverPackageResponse AuthenticatedRentazoProjectService.deliverPackage(
          deliverPackage request)
        {
            return this.Channel.deliverPackage(request);
        }

        public void deliverPackage(string arg0, string arg1, int arg2)
        {
            deliverPackage inValue = new deliverPackage();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            ((AuthenticatedRentazoProjectService) this).deliverPackage(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        deleteProjectDocumentResponse AuthenticatedRentazoProjectService.deleteProjectDocument(
          deleteProjectDocument request)
        {
            return this.Channel.deleteProjectDocument(request);
        }

        public void deleteProjectDocument(string arg0, string arg1)
        {
            deleteProjectDocument inValue = new deleteProjectDocument();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).deleteProjectDocument(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        setRentazoProjectConnectionTypeResponse
          AuthenticatedRentazoProjectService.setRentazoProjectConnectionType(
            setRentazoProjectConnectionType request)
        {
            return this.Channel.setRentazoProjectConnectionType(request);
        }

        public void setRentazoProjectConnectionType(
          string arg0, rentazoProjectConnectionType arg1)
        {
            setRentazoProjectConnectionType inValue =
              new setRentazoProjectConnectionType();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this)
              .setRentazoProjectConnectionType(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        deliveryFileUploadedResponse AuthenticatedRentazoProjectService.deliveryFileUploaded(
          deliveryFileUploaded request)
        {
            return this.Channel.deliveryFileUploaded(request);
        }

        public void deliveryFileUploaded(
          string uploadedFileUUID, string projectUUID, string rentazoUUID)
        {
            deliveryFileUploaded inValue = new deliveryFileUploaded();
            inValue.uploadedFileUUID = uploadedFileUUID;
            inValue.projectUUID = projectUUID;
            inValue.rentazoUUID = rentazoUUID;
            ((AuthenticatedRentazoProjectService) this).deliveryFileUploaded(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        processImportResultResponse AuthenticatedRentazoProjectService.processImportResult(
          processImportResult request)
        {
            return this.Channel.processImportResult(request);
        }

        public void processImportResult(importResult[] documents)
        {
            processImportResult inValue = new processImportResult();
            inValue.documents = documents;
            ((AuthenticatedRentazoProjectService) this).processImportResult(
              inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        connectMqProjectToLtProjectResponse
          AuthenticatedRentazoProjectService.connectMqProjectToLtProject(
            connectMqProjectToLtProject request)
        {
            return this.Channel.connectMqProjectToLtProject(request);
        }

        public void connectMqProjectToLtProject(
          guidUpdateInfo guidUpdateInfo, bool throwException)
        {
            connectMqProjectToLtProject inValue =
              new connectMqProjectToLtProject();
            inValue.guidUpdateInfo = guidUpdateInfo;
            inValue.throwException = throwException;
            ((AuthenticatedRentazoProjectService) this)
              .connectMqProjectToLtProject(inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getQuotingStatusResponse AuthenticatedRentazoProjectService.getQuotingStatus(
          getQuotingStatus request)
        {
            return this.Channel.getQuotingStatus(request);
        }

        public quotingStatus getQuotingStatus(string arg0)
        {
            getQuotingStatus inValue = new getQuotingStatus();
            inValue.arg0 = arg0;
            getQuotingStatusResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getQuotingStatus(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        projectExistsWithNameResponse
          AuthenticatedRentazoProjectService.projectExistsWithName(
            projectExistsWithName request)
        {
            return this.Channel.projectExistsWithName(request);
        }

        public bool projectExistsWithName(string arg0)
        {
            projectExistsWithName inValue = new projectExistsWithName();
            inValue.arg0 = arg0;
            projectExistsWithNameResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .projectExistsWithName(inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        acceptPriceOfferResponse
          AuthenticatedRentazoProjectService.acceptPriceOffer(
            acceptPriceOffer request)
        {
            return this.Channel.acceptPriceOffer(request);
        }

        public void acceptPriceOffer(string arg0, string arg1)
        {
            acceptPriceOffer inValue = new acceptPriceOffer();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).acceptPriceOffer(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getProjectDocumentsResponse AuthenticatedRentazoProjectService.getProjectDocuments(
          getProjectDocuments request)
        {
            return this.Channel.getProjectDocuments(request);
        }

        public rentazoProjectDocument[] getProjectDocuments(string arg0)
        {
            getProjectDocuments inValue = new getProjectDocuments();
            inValue.arg0 = arg0;
            getProjectDocumentsResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProjectDocuments(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        rejectPriceOfferResponse AuthenticatedRentazoProjectService.rejectPriceOffer(
          rejectPriceOffer request)
        {
            return this.Channel.rejectPriceOffer(request);
        }

        public void rejectPriceOffer(string arg0, string arg1)
        {
            rejectPriceOffer inValue = new rejectPriceOffer();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).rejectPriceOffer(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getProjectsResponse AuthenticatedRentazoProjectService.getProjects(
          getProjects request)
        {
            return this.Channel.getProjects(request);
        }

        public projectInfo[] getProjects()
        {
            getProjects inValue = new getProjects();
            getProjectsResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProjects(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        setProjectSubjectResponse AuthenticatedRentazoProjectService.setProjectSubject(
          setProjectSubject request)
        {
            return this.Channel.setProjectSubject(request);
        }

        public void setProjectSubject(string arg0, string arg1)
        {
            setProjectSubject inValue = new setProjectSubject();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).setProjectSubject(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getPriceOfferResponse AuthenticatedRentazoProjectService.getPriceOffer(
          getPriceOffer request)
        {
            return this.Channel.getPriceOffer(request);
        }

        public priceOfferInfo getPriceOffer(string arg0)
        {
            getPriceOffer inValue = new getPriceOffer();
            inValue.arg0 = arg0;
            getPriceOfferResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getPriceOffer(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        projectDocumentUploadedResponse
          AuthenticatedRentazoProjectService.projectDocumentUploaded(
            projectDocumentUploaded request)
        {
            return this.Channel.projectDocumentUploaded(request);
        }

        public string projectDocumentUploaded(
          projectDocument arg0, string arg1, projectDocumentType arg2)
        {
            projectDocumentUploaded inValue = new projectDocumentUploaded();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            projectDocumentUploadedResponse response1 =
              ((AuthenticatedRentazoProjectService) this)
                .projectDocumentUploaded(inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        createProjectWithAgentResponse
          AuthenticatedRentazoProjectService.createProjectWithAgent(
            createProjectWithAgent request)
        {
            return this.Channel.createProjectWithAgent(request);
        }

        public projectInfo createProjectWithAgent(
          projectCreateInfo arg0, string arg1)
        {
            createProjectWithAgent inValue =
              new createProjectWithAgent();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            createProjectWithAgentResponse response1 =
              ((AuthenticatedRentazoProjectService) this).createProjectWithAgent(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getProjectUrlResponse AuthenticatedRentazoProjectService.getProjectUrl(
          getProjectUrl request)
        {
            return this.Channel.getProjectUrl(request);
        }

        public string getProjectUrl(string arg0)
        {
            getProjectUrl inValue = new getProjectUrl();
            inValue.arg0 = arg0;
            getProjectUrlResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProjectUrl(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        disconnectMqProjectFromLtProjectResponse
          AuthenticatedRentazoProjectService.disconnectMqProjectFromLtProject(
            disconnectMqProjectFromLtProject request)
        {
            return this.Channel.disconnectMqProjectFromLtProject(request);
        }

        public void disconnectMqProjectFromLtProject(string projectGuid)
        {
            disconnectMqProjectFromLtProject inValue =
              new disconnectMqProjectFromLtProject();
            inValue.projectGuid = projectGuid;
            ((AuthenticatedRentazoProjectService) this)
              .disconnectMqProjectFromLtProject(inValue);
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        getProjectPackageResponse AuthenticatedRentazoProjectService.getProjectPackage(
          getProjectPackage request)
        {
            return this.Channel.getProjectPackage(request);
        }

        public uploadedFile getProjectPackage(string arg0)
        {
            getProjectPackage inValue = new getProjectPackage();
            inValue.arg0 = arg0;
            getProjectPackageResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProjectPackage(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        processAnalysisFileResponse
          AuthenticatedRentazoProjectService.processAnalysisFile(
            processAnalysisFile request)
        {
            return this.Channel.processAnalysisFile(request);
        }

        public void processAnalysisFile(string arg0, string arg1)
        {
            processAnalysisFile inValue = new processAnalysisFile();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).processAnalysisFile(
              inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        projectExistsResponse AuthenticatedRentazoProjectService.projectExists(
          projectExists request)
        {
            return this.Channel.projectExists(request);
        }

        public bool projectExists(string arg0)
        {
            projectExists inValue = new projectExists();
            inValue.arg0 = arg0;
            projectExistsResponse response1 =
              ((AuthenticatedRentazoProjectService) this).projectExists(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getProjectsFilteredResponse AuthenticatedRentazoProjectService.getProjectsFiltered(
          getProjectsFiltered request)
        {
            return this.Channel.getProjectsFiltered(request);
        }

        public projectInfo[] getProjectsFiltered(projectFilterBean[] arg0)
        {
            getProjectsFiltered inValue = new getProjectsFiltered();
            inValue.arg0 = arg0;
            getProjectsFilteredResponse response1 =
              ((AuthenticatedRentazoProjectService) this).getProjectsFiltered(
                inValue);
            return response1.@return;
        }

        [EditorBrowsable(
          EditorBrowsableState.Advanced)]
        addProjectDocumentResponse AuthenticatedRentazoProjectService.addProjectDocument(
          addProjectDocument request)
        {
            return this.Channel.addProjectDocument(request);
        }

        public void addProjectDocument(
          string arg0, rentazoProjectDocument arg1)
        {
            addProjectDocument inValue = new addProjectDocument();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            ((AuthenticatedRentazoProjectService) this).addProjectDocument(
              inValue);
        }

        private static readonly string endpointConfigName = "AuthenticatedRentazoProjectServicePort";

        private LTChannelFactoryProvider<AuthenticatedRentazoProjectService> channelFactoryProvider = null;

        public AuthenticatedRentazoProjectServiceClient(CasSessionType sessionType)
        {
            // Any session type but None calls with the session's authentication (002's current provider).
            this.channelFactoryProvider = new LTChannelFactoryProvider<AuthenticatedRentazoProjectService>(
              endpointConfigName, sessionType != CasSessionType.None, null, null, LTServiceEndpoints.CLIENT_PROJECT);
        }

        protected override AuthenticatedRentazoProjectService CreateChannel()
        {
            if (this.channelFactoryProvider == null)
            {
                throw new InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
            }
            return this.channelFactoryProvider.ChannelFactory.CreateChannel();
        }

        public AuthenticatedRentazoProjectServiceClient()
        {
        }

        public AuthenticatedRentazoProjectServiceClient(
          string endpointConfigurationName) :
          base(endpointConfigurationName)
        {
        }

        public AuthenticatedRentazoProjectServiceClient(
          string endpointConfigurationName, string remoteAddress) :
          base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuthenticatedRentazoProjectServiceClient(
          string endpointConfigurationName, EndpointAddress remoteAddress) :
          base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuthenticatedRentazoProjectServiceClient(
          System.ServiceModel.Channels.Binding binding,
          EndpointAddress remoteAddress) :
          base(binding, remoteAddress)
        {
        }
    }
}
