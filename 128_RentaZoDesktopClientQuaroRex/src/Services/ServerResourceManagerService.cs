/*
 * Implements IServerResourceManager on the desktop side by forwarding each operation to a route
 * under the server-resource-manager prefix through the inherited PostSync and PostSyncWith
 * helpers. Methods with several arguments pack them into one request object, and parameterless
 * methods use PostSync with no body. The two methods with out parameters unpack a response object
 * into the out value and the return value. Overloads are kept apart by routes that append their
 * parameter types, so each overload reaches its own endpoint. The class holds no state of its own
 * beyond the route prefix.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Server.Api.Desktop.Model.Common.ResFx;
using Microsoft.Extensions.Logging;
using Bridarix.Utils.WCF.Server;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// Implements the contract and ICompatibilityService of it; the Service property hands back
    /// this same instance.
    /// </summary>
    public class ServerResourceManagerService : CompatibilityServiceBase, IServerResourceManager, ICompatibilityService<IServerResourceManager>
    {
        /// <summary>
        /// Prefix for every route in this class; for example, DeleteResource posts to
        /// server-resource-manager/delete-resource.
        /// </summary>
        private const string apiUrl = "server-resource-manager";

        public ServerResourceManagerService(ILogger<ServerResourceManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
        : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// Returns null instead of a contract address; calls go through the routes built from
        /// apiUrl.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        public IServerResourceManager Service => this;

        public override Type GetServiceContractType()
        {
            return typeof(IServerResourceManager);
        }

        /// <summary>
        /// The route suffix -_string-_resourceinfo names the parameter types, so this overload does
        /// not collide with the Guid overload below.
        /// </summary>
        public bool ResourceExists(string resourceTypeName, ResourceInfo resourceInfo)
            => PostSyncWith<ResourceExists_string_resourceinfo_REQUEST, bool>($"{apiUrl}/resource-exists-_string-_resourceinfo",
                    new ResourceExists_string_resourceinfo_REQUEST(resourceTypeName, resourceInfo));

        /// <summary>
        /// Same check keyed by GUID; its route ends in -_string-_guid and it has its own request
        /// type, so route and type must change together.
        /// </summary>
        public bool ResourceExists(string resourceTypeName, Guid resourceGuid)
        => PostSyncWith<ResourceExists_string_guid_REQUEST, bool>($"{apiUrl}/resource-exists-_string-_guid",
                    new ResourceExists_string_guid_REQUEST(resourceTypeName, resourceGuid));

        public Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo)
            => PostSyncWith<CreateResource_string_resourceinfo_REQUEST, Guid>($"{apiUrl}/create-resource-_string-_resourceinfo",
                    new CreateResource_string_resourceinfo_REQUEST(resourceTypeName, resourceInfo));

        /// <summary>
        /// Overload that also carries the permissions to restore; it has its own request type and
        /// route because the two-argument CreateResource sends no permissions.
        /// </summary>
        public Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo, IObjectPermissionDetailsCollection permissionsToRestore)
            => PostSyncWith<CreateResource_string_resourceinfo_iobjectpermissiondetailscollection_REQUEST, Guid>($"{apiUrl}/create-resource-_string-_resourceinfo-_iobjectpermissiondetailscollection",
                    new CreateResource_string_resourceinfo_iobjectpermissiondetailscollection_REQUEST(resourceTypeName, resourceInfo, permissionsToRestore));

        public Guid CloneResource(string resourceTypeName, ResourceInfo resourceInfo)
            => PostSyncWith<CloneResource_REQUEST, Guid>($"{apiUrl}/clone-resource",
                new CloneResource_REQUEST(resourceTypeName, resourceInfo));

        public DateTime UpdateResourceProperties(string resourceTypeName, ResourceInfo resourceInfo)
            => PostSyncWith<UpdateResourceProperties_REQUEST, DateTime>($"{apiUrl}/update-resource-properties",
                new UpdateResourceProperties_REQUEST(resourceTypeName, resourceInfo));

        public List<ResourceInfo> ListResources(string resourceTypeName, ResourceFilterInfo resourceFilter, ListingAccessLevel accessLevel)
            => PostSyncWith<ListResources_string_resourcefilterinfo_listingaccesslevel_REQUEST, List<ResourceInfo>>($"{apiUrl}/list-resources-_string-_resourcefilterinfo-_listingaccesslevel",
                new ListResources_string_resourcefilterinfo_listingaccesslevel_REQUEST(resourceTypeName, resourceFilter, accessLevel));

        /// <summary>
        /// Lookup by a list of GUIDs returns an array, unlike the filter overload's List; its route
        /// writes List&lt;System.Guid&gt; as listvsystemguidv.
        /// </summary>
        public ResourceInfo[] ListResources(string resourceTypeName, List<Guid> resourceGuids, ListingAccessLevel accessLevel)
            => PostSyncWith<ListResources_string_listvsystemguidv_listingaccesslevel_REQUEST, ResourceInfo[]>($"{apiUrl}/list-resources-_string-_listvsystemguidv-_listingaccesslevel",
                    new ListResources_string_listvsystemguidv_listingaccesslevel_REQUEST(resourceTypeName, resourceGuids, accessLevel));

        /// <summary>
        /// The sorted dictionary of GUIDs keyed by type name is sent as the request body itself
        /// with no wrapper, and the reply is keyed the same way.
        /// </summary>
        public SortedList<string, List<ServerResourceStatus>> ListServerResourceStatuses(SortedList<string, List<Guid>> resourceGuidsByTypes)
            => PostSyncWith<SortedList<string, List<Guid>>, SortedList<string, List<ServerResourceStatus>>>($"{apiUrl}/list-server-resource-statuses",
                resourceGuidsByTypes);

        /// <summary>
        /// Void operations use the single-type PostSyncWith overload, which sends a body and takes
        /// back no result.
        /// </summary>
        public void DeleteResource(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool deleteReadOnly)
            => PostSyncWith<DeleteResource_REQUEST>($"{apiUrl}/delete-resource",
                new DeleteResource_REQUEST(resourceTypeName, resourceGuidWithTs, deleteReadOnly));

        public void PublishResource(string resourceTypeName, Guid resourceGuid)
            => PostSyncWith<PublishResource_REQUEST>($"{apiUrl}/publish-resource",
                new PublishResource_REQUEST(resourceTypeName, resourceGuid));

        public void UnpublishResource(string resourceTypeName, Guid resourceGuid)
            => PostSyncWith<UnpublishResource_REQUEST>($"{apiUrl}/unpublish-resource",
                new UnpublishResource_REQUEST(resourceTypeName, resourceGuid));

        /// <summary>
        /// projectGuid is nullable and goes into the request as given, so a null is passed on to
        /// the server as well.
        /// </summary>
        public IDataWithTimestamp GetLatest(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool isForced, Guid? projectGuid)
            => PostSyncWith<GetLatest_REQUEST, IDataWithTimestamp>($"{apiUrl}/get-latest",
                new GetLatest_REQUEST(resourceTypeName, resourceGuidWithTs, isForced, projectGuid));

        public IDataWithTimestamp GetLatestProjectTemplate(GuidWithTimestamp resourceGuidWithTs, bool isForced, bool fillBase64EncodedData)
            => PostSyncWith<GetLatestProjectTemplate_REQUEST, IDataWithTimestamp>($"{apiUrl}/get-latest-project-template",
                new GetLatestProjectTemplate_REQUEST(resourceGuidWithTs, isForced, fillBase64EncodedData));

        public DateTime AtomicSave(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newDataWithTimestamp)
            => PostSyncWith<AtomicSave_REQUEST, DateTime>($"{apiUrl}/atomic-save",
                new AtomicSave_REQUEST(resourceTypeName, resourceGuid, newDataWithTimestamp));

        /// <summary>
        /// Out parameters cannot travel over the route, so the server's reply object bundles the
        /// flag and the return value, and this method splits them apart.
        /// </summary>
        public IDataWithTimestamp IncrementalSave(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp changeSetWithTimestamp, out bool isDataChangedByOthers, Guid? projectGuid)
        {
            var response = PostSyncWith<IncrementalSave_REQUEST, IncrementalSave_RESPONSE>($"{apiUrl}/incremental-save",
                new IncrementalSave_REQUEST(resourceTypeName, resourceGuid, changeSetWithTimestamp, projectGuid));
            // The out value is assigned from the response before returning; if PostSyncWith
            // throws, the exception leaves the method before either value is produced.
            isDataChangedByOthers = response.isDataChangedByOthers;
            return response.RETURN;
       }

        /// <summary>
        /// Gets back only a GUID from the server, not the data with timestamp that GetLatest
        /// returns.
        /// </summary>
        public System.Guid BeginGetLatest(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool isForced)
        {
            return PostSyncWith<BeginGetLatest_REQUEST, Guid>($"{apiUrl}/begin-get-latest",
                new BeginGetLatest_REQUEST(resourceTypeName, resourceGuidWithTs, isForced));
        }
     
        /// <summary>
        /// Same pattern as IncrementalSave: the response carries the unavailable GUIDs for the out
        /// parameter and the main list in RETURN.
        /// </summary>
        public List<Guid> GetListOfResourcesWithNewerVersion(string resourceTypeName, List<GuidWithTimestamp> resourceGuidsWithTs, out List<Guid> unavailableResourceGuids)
        {
            var result = PostSyncWith<GetListOfResourcesWithNewerVersion_REQUEST, GetListOfResourcesWithNewerVersion_RESPONSE>($"{apiUrl}/get-list-of-resources-with-newer-version",
                new GetListOfResourcesWithNewerVersion_REQUEST(resourceTypeName, resourceGuidsWithTs));

            unavailableResourceGuids = result.unavailableResourceGuids;
            return result.RETURN;
        }

        public Guid BeginExportToZip(string resourceTypeName, System.Guid guid)
         => PostSyncWith<BeginExportToZip_REQUEST, Guid>($"{apiUrl}/begin-export-to-zip",
                new BeginExportToZip_REQUEST(resourceTypeName, guid));

        /// <summary>
        /// Sends the remote resource GUID and the uploaded file GUID together in one request; no
        /// file content is part of this call.
        /// </summary>
        public Guid BeginImportFromZip(string resourceTypeName, Guid remoteResourceGuid, Guid uploadedFileGuid)
          => PostSyncWith<BeginImportFromZip_REQUEST, Guid>($"{apiUrl}/begin-import-from-zip",
                    new BeginImportFromZip_REQUEST(resourceTypeName, remoteResourceGuid, uploadedFileGuid));

        public bool IsUsedInServerProject(string resourceTypeName, Guid guid)
            =>  PostSyncWith<IsUsedInServerProject_REQUEST, bool>($"{apiUrl}/is-used-in-server-project",
                    new IsUsedInServerProject_REQUEST(resourceTypeName, guid));

        /// <summary>
        /// The caller's request object is posted as it is, with no extra wrapper.
        /// </summary>
        public Guid BeginRunCustomCodeTest(RunCustomCodeTestOnServerRequest request)
        {
            return PostSyncWith<RunCustomCodeTestOnServerRequest, Guid>($"{apiUrl}/begin-run-custom-code-test", request);
        }

        /// <summary>
        /// Parameterless queries use PostSync, which takes only the route and sends no request
        /// object.
        /// </summary>
        public bool IsCustomCodeExecutionLimitedToRegisteredScripts()
        {
            return PostSync<bool>($"{apiUrl}/is-custom-code-execution-limited-to-registered-scripts");
        }

        public CustomCodeToolInfo[] GetRegisteredCustomCodeScripts()
        {
            return PostSync<CustomCodeToolInfo[]>($"{apiUrl}/get-registered-custom-code-scripts");
        }

        public string[] GetKnownConverterNames()
        {
            return PostSync<string[]>($"{apiUrl}/get-known-converter-names");
        }
    }
}
