using System;
using System.Collections.Generic;
using System.ServiceModel;
using RentaZo.Common.Security;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// The server's resource manager as clients reach it (e.g. ClientResourceManager of RentaZo.Controls,
	/// the desktop client's ServerResourceManagerService). Overloads carry their own operation names.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	[ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerResourceManager>))]
	public interface IServerResourceManager
	{
		[OperationContract(Name = "ResourceExistsByInfo")]
		bool ResourceExists(string resourceTypeName, ResourceInfo resourceInfo);
		[OperationContract]
		bool ResourceExists(string resourceTypeName, Guid resourceGuid);
		[OperationContract]
		Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo);
		[OperationContract(Name = "CreateResourceWithPermissions")]
		Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo, IObjectPermissionDetailsCollection permissionsToRestore);
		[OperationContract]
		Guid CloneResource(string resourceTypeName, ResourceInfo resourceInfo);
		[OperationContract]
		DateTime UpdateResourceProperties(string resourceTypeName, ResourceInfo resourceInfo);
		[OperationContract]
		List<ResourceInfo> ListResources(string resourceTypeName, ResourceFilterInfo resourceFilter, ListingAccessLevel accessLevel);
		[OperationContract(Name = "ListResourcesByGuids")]
		ResourceInfo[] ListResources(string resourceTypeName, List<Guid> resourceGuids, ListingAccessLevel accessLevel);
		[OperationContract]
		SortedList<string, List<ServerResourceStatus>> ListServerResourceStatuses(SortedList<string, List<Guid>> resourceGuidsByTypes);
		[OperationContract]
		void DeleteResource(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool deleteReadOnly);
		[OperationContract]
		void PublishResource(string resourceTypeName, Guid resourceGuid);
		[OperationContract]
		void UnpublishResource(string resourceTypeName, Guid resourceGuid);
		[OperationContract]
		IDataWithTimestamp GetLatest(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool isForced, Guid? projectGuid);
		[OperationContract]
		IDataWithTimestamp GetLatestProjectTemplate(GuidWithTimestamp resourceGuidWithTs, bool isForced, bool fillBase64EncodedData);
		[OperationContract]
		DateTime AtomicSave(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newDataWithTimestamp);
		[OperationContract]
		IDataWithTimestamp IncrementalSave(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp changeSetWithTimestamp, out bool isDataChangedByOthers, Guid? projectGuid = null);
		[OperationContract]
		Guid BeginGetLatest(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool isForced);
		[OperationContract]
		List<Guid> GetListOfResourcesWithNewerVersion(string resourceTypeName, List<GuidWithTimestamp> resourceGuidsWithTs, out List<Guid> unavailableResourceGuids);
		[OperationContract]
		Guid BeginExportToZip(string resourceTypeName, Guid guid);
		[OperationContract]
		Guid BeginImportFromZip(string resourceTypeName, Guid remoteResourceGuid, Guid uploadedFileGuid);
		[OperationContract]
		bool IsUsedInServerProject(string resourceTypeName, Guid guid);
		[OperationContract]
		Guid BeginRunCustomCodeTest(RunCustomCodeTestOnServerRequest request);
		[OperationContract]
		bool IsCustomCodeExecutionLimitedToRegisteredScripts();
		[OperationContract]
		CustomCodeToolInfo[] GetRegisteredCustomCodeScripts();
		[OperationContract]
		string[] GetKnownConverterNames();
	}
}
