/*
 * Implements the server project manager contract on the desktop client by handing each call to the
 * base class helpers PostSync and PostSyncWith, with a route under the "server-project-manager"
 * prefix and, where the call has arguments, a payload. One-argument calls pass the value itself.
 * Calls with several arguments wrap them in a generated _REQUEST object or, in the later group, an
 * anonymous object. The WebPM, online filesystem, archive and MT contracts are not routed here:
 * their explicit implementations forward to the matching injected compatibility service, which the
 * constructor also passes to the base class. Some older overloads throw NotSupportedException
 * instead of posting. Apart from those injected services and the route prefix, the class holds no
 * state between calls.
 */
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Networking.Common.WebPM;
using System;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// HTTP API service for server project management.
    /// </summary>
    public class ServerProjectManagerService : CompatibilityServiceBase,
                                               IServerProjectManager,
                                               IWebPMManager,
                                               IOnlineProjectFilesystemManager,
                                               IProjectArchiveManager,
                                               IServerProjectMTManager,
                                               ICompatibilityService<IServerProjectManager>
    {
        /// <summary>
        /// Yields null for the contract-with-address, so this service supplies no contract or
        /// address through the property. Calls in this class are addressed only by the route
        /// strings built from apiUrl.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;
        /// <summary>
        /// The four sub-services back the explicit interface members at the end of the class. In
        /// this class they are assigned only in the constructor and only read afterwards, so they
        /// keep the instances given at construction for the object's lifetime.
        /// </summary>
        private ICompatibilityService<IWebPMManager> webPMManager;
        private ICompatibilityService<IOnlineProjectFilesystemManager> onlineProjectFileSystemManager;
        private ICompatibilityService<IProjectArchiveManager> projectArchiveManager;
        private ICompatibilityService<IServerProjectMTManager> serverProjectMTManager;
        /// <summary>
        /// Returns this instance, so the ICompatibilityService&lt;IServerProjectManager&gt; view of
        /// the object is the object itself. The four sub-services are used the other way: their own
        /// Service property is read on every forwarded call.
        /// </summary>
        public IServerProjectManager Service => this;

        /// <summary>
        /// The four sub-services reach the base constructor as one ICompatibilityService array, in
        /// the order webPM, filesystem, archive, MT, and are also kept in fields. What the base
        /// does with the array is decided by CompatibilityServiceBase. This class reads the fields
        /// only for forwarding.
        /// </summary>
        public ServerProjectManagerService(Microsoft.Extensions.Logging.ILogger<ServerProjectManagerService> logger, RentaZo.HttpApiClient.Abstractions.IApiClient client,
            ICompatibilityServiceAwaiter awaiter, ICompatibilityService<IWebPMManager> webPMManager,
            ICompatibilityService<IOnlineProjectFilesystemManager> onlineProjectFileSystemManager, ICompatibilityService<IProjectArchiveManager> projectArchiveManager,
            ICompatibilityService<IServerProjectMTManager> serverProjectMTManager)
            : base(logger, client, awaiter, new ICompatibilityService[] { webPMManager, onlineProjectFileSystemManager, projectArchiveManager, serverProjectMTManager })
        {
            // No argument is checked for null here. If one is null, construction still succeeds,
            // and only a later call through the matching explicit interface member throws
            // NullReferenceException when it reads Service.
            this.webPMManager = webPMManager;
            this.onlineProjectFileSystemManager = onlineProjectFileSystemManager;
            this.projectArchiveManager = projectArchiveManager;
            this.serverProjectMTManager = serverProjectMTManager;
        }


        /// <summary>
        /// Every route in the class is "{apiUrl}/suffix", so changing this constant moves all of
        /// them at once. In the routes, each capital letter of the method name starts a lowercase
        /// hyphen segment: IsTMUsedInServerProject becomes
        /// "server-project-manager/is-t-m-used-in-server-project". The Language Terminal routes
        /// near the end keep "lt" as one segment instead of splitting it letter by letter. Inside
        /// the calls, "apiUrl:" names the helper's parameter, while "{apiUrl}" in the string reads
        /// this constant.
        /// </summary>
        private const string apiUrl = "server-project-manager";


        /// <summary>
        /// Reports IServerProjectManager as the contract type, even though the class also
        /// implements the WebPM, filesystem, archive and MT interfaces. Those interfaces are not
        /// named by this override.
        /// </summary>
        public override Type GetServiceContractType() => typeof(IServerProjectManager);

        /// <summary>
        /// The three arguments travel in one request object built with named arguments, so each
        /// value is matched to its property by name, not by position. roleId is a ushort, so it can
        /// only range from 0 to 65535. The bool result comes straight from the helper.
        /// </summary>
        public bool UserIsLastUserInRole(System.Guid serverProjectGuid, System.Guid documentGuid, ushort roleId)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.UserIsLastUserInRole_REQUEST, bool>(
                    apiUrl: $"{apiUrl}/user-is-last-user-in-role",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.UserIsLastUserInRole_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuid: documentGuid
                        , roleId: roleId)
                    , methodName: "UserIsLastUserInRole");
        }

        /// <summary>
        /// The project and document Guids are wrapped in one request object. The Guid returned is
        /// whatever the helper yields, passed on unchanged. Nothing in this class waits for, polls
        /// or stores that Guid.
        /// </summary>
        public System.Guid BeginGetDocumentStatisticsByRow(System.Guid projectGuid, System.Guid documentGuid)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetDocumentStatisticsByRow_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-document-statistics-by-row",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetDocumentStatisticsByRow_REQUEST(projectGuid: projectGuid
                        , documentGuid: documentGuid)
                    , methodName: "BeginGetDocumentStatisticsByRow");
        }

        /// <summary>
        /// Uses the PostSyncWith overload that has only a request type argument, so no result is
        /// read and the method returns once the helper returns. The documentRanges array goes into
        /// the request object without a local check for null or empty.
        /// </summary>
        public void DivideDocument(System.Guid serverProjectGuid, System.Guid documentGuid, RentaZo.Networking.Common.ServerProject.DocumentRangeInfo[] documentRanges)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.DivideDocument_REQUEST>(
                    apiUrl: $"{apiUrl}/divide-document",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.DivideDocument_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuid: documentGuid
                        , documentRanges: documentRanges)
                    , methodName: "DivideDocument");
        }

        /// <summary>
        /// Takes the same project and document pair as DivideDocument but no ranges, and posts to
        /// its own route without reading a result.
        /// </summary>
        public void ReconsolidateDocumentRanges(System.Guid serverProjectGuid, System.Guid documentGuid)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.ReconsolidateDocumentRanges_REQUEST>(
                    apiUrl: $"{apiUrl}/reconsolidate-document-ranges",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.ReconsolidateDocumentRanges_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuid: documentGuid)
                    , methodName: "ReconsolidateDocumentRanges");
        }

        /// <summary>
        /// The ChallangePacket parameter has the type that GetChallange returns. The two signature
        /// byte arrays are placed beside it in the request object without being read or checked in
        /// this class.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.DiagnosticInfo GetDiagnosticDownloadInfo(RentaZo.Networking.Common.ServerProject.ChallangePacket chPacket, byte[] challangeDataSignature, byte[] timeStampSignature)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetDiagnosticDownloadInfo_REQUEST, RentaZo.Networking.Common.ServerProject.DiagnosticInfo>(
                    apiUrl: $"{apiUrl}/get-diagnostic-download-info",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetDiagnosticDownloadInfo_REQUEST(chPacket: chPacket
                        , challangeDataSignature: challangeDataSignature
                        , timeStampSignature: timeStampSignature)
                    , methodName: "GetDiagnosticDownloadInfo");
        }

        /// <summary>
        /// Takes the same three challenge arguments as GetDiagnosticDownloadInfo, with the
        /// SelectedDiagnosticInfo as a fourth. All four are packed into one request object, and the
        /// helper's Guid is returned.
        /// </summary>
        public System.Guid BeginDiagnosticDownloadJob(RentaZo.Networking.Common.ServerProject.SelectedDiagnosticInfo filesToDownload, RentaZo.Networking.Common.ServerProject.ChallangePacket chPacket, byte[] challangeDataSignature, byte[] timeStampSignature)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginDiagnosticDownloadJob_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-diagnostic-download-job",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginDiagnosticDownloadJob_REQUEST(filesToDownload: filesToDownload
                        , chPacket: chPacket
                        , challangeDataSignature: challangeDataSignature
                        , timeStampSignature: timeStampSignature)
                    , methodName: "BeginDiagnosticDownloadJob");
        }

        /// <summary>
        /// Uses the bodiless PostSync form, passing only the route and methodName, so the returned
        /// packet depends on nothing sent from this method.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ChallangePacket GetChallange()
        {
            return PostSync<RentaZo.Networking.Common.ServerProject.ChallangePacket>(apiUrl: $"{apiUrl}/get-challange", methodName: "GetChallange");
        }

        /// <summary>
        /// The Guid is the payload itself rather than a field of a request object. The same
        /// PostSyncWith&lt;Guid, T&gt; shape is used by most one-argument calls in this class.
        /// </summary>
        public bool IsTMUsedInServerProject(System.Guid guid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-t-m-used-in-server-project", guid, methodName: "IsTMUsedInServerProject");
        }

        /// <summary>
        /// Batch form of IsTMUsedInServerProject: the whole list goes in one request and the result
        /// maps each Guid to a flag. The list is passed as given, so duplicates or an empty list
        /// are not filtered here.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, bool> AreTMsUsedInServerProject(System.Collections.Generic.List<System.Guid> guidList)
        {
            return PostSyncWith<System.Collections.Generic.List<System.Guid>, System.Collections.Generic.Dictionary<System.Guid, bool>>(
                    apiUrl: $"{apiUrl}/are-t-ms-used-in-server-project",
                    guidList,
                    methodName: "AreTMsUsedInServerProject");
        }

        /// <summary>
        /// Same Guid-payload shape as IsTMUsedInServerProject, but it posts to a separate archive
        /// route, so the two checks are distinct calls.
        /// </summary>
        public bool IsTMUsedInArchiveServerProject(System.Guid guid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-t-m-used-in-archive-server-project", guid, methodName: "IsTMUsedInArchiveServerProject");
        }

        /// <summary>
        /// Mirrors the TM checks: a single check, a batch form and an archive form, with routes
        /// spelled "t-b" by the same letter-splitting rule.
        /// </summary>
        public bool IsTBUsedInServerProject(System.Guid guid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-t-b-used-in-server-project", guid, methodName: "IsTBUsedInServerProject");
        }

        /// <summary>
        /// The list goes in one request and a Guid-to-bool dictionary comes back. As with the TM
        /// batch, the list is not deduplicated or checked for emptiness here.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, bool> AreTBsUsedInServerProject(System.Collections.Generic.List<System.Guid> guidList)
        {
            return PostSyncWith<System.Collections.Generic.List<System.Guid>, System.Collections.Generic.Dictionary<System.Guid, bool>>(
                    apiUrl: $"{apiUrl}/are-t-bs-used-in-server-project",
                    guidList,
                    methodName: "AreTBsUsedInServerProject");
        }

        public bool IsTBUsedInArchiveServerProject(System.Guid guid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-t-b-used-in-archive-server-project", guid, methodName: "IsTBUsedInArchiveServerProject");
        }

        /// <summary>
        /// Single-Guid corpus check. Its batch counterpart below is named with "Remote" and posts
        /// to a differently named route.
        /// </summary>
        public bool IsCorpusUsedInServerProject(System.Guid corpusGuid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-corpus-used-in-server-project", corpusGuid, methodName: "IsCorpusUsedInServerProject");
        }

        /// <summary>
        /// Despite its singular name, corpusGuid is a List&lt;Guid&gt;, and it is passed as the
        /// payload unchanged. The result is a Guid-to-bool dictionary, like the TM and TB batch
        /// calls.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, bool> AreRemoteCorpusesUsedInServerProject(System.Collections.Generic.List<System.Guid> corpusGuid)
        {
            return PostSyncWith<System.Collections.Generic.List<System.Guid>, System.Collections.Generic.Dictionary<System.Guid, bool>>(
                    apiUrl: $"{apiUrl}/are-remote-corpuses-used-in-server-project",
                    corpusGuid,
                    methodName: "AreRemoteCorpusesUsedInServerProject");
        }

        /// <summary>
        /// The Muse checks have a project form and an archive form, but no batch form in this
        /// class.
        /// </summary>
        public bool IsMuseUsedInServerProject(System.Guid museGuid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-muse-used-in-server-project", museGuid, methodName: "IsMuseUsedInServerProject");
        }

        public bool IsMuseUsedInArchiveServerProject(System.Guid guid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-muse-used-in-archive-server-project", guid, methodName: "IsMuseUsedInArchiveServerProject");
        }

        /// <summary>
        /// Both strings go into the request object without validation, so null or empty values are
        /// passed through. The result is an array of ContentSourceConnectionInfo.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ContentSourceConnectionInfo[] ListContentSourceConnections(string providerAddress, string authId)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.ListContentSourceConnections_REQUEST, RentaZo.Networking.Common.ServerProject.ContentSourceConnectionInfo[]>(
                    apiUrl: $"{apiUrl}/list-content-source-connections",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.ListContentSourceConnections_REQUEST(providerAddress: providerAddress
                        , authId: authId)
                    , methodName: "ListContentSourceConnections");
        }

        /// <summary>
        /// The contract's single argument is already a request object, so it is passed directly as
        /// the payload instead of being wrapped in a _REQUEST type.
        /// </summary>
        public System.Guid BeginPrepareHandoffPackages(RentaZo.Networking.Common.PackageHub.PrepareHandoffPackagesRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.PackageHub.PrepareHandoffPackagesRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-prepare-handoff-packages",
                    request,
                    methodName: "BeginPrepareHandoffPackages");
        }

        /// <summary>
        /// The response type carries three values (data, fileSize and RETURN), which are split back
        /// into the two out parameters and the return value. The offset comes from the caller.
        /// Nothing in this class remembers a position between calls.
        /// </summary>
        public int GetHandoffPackageBytes(System.Guid projectId, System.Guid packageId, out byte[] data, out long fileSize, long offset)
        {
            var response = PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetHandoffPackageBytes_REQUEST, Server.Api.Desktop.Model.Networking.Common.ServerProject.GetHandoffPackageBytes_RESPONSE>(
                    apiUrl: $"{apiUrl}/get-handoff-package-bytes",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetHandoffPackageBytes_REQUEST(projectId: projectId
                        , packageId: packageId
                        , offset: offset)
                    , methodName: "GetHandoffPackageBytes");
            // Both out parameters are assigned from the response before the method returns. A null
            // response would throw NullReferenceException at this line, and the exception ends the
            // call before either out parameter is set.
            data = response.data;
            fileSize = response.fileSize;
            // The int result is the response's RETURN field, passed through without
            // interpretation.
            return response.RETURN;
        }

        /// <summary>
        /// Takes the same project and package Guid pair as GetHandoffPackageBytes and posts it
        /// without reading a result.
        /// </summary>
        public void HandoffPackageDownloaded(System.Guid projectGuid, System.Guid packageId)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.HandoffPackageDownloaded_REQUEST>(
                    apiUrl: $"{apiUrl}/handoff-package-downloaded",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.HandoffPackageDownloaded_REQUEST(projectGuid: projectGuid
                        , packageId: packageId)
                    , methodName: "HandoffPackageDownloaded");
        }

        /// <summary>
        /// The project Guid is the whole payload, and the result is a ServerHandoffInfo for that
        /// project.
        /// </summary>
        public RentaZo.Networking.Common.PackageHub.ServerHandoffInfo GetServerProjectHandoffInfo(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.PackageHub.ServerHandoffInfo>(
                    apiUrl: $"{apiUrl}/get-server-project-handoff-info",
                    projectGuid,
                    methodName: "GetServerProjectHandoffInfo");
        }

        /// <summary>
        /// The filter object travels in the request next to the project Guid. No filtering happens
        /// locally; the returned collection is what the helper yields.
        /// </summary>
        public RentaZo.Networking.Common.PackageHub.ServerPackageInfoCollection ListHandoffPackages(System.Guid projectGuid, RentaZo.Networking.Common.PackageHub.PackageFilterInfo filter)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.ListHandoffPackages_REQUEST, RentaZo.Networking.Common.PackageHub.ServerPackageInfoCollection>(
                    apiUrl: $"{apiUrl}/list-handoff-packages",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.ListHandoffPackages_REQUEST(projectGuid: projectGuid
                        , filter: filter)
                    , methodName: "ListHandoffPackages");
        }

        /// <summary>
        /// Looks up one package by project and package Guid, both wrapped in a request object.
        /// </summary>
        public RentaZo.Networking.Common.PackageHub.ServerPackageInfo GetHandoffPackageInfo(System.Guid projectGuid, System.Guid packageId)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetHandoffPackageInfo_REQUEST, RentaZo.Networking.Common.PackageHub.ServerPackageInfo>(
                    apiUrl: $"{apiUrl}/get-handoff-package-info",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetHandoffPackageInfo_REQUEST(projectGuid: projectGuid
                        , packageId: packageId)
                    , methodName: "GetHandoffPackageInfo");
        }

        /// <summary>
        /// The project and user Guids are packed together. The returned Guid is passed on
        /// unchanged, and this class does not track it.
        /// </summary>
        public System.Guid BeginGetPendingChangesForUser(System.Guid projectGuid, System.Guid userGuid)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetPendingChangesForUser_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-pending-changes-for-user",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetPendingChangesForUser_REQUEST(projectGuid: projectGuid
                        , userGuid: userGuid)
                    , methodName: "BeginGetPendingChangesForUser");
        }

        /// <summary>
        /// uploadFileId is sent together with the project Guid. Nothing in this method uploads
        /// anything or checks that the id refers to an existing upload.
        /// </summary>
        public System.Guid BeginProcessDelivery(System.Guid projectGuid, System.Guid uploadFileId)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginProcessDelivery_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-process-delivery",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginProcessDelivery_REQUEST(projectGuid: projectGuid
                        , uploadFileId: uploadFileId)
                    , methodName: "BeginProcessDelivery");
        }

        /// <summary>
        /// Like BeginPrepareHandoffPackages, the request object is the payload itself.
        /// </summary>
        public System.Guid BeginImportHandoffPackage(RentaZo.Networking.Common.PackageHub.ImportHandoffPackageRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.PackageHub.ImportHandoffPackageRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-import-handoff-package",
                    request,
                    methodName: "BeginImportHandoffPackage");
        }

        /// <summary>
        /// The delivery request is passed as the payload directly, and the helper's Guid is
        /// returned.
        /// </summary>
        public System.Guid BeginCreateDelivery(RentaZo.Networking.Common.PackageHub.CreateHandoffDeliveryRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.PackageHub.CreateHandoffDeliveryRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-create-delivery",
                    request,
                    methodName: "BeginCreateDelivery");
        }

        /// <summary>
        /// The creation parameters and the ProjectCreationType travel together in one request.
        /// BeginModifyServerProject below also takes a ProjectCreationType.
        /// </summary>
        public System.Guid BeginCreateProjectFromTemplate(RentaZo.Networking.Common.ServerProject.CreateServerProjectFromTemplateParams createParams, RentaZo.Networking.Common.ServerProject.ProjectCreationType creationType)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCreateProjectFromTemplate_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-create-project-from-template",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCreateProjectFromTemplate_REQUEST(createParams: createParams
                        , creationType: creationType)
                    , methodName: "BeginCreateProjectFromTemplate");
        }

        /// <summary>
        /// Sends the project Guid alone and returns the ProjectTemplateData the helper produces.
        /// </summary>
        public RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateData GetParentTemplate(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateData>(
                    apiUrl: $"{apiUrl}/get-parent-template",
                    projectGuid,
                    methodName: "GetParentTemplate");
        }

        /// <summary>
        /// The view mode enum value is wrapped with the project Guid. No result is read.
        /// </summary>
        public void SetServerProjectViewMode(System.Guid projectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectViewMode viewMode)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.SetServerProjectViewMode_REQUEST>(
                    apiUrl: $"{apiUrl}/set-server-project-view-mode",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.SetServerProjectViewMode_REQUEST(projectGuid: projectGuid
                        , viewMode: viewMode)
                    , methodName: "SetServerProjectViewMode");
        }

        /// <summary>
        /// The params object is the payload, and no result is read. TurnOffAutomation below has the
        /// same shape with its own params type and route.
        /// </summary>
        public void TurnOffAutopilot(RentaZo.Networking.Common.ServerProject.TurnOffAutopilotParams turnOffParams)
        {
            PostSyncWith<RentaZo.Networking.Common.ServerProject.TurnOffAutopilotParams>(
                    apiUrl: $"{apiUrl}/turn-off-autopilot",
                    turnOffParams,
                    methodName: "TurnOffAutopilot");
        }

        public void TurnOffAutomation(RentaZo.Networking.Common.ServerProject.TurnOffAutomationParams turnOffParams)
        {
            PostSyncWith<RentaZo.Networking.Common.ServerProject.TurnOffAutomationParams>(
                    apiUrl: $"{apiUrl}/turn-off-automation",
                    turnOffParams,
                    methodName: "TurnOffAutomation");
        }

        /// <summary>
        /// The project Guid is the payload, and no result is read.
        /// </summary>
        public void WrapUpProject(System.Guid projectGuid)
        {
            PostSyncWith<System.Guid>(apiUrl: $"{apiUrl}/wrap-up-project", projectGuid, methodName: "WrapUpProject");
        }

        /// <summary>
        /// The project Guid and the req object travel in one request object, and the returned Guid
        /// is passed on.
        /// </summary>
        public System.Guid BeginCreateImageLocalizationPack(System.Guid projectGuid, RentaZo.Networking.Common.ServerProject.CreateImageLocalizationPackRequest req)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCreateImageLocalizationPack_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-create-image-localization-pack",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCreateImageLocalizationPack_REQUEST(projectGuid: projectGuid
                        , req: req)
                    , methodName: "BeginCreateImageLocalizationPack");
        }

        /// <summary>
        /// Same shape as BeginCreateImageLocalizationPack, with the import request type and its own
        /// route.
        /// </summary>
        public System.Guid BeginImportImageLocalizationPack(System.Guid projectGuid, RentaZo.Networking.Common.ServerProject.ImportImageLocalizationPackRequest req)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginImportImageLocalizationPack_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-import-image-localization-pack",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginImportImageLocalizationPack_REQUEST(projectGuid: projectGuid
                        , req: req)
                    , methodName: "BeginImportImageLocalizationPack");
        }

        /// <summary>
        /// Wraps the project Guid with the lock/unlock request, and returns the helper's Guid.
        /// </summary>
        public System.Guid BeginLockUnlock(System.Guid projectGuid, RentaZo.Networking.Common.ServerProject.LockUnlockSegmentsRequest request)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginLockUnlock_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-lock-unlock",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginLockUnlock_REQUEST(projectGuid: projectGuid
                        , request: request)
                    , methodName: "BeginLockUnlock");
        }

        /// <summary>
        /// Both BeginGetProjectEventLogEntries overloads throw before anything is posted, whatever
        /// the argument, null included. In this area BeginGetAlerts and DismissAlerts are the
        /// members that do post.
        /// </summary>
        public System.Guid BeginGetProjectEventLogEntries(RentaZo.Networking.Common.ServerProject.EventLogEntryFilter filter)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        public System.Guid BeginGetProjectEventLogEntries(RentaZo.Networking.Common.ServerProject.EventLog.GetProjectEventLogRequest request)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// The alerts request is passed directly as the payload.
        /// </summary>
        public System.Guid BeginGetAlerts(RentaZo.Networking.Common.ServerProject.GetAlertsRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.GetAlertsRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-alerts",
                    request,
                    methodName: "BeginGetAlerts");
        }

        /// <summary>
        /// Throws NotSupportedException without posting, like the event log overloads above it.
        /// </summary>
        public void DismissProjectEventLogEntries(RentaZo.Networking.Common.ServerProject.DismissEventLogEntryRequest request)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// The dismiss request is the payload, and no result is read.
        /// </summary>
        public void DismissAlerts(RentaZo.Networking.Common.ServerProject.DismissAlertRequest request)
        {
            PostSyncWith<RentaZo.Networking.Common.ServerProject.DismissAlertRequest>(apiUrl: $"{apiUrl}/dismiss-alerts", request, methodName: "DismissAlerts");
        }

        /// <summary>
        /// The project and document Guids are wrapped together, and a DocumentDetails object comes
        /// back.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.DocumentDetails GetDocumentDetails(System.Guid projectGuid, System.Guid documentGuid)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetDocumentDetails_REQUEST, RentaZo.Networking.Common.ServerProject.DocumentDetails>(
                    apiUrl: $"{apiUrl}/get-document-details",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetDocumentDetails_REQUEST(projectGuid: projectGuid
                        , documentGuid: documentGuid)
                    , methodName: "GetDocumentDetails");
        }

        /// <summary>
        /// The configuration comes back as a raw byte array. This class neither parses nor checks
        /// it.
        /// </summary>
        public byte[] GetImportFilterConfiguration(System.Guid projectGuid, System.Guid documentGuid)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetImportFilterConfiguration_REQUEST, byte[]>(
                    apiUrl: $"{apiUrl}/get-import-filter-configuration",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetImportFilterConfiguration_REQUEST(projectGuid: projectGuid
                        , documentGuid: documentGuid)
                    , methodName: "GetImportFilterConfiguration");
        }

        /// <summary>
        /// Several document Guids are sent in one request with the project Guid, so one call covers
        /// the whole array.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.GetDocumentConfigResponse GetDocumentConfig(System.Guid projectGuid, System.Guid[] documentGuids)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetDocumentConfig_REQUEST, RentaZo.Networking.Common.ServerProject.GetDocumentConfigResponse>(
                    apiUrl: $"{apiUrl}/get-document-config",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetDocumentConfig_REQUEST(projectGuid: projectGuid
                        , documentGuids: documentGuids)
                    , methodName: "GetDocumentConfig");
        }

        /// <summary>
        /// The project Guid is the payload, and the WeightConfig result is returned as the helper
        /// gives it.
        /// </summary>
        public RentaZo.Common.WeightConfig GetProjectWeightConfig(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Common.WeightConfig>(apiUrl: $"{apiUrl}/get-project-weight-config", projectGuid, methodName: "GetProjectWeightConfig");
        }

        /// <summary>
        /// The project Guid is sent alone, and the returned Guid is passed through.
        /// </summary>
        public System.Guid BeginTestExternalWebServiceCallback(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-test-external-web-service-callback",
                    projectGuid,
                    methodName: "BeginTestExternalWebServiceCallback");
        }

        /// <summary>
        /// No payload is sent, so the answer can depend only on the server side of the call. The
        /// route is "is-user-normal-p-m-in-any-project".
        /// </summary>
        public bool IsUserNormalPMInAnyProject()
        {
            return PostSync<bool>(apiUrl: $"{apiUrl}/is-user-normal-p-m-in-any-project", methodName: "IsUserNormalPMInAnyProject");
        }

        public RentaZo.Networking.Common.ServerProject.DashboardProjectDetailedInfo GetProjectDetailedInfoForDashboard(RentaZo.Networking.Common.ServerProject.GetProjectDetailedInfoForDashboardRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.GetProjectDetailedInfoForDashboardRequest, RentaZo.Networking.Common.ServerProject.DashboardProjectDetailedInfo>(
                    apiUrl: $"{apiUrl}/get-project-detailed-info-for-dashboard",
                    request,
                    methodName: "GetProjectDetailedInfoForDashboard");
        }

        /// <summary>
        /// The batch request is passed directly, and the helper's Guid is returned.
        /// </summary>
        public System.Guid BeginBatchChangeDeadline(RentaZo.Networking.Common.ServerProject.BatchChangeDeadlineRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.BatchChangeDeadlineRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-batch-change-deadline",
                    request,
                    methodName: "BeginBatchChangeDeadline");
        }

        /// <summary>
        /// The Guid array is the payload itself. The result array uses the UserInfo type from the
        /// ReplaceUser namespace, like BeginReplaceUser's parameter type.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo[] ListUsersOfProjects(System.Guid[] projectGuids)
        {
            return PostSyncWith<System.Guid[], RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo[]>(
                    apiUrl: $"{apiUrl}/list-users-of-projects",
                    projectGuids,
                    methodName: "ListUsersOfProjects");
        }

        /// <summary>
        /// The single Guid argument is the payload. The returned Guid is passed on unchanged.
        /// </summary>
        public System.Guid BeginListProjectsOfUser(System.Guid userSid)
        {
            return PostSyncWith<System.Guid, System.Guid>(apiUrl: $"{apiUrl}/begin-list-projects-of-user", userSid, methodName: "BeginListProjectsOfUser");
        }

        public System.Guid BeginReplaceUser(RentaZo.Networking.Common.ServerProject.ReplaceUser.ReplaceUserParams options)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ReplaceUser.ReplaceUserParams, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-replace-user",
                    options,
                    methodName: "BeginReplaceUser");
        }

        /// <summary>
        /// Shares its request type with GetProjectSearchKeywords. The two post the same kind of
        /// object to different routes and get different result types.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ProjectSearchResult ListProjectsWithSearch(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.ListProjectsWithSearchRequest searchRequest)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.ListProjectsWithSearchRequest, RentaZo.Networking.Common.ServerProject.ProjectSearchResult>(
                    apiUrl: $"{apiUrl}/list-projects-with-search",
                    searchRequest,
                    methodName: "ListProjectsWithSearch");
        }

        /// <summary>
        /// Takes the same ListProjectsWithSearchRequest as ListProjectsWithSearch, but returns a
        /// KeywordInfo array instead of a ProjectSearchResult.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo[] GetProjectSearchKeywords(RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.ListProjectsWithSearchRequest searchRequest)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.ListProjectsWithSearchRequest, RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.KeywordInfo[]>(
                    apiUrl: $"{apiUrl}/get-project-search-keywords",
                    searchRequest,
                    methodName: "GetProjectSearchKeywords");
        }

        public RentaZo.CoreStructures.ChangeTrackingDocumentSettings GetChangeTrackingSettings(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.CoreStructures.ChangeTrackingDocumentSettings>(
                    apiUrl: $"{apiUrl}/get-change-tracking-settings",
                    serverProjectGuid,
                    methodName: "GetChangeTrackingSettings");
        }

        public System.Guid BeginCreateProjectReport(RentaZo.Networking.Common.ServerProject.CreateProjectReportRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.CreateProjectReportRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-create-project-report",
                    request,
                    methodName: "BeginCreateProjectReport");
        }

        /// <summary>
        /// Uses the bare PostSync overload with no type arguments, so there is neither a payload
        /// nor a result.
        /// </summary>
        public void RunAlertGeneration()
        {
            PostSync(apiUrl: $"{apiUrl}/run-alert-generation", methodName: "RunAlertGeneration");
        }

        public RentaZo.Networking.Common.ServerProject.CustomerPortal.LinkableQuote[] ListLinkableQuotes(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.CustomerPortal.LinkableQuote[]>(
                    apiUrl: $"{apiUrl}/list-linkable-quotes",
                    projectGuid,
                    methodName: "ListLinkableQuotes");
        }

        /// <summary>
        /// The quote link takes a string projectId, while UnlinkProjectFromQuote below takes an int
        /// quoteId. Each is wrapped with the project Guid in its own request type.
        /// </summary>
        public void LinkProjectToQuote(System.Guid serverProjectGuid, string projectId)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.LinkProjectToQuote_REQUEST>(
                    apiUrl: $"{apiUrl}/link-project-to-quote",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.LinkProjectToQuote_REQUEST(serverProjectGuid: serverProjectGuid
                        , projectId: projectId)
                    , methodName: "LinkProjectToQuote");
        }

        public void UnlinkProjectFromQuote(System.Guid projectGuid, int quoteId)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.UnlinkProjectFromQuote_REQUEST>(
                    apiUrl: $"{apiUrl}/unlink-project-from-quote",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.UnlinkProjectFromQuote_REQUEST(projectGuid: projectGuid
                        , quoteId: quoteId)
                    , methodName: "UnlinkProjectFromQuote");
        }

        /// <summary>
        /// The single Guid is the payload. The result is a collection of delivery errors rather
        /// than a bool.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.CustomerPortal.ProjectDeliverErrorCollection CanPMDeliverProject(System.Guid mqProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.CustomerPortal.ProjectDeliverErrorCollection>(
                    apiUrl: $"{apiUrl}/can-p-m-deliver-project",
                    mqProjectGuid,
                    methodName: "CanPMDeliverProject");
        }

        public System.Guid BeginDeliverProjectToCustomerPortal(System.Guid mqProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-deliver-project-to-customer-portal",
                    mqProjectGuid,
                    methodName: "BeginDeliverProjectToCustomerPortal");
        }

        /// <summary>
        /// The project Guid and file id go together in one request object, and no result is read.
        /// </summary>
        public void DeliverProjectToCustomerPortalWithUploadedFile(System.Guid mqProjectGuid, System.Guid fileId)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.DeliverProjectToCustomerPortalWithUploadedFile_REQUEST>(
                    apiUrl: $"{apiUrl}/deliver-project-to-customer-portal-with-uploaded-file",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.DeliverProjectToCustomerPortalWithUploadedFile_REQUEST(mqProjectGuid: mqProjectGuid
                        , fileId: fileId)
                    , methodName: "DeliverProjectToCustomerPortalWithUploadedFile");
        }

        public RentaZo.Networking.Common.CustomerPortal.CustomerPortalService[] ListServicesUsingTemplate(System.Guid templateGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.CustomerPortal.CustomerPortalService[]>(
                    apiUrl: $"{apiUrl}/list-services-using-template",
                    templateGuid,
                    methodName: "ListServicesUsingTemplate");
        }

        /// <summary>
        /// The TemplateChange object is sent directly, and the affected services come back as an
        /// array.
        /// </summary>
        public RentaZo.Networking.Common.CustomerPortal.CustomerPortalService[] ListCustomerPortalServicesAffectedByTemplateChange(RentaZo.Networking.Common.CustomerPortal.TemplateChange change)
        {
            return PostSyncWith<RentaZo.Networking.Common.CustomerPortal.TemplateChange, RentaZo.Networking.Common.CustomerPortal.CustomerPortalService[]>(
                    apiUrl: $"{apiUrl}/list-customer-portal-services-affected-by-template-change",
                    change,
                    methodName: "ListCustomerPortalServicesAffectedByTemplateChange");
        }

        /// <summary>
        /// The result is a single string, returned as the helper gives it, with no parsing here.
        /// </summary>
        public string GetCustomerPortalDeliveredFiles(System.Guid mqProjectGuid)
        {
            return PostSyncWith<System.Guid, string>(
                    apiUrl: $"{apiUrl}/get-customer-portal-delivered-files",
                    mqProjectGuid,
                    methodName: "GetCustomerPortalDeliveredFiles");
        }

        /// <summary>
        /// The CG request objects in this group are passed directly as payloads. Each call gets its
        /// own route with "c-g" split by letter.
        /// </summary>
        public RentaZo.Networking.Common.CMSGateway.CGConnectionWithOrders[] ListCGConnectionsWithOrders(RentaZo.Networking.Common.CMSGateway.ListCGConnectionsWithOrdersRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.CMSGateway.ListCGConnectionsWithOrdersRequest, RentaZo.Networking.Common.CMSGateway.CGConnectionWithOrders[]>(
                    apiUrl: $"{apiUrl}/list-c-g-connections-with-orders",
                    request,
                    methodName: "ListCGConnectionsWithOrders");
        }

        public System.Guid BeginImportContentFromCG(RentaZo.Networking.Common.CMSGateway.ImportContentFromCGRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.CMSGateway.ImportContentFromCGRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-import-content-from-c-g",
                    request,
                    methodName: "BeginImportContentFromCG");
        }

        public System.Guid BeginExportContentToCG(RentaZo.Networking.Common.CMSGateway.ExportContentToCGRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.CMSGateway.ExportContentToCGRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-export-content-to-c-g",
                    request,
                    methodName: "BeginExportContentToCG");
        }

        public System.Guid BeginCancelTranslationJobs(RentaZo.Networking.Common.CMSGateway.CancelTranslationJobsRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.CMSGateway.CancelTranslationJobsRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-cancel-translation-jobs",
                    request,
                    methodName: "BeginCancelTranslationJobs");
        }

        public System.Guid BeginDeleteTranslationJobs(RentaZo.Networking.Common.CMSGateway.DeleteTranslationJobsRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.CMSGateway.DeleteTranslationJobsRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-delete-translation-jobs",
                    request,
                    methodName: "BeginDeleteTranslationJobs");
        }

        /// <summary>
        /// Bodiless PostSync: only the route and methodName are passed, and the array is the
        /// helper's result.
        /// </summary>
        public RentaZo.Networking.Common.CMSGateway.CGConnectedProjectInfo[] ListCGConnectedProjects()
        {
            return PostSync<RentaZo.Networking.Common.CMSGateway.CGConnectedProjectInfo[]>(apiUrl: $"{apiUrl}/list-c-g-connected-projects", methodName: "ListCGConnectedProjects");
        }

        /// <summary>
        /// The event filter is the payload. No filtering happens in this class.
        /// </summary>
        public RentaZo.Networking.Common.CMSGateway.CGEventInfo[] ListCGEvents(RentaZo.Networking.Common.CMSGateway.CGEventFilter filter)
        {
            return PostSyncWith<RentaZo.Networking.Common.CMSGateway.CGEventFilter, RentaZo.Networking.Common.CMSGateway.CGEventInfo[]>(
                    apiUrl: $"{apiUrl}/list-c-g-events",
                    filter,
                    methodName: "ListCGEvents");
        }

        /// <summary>
        /// Reads the CC connection info for one project. UpdateCCConnectionInfo below writes the
        /// same type back under the same project Guid.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo GetCCConnectionInfo(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo>(
                    apiUrl: $"{apiUrl}/get-c-c-connection-info",
                    serverProjectGuid,
                    methodName: "GetCCConnectionInfo");
        }

        public void UpdateCCConnectionInfo(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo updatedInfo)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.UpdateCCConnectionInfo_REQUEST>(
                    apiUrl: $"{apiUrl}/update-c-c-connection-info",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.UpdateCCConnectionInfo_REQUEST(serverProjectGuid: serverProjectGuid
                        , updatedInfo: updatedInfo)
                    , methodName: "UpdateCCConnectionInfo");
        }

        /// <summary>
        /// The connection info object itself is the payload, and a bool comes back.
        /// </summary>
        public bool CheckForCCConnectionInfo(RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo info)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo, bool>(
                    apiUrl: $"{apiUrl}/check-for-c-c-connection-info",
                    info,
                    methodName: "CheckForCCConnectionInfo");
        }

        /// <summary>
        /// Both the old and the updated info go in one request object, so a single call carries
        /// both values.
        /// </summary>
        public void UpdateCCConnectionInfoInEveryProject(RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo oldInfo, RentaZo.Networking.Common.ServerProject.ContentProvider.CCConnectionInfo updatedInfo)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.UpdateCCConnectionInfoInEveryProject_REQUEST>(
                    apiUrl: $"{apiUrl}/update-c-c-connection-info-in-every-project",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.UpdateCCConnectionInfoInEveryProject_REQUEST(oldInfo: oldInfo
                        , updatedInfo: updatedInfo)
                    , methodName: "UpdateCCConnectionInfoInEveryProject");
        }

        public RentaZo.Termbase.Common.TBGlobalInfo[] GetRemoteTBInfos(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Termbase.Common.TBGlobalInfo[]>(
                    apiUrl: $"{apiUrl}/get-remote-t-b-infos",
                    serverProjectGuid,
                    methodName: "GetRemoteTBInfos");
        }

        /// <summary>
        /// The assignments array is wrapped with the project Guid, and an array of the same
        /// DocumentRoleId type is returned.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.UserAssignment.DocumentRoleId[] GetPackageAssignmentsInProgress(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.UserAssignment.DocumentRoleId[] assignments)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetPackageAssignmentsInProgress_REQUEST, RentaZo.Networking.Common.ServerProject.UserAssignment.DocumentRoleId[]>(
                    apiUrl: $"{apiUrl}/get-package-assignments-in-progress",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetPackageAssignmentsInProgress_REQUEST(serverProjectGuid: serverProjectGuid
                        , assignments: assignments)
                    , methodName: "GetPackageAssignmentsInProgress");
        }

        /// <summary>
        /// The QA request is passed directly. The route is "begin-run-q-a" by the letter-splitting
        /// rule.
        /// </summary>
        public System.Guid BeginRunQA(RentaZo.Networking.Common.ServerProject.RunQARequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.RunQARequest, System.Guid>(apiUrl: $"{apiUrl}/begin-run-q-a", request, methodName: "BeginRunQA");
        }

        /// <summary>
        /// Adds details for a project and returns a Guid. GetServerProjectPackageDetails below
        /// returns an array of the same details type for a project.
        /// </summary>
        public System.Guid AddServerProjectPackageDetails(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.Package.ServerProjectPackageDetails details)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.AddServerProjectPackageDetails_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/add-server-project-package-details",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.AddServerProjectPackageDetails_REQUEST(serverProjectGuid: serverProjectGuid
                        , details: details)
                    , methodName: "AddServerProjectPackageDetails");
        }

        public RentaZo.Networking.Common.ServerProject.Package.ServerProjectPackageDetails[] GetServerProjectPackageDetails(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.Package.ServerProjectPackageDetails[]>(
                    apiUrl: $"{apiUrl}/get-server-project-package-details",
                    serverProjectGuid,
                    methodName: "GetServerProjectPackageDetails");
        }

        /// <summary>
        /// ConnectProject names the project by Guid, while DisconnectProject sends no payload, so
        /// the disconnect names no project.
        /// </summary>
        public void ConnectProject(System.Guid projectGuid)
        {
            PostSyncWith<System.Guid>(apiUrl: $"{apiUrl}/connect-project", projectGuid, methodName: "ConnectProject");
        }

        public void DisconnectProject()
        {
            PostSync(apiUrl: $"{apiUrl}/disconnect-project", methodName: "DisconnectProject");
        }

        /// <summary>
        /// The next three list calls are bodiless. The two checkout variants differ only in
        /// "Project" versus "Projects" and in their result types, and each has its own route.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectInfoCollecion ListServerProjectOfCallingUserForConnect()
        {
            return PostSync<RentaZo.Networking.Common.ServerProject.ServerProjectInfoCollecion>(
                    apiUrl: $"{apiUrl}/list-server-project-of-calling-user-for-connect",
                    methodName: "ListServerProjectOfCallingUserForConnect");
        }

        public RentaZo.Networking.Common.ServerProject.ListServerProjectOfCallingUserForCheckoutResult ListServerProjectOfCallingUserForCheckout()
        {
            return PostSync<RentaZo.Networking.Common.ServerProject.ListServerProjectOfCallingUserForCheckoutResult>(
                    apiUrl: $"{apiUrl}/list-server-project-of-calling-user-for-checkout",
                    methodName: "ListServerProjectOfCallingUserForCheckout");
        }

        public RentaZo.Networking.Common.ServerProject.ListServerProjectsOfCallingUserForCheckoutResult ListServerProjectsOfCallingUserForCheckout()
        {
            return PostSync<RentaZo.Networking.Common.ServerProject.ListServerProjectsOfCallingUserForCheckoutResult>(
                    apiUrl: $"{apiUrl}/list-server-projects-of-calling-user-for-checkout",
                    methodName: "ListServerProjectsOfCallingUserForCheckout");
        }

        /// <summary>
        /// The bool itself is the payload. No filtering on closed projects happens in this class.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectInfoCollecion ListServerProjectForManagement(bool includeClosed)
        {
            return PostSyncWith<bool, RentaZo.Networking.Common.ServerProject.ServerProjectInfoCollecion>(
                    apiUrl: $"{apiUrl}/list-server-project-for-management",
                    includeClosed,
                    methodName: "ListServerProjectForManagement");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectInfo GetServerProjectInfo(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectInfo>(
                    apiUrl: $"{apiUrl}/get-server-project-info",
                    serverProjectGuid,
                    methodName: "GetServerProjectInfo");
        }

        /// <summary>
        /// The modification request and creation type are wrapped together with the project Guid,
        /// and the helper's Guid is returned.
        /// </summary>
        public System.Guid BeginModifyServerProject(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ModifyProject.ServerProjectModificationRequest request, RentaZo.Networking.Common.ServerProject.ProjectCreationType creationType)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginModifyServerProject_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-modify-server-project",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginModifyServerProject_REQUEST(serverProjectGuid: serverProjectGuid
                        , request: request
                        , creationType: creationType)
                    , methodName: "BeginModifyServerProject");
        }

        /// <summary>
        /// The project Guid is the payload, and a Guid comes back unchanged.
        /// </summary>
        public System.Guid BeginDeleteProject(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(apiUrl: $"{apiUrl}/begin-delete-project", serverProjectGuid, methodName: "BeginDeleteProject");
        }

        public string GetUniqueNameForServerProjectClone(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, string>(
                    apiUrl: $"{apiUrl}/get-unique-name-for-server-project-clone",
                    serverProjectGuid,
                    methodName: "GetUniqueNameForServerProjectClone");
        }

        /// <summary>
        /// The settings object is sent directly, and the bool result is returned as given.
        /// </summary>
        public bool CloneProject(RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings settings)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings, bool>(
                    apiUrl: $"{apiUrl}/clone-project",
                    settings,
                    methodName: "CloneProject");
        }

        /// <summary>
        /// Bodiless call returning a string, which is not parsed or checked here.
        /// </summary>
        public string GetClientConnectAddress()
        {
            return PostSync<string>(apiUrl: $"{apiUrl}/get-client-connect-address", methodName: "GetClientConnectAddress");
        }

        /// <summary>
        /// The name string is the payload itself, without trimming or null checks.
        /// </summary>
        public bool CheckIfProjectExistsWithName(string name)
        {
            return PostSyncWith<string, bool>(apiUrl: $"{apiUrl}/check-if-project-exists-with-name", name, methodName: "CheckIfProjectExistsWithName");
        }

        /// <summary>
        /// Returns a dictionary from Guid to GroupInfo arrays for one project, as produced by the
        /// helper.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, RentaZo.Networking.Common.Security.GroupInfo[]> ListServerProjectUserGroupMap(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Collections.Generic.Dictionary<System.Guid, RentaZo.Networking.Common.Security.GroupInfo[]>>(
                    apiUrl: $"{apiUrl}/list-server-project-user-group-map",
                    serverProjectGuid,
                    methodName: "ListServerProjectUserGroupMap");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectUserInfoCollection ListServerProjectUsers(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectUserInfoCollection>(
                    apiUrl: $"{apiUrl}/list-server-project-users",
                    serverProjectGuid,
                    methodName: "ListServerProjectUsers");
        }

        /// <summary>
        /// includeDisabled travels with the project Guid. No filtering happens locally.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectUserHeaderInfo[] ListServerProjectUserHeaders(System.Guid serverProjectGuid, bool includeDisabled)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.ListServerProjectUserHeaders_REQUEST, RentaZo.Networking.Common.ServerProject.ServerProjectUserHeaderInfo[]>(
                    apiUrl: $"{apiUrl}/list-server-project-user-headers",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.ListServerProjectUserHeaders_REQUEST(serverProjectGuid: serverProjectGuid
                        , includeDisabled: includeDisabled)
                    , methodName: "ListServerProjectUserHeaders");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectAutoAssignInfoCollection GetAutoAssignInfo(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectAutoAssignInfoCollection>(
                    apiUrl: $"{apiUrl}/get-auto-assign-info",
                    serverProjectGuid,
                    methodName: "GetAutoAssignInfo");
        }

        /// <summary>
        /// The three heavy-resource lists share one shape and one result type, and differ only in
        /// their routes "t-ms", "t-bs" and "r-ds".
        /// </summary>
        public RentaZo.Networking.Common.HeavyResourceInfo[] ListServerProjectTMs(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.HeavyResourceInfo[]>(
                    apiUrl: $"{apiUrl}/list-server-project-t-ms",
                    serverProjectGuid,
                    methodName: "ListServerProjectTMs");
        }

        public RentaZo.Networking.Common.HeavyResourceInfo[] ListServerProjectTBs(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.HeavyResourceInfo[]>(
                    apiUrl: $"{apiUrl}/list-server-project-t-bs",
                    serverProjectGuid,
                    methodName: "ListServerProjectTBs");
        }

        public RentaZo.Networking.Common.HeavyResourceInfo[] ListServerProjectRDs(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.HeavyResourceInfo[]>(
                    apiUrl: $"{apiUrl}/list-server-project-r-ds",
                    serverProjectGuid,
                    methodName: "ListServerProjectRDs");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectResourceInfo[] ListServerProjectResources(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectResourceInfo[]>(
                    apiUrl: $"{apiUrl}/list-server-project-resources",
                    serverProjectGuid,
                    methodName: "ListServerProjectResources");
        }

        /// <summary>
        /// The resource type name and the names needing settings are wrapped in one request object.
        /// SaveDefaultServerResources below takes the same resourceTypeName with a dictionary of
        /// ResourceRef lists.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectResourceInfo[] ListDefaultServerResources(string resourceTypeName, System.Collections.Generic.IEnumerable<string> objectsNeedSettings)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.ListDefaultServerResources_REQUEST, RentaZo.Networking.Common.ServerProject.ServerProjectResourceInfo[]>(
                    apiUrl: $"{apiUrl}/list-default-server-resources",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.ListDefaultServerResources_REQUEST(resourceTypeName: resourceTypeName
                        , objectsNeedSettings: objectsNeedSettings)
                    , methodName: "ListDefaultServerResources");
        }

        public void SaveDefaultServerResources(string resourceTypeName, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<RentaZo.Common.ResFx.ResourceRef>> resList)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.SaveDefaultServerResources_REQUEST>(
                    apiUrl: $"{apiUrl}/save-default-server-resources",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.SaveDefaultServerResources_REQUEST(resourceTypeName: resourceTypeName
                        , resList: resList)
                    , methodName: "SaveDefaultServerResources");
        }

        /// <summary>
        /// Both sync lookups in this pair take the project Guid as the whole payload.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo GetProjectImportInfo(System.Guid projectId)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo>(
                    apiUrl: $"{apiUrl}/get-project-import-info",
                    projectId,
                    methodName: "GetProjectImportInfo");
        }

        public RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo GetProjectResources(System.Guid projectId)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo>(
                    apiUrl: $"{apiUrl}/get-project-resources",
                    projectId,
                    methodName: "GetProjectResources");
        }

        /// <summary>
        /// Returns the history collection directly. BeginGetDocumentHistory below returns only a
        /// Guid for the same project.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.DocumentHistoryInfoCollection ListServerProjectDocumentHistory(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.DocumentHistoryInfoCollection>(
                    apiUrl: $"{apiUrl}/list-server-project-document-history",
                    serverProjectGuid,
                    methodName: "ListServerProjectDocumentHistory");
        }

        public System.Guid BeginGetDocumentHistory(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-document-history",
                    serverProjectGuid,
                    methodName: "BeginGetDocumentHistory");
        }

        /// <summary>
        /// The two BeginGetFilteredDocumentHistory overloads pass the same methodName, but their
        /// routes carry type suffixes ("-_guid-_documenthistoryitemfilter" and
        /// "-_guid-_getfiltereddocumenthistoryrequest"). The routes are what tell them apart.
        /// </summary>
        public System.Guid BeginGetFilteredDocumentHistory(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter filter)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetFilteredDocumentHistory_guid_documenthistoryitemfilter_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-filtered-document-history-_guid-_documenthistoryitemfilter",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetFilteredDocumentHistory_guid_documenthistoryitemfilter_REQUEST(serverProjectGuid: serverProjectGuid
                        , filter: filter)
                    , methodName: "BeginGetFilteredDocumentHistory");
        }

        /// <summary>
        /// Second overload: the filter here is a GetFilteredDocumentHistoryRequest, and it goes to
        /// its own suffixed route and request type.
        /// </summary>
        public System.Guid BeginGetFilteredDocumentHistory(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.GetFilteredDocumentHistoryRequest filter)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetFilteredDocumentHistory_guid_getfiltereddocumenthistoryrequest_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-filtered-document-history-_guid-_getfiltereddocumenthistoryrequest",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetFilteredDocumentHistory_guid_getfiltereddocumenthistoryrequest_REQUEST(serverProjectGuid: serverProjectGuid
                        , filter: filter)
                    , methodName: "BeginGetFilteredDocumentHistory");
        }

        public RentaZo.Networking.Common.ServerProject.DocumentHistoryFilterValues GetDocumentHistoryFilterValues(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.DocumentHistoryFilterValues>(
                    apiUrl: $"{apiUrl}/get-document-history-filter-values",
                    projectGuid,
                    methodName: "GetDocumentHistoryFilterValues");
        }

        /// <summary>
        /// The one-argument overload posts to the "-_guid" route, and the two-argument overload to
        /// "-_guid-_getemailhistoryrequest". Both pass "BeginGetEMailHistory" as methodName.
        /// </summary>
        public System.Guid BeginGetEMailHistory(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-e-mail-history-_guid",
                    serverProjectGuid,
                    methodName: "BeginGetEMailHistory");
        }

        public System.Guid BeginGetEMailHistory(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.GetEmailHistoryRequest options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetEMailHistory_guid_getemailhistoryrequest_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-e-mail-history-_guid-_getemailhistoryrequest",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetEMailHistory_guid_getemailhistoryrequest_REQUEST(serverProjectGuid: serverProjectGuid
                        , options: options)
                    , methodName: "BeginGetEMailHistory");
        }

        /// <summary>
        /// The archived email history has one overload only, so its route has no type suffix.
        /// </summary>
        public System.Guid BeginGetArchivedEmailHistory(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.GetArchivedEmailHistoryRequest options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetArchivedEmailHistory_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-get-archived-email-history",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginGetArchivedEmailHistory_REQUEST(serverProjectGuid: serverProjectGuid
                        , options: options)
                    , methodName: "BeginGetArchivedEmailHistory");
        }

        /// <summary>
        /// The trailing 2 of the method name becomes a "-2" route segment.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectDetailedInfo GetProjectDetailedInfo2(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectDetailedInfo>(
                    apiUrl: $"{apiUrl}/get-project-detailed-info-2",
                    serverProjectGuid,
                    methodName: "GetProjectDetailedInfo2");
        }

        /// <summary>
        /// Both translation-doc lists return the Old collection type. The methods with a 2 suffix
        /// below return ServerProjectTranslationDocInfoCollection2.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocsAssignedToUser(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfoCollection>(
                    apiUrl: $"{apiUrl}/list-server-project-translation-docs-assigned-to-user",
                    projectGuid,
                    methodName: "ListServerProjectTranslationDocsAssignedToUser");
        }

        public RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfoCollection ListServerProjectTranslationDocs(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.OldServerProjectTranslationDocInfoCollection>(
                    apiUrl: $"{apiUrl}/list-server-project-translation-docs",
                    serverProjectGuid,
                    methodName: "ListServerProjectTranslationDocs");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectDataForManagement GetProjectDataForManagement(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectDataForManagement>(
                    apiUrl: $"{apiUrl}/get-project-data-for-management",
                    serverProjectGuid,
                    methodName: "GetProjectDataForManagement");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectDataForManagement2 GetProjectDataForManagement2(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectDataForManagement2>(
                    apiUrl: $"{apiUrl}/get-project-data-for-management-2",
                    serverProjectGuid,
                    methodName: "GetProjectDataForManagement2");
        }

        public RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfoCollection2 ListServerProjectTranslationDocs2(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfoCollection2>(
                    apiUrl: $"{apiUrl}/list-server-project-translation-docs-2",
                    serverProjectGuid,
                    methodName: "ListServerProjectTranslationDocs2");
        }

        /// <summary>
        /// Takes the same Guid payload as ListServerProjectTranslationDocs2, with the same result
        /// type, but posts to the route for deleted documents.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfoCollection2 ListDeletedServerProjectTranslationDocs2(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfoCollection2>(
                    apiUrl: $"{apiUrl}/list-deleted-server-project-translation-docs-2",
                    serverProjectGuid,
                    methodName: "ListDeletedServerProjectTranslationDocs2");
        }

        /// <summary>
        /// The request object is sent directly, and the helper's Guid is returned.
        /// </summary>
        public System.Guid BeginListDeletedTranslationDocuments(RentaZo.Networking.Common.ServerProject.ListDeletedTranslationDocumentsRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ListDeletedTranslationDocumentsRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-list-deleted-translation-documents",
                    request,
                    methodName: "BeginListDeletedTranslationDocuments");
        }

        /// <summary>
        /// The status enum is wrapped with the project Guid, and no result is read.
        /// </summary>
        public void SetServerProjectClosedStatus(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectStatus status)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.SetServerProjectClosedStatus_REQUEST>(
                    apiUrl: $"{apiUrl}/set-server-project-closed-status",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.SetServerProjectClosedStatus_REQUEST(serverProjectGuid: serverProjectGuid
                        , status: status)
                    , methodName: "SetServerProjectClosedStatus");
        }

        /// <summary>
        /// GetFileSize and GetFileBytes take the same project Guid and fileName. The long from this
        /// call gives the range the offset of GetFileBytes can span.
        /// </summary>
        public long GetFileSize(System.Guid serverProjectGuid, string fileName)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetFileSize_REQUEST, long>(
                    apiUrl: $"{apiUrl}/get-file-size",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetFileSize_REQUEST(serverProjectGuid: serverProjectGuid
                        , fileName: fileName)
                    , methodName: "GetFileSize");
        }

        /// <summary>
        /// Offset is a long and count an int, so one call can ask for at most int.MaxValue bytes.
        /// The method does not check whether offset plus count passes the file size.
        /// </summary>
        public int GetFileBytes(System.Guid serverProjectGuid, string fileName, out byte[] buffer, long offset, int count)
        {
            var response = PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetFileBytes_REQUEST, Server.Api.Desktop.Model.Networking.Common.ServerProject.GetFileBytes_RESPONSE>(
                    apiUrl: $"{apiUrl}/get-file-bytes",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetFileBytes_REQUEST(serverProjectGuid: serverProjectGuid
                        , fileName: fileName
                        , offset: offset
                        , count: count)
                    , methodName: "GetFileBytes");
            // The out buffer is assigned from the response. A null response would throw
            // NullReferenceException here, before buffer is assigned.
            buffer = response.buffer;
            // The int result is the response's RETURN field, passed through unchanged. The method
            // does not check it against the buffer length.
            return response.RETURN;
        }

        /// <summary>
        /// The project and user Guids are wrapped together, and a ServerProjectRoles value comes
        /// back.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ServerProjectRoles GetUserRoleInServerProject(System.Guid serverProjectGuid, System.Guid userId)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetUserRoleInServerProject_REQUEST, RentaZo.Networking.Common.ServerProject.ServerProjectRoles>(
                    apiUrl: $"{apiUrl}/get-user-role-in-server-project",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetUserRoleInServerProject_REQUEST(serverProjectGuid: serverProjectGuid
                        , userId: userId)
                    , methodName: "GetUserRoleInServerProject");
        }

        /// <summary>
        /// The LQA calls take a project Guid, a document Guid array and an options object, all in
        /// one request object.
        /// </summary>
        public System.Guid BeginLQAStatistics(System.Guid serverProjectGuid, System.Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.LQAServerStatisticsOptions options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginLQAStatistics_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-l-q-a-statistics",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginLQAStatistics_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuids: documentGuids
                        , options: options)
                    , methodName: "BeginLQAStatistics");
        }

        public System.Guid BeginLQAExportRejectedSegments(System.Guid serverProjectGuid, System.Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.LQAServerExportRejectedSegmentsOptions options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginLQAExportRejectedSegments_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-l-q-a-export-rejected-segments",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginLQAExportRejectedSegments_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuids: documentGuids
                        , options: options)
                    , methodName: "BeginLQAExportRejectedSegments");
        }

        /// <summary>
        /// The overload taking a project Guid and document array throws without posting. Only the
        /// ProjectDocumentScope overload below reaches a route.
        /// </summary>
        public System.Guid BeginStatistics(System.Guid serverProjectGuid, System.Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.StatisticsOptions options)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// Scope and options go in one request, posted to the route suffixed
        /// "-_projectdocumentscope-_statisticsoptions".
        /// </summary>
        public System.Guid BeginStatistics(RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, RentaZo.Networking.Common.ServerProject.StatisticsOptions options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-statistics-_projectdocumentscope-_statisticsoptions",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginStatistics_projectdocumentscope_statisticsoptions_REQUEST(scope: scope
                        , options: options)
                    , methodName: "BeginStatistics");
        }

        /// <summary>
        /// The Guid-array overload throws NotSupportedException without posting. The scope overload
        /// below is the one that posts.
        /// </summary>
        public System.Guid BeginPretranslation(System.Guid serverProjectGuid, System.Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.PretranslateOptions options)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// Scope and pretranslation options go in one request, posted to the suffixed route.
        /// </summary>
        public System.Guid BeginPretranslation(RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, RentaZo.Networking.Common.ServerProject.PretranslateOptions options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginPretranslation_projectdocumentscope_pretranslateoptions_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-pretranslation-_projectdocumentscope-_pretranslateoptions",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginPretranslation_projectdocumentscope_pretranslateoptions_REQUEST(scope: scope
                        , options: options)
                    , methodName: "BeginPretranslation");
        }

        /// <summary>
        /// Throws without posting. The scope-based overload below carries both option objects.
        /// </summary>
        public System.Guid BeginPretranslationAndStatistics(System.Guid serverProjectGuid, System.Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.PretranslateOptions preTranslationOptions, RentaZo.Networking.Common.ServerProject.StatisticsOptions statisticsOptions)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// Both option objects travel with the scope in one request, posted to a route suffixed
        /// with all three parameter type names.
        /// </summary>
        public System.Guid BeginPretranslationAndStatistics(RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, RentaZo.Networking.Common.ServerProject.PretranslateOptions preTranslationOptions, RentaZo.Networking.Common.ServerProject.StatisticsOptions statisticsOptions)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginPretranslationAndStatistics_projectdocumentscope_pretranslateoptions_statisticsoptions_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-pretranslation-and-statistics-_projectdocumentscope-_pretranslateoptions-_statisticsoptions",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginPretranslationAndStatistics_projectdocumentscope_pretranslateoptions_statisticsoptions_REQUEST(scope: scope
                        , preTranslationOptions: preTranslationOptions
                        , statisticsOptions: statisticsOptions)
                    , methodName: "BeginPretranslationAndStatistics");
        }

        /// <summary>
        /// The project Guid and language options are wrapped together, and the helper's Guid is
        /// returned.
        /// </summary>
        public System.Guid BeginAddLanguage(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectAddLanguagesParams options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginAddLanguage_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-add-language",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginAddLanguage_REQUEST(serverProjectGuid: serverProjectGuid
                        , options: options)
                    , methodName: "BeginAddLanguage");
        }

        public System.Guid BeginXTranslate(RentaZo.Networking.Common.ServerProject.XTranslateRequest options)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.XTranslateRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-x-translate",
                    options,
                    methodName: "BeginXTranslate");
        }

        /// <summary>
        /// langCode goes into the request as given, with no normalization or validation here.
        /// </summary>
        public void RemoveLanguage(System.Guid serverProjectGuid, string langCode)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.RemoveLanguage_REQUEST>(
                    apiUrl: $"{apiUrl}/remove-language",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.RemoveLanguage_REQUEST(serverProjectGuid: serverProjectGuid
                        , langCode: langCode)
                    , methodName: "RemoveLanguage");
        }

        /// <summary>
        /// The calculate options are wrapped with the project Guid, and a Guid is returned.
        /// </summary>
        public System.Guid BeginCalculateReport(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectCalculateReportOptions options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCalculateReport_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-calculate-report",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCalculateReport_REQUEST(serverProjectGuid: serverProjectGuid
                        , options: options)
                    , methodName: "BeginCalculateReport");
        }

        /// <summary>
        /// The result type is object, so PostSyncWith decides what concrete value the caller
        /// receives. This method casts nothing.
        /// </summary>
        public object GetReport(RentaZo.Networking.Common.ServerProject.ServerProjectGetReportOptions options)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ServerProjectGetReportOptions, object>(
                    apiUrl: $"{apiUrl}/get-report",
                    options,
                    methodName: "GetReport");
        }

        public object GetCachedReport(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ServerProjectGetReportOptions options)
        {
            // The older cached report overview has no route on the server's API (as the GUID-list
            // BeginStatistics above); the reports are read with ListReports and GetReport.
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// The request object is sent directly, and the analysis report info is returned as given.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.DocumentAnalysisReportInfo GetLatestDocumentAnalysisReport(RentaZo.Networking.Common.ServerProject.GetLatestAnalysisReportRequest param)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.GetLatestAnalysisReportRequest, RentaZo.Networking.Common.ServerProject.DocumentAnalysisReportInfo>(
                    apiUrl: $"{apiUrl}/get-latest-document-analysis-report",
                    param,
                    methodName: "GetLatestDocumentAnalysisReport");
        }

        public RentaZo.Networking.Common.ServerProject.DocumentReportExport ExportDocumentReport(RentaZo.Networking.Common.ServerProject.ExportDocumentReportRequest param)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ExportDocumentReportRequest, RentaZo.Networking.Common.ServerProject.DocumentReportExport>(
                    apiUrl: $"{apiUrl}/export-document-report",
                    param,
                    methodName: "ExportDocumentReport");
        }

        /// <summary>
        /// Returns a List of report infos for the options given.
        /// </summary>
        public System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.ServerProjectReportInfo> ListReports(RentaZo.Networking.Common.ServerProject.ServerProjectListReportOptions options)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.ServerProjectListReportOptions, System.Collections.Generic.List<RentaZo.Networking.Common.ServerProject.ServerProjectReportInfo>>(
                    apiUrl: $"{apiUrl}/list-reports",
                    options,
                    methodName: "ListReports");
        }

        /// <summary>
        /// The report Guid array is wrapped with the project Guid, so several reports go in one
        /// request. No result is read.
        /// </summary>
        public void DeleteReport(System.Guid serverProjectGuid, System.Guid[] reportIDs)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.DeleteReport_REQUEST>(
                    apiUrl: $"{apiUrl}/delete-report",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.DeleteReport_REQUEST(serverProjectGuid: serverProjectGuid
                        , reportIDs: reportIDs)
                    , methodName: "DeleteReport");
        }

        /// <summary>
        /// The distribute options are the payload, and a Guid comes back.
        /// </summary>
        public System.Guid BeginDistributeProject(RentaZo.Networking.Common.ServerProject.DistributeProjectOptions options)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.DistributeProjectOptions, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-distribute-project",
                    options,
                    methodName: "BeginDistributeProject");
        }

        public System.Collections.Generic.List<RentaZo.Networking.Common.EMailNotification.EMailHistoryInfo> GetEmailHistoryInfoList(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Collections.Generic.List<RentaZo.Networking.Common.EMailNotification.EMailHistoryInfo>>(
                    apiUrl: $"{apiUrl}/get-email-history-info-list",
                    serverProjectGuid,
                    methodName: "GetEmailHistoryInfoList");
        }

        /// <summary>
        /// The project Guid is the payload, and no result is read.
        /// </summary>
        public void ClearNotificationHistory(System.Guid serverProjectGuid)
        {
            PostSyncWith<System.Guid>(apiUrl: $"{apiUrl}/clear-notification-history", serverProjectGuid, methodName: "ClearNotificationHistory");
        }

        /// <summary>
        /// The email Guid is the payload, and no result is read.
        /// </summary>
        public void SendOutEmail(System.Guid emailGuid)
        {
            PostSyncWith<System.Guid>(apiUrl: $"{apiUrl}/send-out-email", emailGuid, methodName: "SendOutEmail");
        }

        public System.Collections.Generic.List<RentaZo.Networking.Common.EMailNotification.InvalidEmail> GetUsersWithInvalidEmail(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Collections.Generic.List<RentaZo.Networking.Common.EMailNotification.InvalidEmail>>(
                    apiUrl: $"{apiUrl}/get-users-with-invalid-email",
                    serverProjectGuid,
                    methodName: "GetUsersWithInvalidEmail");
        }

        public bool IsDistributed(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/is-distributed", projectGuid, methodName: "IsDistributed");
        }

        /// <summary>
        /// simulateGetChanges is wrapped with the project Guid. This method does not branch on it.
        /// </summary>
        public System.Guid BeginImportDocumentsFromContentSource(System.Guid serverProjectGuid, bool simulateGetChanges)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginImportDocumentsFromContentSource_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-import-documents-from-content-source",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginImportDocumentsFromContentSource_REQUEST(serverProjectGuid: serverProjectGuid
                        , simulateGetChanges: simulateGetChanges)
                    , methodName: "BeginImportDocumentsFromContentSource");
        }

        /// <summary>
        /// The Guid-array overload throws without posting. The overload taking
        /// ReturnToContentSourceParams below is the one that reaches a route.
        /// </summary>
        public System.Guid BeginSendDocumentsToContentSource(System.Guid serverProjectGuid, System.Guid[] documentGuids)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// The options travel with the project Guid to the route suffixed
        /// "-_guid-_returntocontentsourceparams".
        /// </summary>
        public System.Guid BeginSendDocumentsToContentSource(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.ContentProvider.ReturnToContentSourceParams options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-send-documents-to-content-source-_guid-_returntocontentsourceparams",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginSendDocumentsToContentSource_guid_returntocontentsourceparams_REQUEST(serverProjectGuid: serverProjectGuid
                        , options: options)
                    , methodName: "BeginSendDocumentsToContentSource");
        }

        /// <summary>
        /// ImportShouldRunOnServer and ExportShouldRunOnServer below both return a bool for a
        /// project Guid. Nothing in this class reads those answers to choose between calls.
        /// </summary>
        public bool ImportShouldRunOnServer(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/import-should-run-on-server", projectGuid, methodName: "ImportShouldRunOnServer");
        }

        /// <summary>
        /// The import request is passed directly as the payload.
        /// </summary>
        public System.Guid BeginImportDocuments(RentaZo.Networking.Common.ServerProject.DocumentImportRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.DocumentImportRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-import-documents",
                    request,
                    methodName: "BeginImportDocuments");
        }

        public System.Guid BeginImportTmxFilesIntoTMs(RentaZo.Networking.Common.ServerProject.TmxIntoTMImportRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.TmxIntoTMImportRequest, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-import-tmx-files-into-t-ms",
                    request,
                    methodName: "BeginImportTmxFilesIntoTMs");
        }

        public bool ExportShouldRunOnServer(System.Guid projectGuid)
        {
            return PostSyncWith<System.Guid, bool>(apiUrl: $"{apiUrl}/export-should-run-on-server", projectGuid, methodName: "ExportShouldRunOnServer");
        }

        /// <summary>
        /// Takes the same project Guid and document array as BeginExportDocuments, but has no
        /// options object and posts to its own route.
        /// </summary>
        public System.Guid BeginCheckDocumentsBeforeExport(System.Guid projectGuid, System.Guid[] documentGuids)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCheckDocumentsBeforeExport_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-check-documents-before-export",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginCheckDocumentsBeforeExport_REQUEST(projectGuid: projectGuid
                        , documentGuids: documentGuids)
                    , methodName: "BeginCheckDocumentsBeforeExport");
        }

        public System.Guid BeginExportDocuments(System.Guid projectGuid, System.Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.DocumentExportOptions options)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginExportDocuments_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-export-documents",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginExportDocuments_REQUEST(projectGuid: projectGuid
                        , documentGuids: documentGuids
                        , options: options)
                    , methodName: "BeginExportDocuments");
        }

        /// <summary>
        /// The project and document Guids are wrapped together, and no result is read.
        /// </summary>
        public void RestoreDocument(System.Guid serverProjectGuid, System.Guid documentGuid)
        {
            PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.RestoreDocument_REQUEST>(
                    apiUrl: $"{apiUrl}/restore-document",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.RestoreDocument_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuid: documentGuid)
                    , methodName: "RestoreDocument");
        }

        /// <summary>
        /// The request object is sent directly, and a work unit info object comes back.
        /// </summary>
        public RentaZo.Networking.Common.AsiaOnlineMT.AOPersistentWorkUnitInfo TranslateWithAsiaOnlineMT(RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineMTRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.AsiaOnlineMT.AsiaOnlineMTRequest, RentaZo.Networking.Common.AsiaOnlineMT.AOPersistentWorkUnitInfo>(
                    apiUrl: $"{apiUrl}/translate-with-asia-online-m-t",
                    request,
                    methodName: "TranslateWithAsiaOnlineMT");
        }

        /// <summary>
        /// The Guid-array overload throws without posting. The scope overload below posts.
        /// </summary>
        public System.Guid BeginConfirmAll(System.Guid serverProjectGuid, System.Guid[] docGuids, RentaZo.Networking.Common.ServerProject.ServerConfirmTranslationSettings settings)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        /// <summary>
        /// Scope and settings go together to the route suffixed
        /// "-_projectdocumentscope-_serverconfirmtranslationsettings".
        /// </summary>
        public System.Guid BeginConfirmAll(RentaZo.Networking.Common.ServerProject.ProjectDocumentScope scope, RentaZo.Networking.Common.ServerProject.ServerConfirmTranslationSettings settings)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginConfirmAll_projectdocumentscope_serverconfirmtranslationsettings_REQUEST, System.Guid>(
                    apiUrl: $"{apiUrl}/begin-confirm-all-_projectdocumentscope-_serverconfirmtranslationsettings",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BeginConfirmAll_projectdocumentscope_serverconfirmtranslationsettings_REQUEST(scope: scope
                        , settings: settings)
                    , methodName: "BeginConfirmAll");
        }

        /// <summary>
        /// The document array and the bidForDocument flag travel together with the project Guid.
        /// BidDocumentsEx below takes a single BiddingRequest instead.
        /// </summary>
        public bool BidDocuments(System.Guid serverProjectGuid, System.Guid[] documentGuids, bool bidForDocument)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.BidDocuments_REQUEST, bool>(
                    apiUrl: $"{apiUrl}/bid-documents",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.BidDocuments_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuids: documentGuids
                        , bidForDocument: bidForDocument)
                    , methodName: "BidDocuments");
        }

        public bool BidDocumentsEx(RentaZo.Networking.Common.ServerProject.BiddingRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.BiddingRequest, bool>(apiUrl: $"{apiUrl}/bid-documents-ex", request, methodName: "BidDocumentsEx");
        }

        /// <summary>
        /// The bidding Guid is the payload, and the BiddingInfo result is returned as given.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.BiddingInfo GetBiddingInformations(System.Guid biddingGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.BiddingInfo>(
                    apiUrl: $"{apiUrl}/get-bidding-informations",
                    biddingGuid,
                    methodName: "GetBiddingInformations");
        }

        /// <summary>
        /// Takes the same three values as UserIsLastUserInRole: project Guid, document Guid and
        /// ushort role id.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.ChaotsourcingInfo GetChaotsourcingInformations(System.Guid serverProjectGuid, System.Guid documentGuid, ushort roleId)
        {
            return PostSyncWith<Server.Api.Desktop.Model.Networking.Common.ServerProject.GetChaotsourcingInformations_REQUEST, RentaZo.Networking.Common.ServerProject.ChaotsourcingInfo>(
                    apiUrl: $"{apiUrl}/get-chaotsourcing-informations",
                    new Server.Api.Desktop.Model.Networking.Common.ServerProject.GetChaotsourcingInformations_REQUEST(serverProjectGuid: serverProjectGuid
                        , documentGuid: documentGuid
                        , roleId: roleId)
                    , methodName: "GetChaotsourcingInformations");
        }
        /// <summary>
        /// The WebPM members do not post anything from this class. Each reads webPMManager.Service
        /// and calls the same method there, so results and exceptions come from that injected
        /// service.
        /// </summary>
        RentaZo.Networking.Common.WebPM.ProjectInfo[] IWebPMManager.ListProjects(RentaZo.Networking.Common.ServerProject.ServerProjectListFilter filter) => webPMManager.Service.ListProjects(filter);
        RentaZo.Networking.Common.WebPM.ProblemsOverview IWebPMManager.GetProblemsOverview(RentaZo.Networking.Common.WebPM.ProblemsOverviewRequest req) => webPMManager.Service.GetProblemsOverview(req);
        RentaZo.Networking.Common.WebPM.ProjectDetails IWebPMManager.GetProjectDetails(System.Guid projectGuid) => webPMManager.Service.GetProjectDetails(projectGuid);
        RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer IWebPMManager.GetProjectSpecificValuesForOverviewHtml(System.Guid projectGuid) => webPMManager.Service.GetProjectSpecificValuesForOverviewHtml(projectGuid);
        RentaZo.Networking.Common.WebPM.ProjectHeavyResources IWebPMManager.GetProjectHeavyResources(System.Guid projectGuid) => webPMManager.Service.GetProjectHeavyResources(projectGuid);
        /// <summary>
        /// Filesystem members forward to onlineProjectFileSystemManager.Service with the arguments
        /// unchanged.
        /// </summary>
        RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FileSystemContents IOnlineProjectFilesystemManager.ListProjectFilesystemFolder(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ListProjectFilesystemOptions listRequest) => onlineProjectFileSystemManager.Service.ListProjectFilesystemFolder(filesystemid, listRequest);
        System.Guid IOnlineProjectFilesystemManager.BeginListProjectFilesystemRecursive(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ListProjectFilesystemOptions listRequest) => onlineProjectFileSystemManager.Service.BeginListProjectFilesystemRecursive(filesystemid, listRequest);
        void IOnlineProjectFilesystemManager.TryDeleteFromProjectFilesystem(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId[] filesFolders) => onlineProjectFileSystemManager.Service.TryDeleteFromProjectFilesystem(filesystemid, filesFolders);
        /// <summary>
        /// The out fileSize is passed straight through to the forwarded call, so it is set by the
        /// injected service and not here.
        /// </summary>
        byte[] IOnlineProjectFilesystemManager.GetProjectFilesystemFileBytes(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId fileId, long offset, int amount, out long fileSize) => onlineProjectFileSystemManager.Service.GetProjectFilesystemFileBytes(filesystemid, fileId, offset, amount, out fileSize);
        System.Guid IOnlineProjectFilesystemManager.BeginProjectFilesystemZipContents(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId[] filesFolders) => onlineProjectFileSystemManager.Service.BeginProjectFilesystemZipContents(filesystemid, filesFolders);
        System.Guid IOnlineProjectFilesystemManager.BeginProjectFilesystemsZipContents(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemZipContent[] contentToZip) => onlineProjectFileSystemManager.Service.BeginProjectFilesystemsZipContents(contentToZip);
        RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemsList IOnlineProjectFilesystemManager.ListProjectFilesystems() => onlineProjectFileSystemManager.Service.ListProjectFilesystems();
        System.Guid IOnlineProjectFilesystemManager.BeginSearchProjectFilesystem(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.SearchOptions options) => onlineProjectFileSystemManager.Service.BeginSearchProjectFilesystem(filesystemid, options);
        System.Guid IOnlineProjectFilesystemManager.BeginGetProjectFilesystemFolderSize(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId folder) => onlineProjectFileSystemManager.Service.BeginGetProjectFilesystemFolderSize(filesystemid, folder);
        /// <summary>
        /// Archive members forward to projectArchiveManager.Service, with no local argument
        /// handling.
        /// </summary>
        System.Guid IProjectArchiveManager.BeginListArchivesRecursive() => projectArchiveManager.Service.BeginListArchivesRecursive();
        void IProjectArchiveManager.TryDeleteArchives(string[] fileNames) => projectArchiveManager.Service.TryDeleteArchives(fileNames);
        System.Guid IProjectArchiveManager.BeginRestoreArchive(RentaZo.Networking.Common.ServerProject.ArchiveProject.RestoreProjectArchiveSettings settings) => projectArchiveManager.Service.BeginRestoreArchive(settings);
        System.Guid IProjectArchiveManager.BeginArchiveProject(RentaZo.Networking.Common.ServerProject.ArchiveProject.ArchiveProjectSettings settings) => projectArchiveManager.Service.BeginArchiveProject(settings);
        RentaZo.Networking.Common.ServerProject.ArchiveProject.ProjectsToBeArchivedInfo IProjectArchiveManager.GetProjectsToBeArchivedInfo(System.Guid[] projects) => projectArchiveManager.Service.GetProjectsToBeArchivedInfo(projects);
        /// <summary>
        /// MT members forward to serverProjectMTManager.Service. Most take and return byte arrays,
        /// which this class neither reads nor builds.
        /// </summary>
        byte[] IServerProjectMTManager.GetEveryMTPluginData(byte[] paramBytes) => serverProjectMTManager.Service.GetEveryMTPluginData(paramBytes);
        string IServerProjectMTManager.GetPreTranslationPluginId(byte[] paramBytes) => serverProjectMTManager.Service.GetPreTranslationPluginId(paramBytes);
        string IServerProjectMTManager.GetPreTranslationPluginName(byte[] paramBytes) => serverProjectMTManager.Service.GetPreTranslationPluginName(paramBytes);
        byte[] IServerProjectMTManager.GetPluginIcon(string pluginID) => serverProjectMTManager.Service.GetPluginIcon(pluginID);
        bool IServerProjectMTManager.IsLangPairSupported(byte[] paramBytes) => serverProjectMTManager.Service.IsLangPairSupported(paramBytes);
        bool IServerProjectMTManager.AnyEngineSupportsFuzzyCorrection(byte[] paramBytes) => serverProjectMTManager.Service.AnyEngineSupportsFuzzyCorrection(paramBytes);
        byte[] IServerProjectMTManager.MTLookup(byte[] paramBytes) => serverProjectMTManager.Service.MTLookup(paramBytes);
        byte[] IServerProjectMTManager.StoreMachineTranslationResult(byte[] paramBytes) => serverProjectMTManager.Service.StoreMachineTranslationResult(paramBytes);
        /// <summary>
        /// The tuple-list dictionaries are returned from the forwarded call as they come, with no
        /// merging or filtering here.
        /// </summary>
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<(string, string)>> IServerProjectMTManager.GetUnsupportedPluginLangCombinations(string sourceLangCode, System.Collections.Generic.Dictionary<string, System.Guid> mtResourcesWithTargetLangCodes) => serverProjectMTManager.Service.GetUnsupportedPluginLangCombinations(sourceLangCode, mtResourcesWithTargetLangCodes);
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<(string, string)>> IServerProjectMTManager.GetUnsupportedPluginLangCombinationsForMTResource(string sourceLangCode, System.Collections.Generic.List<string> targetLangCodes, System.Collections.Generic.List<RentaZo.TranslationEnvironment.MT.MTSettingsData.MTSetting> pluginSettings) => serverProjectMTManager.Service.GetUnsupportedPluginLangCombinationsForMTResource(sourceLangCode, targetLangCodes, pluginSettings);
        System.Collections.Generic.List<string> IServerProjectMTManager.GetPreTranslationPluginIds(byte[] paramBytes) => serverProjectMTManager.Service.GetPreTranslationPluginIds(paramBytes);
        System.Collections.Generic.List<RentaZo.Common.AIQEProviders> IServerProjectMTManager.GetAIQEProviders(byte[] paramBytes) => serverProjectMTManager.Service.GetAIQEProviders(paramBytes);
        byte[] IServerProjectMTManager.RichLookup(byte[] paramBytes) => serverProjectMTManager.Service.RichLookup(paramBytes);
        // The Language Terminal calls of IServerProjectManager (written with them from 120's callers); the
        // two-argument ones send their arguments as one object.
        public RentaZo.Networking.Common.LanguageTerminal.Data.LTServerProjectInfo GetLTServerProjectInfo(System.Guid serverProjectGuid)
        {
            // Unlike most calls above, this group passes no methodName argument, and its route
            // keeps "lt" as one segment.
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.LanguageTerminal.Data.LTServerProjectInfo>(apiUrl: $"{apiUrl}/get-lt-server-project-info", serverProjectGuid);
        }

        public RentaZo.Networking.Common.LanguageTerminal.Data.LTAssignmentDetails CalculateAssignmentCostsForUser(System.Guid serverProjectGuid, bool downloadFreshDataFromLT)
        {
            // The anonymous object's property names come from the parameter names. Renaming
            // serverProjectGuid or downloadFreshDataFromLT therefore also renames those properties
            // in the payload.
            return PostSyncWith<object, RentaZo.Networking.Common.LanguageTerminal.Data.LTAssignmentDetails>(apiUrl: $"{apiUrl}/calculate-assignment-costs-for-user", new { serverProjectGuid, downloadFreshDataFromLT });
        }

        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogUploadResult CreateDocumentTimelogs(RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelog[] logs, System.DateTime localDate)
        {
            // The logs array and localDate go into one anonymous object. localDate is not
            // converted to UTC or otherwise changed here.
            return PostSyncWith<object, RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogUploadResult>(apiUrl: $"{apiUrl}/create-document-timelogs", new { logs, localDate });
        }

        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTByRolesTimelogUploadResult CreateDocumentTimelogsByRoles(RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTByRolesTimelog log, System.DateTime localDate)
        {
            // The single by-roles log and the date share one anonymous object, named after the
            // parameters.
            return PostSyncWith<object, RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTByRolesTimelogUploadResult>(apiUrl: $"{apiUrl}/create-document-timelogs-by-roles", new { log, localDate });
        }

        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogDownloadResult GetDocumentTimelogs(RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogID[] ids)
        {
            // The id array is the payload itself, without a wrapper object.
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogID[], RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTTimelogDownloadResult>(apiUrl: $"{apiUrl}/get-document-timelogs", ids);
        }

        public System.Guid BeginRecalculateBestPricingStrategies(RentaZo.Networking.Common.ServerProject.LanguageTerminal.RecalculateBestPricingStrategiesRequest request)
        {
            // The request object is sent directly, and the helper's Guid is returned.
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.LanguageTerminal.RecalculateBestPricingStrategiesRequest, System.Guid>(apiUrl: $"{apiUrl}/begin-recalculate-best-pricing-strategies", request);
        }

        /// <summary>
        /// The project Guid is the whole payload, and a Guid comes back.
        /// </summary>
        public System.Guid BeginLTTimeLogDownsync(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(apiUrl: $"{apiUrl}/begin-lt-time-log-downsync", serverProjectGuid);
        }

        public System.Guid BeginSynchronizeLTProject(RentaZo.Networking.Common.ServerProject.LanguageTerminal.LTProjectSynchronizationRequest request)
        {
            return PostSyncWith<RentaZo.Networking.Common.ServerProject.LanguageTerminal.LTProjectSynchronizationRequest, System.Guid>(apiUrl: $"{apiUrl}/begin-synchronize-lt-project", request);
        }

        public System.Guid BeginLTAssignmentSynchronization(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, System.Guid>(apiUrl: $"{apiUrl}/begin-lt-assignment-synchronization", serverProjectGuid);
        }

        /// <summary>
        /// Bodiless call, so the strategies returned depend on nothing sent from here.
        /// </summary>
        public RentaZo.Networking.Common.LanguageTerminal.UC3.PricingStrategy[] ListPricingStrategies()
        {
            return PostSync<RentaZo.Networking.Common.LanguageTerminal.UC3.PricingStrategy[]>(apiUrl: $"{apiUrl}/list-pricing-strategies");
        }

        /// <summary>
        /// The customer name string is the payload, without trimming or null checks.
        /// </summary>
        public System.Guid AddLTCustomer(string name)
        {
            return PostSyncWith<string, System.Guid>(apiUrl: $"{apiUrl}/add-lt-customer", name);
        }

        public RentaZo.Networking.Common.LanguageTerminal.LTProjectMeta DownloadLTProjectMeta()
        {
            return PostSync<RentaZo.Networking.Common.LanguageTerminal.LTProjectMeta>(apiUrl: $"{apiUrl}/download-lt-project-meta");
        }

        /// <summary>
        /// Uses PostSyncWith&lt;object&gt;, so no result is read. The policy enum and project Guid
        /// travel in one anonymous object.
        /// </summary>
        public void DisconnectFromLT(System.Guid serverProjectGuid, RentaZo.Networking.Common.LanguageTerminal.LTProjectConnectionRemovalPolicy policy)
        {
            PostSyncWith<object>(apiUrl: $"{apiUrl}/disconnect-from-lt", new { serverProjectGuid, policy });
        }

        /// <summary>
        /// The path string is the payload itself. From here on, methodName is passed again.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string[]> GetServerProjectFolderStructure(string path)
        {
            return PostSyncWith<string, System.Collections.Generic.Dictionary<string, string[]>>(apiUrl: $"{apiUrl}/get-server-project-folder-structure", path, methodName: "GetServerProjectFolderStructure");
        }

        /// <summary>
        /// source, destination and fileName become properties of one anonymous object, named after
        /// the parameters.
        /// </summary>
        public bool CopyServerProjectFile(string source, string destination, string fileName)
        {
            return PostSyncWith<object, bool>(apiUrl: $"{apiUrl}/copy-server-project-file", new { source, destination, fileName }, methodName: "CopyServerProjectFile");
        }

        /// <summary>
        /// The path string is the payload, and no result is read.
        /// </summary>
        public void DeleteFilesInServerProjectFolder(string path)
        {
            PostSyncWith<string>(apiUrl: $"{apiUrl}/delete-files-in-server-project-folder", path, methodName: "DeleteFilesInServerProjectFolder");
        }

        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.CostCalculationInfo CalculateAssignmentCosts(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.LanguageTerminal.CostCalculationInfo>(apiUrl: $"{apiUrl}/calculate-assignment-costs", serverProjectGuid, methodName: "CalculateAssignmentCosts");
        }

        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.UserWithPrice[] ListUsersWithPrices(System.Guid serverProjectGuid)
        {
            return PostSyncWith<System.Guid, RentaZo.Networking.Common.ServerProject.LanguageTerminal.UserWithPrice[]>(apiUrl: $"{apiUrl}/list-users-with-prices", serverProjectGuid, methodName: "ListUsersWithPrices");
        }

        /// <summary>
        /// The pin flag and project Guid share one anonymous object, and a Guid comes back.
        /// </summary>
        public System.Guid BeginPinAnalysisVectorsOfAllDocuments(System.Guid serverProjectGuid, bool pin)
        {
            return PostSyncWith<object, System.Guid>(apiUrl: $"{apiUrl}/begin-pin-analysis-vectors-of-all-documents", new { serverProjectGuid, pin }, methodName: "BeginPinAnalysisVectorsOfAllDocuments");
        }

        /// <summary>
        /// fromDate and toDate are sent as given. This method does not check that fromDate is
        /// before toDate.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.GetUsersTasksResponse GetUsersTasks(System.DateTime fromDate, System.DateTime toDate)
        {
            return PostSyncWith<object, RentaZo.Networking.Common.ServerProject.GetUsersTasksResponse>(apiUrl: $"{apiUrl}/get-users-tasks", new { fromDate, toDate }, methodName: "GetUsersTasks");
        }

        /// <summary>
        /// Bodiless and without a methodName, like the earlier calls in the Language Terminal
        /// group.
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.GetAvailabilityCalendarFilterDataResponse GetAvailabilityCalendarFilterData()
        {
            return PostSync<RentaZo.Networking.Common.ServerProject.GetAvailabilityCalendarFilterDataResponse>(apiUrl: $"{apiUrl}/get-availability-calendar-filter-data");
        }
    }
}
