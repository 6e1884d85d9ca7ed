using RentaZo.Activator.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Central entry point for resources, keyed by resource type name and resource Guid.
    /// </summary>
    public interface IResourceManager
    {
        ResourceDataManager ResourceDataManager { get; }

        List<ResourceInfo> ApplyFilterOnList(List<ResourceInfo> dataList, ResourceFilterInfo filterInfo);

        Guid CloneResource(string resourceTypeName, ResourceInfo newResourceInfo);

        /// <summary>
        /// Returns a bool, so closing a resource that is not open can be reported to the caller.
        /// </summary>
        bool CloseResource(Guid resourceGuid);

        Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo);

        void DeleteResource(string resourceTypeName, GuidWithTimestamp gwt, bool deleteReadOnly);

        /// <summary>
        /// Note: The registration locking around is removed. The action should hande its own locking and any property read in action may be out of sync with other thraeds. This is used on the background thread for marking resources that have been used.
        /// </summary>
        void ExecuteActionOnAllResourceInfos_NoServerReg(Action<ResourceInfo> action);

        /// <summary>
        /// Loads data through the registered handler of resourceTypeName.
        /// </summary>
        IDataWithTimestamp GetData(string resourceTypeName, Guid resourceGuid);

        /// <summary>
        /// useDataLock lets a caller that already holds the data lock skip taking it again.
        /// </summary>
        IDataWithTimestamp GetDataHelper(string resourceTypeName, ResourceInfo resourceInfo, IResourceHandler resourceHandler, bool useDataLock);

        DateTime GetDataTimeStamp(ResourceInfo resourceInfo);

        ResourceRef GetDefaultServerResource(string resourceTypeName);

        ResourceRef GetDefaultServerResource(string resourceTypeName, string objectId);

        ProjectResourceRegistry GetDefaultServerResource(string resourceTypeName, List<string> objectsNeedSetting);

        List<ResourceRef> GetDefaultServerResources(string resourceTypeName);

        List<ResourceRef> GetDefaultServerResources(string resourceTypeName, string objectId);

        /// <summary>
        /// For some object (example: TM) the defaults are supported only per source language. 
        /// For this, we have @ Object_Source_DefaultResources table, where for each 
        /// @ Object_Source_DefaultResources record, there is a ProjectResourcesXML deploaued on server.
        /// The new ProjectResources type will say the object type! See "ProjectResources_Object_mqlnk.xml" as an example!
        /// </summary>
        ResourceRef GetDeployedDefaultResource(string resourceTypeName, Predicate<ResourceInfo> predicate);

        /// <summary>
        /// vagyis olyan pl. TM a default, amilyet admin konfigurált, hogy mikor admin letölti azt akkor tekintsük az user számára defaultnak a Projekt-en belül!
        /// </summary>
        ResourceRef GetDeployedDefaultResourceForObjectId(string resourceTypeName, string objectId);

        IResourceHandler GetHandler(string resourceTypeName);

        IEnumerable<IResourceHandler> GetHandlers();

        ResourceInfo GetImportFileHeader(string resourceTypeName, Stream stream, bool readOriginalGuidToo);

        /// <summary>
        /// With throwIfNotFound false, a missing resource has to be handled by the caller instead
        /// of an exception.
        /// </summary>
        ResourceInfo GetResourceInfo(string resourceTypeName, Guid resourceGuid, bool throwIfNotFound);

        /// <summary>
        /// Skips the registry lock, so the result can be out of sync with other threads, as with
        /// ExecuteActionOnAllResourceInfos_NoServerReg.
        /// </summary>
        ResourceInfo GetResourceInfoNoRegLock(string resourceTypeName, Guid resourceGuid, bool throwIfNotFound);

        IEnumerable<ResourceRegistry> GetResourceRegistries();

        ResourceRegistry GetResourceRegistry(string resourceTypeName);

        ResourceTypeInfo GetResourceType(string resourceTypeName);

        ResourceManager.ResType GetResType(string resourceTypeName);

        /// <summary>
        /// Import a new TB, TM, Corpus
        /// </summary>
        Guid ImportNew(string resourceTypeName, Stream stream, ResourceInfo resourceInfo, bool useGuidInResourceInfo, out IDataWithTimestamp data);

        /// <summary>
        /// Import a new TB, TM, Corpus
        /// </summary>
        Guid ImportNew(string resourceTypeName, Stream stream, ResourceInfo resourceInfo, bool useGuidInResourceInfo);

        /// <summary>
        /// Import a new TB, TM, Corpus file based on the received file path. Resource type is given by the resourceTypeName.
        /// </summary>
        void ImportNewBasedOnFileHeader(string resourceTypeName, string importPath);

        /// <summary>
        /// Must be called before any other member; the two optional folders default to null.
        /// </summary>
        void Initialize(bool isServer, string resourcesRootFolder, string defaultResourcesFolder, string localResourcesFolder = null, string remoteResourcesFolder = null);

        /// <summary>
        /// The predicate filters and the selector projects each match into TResult.
        /// </summary>
        List<TResult> ListProjectedResources<TResult>(string resourceTypeName, Predicate<ResourceInfo> predicate, Func<ResourceInfo, TResult> selector);

        List<TResult> ListProjectedResourcesForSpecificItems<TResult>(string resourceTypeName, IList<Guid> resourceGuids, Func<ResourceInfo, TResult> selector);

        List<ResourceInfo> ListResources(string resourceTypeName, ResourceFilterInfo resourceFilterInfo);

        ResourceInfo[] ListResources(string resourceTypeName, IList<Guid> resourceGuids);

        List<ResourceInfo> LoadResourceInfosFromFile(string regFilePath, IResourceHandler resourceHandler, bool isRegForDefaults, bool includePublished);

        bool MatchedFiltering(ResourceInfo resourceInfo, ResourceFilterInfo filterInfo);

        /// <summary>
        /// name is passed by ref so migration can hand back a changed name.
        /// </summary>
        void MigrateResource(string resourceTypeName, IDataWithTimestamp newData, ref string name, string description, string langShortName, params object[] pars);

        void OpenResource(string resourceTypeName, Guid resourceGuid);

        /// <summary>
        /// Opens only the deployed default resources, for reading.
        /// </summary>
        void OpenResourceForReadAll_DeployedDefaultsOnly(string resourceTypeName, Guid resourceGuid);

        void OpenResourceNoRegLock(string resourceTypeName, Guid resourceGuid);

        void RegisterResourceType(IResourceHandler resourceHandler);

        void ReloadAllRegistries(bool isServer);

        bool ResourceExists(string resourceTypeName, ResourceInfo resourceInfo);

        bool ResourceExists(string resourceTypeName, Guid resourceGuid);

        string SafeGetResourceXmlStringFromString(string resourceString);

        void SaveDataHelper(IResourceHandler resourceHandler, string dataFilePath, object data);

        DateTime SaveLocalData(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newData);

        /// <summary>
        /// dataChangedByOthers reports whether another writer saved after this data was read.
        /// </summary>
        DateTime SaveLocalData(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newData, out bool dataChangedByOthers);

        /// <summary>
        /// Compares timestamps before saving; with throwIfDataChangedByOthers false, a conflict is
        /// only reported through the out flag.
        /// </summary>
        DateTime SaveLocalDataWithTimeStampValidation(Guid resourceGuid, IResourceHandler resourceHandler, ResourceDataInfo dataInfo, IDataWithTimestamp newData, bool throwIfDataChangedByOthers, out bool dataChangedByOthers);

        void SaveOnExport(string resourceTypeName, ResourceInfo resourceInfo, IResourceHandler resourceHandler, object data, Stream stream);

        void SaveRegistrationFile(string resourceTypeName);

        void SaveResourceDataToStream(string resourceTypeName, object data, Stream stream);

        void SaveResourceInfosToFile(string regFilePath, IResourceHandler resourceHandler, IEnumerable<ResourceInfo> resourceInfos, bool includeDefaultInfos, bool includePublishedAttribue);

        /// <summary>
        /// Moves the stream past the resource header, so the data can be read from there.
        /// </summary>
        void SetPositionAfterHeaderInStream(Stream stream, bool throwIfHeaderNotFound);

        void ThrowResourceAlreadyExists(string resourceTypeName, ResourceInfo resourceInfo);

        void ThrowResourceMissingException(string resourceTypeName, ResourceInfo resourceInfo, Exception innerException);

        /// <summary>
        /// throwIfRename makes a name change fail, so that renaming is left to the rename path.
        /// </summary>
        DateTime UpdateResourceProperties(string resourceTypeName, ResourceInfo resourceInfo, bool throwIfRename);
    }
}
