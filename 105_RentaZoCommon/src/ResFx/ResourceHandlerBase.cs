using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common.Framework;
using RentaZo.Languages;
using RentaZo.Security.Model.WCF;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Base class for resource handlers.
    /// </summary>
    [System.Runtime.InteropServices.Guid("995940EB-E52E-41E0-BFAC-FBF3B944D8BA")]
    public abstract class ResourceHandlerBase : IResourceHandler
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="resourceType"></param>
        protected ResourceHandlerBase(ResourceTypeInfo resourceType)
        {
            this.ResourceType = resourceType;
        }

        /// <summary>
        /// See the documetation of IResourceHandler.ResourceType.
        /// </summary>
        public ResourceTypeInfo ResourceType { get; private set; }

        /// <summary>
        /// Version of this specific resource handler, for new files to be created. From now on, do not change this for registry refactoring reasons.
        /// </summary>
        public virtual Version RegistryVersion { get { return new Version(1, 0); } }

        /// <summary>
        /// Creates a new ResourceInfo object containing all specific info for the resource.
        /// </summary>
        /// <returns></returns>
        public virtual ResourceInfo CreateResourceInfo(params object[] pars)
        {
            return new ResourceInfo();
        }

        /// <summary>
        /// Gets the path and name for a resource file that is about to be created.
        /// </summary>
        /// <param name="resourceInfo">Information about the resource.</param>
        /// <param name="directory">The containing folder for the file.</param>
        /// <param name="fileName">The name of the file.</param>
        public void GetPathInfo(ResourceInfo resourceInfo, out string directory, out string fileName)
        {
            directory = ResourceStorage.GetDataFileFolder(this.getUrlForStorage(resourceInfo), this.ResourceType.Name);
            fileName = this.GetDataFileNameForNew(resourceInfo);
        }

        /// <summary>
        /// See the documentation of IResourceHandler.Initialize. Default empty implementation.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// See the documentation of IResourceHandler.LoadDefaultResources.
        /// </summary>
        /// <param name="resourceRegistry">Registry for the current host instance.</param>
        public virtual void LoadDefaultResources(ResourceRegistry resourceRegistry)
        {
            string resourceTypeName = resourceRegistry.ResourceTypeName;
            string defaultResFolder = ResourceStorage.GetDataFolderForDefaults(resourceTypeName);
            if (!Directory.Exists(defaultResFolder))
            {
                Log.WriteWarning(string.Format("No default resources found for type {0} altough resouce indicates it has defaults.", resourceTypeName));
                return;
            }

            foreach (var filePath in Directory.GetFiles(defaultResFolder))
            {
                string fileName = Path.GetFileName(filePath);
                ResourceInfo resInfo = this.CreateResourceInfo();

                this.SetDefaultResourceParams(resourceTypeName, filePath, resInfo);

                resInfo.IsDefault = true;
                resInfo.Directory = defaultResFolder;
                resInfo.FileName = fileName;
                resInfo.IsReadonly = true;

                resourceRegistry.AddEntry(new ResourceItem(resInfo));
            }
        }

        /// <summary>
        /// Extracts language codes and resource name from default resource file name and sets it to corresponding resource info.
        /// </summary>
        /// <param name="resourceTypeName">Name of resource the name comes from</param>
        /// <param name="filePath">Path to default resource. The path may have an extension (f.i. for xml files, which are easier to produce)</param>
        /// <param name="resourceInfo">The resource info, whose fields will be set basing on default resource name (language, name, GUID)</param>
        protected virtual void SetDefaultResourceParams(string resourceTypeName, string filePath, ResourceInfo resourceInfo)
        {
            string defaultResType = new StringBuilder("def-").Append(resourceTypeName).ToString();
            int resourceTypeId = this.ResourceType.NumericId;
            string assumedResourceTypeGuid = null;
            ResourceInfoWithLang resInfoWithLangOnly = resourceInfo as ResourceInfoWithLang;
            ResourceInfoWithLangPair resInfoWithLangPair = resourceInfo as ResourceInfoWithLangPair;
            if (resInfoWithLangOnly != null)
            {
                string[] nameParts = Path.GetFileNameWithoutExtension(filePath).Split(new char[] { '#' });
                if (nameParts.Length < 2)
                    throwInvalidDefaultResourceFileName(resourceTypeName, filePath);

                string twoLetterLangCode = nameParts[0];
                string defaultResTypeCheck = nameParts[1];
                if (string.Compare(defaultResTypeCheck, defaultResType, StringComparison.OrdinalIgnoreCase) != 0)
                    throwInvalidDefaultResourceFileName(resourceTypeName, filePath);

                long totalValue = 0;
                long totalFactor = 1;
                foreach (char c in twoLetterLangCode)
                {
                    int charvalue = (int)c;
                    if (charvalue > 255)
                        throwInvalidDefaultResourceFileName(resourceTypeName, filePath);

                    totalValue += charvalue * totalFactor;
                    totalFactor *= 256;
                }

                //this must be a non-GUID generation, because this is a well-formed GUID that we ASSUME SHOULD BE generated from the language code
                assumedResourceTypeGuid = String.Format("{0:d2}{1:x30}", resourceTypeId, totalValue);
                resInfoWithLangOnly.LanguageCode = twoLetterLangCode;
                resourceInfo.Name = ResourceUI.GetNameForDefault();
                resourceInfo.Description = ResourceUI.GetDescriptionForDefault();
            }
            else if (resInfoWithLangPair != null)
            {
                throw new NotImplementedException("Defaults with langpair are not implemented yet (guid generation is missing)");
            }
            else
            {
                resourceInfo.Name = ResourceUI.GetNameForDefault();
                resourceInfo.Description = ResourceUI.GetDescriptionForDefault();
                assumedResourceTypeGuid = String.Format("{0:d2}000000-0000-0000-0000-000000000000", resourceTypeId);
            }
            resourceInfo.Guid = new Guid(assumedResourceTypeGuid);
        }

        /// <summary>
        /// See the documetation of IResourceHandler.ResourceExists.
        /// </summary>
        public virtual bool ResourceExists(ResourceInfo newInfo)
        {
            string dir;
            string fname;
            this.GetPathInfo(newInfo, out dir, out fname);
            string path = Path.Combine(dir, fname);

            return File.Exists(path);
        }

        /// <summary>
        /// See the documetation of IResourceHandler.CreateResource.
        /// </summary>
        public virtual void CreateResource(ResourceInfo newInfo)
        {
            if (newInfo == null)
                throw new ArgumentNullException("newInfo");

            string dir;
            string fname;
            this.GetPathInfo(newInfo, out dir, out fname);
            string path = Path.Combine(dir, fname);

            if (File.Exists(path))
                ResourceManager.Instance.ThrowResourceAlreadyExists(this.ResourceType.Name, newInfo);

            CreateDataFile(newInfo, path);

            newInfo.FileName = fname;
            newInfo.Directory = dir;
        }

        /// <summary>
        /// See the documetation of IResourceHandler.RenameResource.
        /// </summary>
        public virtual void RenameResource(ResourceInfo currentResInfo, ResourceInfo newResInfo)
        {
            if (currentResInfo == null)
                throw new ArgumentNullException("currentResInfo");
            if (newResInfo == null)
                throw new ArgumentNullException("newResInfo");

            string newFname = this.GetDataFileNameForNew(newResInfo);
            string dir = currentResInfo.Directory;
            string newPath = Path.Combine(dir, newFname);

            if (File.Exists(newPath))
            {
                ResourceManager.Instance.ThrowResourceAlreadyExists(this.ResourceType.Name, newResInfo);
            }

            
            IOHelper.MoveFileRetry(currentResInfo.Path, newPath);

            currentResInfo.FileName = newFname;
        }

        /// <summary>
        /// See the documetation of IResourceHandler.CloneResource.
        /// </summary>
        public virtual void CloneResource(ResourceInfo currentResInfo, ResourceInfo newResInfo)
        {
            if (currentResInfo == null)
                throw new ArgumentNullException("currentResInfo");
            if (newResInfo == null)
                throw new ArgumentNullException("newResInfo");

            string newDir = ResourceStorage.GetDataFileFolder(this.getUrlForStorage(newResInfo), this.ResourceType.Name);
            string newFname = this.GetDataFileNameForNew(newResInfo);
            string newPath = Path.Combine(newDir, newFname);
            if (File.Exists(newPath))
                ResourceManager.Instance.ThrowResourceAlreadyExists(this.ResourceType.Name, newResInfo);

            if (!File.Exists(currentResInfo.Path))
                ResourceManager.Instance.ThrowResourceMissingException(this.ResourceType.Name, currentResInfo, null);

            IOHelper.EnsureDirExistsForFile(newPath);

            File.Copy(currentResInfo.Path, newPath);
            newResInfo.FileName = newFname;
            newResInfo.Directory = newDir;
        }

        /// <summary>
        /// See the documetation of IResourceHandler.DeleteResource.
        /// </summary>
        public virtual void DeleteResource(ResourceInfo resourceInfo, bool deleteReadOnly)
        {
            if (resourceInfo == null)
                throw new ArgumentNullException("resourceInfo");

            string path = resourceInfo.Path;

            if (!File.Exists(path))
                return;

            if (deleteReadOnly)
            {
                try
                {
                    FileAttributes currAtts = File.GetAttributes(path);
                    if ((currAtts & FileAttributes.ReadOnly) != 0)
                        File.SetAttributes(path, currAtts & ~FileAttributes.ReadOnly);
                }
                catch (FileNotFoundException)
                {
                    // okay, if file not found, ignore
                }

            }
            File.Delete(path);
        }

        /// <summary>
        /// See the documetation of IResourceHandler.MigrateResources.
        /// Default empty implementation.
        /// </summary>
        public virtual void MigrateResources()
        {
            // nothing to do
            return;
        }

        /// <summary>
        /// This function is called when a resource is to be exported. It can save extra tags in the xml registration info.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance currently writing the any tag is to be added.</param>
        public virtual void SaveExtraRegistrationInfo(XmlWriter xmlWriter, ResourceInfo resourceInfo, bool isExport)
        {
            // nothing to do
            return;
        }

        /// <summary>
        /// This function is called when a resource is to be imported. It can load any extra xml nodes that are needed to import the resource properly.
        /// It is the inverse function of SaveExtraRegistrationInfo.
        /// </summary>
        /// <param name="xmlReader">The XmlReader instance currently reading the tag that will be loaded.</param>
        public virtual void LoadExtraRegistrationInfo(XmlReader xmlReader, ResourceInfo resourceInfo)
        {
            // nothing to do
            return;
        }

        /// <summary>
        /// This function is called when a resource is to be exported. It can save any extra streams that is needed to import the resource properly.
        /// Example: save a jpeg image instead of the image resource for an Image resource type.
        /// </summary>
        /// <param name="stream">The output stream.</param>
        public virtual void SaveDataContent(Stream stream, object data, bool isExporting)
        {
            SaveDataContent(stream, data);
        }

        /// <summary>
        /// Abstract method to write the data of a resource into a stream.
        /// </summary>
        /// <param name="stream">The destination stream.</param>
        /// <param name="data">The data.</param>
        public abstract void SaveDataContent(Stream stream, object data);

        /// <summary>
        /// Override this method to load any extra content from the stream that is necessary to load the resource.
        /// </summary>
        /// <param name="stream">The stream that contains the content.</param>
        public virtual IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo, bool isImporting)
        {
            return LoadDataContent(stream, resourceInfo);
        }

        /// <summary>
        /// Abstract method for loading data content from a stream.
        /// </summary>
        /// <param name="stream">The stream containing the serialized data.</param>
        /// <param name="resourceInfo">The resource info, if exists.</param>
        /// <returns></returns>
        public abstract IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo);

        /// <summary>
        /// For a resource that has a default, the resource handler should return an object that contains the default data.
        /// </summary>
        /// <param name="resInfo">The resource info for which the resource object is needed. Contains specific data to be used.</param>
        public virtual object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            return null;
        }

        /// <summary>
        /// The handler should decide, whether the data file needs to be moved/renamed for a given save data or rename request.
        /// Of course the move/rename may happen (which is the logic of the implementing class).
        /// </summary>
        /// <returns>True, if a rename is needed.</returns>
        public virtual bool IsDataFileToBeRenamed(ResourceInfo originalResourceInfo, ResourceInfo newResourceInfo)
        {
            if (originalResourceInfo == null)
                throw new ArgumentNullException("originalResourceInfo");
            if (newResourceInfo == null)
                throw new ArgumentNullException("newResourceInfo");

            return originalResourceInfo.Name != newResourceInfo.Name;
        }

        /// <summary>
        /// Update readonly attribute to the data file if exists.
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="isReadonly"></param>
        public virtual void SetDataReadonly(ResourceInfo resourceInfo, bool isReadonly)
        {
            string path = resourceInfo.Path;

            if (!File.Exists(path))
                return;

            if (isReadonly)
                File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.ReadOnly);
            else
                File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Should do cleanup on an existing restricted resource when cloning it to the server repository.
        /// </summary>
        /// <param name="newResourceInfo"></param>
        public virtual void CleanupResourceInfoOnClone(ResourceInfo newResourceInfo)
        {
            newResourceInfo.MasterResourceGuid = Guid.Empty;
            newResourceInfo.RestrictedProjectId = Guid.Empty;
        }

        /// <summary>
        /// Validates the new data if the saving would be allowed. Default implementation allows every save.
        /// </summary>
        /// <param name="newData"></param>
        public virtual void AssertSaveAllowed(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion, bool currentUserIsAdminRole)
        {
            // no op
        }

        /// <summary>
        /// Fixes the new data derived from an earlier version of the same resource.
        /// </summary>
        public virtual void FixResourceDataComingFromOldVersions(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion)
        {
            // no op
        }

        /// <summary>
        /// Can be used to hide a specific resource instance from UI components. AddIns may return true for resources that
        /// the current user cannot use for some reason.
        /// </summary>
        /// <param name="resourceInfo">The resource info object connected to the resource</param>
        public virtual bool ResourceIsHidden(ResourceInfo resourceInfo)
        {
            return false;
        }

        /// <summary>
        /// This one gets called every time client communication is in place AND the object returned from client is of a certain resource type.
        /// The method allows making modifications on the resource data, so that it may adapat for the target client side version.
        /// For instance to perform version upgrade migrations.
        /// </summary>
        /// <param name="resourceData">The resource data</param>
        /// <param name="targetVersion">The target client version</param>
        public virtual void EnsureBackwardCompatiblity(IDataWithTimestamp resourceData, RentaZoVersion targetVersion)
        {
            // no op
        }

        #region private stuff
        /// <summary>
        /// If the resource info is with language only or with language pair, then the language codes are returned.
        /// </summary>
        /// <param name="resourceInfo">ResourceInfo instance.</param>
        /// <param name="lang1Code">First or only language code.</param>
        /// <param name="lang2Code">Second language code, if any.</param>
        protected static void GetLanguages(ResourceInfo resourceInfo, out string lang1Code, out string lang2Code)
        {
            if (resourceInfo == null)
                throw new ArgumentNullException("resourceInfo");

            lang1Code = null;
            lang2Code = null;

            ResourceInfoWithLang resInfoWithLang = resourceInfo as ResourceInfoWithLang;
            if (resInfoWithLang != null)
            {
                lang1Code = resInfoWithLang.LanguageCode;
            }
            else
            {
                ResourceInfoWithLangPair resInfoWithLangPair = resourceInfo as ResourceInfoWithLangPair;
                if (resInfoWithLangPair != null)
                {
                    lang1Code = resInfoWithLangPair.SourceLanguageCode;
                    lang2Code = resInfoWithLangPair.TargetLanguageCode;
                }
            }
        }

        /// <summary>
        /// Creates a data file for a resource. Content created from CreateDefaultResourceObject().
        /// </summary>
        /// <param name="resourceInfo">Information about the resource.</param>
        /// <param name="dataFilePath">Full path to the resource file.</param>
        protected void CreateDataFile(ResourceInfo resourceInfo, string dataFilePath)
        {
            IOHelper.EnsureDirExistsForFile(dataFilePath);
            try
            {
                using (Stream stream = new FileStream(dataFilePath, FileMode.CreateNew, FileAccess.Write))
                {
                    object defaultObject = this.CreateDefaultResourceObject(resourceInfo);
                    if (defaultObject != null)
                        this.SaveDataContent(stream, defaultObject);
                }
            }
            catch (FilterWasNotFoundException ex)
            {
                IOHelper.DeleteFileRetry(dataFilePath);
                throw ex;
            }
        }

        [Serializable]
        public class FilterWasNotFoundException : Exception
        {
            public FilterWasNotFoundException()
                : base()
            { }

            public FilterWasNotFoundException(string message)
                : base(message)
            { }

            public FilterWasNotFoundException(string message, Exception inner)
                : base(message, inner)
            { }

            protected FilterWasNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            { }
        }

        /// <summary>
        /// Gets the address of the host repository.
        /// </summary>
        protected string getUrlForStorage(ResourceInfo resourceInfo)
        {
            if (resourceInfo.RemoteInfo != null)
                return resourceInfo.RemoteInfo.Url;
            else
                return "local client";
        }

        protected void throwInvalidDefaultResourceFileName(string resourceTypeName, string filePath)
        {
            throw new Exception(string.Format("Invalid default resource filename for resource type {0} : {1}", resourceTypeName, filePath));
        }

        /// <summary>
        /// Removes invalid characters from the name so that files can be written out.
        /// </summary>
        /// <param name="name">The name potentially containing bad chars.</param>
        protected string removeInvalidCharsFromName(string name)
        {
            if (name.Contains(@"\"))
                name = name.Replace(@"\", "_");

            foreach (char c in TextTools.ExcludedCharsFromPath)
            {
                if (name.Contains(c.ToString()))
                    name = name.Replace(c, '_');
            }

            return name;
        }

        /// <summary>
        /// Gets the target file name for a resource to be saved.
        /// </summary>
        /// <param name="resourceInfo">ResourceInfo containing info.</param>
        /// <returns>Filename.</returns>
        protected virtual string GetDataFileNameForNew(ResourceInfo resourceInfo)
        {
            string lang1Code, lang2Code;
            GetLanguages(resourceInfo, out lang1Code, out lang2Code);
            if (lang1Code != null && lang1Code == Language.NeutralLanguageCode)
                lang1Code = "all";
            return ResourceStorage.GetDataFileName(this.removeInvalidCharsFromName(resourceInfo.Name), lang1Code, lang2Code, null, null, null);
        }
        #endregion private stuff

        /// <summary>
        /// Implementation-specific serialization method for resources. Default: uses class' own default serializer methods.
        /// </summary>
        /// <param name="objToSerialize">Object to serialize.</param>
        /// <param name="useProtobufIfPossible">Let the implementation handler do it's fallback to convenient serialization</param>
        /// <returns>Serialized object.</returns>
        public virtual byte[] Serialize(IDataWithTimestamp objToSerialize, bool useProtobufIfPossible)
        {
            return serializeBinary(objToSerialize);
        }

        /// <summary>
        /// Implementation-specific deserialization for resources. Default: uses class' own default deserializer methods.
        /// </summary>
        /// <param name="bytes">Byte array to deserialize.</param>
        /// <returns>Deserialized object.</returns>
        public virtual IDataWithTimestamp Deserialize(byte[] bytes, bool useProtobufIfPossible)
        {
            return deserializeBinary<IDataWithTimestamp>(bytes);
        }

        /// <summary>
        /// Collection serializer variant of Serialize method. Default: uses class' own default serializer methods.
        /// </summary>
        /// <param name="objToSerialize">Collection to serialize.</param>
        /// <param name="useBinaryFormatter">Let the implementation handler do it's fallback to convenient serialization</param>
        /// <returns>Serialized collection.</returns>
        public virtual byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter)
        {
            if (!useBinaryFormatter)
            {
                List<byte[]> byteOfEntries = new List<byte[]>();
                foreach (IDataWithTimestamp entry in objToSerialize)
                {
                    using (MemoryStream msEntry = new MemoryStream())
                    {
                        SaveDataContent(msEntry, entry);
                        byteOfEntries.Add(msEntry.ToArray());
                    }
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    ProtoBuf.Serializer.Serialize(ms, byteOfEntries);
                    return ms.ToArray();
                }
            }
            
            return serializeBinary(objToSerialize);
        }

        /// <summary>
        /// Collection deserializer variant of Deserialize method. Default: uses class' own default deserializer methods.
        /// </summary>
        /// <param name="bytes">Byte array to deserialize.</param>
        /// <returns>Deserialized collection.</returns>
        public virtual List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter)
        {
            if (!useBinaryFormatter)
            {
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    List<byte[]> collectionOfBytes = ProtoBuf.Serializer.Deserialize<List<byte[]>>(ms);
                    List<IDataWithTimestamp> collectionOfEntries = new List<IDataWithTimestamp>();
                    foreach (byte[] collectionEntry in collectionOfBytes)
                    {
                        using (MemoryStream msEntry = new MemoryStream(collectionEntry))
                        {
                            IDataWithTimestamp entry = LoadDataContent(msEntry, null);
                            collectionOfEntries.Add(entry);
                        }
                    }

                    return collectionOfEntries;
                }
            }
            
            return deserializeBinary<List<IDataWithTimestamp>>(bytes);
        }

        #region private stuff

        private byte[] serializeBinary(object objToSerialize)
        {
            return SerializationHelper.SerializeToMemory(objToSerialize, CompatibilitySerializationBinder.Instance, null).ToArray();
        }

        private T deserializeBinary<T>(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                return (T)SerializationHelper.DeserializeFromMemory(ms, CompatibilitySerializationBinder.Instance, null);
            }
        }
        #endregion private stuff
    }
}
