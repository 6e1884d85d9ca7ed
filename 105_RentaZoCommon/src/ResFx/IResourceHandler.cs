/*
 * Declares the handler for one resource type, which IResourceManager registers with
 * RegisterResourceType and returns from GetHandler. It covers the type's description and registry
 * version, creating, renaming, cloning and deleting resources located by file name and directory,
 * and reading and writing extra registry XML. It also handles data content as IDataWithTimestamp,
 * through streams for files and byte arrays for transfer. The version-aware members take a
 * RentaZoVersion, so saves from a client can be checked or adjusted against the data already held.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.ResFx.Heavy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.Common.ResFx
{
    public interface IResourceHandler
    {
        ResourceTypeInfo ResourceType { get; }

        /// <summary>
        /// Returns the version that is used to create the Resource Registry Data items of this Resource type. 
        /// It is used to determine if migration is needed on start.
        /// </summary>
        Version RegistryVersion { get; }

        ResourceInfo CreateResourceInfo(params object[] pars);

        /// <summary>
        /// Returns the file name and the folder through separate out parameters.
        /// </summary>
        void GetPathInfo(ResourceInfo resourceInfo, out string fileName, out string Directory);

        void Initialize();

        bool ResourceExists(ResourceInfo resourceInfo);

        void CreateResource(ResourceInfo resourceInfo);

        void RenameResource(ResourceInfo currentResInfo, ResourceInfo newResInfo);

        void CloneResource(ResourceInfo currentResInfo, ResourceInfo newResInfo);

        void DeleteResource(ResourceInfo resourceInfo, bool deleteReadOnly);

        void MigrateResources();

        /// <summary>
        /// The isExport flag lets the handler write export-only registry details differently.
        /// </summary>
        void SaveExtraRegistrationInfo(XmlWriter xmlWriter, ResourceInfo resourceInfo, bool isExport);

        void LoadExtraRegistrationInfo(XmlReader xmlReader, ResourceInfo resourceInfo);

        void SaveDataContent(Stream stream, object data);

        void SaveDataContent(Stream stream, object data, bool isExporting);

        /// <summary>
        /// The overload with isImporting mirrors the saving overload that takes isExporting.
        /// </summary>
        IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo);

        IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo, bool isImporting);

        object CreateDefaultResourceObject(ResourceInfo resInfo);

        void LoadDefaultResources(ResourceRegistry resourceRegistry);

        /// <summary>
        /// Compares the original and the new resource info to decide whether the data file's name
        /// must follow the change.
        /// </summary>
        bool IsDataFileToBeRenamed(ResourceInfo originalResourceInfo, ResourceInfo newResourceInfo);

        void SetDataReadonly(ResourceInfo resourceInfo, bool isReadonly);

        void CleanupResourceInfoOnClone(ResourceInfo newResourceInfo);

        /// <summary>
        /// Receives both the new and the old data, so a check can compare them against the client
        /// version and the caller's admin flag.
        /// </summary>
        void AssertSaveAllowed(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion, bool currentUserIsAdminRole);

        void FixResourceDataComingFromOldVersions(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion);

        bool ResourceIsHidden(ResourceInfo resourceInfo);

        void EnsureBackwardCompatiblity(IDataWithTimestamp resourceData, RentaZoVersion targetVersion);

        /// <summary>
        /// The flags have opposite senses: true here prefers protobuf, while true in SerializeList
        /// and DeserializeList selects BinaryFormatter.
        /// </summary>
        byte[] Serialize(IDataWithTimestamp objToSerialize, bool useProtobufIfPossible);

        IDataWithTimestamp Deserialize(byte[] bytes, bool useProtobufIfPossible);

        byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter);

        List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter);
    }
}
