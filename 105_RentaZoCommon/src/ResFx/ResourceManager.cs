/*
 * Keeps one registry of resources for each registered resource type and ties together the type
 * handlers, the in-memory registries, the registration XML files and the resource data manager.
 * Handlers are registered by type name before Initialize, which sets up the storage folders, loads
 * each type's defaults and registration file, and then applies the publication list. A change to a
 * registry (create, delete, property update) happens under that registry's write lock and ends by
 * rewriting the type's registration file, while reads take the read lock and mostly return clones.
 * Data files are reached by opening a resource in the ResourceDataManager, reading or saving under
 * its per-resource data lock, and closing it again. Import and export wrap the data in an XML
 * header that holds the type, the version and the registration fields.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Activator.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Utils;
using System.Linq;

namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Code reaches the single shared instance through Instance. The private constructor means no
    /// other code can create one, and SetInstanceForTesting can put a test double in its place.
    /// </summary>
    public class ResourceManager : IResourceManager
    {
        /// <summary>
        /// Pairs a type's handler, which creates, loads, saves and deletes data files, with the
        /// registry that holds that type's entries. resTypes stores one pair per type name, and
        /// copies of the struct refer to the same handler and registry objects.
        /// </summary>
        public struct ResType
        {
            public readonly IResourceHandler ResourceHandler;
            public readonly ResourceRegistry ResourceRegistry;

            /// <summary>
            /// Chaining to this() zero-initializes the struct before both readonly fields are
            /// assigned from the arguments; a null argument is stored as it is.
            /// </summary>
            public ResType(IResourceHandler resourceHandler, ResourceRegistry resourceRegistry)
                : this()
            {
                ResourceHandler = resourceHandler;
                ResourceRegistry = resourceRegistry;
            }
        }

        /// <summary>
        /// The first server version that shares and removes resources through the resource framework (the corpus share
        /// controller checks it); the oldest version the client knows.
        /// </summary>
        public static readonly RentaZoVersion ResFXServerSupportedVersion = ServerMinVersions.RentaZo7050;

        // The instance should be accessed via the property Instance everywhere (except the server executable).
        private static IResourceManager testInstance;
        /// <summary>
        /// ExecutionAndPublication runs the factory at most once, so threads that race on the first
        /// Instance access all get the same manager.
        /// </summary>
        private static readonly Lazy<IResourceManager> lazyInstance = new Lazy<IResourceManager>(
            () => new ResourceManager(),
            LazyThreadSafetyMode.ExecutionAndPublication);

        public static IResourceManager Instance
        {
            get
            {
                // A test instance, when set, wins over the lazy one. Setting it back to null makes
                // later calls fall through to the lazily created manager again.
                return testInstance ?? lazyInstance.Value;
            }
        }

        internal static void SetInstanceForTesting(IResourceManager instance)
        {
            testInstance = instance;
        }

        /// <summary>
        /// Set only at the end of Initialize. RegisterResourceType refuses work once it is true,
        /// and creating or cloning a resource refuses work while it is false.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Keyed by resource type name. SortedList keeps its keys ordered, so Initialize,
        /// ReloadAllRegistries, GetHandlers and GetResourceRegistries visit the types in name
        /// order, and Add throws ArgumentException for a name that is already present.
        /// </summary>
        private readonly SortedList<string, ResType> resTypes = new SortedList<string, ResType>();
        /// <summary>
        /// Tracks opened resources with their data paths, timestamps, locks and cached data.
        /// OpenResource and CloseResource bracket the data reads and saves below.
        /// </summary>
        private readonly ResourceDataManager resourceDataManager = new ResourceDataManager();

        private ResourceManager()
        { }

        public ResourceDataManager ResourceDataManager
        {
            get { return resourceDataManager; }
        }

        /// <summary>
        /// Must be called before Initialize. A second handler for a type name that is already
        /// registered is rejected by SortedList.Add with ArgumentException, and the first
        /// registration stays in place.
        /// </summary>
        public void RegisterResourceType(IResourceHandler resourceHandler)
        {
            if (isInitialized)
                throw new InvalidOperationException("Resource handlers can not be registered after initialization.");

            if (resourceHandler == null)
                throw new ArgumentNullException("resourceHandler");

            // Each type gets a new, empty registry named after the type;
            // LoadRegistrationInformation fills it during Initialize.
            resTypes.Add(resourceHandler.ResourceType.Name,
                new ResType(resourceHandler, new ResourceRegistry(resourceHandler.ResourceType.Name)));
        }

        /// <summary>
        /// The order matters. Storage folders must be known before any registration file path is
        /// computed, each handler is initialized before its registry is loaded, and the publication
        /// file is applied only after every registry is filled, so its GUIDs can match entries of
        /// any type.
        /// </summary>
        public void Initialize(bool isServer, string resourcesRootFolder, string defaultResourcesFolder, string localResourcesFolder = null, string remoteResourcesFolder = null)
        {
            // Sets the root, default, local and remote folders that ResourceStorage later uses to
            // build registration, publication and data file paths.
            ResourceStorage.Initialize(resourcesRootFolder, defaultResourcesFolder, localResourcesFolder, remoteResourcesFolder);

            foreach (var kvp in resTypes)
            {
                // If a handler or its registration load throws, the loop stops there: types
                // earlier in name order stay loaded and isInitialized remains false.
                kvp.Value.ResourceHandler.Initialize();
                LoadRegistrationInformation(kvp.Value, true, isServer);
            }

            // Marks the entries listed in the publication file as published, across all
            // registries.
            UpdatePublishedState();
            
            // Set last, so a failure above leaves the manager refusing CreateResource and
            // CloneResource while still accepting handler registration.
            isInitialized = true;
        }

        /// <summary>
        /// Empties each registry and loads its defaults and registration file again. Unlike
        /// Initialize, it neither calls the handlers' Initialize nor reapplies the publication
        /// file, so published flags afterwards come only from the server marking of defaults.
        /// </summary>
        public void ReloadAllRegistries(bool isServer)
        {
            foreach (var resType in resTypes)
            {
                // The null-conditional skips Clear for a null registry, although
                // RegisterResourceType always creates one.
                resType.Value.ResourceRegistry?.Clear();

                LoadRegistrationInformation(resType.Value, true, isServer);
            }
        }

        // Note: does not take filtering into account.
        public bool ResourceExists(string resourceTypeName, ResourceInfo resourceInfo)
        {
            // Asks the handler, so the answer comes from the handler's own check on the resource
            // and not from the registry contents.
            return GetResType(resourceTypeName).ResourceHandler.ResourceExists(resourceInfo);
        }

        // Warning: This is the unsafe version of ResourceExists that takes not into account reentrant reg locking.
        public bool ResourceExists(string resourceTypeName, Guid resourceGuid)
        {
            // An unknown type name throws here; a known type with no entry for the GUID yields
            // false.
            ResourceRegistry resourceRegistry = GetResourceRegistry(resourceTypeName);

            // Only registry membership is checked, under the registry read lock; the data file is
            // not consulted.
            using (new ReadLockScope(resourceRegistry.Lock))
                return resourceRegistry.EntryExist(resourceGuid);
        }

        /// <summary>
        /// Shared by the public CreateResource and ImportNew. The handler creates the data first,
        /// then read-only state is applied, and only after that is the entry registered and the
        /// registration file rewritten, so a handler failure leaves nothing registered. The
        /// returned GUID is also written into resourceInfo.
        /// </summary>
        private Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo, bool useGuidInResourceInfo)
        {
            if (!isInitialized)
                throw new InvalidOperationException("The resource manager is not yet initialized.");

            if (resourceInfo == null)
                throw new ArgumentNullException("resourceInfo");

            // Runs before name validation and resets publication, remote, operation and default
            // state, so an info copied from an existing or default resource becomes a plain new
            // local one.
            CleanupNewResourceInfo(resourceInfo);

            if (!resourceInfo.IsNameValid())
                throw new UserException(ExceptionMessageSources.AppHandled, "Resource.InvalidName");

            // Unknown type names throw here, before any GUID or timestamp is assigned.
            ResType resType = GetResType(resourceTypeName);

            // Callers that import with useGuidInResourceInfo true keep the GUID they supplied.
            // Otherwise any GUID in resourceInfo is replaced, and CloneResource relies on that to
            // give the copy a GUID of its own.
            if (!useGuidInResourceInfo)
                resourceInfo.Guid = Guid.NewGuid();

            // A fresh timestamp marks the new entry; the registration file stores it as the
            // Timestamp element.
            resourceInfo.TimeStamp = TimeStampHelper.NewTimeStamp();

            resType.ResourceHandler.CreateResource(resourceInfo);

            // Applied right after creation, so a resource created read-only has read-only data
            // from the start. CloneResource has to undo this before it writes data.
            resType.ResourceHandler.SetDataReadonly(resourceInfo, resourceInfo.IsReadonly);

            // The write lock covers both the registry insert and the rewrite of the registration
            // file, so no other writer on this registry can slip in between the two.
            using (new WriteLockScope(resType.ResourceRegistry.Lock))
                RegisterResource(resType, resourceInfo);

            return resourceInfo.Guid;
        }

        public Guid CreateResource(string resourceTypeName, ResourceInfo resourceInfo)
        {
            return CreateResource(resourceTypeName, resourceInfo, false);
        }

        /// <summary>
        /// On entry, newResourceInfo.Guid names the resource to copy from; on return the method
        /// yields the new GUID. The new entry and its data are created first, then the source data
        /// is read and saved into the new data file. Any failure after creation deletes the new
        /// resource again and rethrows.
        /// </summary>
        public Guid CloneResource(string resourceTypeName, ResourceInfo newResourceInfo)
        {
            if (!isInitialized)
                throw new InvalidOperationException("The resource manager is not yet initialized.");

            if (newResourceInfo == null)
                throw new ArgumentNullException("resourceInfo");

            if (!newResourceInfo.IsNameValid())
                throw new UserException(ExceptionMessageSources.AppHandled, "Resource.InvalidName");

            // Clears default and publication state, so cloning a default or published resource
            // yields a plain local one; IsReadonly is left as the caller gave it.
            CleanupNewResourceInfo(newResourceInfo);

            // Read now because CreateResource below replaces newResourceInfo.Guid. Example: source
            // A is passed in; after CreateResource, newResourceInfo.Guid is a new B while
            // origResourceGuid still holds A.
            Guid origResourceGuid = newResourceInfo.Guid;

            ResType resType = GetResType(resourceTypeName);
            // Lets the handler clear type-specific values in the copy before it is registered.
            resType.ResourceHandler.CleanupResourceInfoOnClone(newResourceInfo);
            // Throws if the source GUID is not registered, before anything is created.
            ResourceInfo origResourceInfo = GetResourceInfo(resourceTypeName, origResourceGuid, true);

            // The copy must have the same runtime type as the source info; an instance of a
            // subclass or a base class is rejected.
            if (origResourceInfo.GetType() != newResourceInfo.GetType())
                throw new ArgumentException("newResourceInfo");

            // Remembered before CreateResource, so the flag can be applied again after the data
            // has been written.
            bool isReadonly = newResourceInfo.IsReadonly;

            Guid ret = CreateResource(resourceTypeName, newResourceInfo);

            // The save below rejects data files that carry the read-only file attribute, so the
            // new data is made writable for the copy and made read-only again after the save.
            if (isReadonly)
            {
                // Temporarily switch it back to non-readonly for the clone operation.
                resType.ResourceHandler.SetDataReadonly(newResourceInfo, false);
            }

            try
            {
                IDataWithTimestamp data = null;
                // The source is opened only for the read and is closed in finally, even if loading
                // throws.
                OpenResource(resourceTypeName, origResourceGuid);
                try
                {
                    // GetData throws ResourceMissingException or ResourceCorruptException when the
                    // source file is absent or unreadable; the catch below then removes the
                    // half-made clone.
                    data = GetData(resourceTypeName, origResourceGuid);
                }
                finally
                {
                    CloseResource(origResourceGuid);
                }

                OpenResource(resourceTypeName, ret);
                try
                {
                    bool dataChangedByOthers;
                    // The out overload reports a timestamp mismatch instead of throwing. The
                    // loaded data still carries the source's timestamp, which can differ from the
                    // new file's stamp.
                    SaveLocalData(resourceTypeName, ret, data, out dataChangedByOthers);

                    if (isReadonly)
                        resType.ResourceHandler.SetDataReadonly(newResourceInfo, true);
                }
                finally
                {
                    CloseResource(ret);
                }
            }
            catch (Exception)
            {
                // The new entry is looked up without throwing, so a missing entry skips the
                // delete. deleteReadOnly true lets the delete go through even after read-only has
                // been applied again.
                ResourceInfo tmpResourceInfo = GetResourceInfo(resourceTypeName, ret, false);

                if (tmpResourceInfo != null)
                    DeleteResource(resourceTypeName, new GuidWithTimestamp(tmpResourceInfo.Guid, tmpResourceInfo.TimeStamp), true);

                // The rethrow keeps the original exception and its stack trace for the caller.
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Returns clones, so callers can change the results without touching registry entries. A
        /// null filter returns every entry the registry enumerates; otherwise ApplyFilterOnList
        /// keeps the entries whose IsMatch is true.
        /// </summary>
        public List<ResourceInfo> ListResources(string resourceTypeName, ResourceFilterInfo resourceFilterInfo)
        {
            ResourceRegistry resourceRegistry = GetResType(resourceTypeName).ResourceRegistry;

            using (new ReadLockScope(resourceRegistry.Lock))
            {
                // The capacity is only a size hint for the list of clones.
                List<ResourceInfo> unfiltered = new List<ResourceInfo>(resourceRegistry.Count());
                foreach (ResourceInfo resourceInfo in resourceRegistry.GetResourceInfos(false))
                    unfiltered.Add(resourceInfo.Clone());

                List<ResourceInfo> filteredData = ApplyFilterOnList(unfiltered, resourceFilterInfo);

                return filteredData;
            }
        }

        /// <summary>
        /// The result array lines up with resourceGuids by index and holds null where a GUID is not
        /// registered. Example: GUIDs [A, X, B] with X unknown give [clone of A, null, clone of B].
        /// </summary>
        public ResourceInfo[] ListResources(string resourceTypeName, IList<Guid> resourceGuids)
        {
            ResourceRegistry resourceRegistry = GetResType(resourceTypeName).ResourceRegistry;

            using (new ReadLockScope(resourceRegistry.Lock))
            {
                ResourceInfo[] ret = new ResourceInfo[resourceGuids.Count];

                for (int i = 0; i < resourceGuids.Count; ++i)
                {
                    ResourceItem resourceItem = resourceRegistry.GetEntryDirect(resourceGuids[i], false);
                    ret[i] = resourceItem != null ? resourceItem.ResourceInfo.Clone() : null;
                }

                return ret;
            }
        }

        /// <summary>
        /// Works like the GUID-list ListResources, but projects each slot instead of cloning it.
        /// The selector receives the live registry instance, or null for an unknown GUID, and runs
        /// while the registry read lock is held.
        /// </summary>
        public List<TResult> ListProjectedResourcesForSpecificItems<TResult>(string resourceTypeName,
            IList<Guid> resourceGuids, Func<ResourceInfo, TResult> selector)
        {
            if (resourceGuids == null)
                throw new ArgumentNullException("resourceGuids");
            if (selector == null)
                throw new ArgumentNullException("selector");

            ResourceRegistry resourceRegistry = GetResType(resourceTypeName).ResourceRegistry;

            using (new ReadLockScope(resourceRegistry.Lock))
            {
                var ret = new List<TResult>(resourceGuids.Count);

                foreach (Guid guid in resourceGuids)
                {
                    var ri = resourceRegistry.GetEntryDirect(guid, false);
                    // The output follows resourceGuids in order and length, duplicates included.
                    ret.Add(selector(ri == null ? null : ri.ResourceInfo));
                }

                return ret;
            }
        }

        /// <summary>
        /// A null predicate selects every entry. The selector sees live registry instances, not
        /// clones, and runs under the read lock, so it should not call methods that take this
        /// registry's write lock.
        /// </summary>
        public List<TResult> ListProjectedResources<TResult>(string resourceTypeName,
            Predicate<ResourceInfo> predicate, Func<ResourceInfo, TResult> selector)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            ResourceRegistry resourceRegistry = GetResType(resourceTypeName).ResourceRegistry;

            var ret = new List<TResult>();

            using (new ReadLockScope(resourceRegistry.Lock))
            {
                foreach (ResourceInfo resourceInfo in resourceRegistry.GetResourceInfos(false))
                {
                    if (predicate == null || predicate(resourceInfo))
                        ret.Add(selector(resourceInfo));
                }
            }

            return ret;
        }

        /// <summary>
        /// Scans only entries flagged IsDefault and requires exactly one of them to match the
        /// predicate; no match, or a second match, throws. Example: two default entries that both
        /// pass the predicate throw on the second one; a predicate that matches one entry returns
        /// it wrapped in a ResourceRef, built after the lock is released.
        /// </summary>
        public ResourceRef GetDeployedDefaultResource(string resourceTypeName, Predicate<ResourceInfo> predicate)
        {
            ResourceRegistry resourceRegistry = GetResType(resourceTypeName).ResourceRegistry;

            ResourceInfo ret = null;
            using (new ReadLockScope(resourceRegistry.Lock))
            {
                foreach (ResourceInfo resourceInfo in resourceRegistry.GetResourceInfos(false))
                {
                    // Non-default entries are skipped before the predicate runs, so the predicate
                    // never sees them.
                    if(!resourceInfo.IsDefault)
                        continue;
                                        
                    if (predicate == null || predicate(resourceInfo))
                    {
                        if (ret != null)
                            throw new Exception("More than one default resource has been found for the predicate.");
                                                
                        ret = resourceInfo;
                    }                    
                }
            }

            if (ret == null)
                throw new Exception("No default resource has been found for the predicate.");

            return new ResourceRef(ret);
        }


        public ResourceRef GetDefaultServerResource(string resourceTypeName)
        {
            // Each call loads the default resource configuration again, in server-defaults mode
            // with no object list; this manager caches nothing.
            var projRegistry = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceTypeName, DefaultResourcesMode.ServerDefaultResources, null);

            return projRegistry.GetSingleResource();
        }

        public List<ResourceRef> GetDefaultServerResources(string resourceTypeName) // Request a list of default resources from the server.
        {
            ProjectResourceRegistry resourcesForObjects = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceTypeName, DefaultResourcesMode.ServerDefaultResources, null);
            // Returns every default resource that the server default configuration lists for the
            // type.
            return resourcesForObjects.GetResources();
        }

        public List<ResourceRef> GetDefaultServerResources(string resourceTypeName, string objectId)
        {
            // Limits the configuration load to the one object id and then returns that object's
            // resources.
            ProjectResourceRegistry resourcesForObjects = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceTypeName, DefaultResourcesMode.ServerDefaultResources, new List<string>() { objectId });
            return resourcesForObjects.GetResources(objectId);
        }

        public ResourceRef GetDefaultServerResource(string resourceTypeName, string objectId)
        {
            // Same load as the overload above, but returns a single resource for the object.
            ProjectResourceRegistry resourcesForObjects = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceTypeName, DefaultResourcesMode.ServerDefaultResources, new List<string>() { objectId });
            return resourcesForObjects.GetSingleResource(objectId);
        }

        public ProjectResourceRegistry GetDefaultServerResource(string resourceTypeName, List<string> objectsNeedSetting)
        {
            // Returns the loaded registry itself, so callers can query several objects from one
            // load.
            ProjectResourceRegistry resourcesForObjects = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceTypeName, DefaultResourcesMode.ServerDefaultResources, objectsNeedSetting);
            return resourcesForObjects;
        }

        public ResourceRef GetDeployedDefaultResourceForObjectId(string resourceTypeName, string objectId)
        {
            // InstalledDefaultSelector maps an object id to a predicate, which
            // GetDeployedDefaultResource then uses to pick the single matching default. Both calls
            // go through Instance, so a test instance set through SetInstanceForTesting takes
            // over.
            var predicateFunc = ResourceManager.Instance.GetResourceType(resourceTypeName).InstalledDefaultSelector;
            return ResourceManager.Instance.GetDeployedDefaultResource(resourceTypeName, predicateFunc(objectId));
        }

        /// <summary>
        /// Runs entirely under the type's registry write lock. The entry must exist, read-only
        /// entries are refused unless deleteReadOnly is true, and the resource must pass the data
        /// manager's deletion check; only then is the entry removed from the registry file and the
        /// handler deletes the data.
        /// </summary>
        public void DeleteResource(string resourceTypeName, GuidWithTimestamp gwt, bool deleteReadOnly)
        {
            ResType resType = GetResType(resourceTypeName);

            using (new WriteLockScope(resType.ResourceRegistry.Lock))
            {
                // GetEntryDirect with true throws if the GUID is not registered, so deleting an
                // unknown resource fails before any change is made.
                ResourceInfo ri = resType.ResourceRegistry.GetEntryDirect(gwt.Guid, true).ResourceInfo;

                if (!deleteReadOnly && ri.IsReadonly)
                    throw new ResourceReadonlyException(
                        gwt.Guid,
                        ExceptionMessageSources.UserHandled,
                        ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Message_ResourceIsReadonly_ActionCanNotBeCompletedWillBeCanceled_ResourceKind_AllResources, "AllResources"));

                // Open the resource temporarily for us to be able to query its open state.
                try
                {
                    // Uses the variant that does not touch the registry lock, because this method
                    // already holds the write lock. A missing data file is swallowed so that the
                    // registration can still be removed.
                    OpenResourceNoRegLock(resourceTypeName, gwt.Guid);
                }
                catch (ResourceMissingException)
                { }

                try
                {
                    // Asked while this method's own temporary open is in place; a false result
                    // leaves both the registry and the data untouched.
                    if (!ResourceDataManager.ValidateDeletion(gwt.Guid))
                        throw new UserException(
                            ExceptionMessageSources.UserHandled,
                            "Message.ResourceOpenCanNotBeDeleted.AllResources");

                    // The registry entry and the registration file go first. If the handler then
                    // fails to delete the data, the resource is already unregistered.
                    UnregisterResource(resourceTypeName, gwt.Guid);
                    resType.ResourceHandler.DeleteResource(ri, deleteReadOnly);
                }
                finally
                {
                    // Closes the temporary open even when the open failed because of a missing
                    // file or the deletion was refused.
                    CloseResource(gwt.Guid);
                }
            }
        }

        // If the resourceInfo.TimeStamp is different from the registered one with the same GUID, 
        //  then we check for time stamp consistency between the two, and throw an OptimisticConcurrencyException if violated.
        public DateTime UpdateResourceProperties(string resourceTypeName, ResourceInfo resourceInfo, bool throwIfRename)
        {
            // Applies the updatable properties of resourceInfo to the registered entry under the
            // write lock. Type, language, timestamp and read-only rules are checked first, the
            // data file is renamed if the handler asks for it, the data's read-only state follows
            // the new flag, and the entry gets a new timestamp, which is returned after the
            // registration file is rewritten.
            ResType resType = GetResType(resourceTypeName);

            if (!resourceInfo.IsNameValid())
                throw new UserException(ExceptionMessageSources.AppHandled, "Resource.InvalidName");

            using (new WriteLockScope(resType.ResourceRegistry.Lock))
            {
                // Throws when the GUID is not registered. All later changes are made to this live
                // registry instance.
                ResourceInfo reggedResourceInfo = resType.ResourceRegistry.GetEntryDirect(resourceInfo.Guid, true).ResourceInfo;
                // At this point we have the domain object that has been registered earlier 
                //  (with the given GUID) but with the Properties set from the resourceInfo.

                if (reggedResourceInfo.GetType() != resourceInfo.GetType())
                    throw new ArgumentException("resourceInfo");

                ResourceInfoWithLang resInfWithLang = reggedResourceInfo as ResourceInfoWithLang;
                // A null language code in the update means no change; any other code must equal
                // the registered one. Example: an entry registered as de accepts an update with
                // null but throws on fr.
                if (resInfWithLang != null && resInfWithLang.LanguageCode != ((ResourceInfoWithLang)resourceInfo).LanguageCode && ((ResourceInfoWithLang)resourceInfo).LanguageCode != null)
                    throw new ArgumentException("The language can not be changed.");

                ResourceInfoWithLangPair resInfWithLangPair = reggedResourceInfo as ResourceInfoWithLangPair;
                if (resInfWithLangPair != null)
                {
                    // For language pairs, both codes must match exactly; unlike the
                    // single-language case, a null code in the update counts as a change and is
                    // rejected.
                    if (resInfWithLangPair.SourceLanguageCode != ((ResourceInfoWithLangPair)resourceInfo).SourceLanguageCode || resInfWithLangPair.TargetLanguageCode != ((ResourceInfoWithLangPair)resourceInfo).TargetLanguageCode)
                        throw new ArgumentException("The source and target language can not be changed.");
                }

                // MinTimeStamp lets a caller skip the concurrency check; any other value is
                // compared with the registered timestamp.
                if (resourceInfo.TimeStamp != TimeStampHelper.MinTimeStamp)
                    TimeStampHelper.ValidateTimeStamp(resourceInfo.TimeStamp, reggedResourceInfo.TimeStamp, ConflictSubject.PropertyChange, false);
                // no need to set the local TimeStamp to resourceInfo.TimeStamp: we override it soon anyway.

                // If the registered object is read only and the properties differ other than the read only state
                //   then we do not allow the operation.
                if (reggedResourceInfo.IsReadonly)
                    if (!resourceInfo.PropsEqualExceptReadonly(reggedResourceInfo))
                        throw new ResourceReadonlyException(
                            reggedResourceInfo.Guid,
                            ExceptionMessageSources.UserHandled,
                            ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Message_ResourceIsReadonly_NamedResourceKindResource_CanNotSaveResourceSettings_AllResources, "AllResources"), resourceInfo.Name);

                // The else below belongs to the inner if, so the rename branch runs only when the
                // handler reports that the data file must be renamed and throwIfRename is false.
                if (resType.ResourceHandler.IsDataFileToBeRenamed(reggedResourceInfo, resourceInfo))
                    if (throwIfRename)
                    {
                        throw new UserException(ExceptionMessageSources.UserHandled, "Message.CanNotRenameLocalResourceBothClientServerRunning");
                    }
                    else
                    {
                        // Opens without the registry lock, because this method already holds the
                        // registry write lock.
                        OpenResourceNoRegLock(resourceTypeName, resourceInfo.Guid);
                        try
                        {
                            // The data info exists because the resource has just been opened; its
                            // write lock keeps readers and savers of the data out during the
                            // rename.
                            ResourceDataInfo resdatInfo = resourceDataManager.GetDataInfo(resourceInfo.Guid);

                            // We need the lock for the internal rename.
                            using (new WriteLockScope(resdatInfo.DataLock))
                            {
                                // The handler renames using the registered info as the old state
                                // and resourceInfo as the new one.
                                resType.ResourceHandler.RenameResource(reggedResourceInfo, resourceInfo);
                                // Currently for StringTable the equivalent of resourceInfo.FileName is not stored in the ResourceInfo
                                //  but in the data file. So we record the new found file name here.
                                reggedResourceInfo.Name = resourceInfo.Name;
                                // The data manager's path is refreshed from the registered info,
                                // so later reads and saves use the renamed file.
                                resdatInfo.Path = reggedResourceInfo.Path;
                            }
                        }
                        finally
                        {
                            CloseResource(resourceInfo.Guid);
                        }
                    }

                // The detected readonly change is done after a possible rename operation to help handlers.
                if (!reggedResourceInfo.IsReadonly && resourceInfo.IsReadonly)
                {
                    // Read-only is switched in the data only when the flag actually changes; equal
                    // flags leave the data alone.
                    resType.ResourceHandler.SetDataReadonly(reggedResourceInfo, true);
                }
                else if (reggedResourceInfo.IsReadonly && !resourceInfo.IsReadonly)
                {
                    resType.ResourceHandler.SetDataReadonly(reggedResourceInfo, false);
                }

                // These are known not to need (de)serialization to cache, as we will not directly store this
                //  registered ResourceInfo instance.
                resourceInfo.CopyUpdatablePropsTo(reggedResourceInfo);
                // Assigned after the property copy, so the entry and the return value both hold
                // the new stamp. A caller that passes this stamp in its next update gets through
                // the timestamp check above.
                reggedResourceInfo.TimeStamp = TimeStampHelper.NewTimeStamp();

                // Still under the write lock, so the file rewrite sees the updated entry and no
                // concurrent registry change.
                SaveRegistrationFile(resType);
                
                return reggedResourceInfo.TimeStamp;
            }
        }

        /// <summary>
        /// Parses the data from the stream before creating anything, so malformed content fails
        /// with nothing registered. After creation the data is saved into the new resource; if the
        /// save fails, the resource is deleted again, read-only or not, and the exception is
        /// rethrown.
        /// </summary>
        public Guid ImportNew(string resourceTypeName, Stream stream, ResourceInfo resourceInfo, bool useGuidInResourceInfo, out IDataWithTimestamp data)
        {
            IResourceHandler handler = GetResType(resourceTypeName).ResourceHandler;

            // Moves the stream past the header element; true makes a missing header throw.
            SetPositionAfterHeaderInStream(stream, true);

            // Here the handler gets true as a third argument, unlike GetDataHelper, which uses the
            // two-argument load.
            data = handler.LoadDataContent(stream, resourceInfo, true);
            // CreateResource writes the GUID back into resourceInfo, so newGuid and
            // resourceInfo.Guid hold the same value below.
            Guid newGuid = CreateResource(resourceTypeName, resourceInfo, useGuidInResourceInfo);

            OpenResource(resourceTypeName, resourceInfo.Guid);
            try
            {
                bool dataChangedByOthers;
                // The out overload does not throw on a timestamp mismatch between the parsed data
                // and the new file.
                SaveLocalData(resourceTypeName, resourceInfo.Guid, data, out dataChangedByOthers);
                CloseResource(resourceInfo.Guid);
            }
            catch (Exception)
            {
                // The data is not valid. We do not need it.
                CloseResource(resourceInfo.Guid);
                // This call created the resource, so deleting it with deleteReadOnly true undoes
                // the import.
                DeleteResource(resourceTypeName, new GuidWithTimestamp(resourceInfo.Guid, resourceInfo.TimeStamp), true);
                throw;
            }

            return newGuid;
        }

        public Guid ImportNew(string resourceTypeName, Stream stream, ResourceInfo resourceInfo, bool useGuidInResourceInfo)
        {
            IDataWithTimestamp data;
            // The parsed data is discarded, for callers that only need the GUID.
            return ImportNew(resourceTypeName, stream, resourceInfo, useGuidInResourceInfo, out data);
        }

        /// <summary>
        /// Reads only the header of an exported file into a new info supplied by the handler. The
        /// stream stays open, positioned after the consumed XML, so callers rewind before
        /// importing. The element order must match what SaveOnExport writes; XML errors become a
        /// user-facing error and other exceptions pass through.
        /// </summary>
        public ResourceInfo GetImportFileHeader(string resourceTypeName, Stream stream, bool readOriginalGuidToo)
        {
            // The lookup goes through Instance, so an unknown type name throws before any reading.
            IResourceHandler resHandler = Instance.GetHandler(resourceTypeName);

            ResourceInfo ret = resHandler.CreateResourceInfo();

            try
            {
                XmlReaderSettings xrs = new XmlReaderSettings();
                // CloseInput false keeps the caller's stream open after the reader is disposed;
                // ImportNewBasedOnFileHeader needs that to rewind and reuse the stream.
                xrs.CloseInput = false;
                xrs.IgnoreComments = true;
                xrs.IgnoreWhitespace = true;

                using (XmlReader xr = XmlReader.Create(stream, xrs))
                {
                    XmlHelper xh = new XmlHelper(xr);

                    xr.MoveToContent();

                    // Only files whose root element is RentaZoResource are accepted, and their
                    // ResourceType must match this handler.
                    if (!xr.IsStartElement("RentaZoResource"))
                        throw new Exception("XML Element RentaZoResource is expected.");

                    string fileResourceType = xh.ReadXmlAttributeAsString("import", "ResourceType");
                    // The type attribute must match the handler's type name exactly; otherwise the
                    // user exception carries the localized names of both types.
                    if (fileResourceType != resHandler.ResourceType.Name)
                    {
                        string msg = ResourceUI.GetMessageRT(ResourceUI.Msgs.ResDialog_FileIsNotWithCompatibleWithResource, "AllResources");
                        msg = string.Format(msg, ResourceUI.GetResourceItemName(fileResourceType), ResourceUI.GetResourceItemName(resHandler.ResourceType.Name));
                        throw new UserException(ExceptionMessageSources.UserHandled, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResDialog_FileIsNotWithCompatibleWithResource, "AllResources"), ResourceUI.GetResourceItemName(fileResourceType), ResourceUI.GetResourceItemName(resHandler.ResourceType.Name));
                    }
                    RentaZoVersion fileVersion = new RentaZoVersion(xh.ReadXmlAttributeAsString("import", "Version"));
                    // Rejects a file whose version fails the type's major-version check, before
                    // any Resource element is read.
                    ValidateImportVersion(fileResourceType, fileVersion);
                    xr.MoveToContent();

                    if (!xr.ReadToFollowing("Resource"))
                        XmlHelper.ThrowIfElementNotFound("import", "Resource");
                    // The Guid element is read even when it is not kept, to move the reader past
                    // it.
                    string guid = xh.ReadXmlElementAsString("import", "Guid");

                    // Without readOriginalGuidToo, the info keeps whatever GUID CreateResourceInfo
                    // gave it.
                    if (readOriginalGuidToo)
                        ret.Guid = new Guid(guid);
                    ret.Name = xh.ReadXmlElementAsString("import", "Name");
                    ret.Description = xh.ReadXmlElementAsString("import", "Description");

                    ResourceInfoWithLang resInfWithLang = ret as ResourceInfoWithLang;
                    ResourceInfoWithLangPair resInfWithLangPair = ret as ResourceInfoWithLangPair;

                    // Language-dependent types read one Language element, language-pair types read
                    // SourceLanguage and then TargetLanguage, and other types read neither.
                    if (resInfWithLang != null)
                    {
                        resInfWithLang.LanguageCode = xh.ReadXmlElementAsString("import", "Language");
                    }
                    else if (resInfWithLangPair != null)
                    {
                        resInfWithLangPair.SourceLanguageCode = xh.ReadXmlElementAsString("import", "SourceLanguage");
                        resInfWithLangPair.TargetLanguageCode = xh.ReadXmlElementAsString("import", "TargetLanguage");
                    }

                    // The handler reads any type-specific header elements that follow.
                    resHandler.LoadExtraRegistrationInfo(xr, ret);
                }

                return ret;
            }
            catch (XmlException e)
            {
                // Only XmlException is mapped here; the parse error's message text is passed
                // along.
                throw new UserException(ExceptionMessageSources.UserHandled, "Message.ResourceCanNotBeImportedHeaderIsCorruptXml.AllResources", e.Message);
            }
        }

        private void ValidateImportVersion(string resourceTypeName, RentaZoVersion versionOfImportFile)
        {
            // Compares the type's data version with the file's version through
            // IsMajorVersionMinimum; a false result refuses the import.
            if (!GetResourceType(resourceTypeName).DataVersion.IsMajorVersionMinimum(versionOfImportFile))
                throw new UserException(ExceptionMessageSources.UserHandled, "Message.ResourceCanNotBeImportedFutureVersion.AllResources");
        }

        /// <summary>
        /// Imports a file as a new resource that keeps the GUID stored in its header. The header is
        /// read once to build the info, then the same stream is rewound and imported from the
        /// start.
        /// </summary>
        public void ImportNewBasedOnFileHeader(string resourceTypeName, string importPath)
        {
            ResourceInfo resourceInfo;

            using (Stream stream = new FileStream(importPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                resourceInfo = GetImportFileHeader(resourceTypeName, stream, true);
                // Reading the header advanced the stream, and ImportNew locates the header itself,
                // so the stream goes back to offset zero.
                stream.Seek(0, SeekOrigin.Begin);
                // true keeps the exported GUID instead of generating a new one.
                ImportNew(resourceTypeName, stream, resourceInfo, true);
            }
        }

        public void OpenResource(string resourceTypeName, Guid resourceGuid)
        {
            // Uses the registry's SafeGetEntry, whereas OpenResourceNoRegLock uses GetEntryDirect
            // for callers that already hold the registry write lock; an unknown GUID throws.
            ResourceInfo resourceInfo = GetResType(resourceTypeName).ResourceRegistry.SafeGetEntry(resourceGuid, true).ResourceInfo;
            resourceDataManager.OpenResource(resourceTypeName, resourceInfo);
        }

        public void OpenResourceForReadAll_DeployedDefaultsOnly(string resourceTypeName, Guid resourceGuid)
        {
            ResourceInfo resourceInfo = GetResType(resourceTypeName).ResourceRegistry.SafeGetEntry(resourceGuid, true).ResourceInfo;
            // Same lookup as OpenResource, but opens through the data manager's read-all path.
            resourceDataManager.OpenResourceForReadAll(resourceTypeName, resourceInfo);
        }

        // We use this for resource deletion when we want to avoid reentrant registry locking.
        // Note: we do not want to call this when the resource is registered or actualy locked.
        public void OpenResourceNoRegLock(string resourceTypeName, Guid resourceGuid)
        {
            // The callers here, DeleteResource and UpdateResourceProperties, hold the registry
            // write lock.
            ResourceInfo resourceInfo = GetResType(resourceTypeName).ResourceRegistry.GetEntryDirect(resourceGuid, true).ResourceInfo;
            resourceDataManager.OpenResource(resourceTypeName, resourceInfo);
        }

        public bool CloseResource(Guid resourceGuid)
        {
            // Closes with a null second argument; GetDataTimeStamp passes the resource's Url in
            // that position instead.
            return resourceDataManager.CloseResource(resourceGuid, null);
        }

        public IDataWithTimestamp GetData(string resourceTypeName, Guid resourceGuid)
        {
            var resType = GetResType(resourceTypeName);
            var resourceHandler = resType.ResourceHandler;

            // The entry is fetched directly, without the registry lock, and an unknown GUID
            // throws. The resource must already be open; GetDataHelper passes a
            // ResourceNotOpenException through unchanged.
            ResourceInfo resourceInfo = resType.ResourceRegistry.GetEntryDirect(resourceGuid, true, true).ResourceInfo;
            return GetDataHelper(resourceTypeName, resourceInfo, resourceHandler, true);
        }

        /// <summary>
        /// Loads the data file through the handler and stamps the result with the data manager's
        /// timestamp. A missing file or folder becomes ResourceMissingException, a resource that is
        /// not open propagates as it is, and every other failure becomes ResourceCorruptException.
        /// </summary>
        public IDataWithTimestamp GetDataHelper(string resourceTypeName, ResourceInfo resourceInfo, IResourceHandler resourceHandler, bool useDataLock)
        {
            Guid resourceGuid = resourceInfo.Guid;

            try
            {
                // Remote resources are looked up by their remote Url; local ones pass null.
                ResourceDataInfo resourceDataInfo = resourceDataManager.GetDataInfo(resourceGuid, resourceInfo.RemoteInfo == null ? null : resourceInfo.RemoteInfo.Url);

                // A using statement over null is allowed, so when useDataLock is false no read
                // lock is taken and nothing is disposed.
                using (ReadLockScope readScope = useDataLock ? new ReadLockScope(resourceDataInfo.DataLock) : null)
                {
                    // An empty path is turned into FileNotFoundException, so it ends in the same
                    // missing-resource handling as a deleted file.
                    if (string.IsNullOrEmpty(resourceDataInfo.Path))
                        throw new FileNotFoundException(); // To avoid working special case...

                    object retObj = null;

                    using (
                        Stream stream = SafeSaveLoadFileStream.CreateForReading(resourceDataInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        retObj = resourceHandler.LoadDataContent(stream, resourceInfo);
                    }

                    // A result of another type fails the cast with InvalidCastException, and a
                    // null result hits the check below; both end as ResourceCorruptException.
                    IDataWithTimestamp ret = (IDataWithTimestamp)retObj;
                    if (ret == null)
                        throw new Exception("All resource handlers shall return a data object implementing IDataWithTimestamp when loading data content from a file.");

                    // The timestamp comes from the data manager, not from the file content, so a
                    // later save compares against the state seen at load time.
                    ret.Timestamp = resourceDataInfo.TimeStamp;

                    return ret;
                }
            }
            catch (ResourceNotOpenException)
            {
                throw;
            }
            catch (FileNotFoundException e)
            {
                // ThrowResourceMissingException always throws, so the throw after it is never
                // reached.
                ThrowResourceMissingException(resourceHandler.ResourceType.Name, resourceInfo, e);
                throw new Exception("we never should get here");
            }
            catch (DirectoryNotFoundException e)
            {
                ThrowResourceMissingException(resourceHandler.ResourceType.Name, resourceInfo, e);
                throw new Exception("we never should get here");
            }
            catch (Exception e)
            {
                // Wraps any other failure and keeps the original as the inner exception.
                throw new ResourceCorruptException(resourceGuid, e,
                    ExceptionMessageSources.UserHandled, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Message_ResourceIsCorrupt_NamedResourceKindResource_CanNotBeLoaded_ForeverLost_AllResources, "AllResources"),
                    ResourceUI.GetResourceItemName(resourceHandler.ResourceType.Name),
                    resourceInfo.Name
                );
            }
        }

        /// <summary>
        /// Opens the resource for read-all under a fixed type name string, returns the data
        /// manager's timestamp for it, and closes it again even on failure.
        /// </summary>
        public DateTime GetDataTimeStamp(ResourceInfo resourceInfo)
        {
            try
            {
                this.resourceDataManager.OpenResourceForReadAll("LQA", resourceInfo);
                var resourceDataInfo = resourceDataManager.GetDataInfo(resourceInfo.Guid, resourceInfo.RemoteInfo == null ? null : resourceInfo.RemoteInfo.Url);
                return resourceDataInfo.TimeStamp;
            }
            finally
            {
                resourceDataManager.CloseResource(resourceInfo.Guid, resourceInfo.Url);
            }
        }

        public DateTime SaveLocalData(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newData)
        {
            bool dataChangedByOthers;
            // Throws an optimistic concurrency exception when someone else saved the data after
            // newData was loaded.
            return SaveLocalData(resourceTypeName, resourceGuid, newData, true, out dataChangedByOthers);
        }

        public DateTime SaveLocalData(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newData, out bool dataChangedByOthers)
        {
            // Saves even when the data changed in the meantime, and reports that through
            // dataChangedByOthers.
            return SaveLocalData(resourceTypeName, resourceGuid, newData, false, out dataChangedByOthers);
        }

        private DateTime SaveLocalData(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newData, bool throwIfDataChangedByOthers, out bool dataChangedByOthers)
        {
            ResType resType = GetResType(resourceTypeName);
                        
            // The resource must already be open, because the data info comes from the data
            // manager.
            ResourceDataInfo dataInfo = this.resourceDataManager.GetDataInfo(resourceGuid);

            // The data write lock covers both the check and the write, so two saves of the same
            // resource cannot both pass the timestamp check against the same old stamp.
            using (new WriteLockScope(dataInfo.DataLock))
            {
                return SaveLocalDataWithTimeStampValidation(resourceGuid, resType.ResourceHandler, dataInfo, newData, throwIfDataChangedByOthers, out dataChangedByOthers);
            }
        }

        /// <summary>
        /// Refuses read-only data files, checks save permission and version, compares timestamps
        /// and then writes. On success, the written file's timestamp is stored into both newData
        /// and dataInfo, so the same caller can save again without a conflict. Example: data loaded
        /// at T1 and saved by someone else at T2; newData.Timestamp T1 against dataInfo's T2 marks
        /// the data as changed by others.
        /// </summary>
        public DateTime SaveLocalDataWithTimeStampValidation(Guid resourceGuid, IResourceHandler resourceHandler, ResourceDataInfo dataInfo, IDataWithTimestamp newData, bool throwIfDataChangedByOthers, out bool dataChangedByOthers)
        {
            // Checks the file attribute on disk, independent of the registry's IsReadonly flag.
            if ((File.GetAttributes(dataInfo.Path) & FileAttributes.ReadOnly) != 0)
                throw new ResourceReadonlyException(
                    resourceGuid,
                    ExceptionMessageSources.UserHandled,
                    ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Message_ResourceIsReadonly_ActionCanNotBeCompletedWillBeCanceled_ResourceKind_AllResources, "AllResources"));
            
            // Outside a server session, every save counts as one by an admin and no client version
            // is known.
            bool currentSessionIsAdmin = true;
            RentaZoVersion currentClientVersion = null;

            // The code treats the process as a server when a session manager exists and has a
            // current session.
            bool isServer = GlobalServiceManager.Instance.BaseServices.ServerSessionManager != null && GlobalServiceManager.Instance.BaseServices.ServerSessionManager.GetCurrentSession() != null;
            if (isServer)
            {
                // This may also be checked by the client side WCF communication (e.g. SaveResource should have
                //  such a check) but we want this check here as SaveResource is not the only way of creating and/or
                //  saving resources: Import and CreateResource are other possible routes that should be checked as well.
                
                // In case of modifying shared resources in their master project we need to check that the user is a server admin
                // or project administrator to be able save the resource. First version only server admins have this permissions.
                currentSessionIsAdmin = GlobalServiceManager.Instance.BaseServices.ServerSessionManager.GetCurrentSession().Principal.IsInRole("admin");

                // The session's client version is passed to the handler, which judges and adjusts
                // data from that client.
                currentClientVersion = GlobalServiceManager.Instance.BaseServices.ServerSessionManager.GetCurrentSession().ClientVersion;
            }


            // We need to cache the current data in memory in some cases. We cache it here rather than in SetRemoteInfo as
            //  the cache may become outdated if other calls are made before the SaveResource - for instsance, an update of the
            //  SaveAction property value checksum of the resource will cause the old SaveActionPropertyValues to be uncached.
            var oldCachedData = dataInfo.CachedData;
            // The handler decides whether the save is allowed, using the new data, the previously
            // cached data, the client version and the admin flag.
            resourceHandler.AssertSaveAllowed(newData, oldCachedData, currentClientVersion, currentSessionIsAdmin);

            // The handler may adjust newData for the client version before it is compared and
            // written.
            resourceHandler.FixResourceDataComingFromOldVersions(newData, dataInfo.CachedData, currentClientVersion);

            // Throwing optimistic concurrency exception means that the data has not been saved.
            dataChangedByOthers = TimeStampHelper.DataChangedByOthers(newData.Timestamp, dataInfo.TimeStamp);
            // With throwIfDataChangedByOthers false, the save goes ahead and overwrites the other
            // change; the caller learns of it only through the out flag.
            if (throwIfDataChangedByOthers && dataChangedByOthers)
                TimeStampHelper.ThrowOptimisticConcurrencyException(ConflictSubject.DataChange, false);

            // Writes the whole file; the new timestamp is then read back from the written file.
            SaveDataHelper(resourceHandler, dataInfo.Path, newData);

            // Use the exact time stamp of the file we have written.
            newData.Timestamp = dataInfo.TimeStamp = ResourceDataManager.GetPersistedDataTimeStampOfResource(dataInfo.Path);

            return dataInfo.TimeStamp;
        }

        /// <summary>
        /// FileMode.Create creates or truncates the file, and FileShare.None keeps others out while
        /// writing. Complete is reached only if the handler finished writing without throwing.
        /// </summary>
        public void SaveDataHelper(IResourceHandler resourceHandler, string dataFilePath, object data)
        {
            using (
                SafeSaveLoadFileStream stream = SafeSaveLoadFileStream.CreateForWriting(dataFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                resourceHandler.SaveDataContent(stream, data);
                stream.Complete();
            }
        }

        /// <summary>
        /// Reads a registration XML file into new infos. For each resource it expects Guid; then,
        /// for non-defaults, an optional Timestamp; then FileName; for non-defaults Name,
        /// Description and the optional RestrictedProjectGuid and MasterResourceGuid; then the
        /// language elements; ReadOnly except for defaults; Published only when includePublished is
        /// true; and finally the handler's extras, in the order SaveResourceInfosToFile writes
        /// them.
        /// </summary>
        public List<ResourceInfo> LoadResourceInfosFromFile(string regFilePath, IResourceHandler resourceHandler, bool isRegForDefaults, bool includePublished)
        {
            List<ResourceInfo> ret = new List<ResourceInfo>();

            // No existence check is made here; a missing file throws from the open, and
            // LoadRegistrationInformation checks for the file before calling.
            using (Stream stream = SafeSaveLoadFileStream.CreateForReading(regFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlReaderSettings xrs = new XmlReaderSettings();
                xrs.CloseInput = false;
                xrs.IgnoreComments = true;
                xrs.IgnoreWhitespace = true;

                using (XmlReader xr = XmlReader.Create(stream, xrs))
                {
                    XmlHelper xh = new XmlHelper(xr);

                    xr.MoveToContent();

                    // A wrong root element, or a type attribute that differs from the handler's
                    // type name, stops the load with an exception.
                    if (!xr.IsStartElement("RentaZoResourceRegistry"))
                        throw new Exception("XML Element RentaZoResourceRegistry is expected.");

                    string fileResourceType = xh.ReadXmlAttributeAsString("registration", "ResourceType");
                    if (fileResourceType != resourceHandler.ResourceType.Name)
                        throw new Exception(string.Format("Inconsistent resource type of registration file {0}", regFilePath));

                    string version = xh.ReadXmlAttributeAsString("registration", "Version");
                    xr.MoveToContent();

                    // A registry without content yields an empty list.
                    if (xr.EOF)
                    {
                        // We return with an empty resource set.

                        return ret;
                    }

                    Guid guid;
                    string fileName;
                    string name = null;
                    string description = null;
                    // The restricted and master GUIDs are set again in each non-default iteration;
                    // for defaults they are never read and stay Empty.
                    Guid restrictedProjectId = Guid.Empty;
                    Guid masterResourceGuid = Guid.Empty;
                    // All entries of one file share one data folder: the defaults folder, or the
                    // type's local client data folder.
                    string directory = isRegForDefaults ? ResourceStorage.GetDataFolderForDefaults(resourceHandler.ResourceType.Name) :
                        ResourceStorage.GetDataFileFolder("local client", resourceHandler.ResourceType.Name);

                    // A root with no Resource element also yields an empty list.
                    if (!xr.ReadToFollowing("Resource"))
                    {
                        // We return with an empty resource set.
                        return ret;
                    }

                    // We loop for the resources in the file.
                    do
                    {
                        guid = new Guid(xh.ReadXmlElementAsString("registration", "Guid"));
                        ResourceInfo resInfo = resourceHandler.CreateResourceInfo();
                        resInfo.Guid = guid;

                        if (!isRegForDefaults)
                        {
                            // A missing Timestamp gets a fresh stamp instead of failing, so files
                            // without the element still load.
                            string timeStampString = xh.ReadXmlElementAsStringOpt("Timestamp");
                            resInfo.TimeStamp = TimeStampHelper.ParseOrNewIfNull(timeStampString);
                        }

                        fileName = xh.ReadXmlElementAsString("registration", "FileName");
                        if (!isRegForDefaults)
                        {
                            // The defaults do not get their name through the registration file
                            // as their name may be localized as per the message table.
                            name = xh.ReadXmlElementAsString("registration", "Name");

                            description = xh.ReadXmlElementAsString("registration", "Description");

                            // In version 8.1.0.0183 we introduced the Restricted resource scope feature, introducing a new XML element into the registry files after the Description element
                            // Use MoveToNextElement so we know whether the file is from a version before or after the 183 build
                            xh.MoveToNextElement();
                            // After the move to the next element, its name decides whether the
                            // optional element is present. If it is not, the reader stays on the
                            // element that follows, such as Language or ReadOnly.
                            if (xr.Name == "RestrictedProjectGuid")
                            {
                                restrictedProjectId = new Guid(xh.ReadXmlElementAsString("registration", "RestrictedProjectGuid"));
                            }
                            else
                            {
                                restrictedProjectId = Guid.Empty;
                            }

                            // In version 8.3 we introduced the master resource scope feature, introducing a new XML element into the registry files after the Description or RestrictedProjectGuid element
                            // Use ReadXmlElementAsString() when we know xml element exists
                            xh.MoveToNextElement();
                            // Same optional-element test, for the master GUID.
                            if (xr.Name == "MasterResourceGuid")
                            {
                                masterResourceGuid = new Guid(xh.ReadXmlElementAsString("registration", "MasterResourceGuid"));
                            }
                            else
                            {
                                masterResourceGuid = Guid.Empty;
                            }
                        }

                        ResourceInfoWithLang resInfWithLang = resInfo as ResourceInfoWithLang;
                        ResourceInfoWithLangPair resInfWithLangPair = resInfo as ResourceInfoWithLangPair;

                        if (resInfWithLang != null)
                        {
                            // Defaults take their name and description from the localized
                            // messages, not from the file.
                            resInfWithLang.LanguageCode = xh.ReadXmlElementAsString("registration", "Language");

                            if (isRegForDefaults)
                            {
                                // The name and description are stored in the relevant resource type module, linked to the resource type
                                //  and tagged with the resource language code.
                                name = ResourceUI.GetNameForDefault();
                                description = ResourceUI.GetDescriptionForDefault();
                            }
                        }
                        else if (resInfWithLangPair != null)
                        {
                            resInfWithLangPair.SourceLanguageCode = xh.ReadXmlElementAsString("registration", "SourceLanguage");
                            resInfWithLangPair.TargetLanguageCode = xh.ReadXmlElementAsString("registration", "TargetLanguage");

                            if (isRegForDefaults)
                            {
                                // The name and description are stored in the relevant resource type module, linked to the resource type
                                //  and tagged with the resource language code.
                                name = ResourceUI.GetNameForDefault();
                                description = ResourceUI.GetDescriptionForDefault();
                            }
                        }
                        else if (isRegForDefaults)
                        {
                            // The name and description are stored in the relevant resource type module, linked to the resource type
                            //  and tagged with the resource language code.
                            name = ResourceUI.GetNameForDefault();
                            description = ResourceUI.GetDescriptionForDefault();
                        }

                        // Defaults are always read-only, and the short-circuit skips reading a
                        // ReadOnly element for them. bool.Parse accepts the True or False text the
                        // writer produces. Likewise, Published is read only when includePublished
                        // is true and is false otherwise, with no element consumed.
                        bool readOnly = isRegForDefaults || bool.Parse(xh.ReadXmlElementAsString("registration", "ReadOnly"));

                        // We check whether the loaded resource is published or not if includePublished is set.
                        bool published = includePublished && bool.Parse(xh.ReadXmlElementAsString("registration", "Published"));

                        resInfo.IsDefault = isRegForDefaults;
                        resInfo.Directory = directory;
                        resInfo.FileName = fileName;
                        resInfo.Name = name;
                        resInfo.Description = description;
                        resInfo.IsReadonly = readOnly;
                        resInfo.IsPublished = published;
                                
                        resInfo.RestrictedProjectId = restrictedProjectId;
                        resInfo.MasterResourceGuid = masterResourceGuid;

                        // The handler reads its own extra elements after the common ones.
                        resourceHandler.LoadExtraRegistrationInfo(xr, resInfo);

                        // After the entry is added, the reader skips to the end of this Resource
                        // element, so any trailing elements left unread are ignored. The loop
                        // continues while the next node is another Resource element.
                        ret.Add(resInfo);

                        // Reach the end of resource element.
                        while (!xr.EOF && (xr.NodeType != XmlNodeType.EndElement || xr.Name != "Resource"))
                            xr.Read();

                        // Go to the next element if there is any.
                        if (!xr.EOF)
                            xr.ReadEndElement();

                    } while ((xr.NodeType == XmlNodeType.Element) && (xr.Name == "Resource"));

                    if (xr.EOF)
                    {
                        // We return with a set of resources.
                        return ret;
                    }

                    // Consumes the closing root element when the loop ended on it.
                    xr.ReadEndElement();
                }
            }

            return ret;
        }

        private void UnregisterResource(string resourceTypeName, Guid resourceGuid)
        {
            // Removes the entry and rewrites the file; the caller holds the registry write lock.
            ResType resType = GetResType(resourceTypeName);

            resType.ResourceRegistry.RemoveEntry(resourceGuid);
            SaveRegistrationFile(resType);
        }

        private void RegisterResource(ResType resType, ResourceInfo resourceInfo)
        {
            // Adds the entry and then rewrites the file; CreateResource calls this under the write
            // lock.
            resType.ResourceRegistry.AddEntry(new ResourceItem(resourceInfo));
            SaveRegistrationFile(resType);
        }

        private static bool RegistrationFileExits(string regFilePath)
        {
            return SafeSaveLoadFileStream.FileExists(regFilePath);
        }

        /// <summary>
        /// Fills a registry from the handler's installed defaults and then, when loadNonDefaults is
        /// true, from the local registration file. Hidden resources go into a separate hidden list.
        /// Duplicate GUIDs in the file are dropped and cause the file to be rewritten from the
        /// registry.
        /// </summary>
        private void LoadRegistrationInformation(ResType resType, bool loadNonDefaults, bool isServer)
        {
            ResourceRegistry regState = resType.ResourceRegistry;
            IResourceHandler resHandler = resType.ResourceHandler;

            if (resHandler.ResourceType.HasDefaultsInstalled)
                resHandler.LoadDefaultResources(regState);

            if (isServer)
            {
                // This visits every registry reached through Instance, not only this type's.
                // During Initialize the default entries of types loaded earlier are therefore
                // marked again, which changes nothing.
                ExecuteActionOnAllResourceInfos_NoServerReg(delegate(ResourceInfo resourceInfo)
                {
                    if (resourceInfo.IsDefault)
                        resourceInfo.IsPublished = true;
                });
            }

            if (loadNonDefaults)
            {
                // The registration file path is built for the type's local client store.
                string regFilePath = ResourceStorage.GetRegistrationFilePath("local client", resHandler.ResourceType.Name);

                if (RegistrationFileExits(regFilePath))
                {
                    bool registryFixNeeded = false;

                    // Loaded with the defaults and published flags off, which matches how
                    // SaveRegistrationFile writes the file.
                    foreach (ResourceInfo ri in LoadResourceInfosFromFile(regFilePath, resHandler, false, false))
                    {
                        try
                        {
                            if (!resHandler.ResourceIsHidden(ri))
                            {
                                regState.AddEntry(new ResourceItem(ri));
                            }
                            else
                            {
                                regState.AddHiddenEntry(new ResourceItem(ri));
                            }
                        }
                        catch (ResouceAlreadyExistsException)
                        {
                            // A GUID already in the registry causes the file to be rewritten. If
                            // the registered entry has a different name, the handler deletes the
                            // duplicate's data, read-only included; a duplicate with the same name
                            // is only left out.
                            Bridarix.Utils.Log.WriteError(string.Format("Duplicated light resource has been found, and then removed. Resource type: {0}, Guid: {1}", ri.Name, ri.Guid));
                            // This situation can happen when the registration file contains duplicated resources. In this case we remove the duplications one by one.
                            registryFixNeeded = true;

                            ResourceItem resourceItem = regState.GetEntryDirect(ri.Guid, false, false);
                            // Delete the resource when the other resource is actually waits in the registry and it is different resource (the name doesn;t match).
                            if (resourceItem != null && resourceItem.ResourceInfo.Name != ri.Name)
                            {
                                resHandler.DeleteResource(ri, true);
                            }
                        }
                    }

                    // Rewriting from the registry drops the duplicate entries from the file.
                    if (registryFixNeeded)
                        SaveResourceInfosToFile(regFilePath, resHandler, regState.GetResourceInfos(true), false, false);
                }
            }
        }

        /// <summary>
        /// Reads the publication file, a serialized list of GUIDs, and sets IsPublished on the
        /// first registry entry found for each GUID; unknown GUIDs are ignored. Without the file
        /// nothing changes, and this method never clears a flag.
        /// </summary>
        private void UpdatePublishedState()
        {
            List<Guid> publishedResList = null;

            string filePath = ResourceStorage.GetPublicationFilePath();
            if (File.Exists(filePath))
            {
                publishedResList = SerializationHelper.DeserializeXML<List<Guid>>(filePath);

                List<ResourceRegistry> resRegs = new List<ResourceRegistry>(Instance.GetResourceRegistries());

                foreach (var resGuid in publishedResList)
                {
                    foreach (var reg in resRegs)
                    {
                        ResourceItem ri = reg.GetEntryDirect(resGuid, false);
                        if (ri != null)
                        {
                            ri.ResourceInfo.IsPublished = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always throws, with the type and the path in the message.
        /// </summary>
        private void ThrowInvalidDefaultResourceFileName(string resourceTypeName, string filePath)
        {
            throw new Exception(string.Format("Invalid default resource filename for resource type {0} : {1}", resourceTypeName, filePath));
        }

        /// <summary>
        /// Writes the type's registry entries to its local client registration file, leaving out
        /// defaults and the Published element. No registry lock is taken here, so callers that
        /// change the registry hold the write lock.
        /// </summary>
        private void SaveRegistrationFile(ResType resType)
        {
            IResourceHandler resHandler = resType.ResourceHandler;
            ResourceRegistry regState = resType.ResourceRegistry;

            string regFilePath = ResourceStorage.GetRegistrationFilePath("local client", resType.ResourceHandler.ResourceType.Name);

            SaveResourceInfosToFile(regFilePath, resHandler, regState.GetResourceInfos(true), false, false);
        }


        // This is called by the UI app to save any remote changes into the client's repository.
        public void SaveRegistrationFile(string resourceTypeName)
        {
            // Goes through Instance, so a test instance answers the lookup.
            ResType resType = Instance.GetResType(resourceTypeName);

            SaveRegistrationFile(resType);
        }

        /// <summary>
        /// Rewrites the whole registration file. Each resource gets Guid, Timestamp in round-trip
        /// format, FileName, Name, Description, the optional RestrictedProjectGuid and
        /// MasterResourceGuid, the language elements, ReadOnly as True or False, the optional
        /// Published, and then the handler's extras; LoadResourceInfosFromFile reads them back in
        /// this order.
        /// </summary>
        public void SaveResourceInfosToFile(string regFilePath, IResourceHandler resourceHandler, IEnumerable<ResourceInfo> resourceInfos, bool includeDefaultInfos, bool includePublishedAttribue)
        {
            using (SafeSaveLoadFileStream stream = SafeSaveLoadFileStream.CreateForWriting(regFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;
                xws.CloseOutput = true;
                xws.Encoding = UTF8Encoding.UTF8;
                xws.OmitXmlDeclaration = true;
                xws.NewLineOnAttributes = false;

                using (XmlWriter wr = XmlWriter.Create(stream, xws))
                {
                    wr.WriteStartElement("RentaZoResourceRegistry");
                    wr.WriteAttributeString("ResourceType", resourceHandler.ResourceType.Name);
                    wr.WriteAttributeString("Version", resourceHandler.RegistryVersion.ToString());

                    foreach (ResourceInfo resourceInfo in resourceInfos)
                    {
                        // Defaults are written only when includeDefaultInfos is true.
                        if (includeDefaultInfos || !resourceInfo.IsDefault)
                        {
                            wr.WriteStartElement("Resource");

                            wr.WriteElementString("Guid", resourceInfo.Guid.ToString());
                            // The round-trip "o" format keeps the DateTime's full precision and
                            // kind, so it can be parsed back.
                            wr.WriteElementString("Timestamp", resourceInfo.TimeStamp.ToString("o"));
                            wr.WriteElementString("FileName", resourceInfo.FileName);
                            wr.WriteElementString("Name", resourceInfo.Name);
                            wr.WriteElementString("Description", resourceInfo.Description);

                            // Restricted resource scoping introduced in version 8.1.0.0183
                            // This registry attribute should only be written out if the resource has a restriction (Restricted != Guid.Empty).
                            //  This is to guarantee that when the client connects to a server that has not been upgraded
                            //  the change is transparent to the client program (the XML file will be unchanged)
                            if (resourceInfo.RestrictedProjectId != Guid.Empty)
                                wr.WriteElementString("RestrictedProjectGuid", resourceInfo.RestrictedProjectId.ToString());

                            // Master Resource Guid introduced in version 8.3 
                            // This registry attribute should only be written out if the resource has a master resource (MasterResourceGuid != Guid.Empty).
                            //  This is to guarantee that when the client connects to a server that has not been upgraded
                            //  the change is transparent to the client program (the XML file will be unchanged)
                            if (resourceInfo.MasterResourceGuid != Guid.Empty)
                                wr.WriteElementString("MasterResourceGuid", resourceInfo.MasterResourceGuid.ToString());

                            ResourceInfoWithLang resInfWithLang = resourceInfo as ResourceInfoWithLang;

                            if (resInfWithLang != null)
                            {
                                wr.WriteElementString("Language", resInfWithLang.LanguageCode);

                            }

                            ResourceInfoWithLangPair resInfWithLangPair = resourceInfo as ResourceInfoWithLangPair;

                            if (resInfWithLangPair != null)
                            {

                                wr.WriteElementString("SourceLanguage", resInfWithLangPair.SourceLanguageCode);
                                wr.WriteElementString("TargetLanguage", resInfWithLangPair.TargetLanguageCode);

                            }

                            wr.WriteElementString("ReadOnly", resourceInfo.IsReadonly.ToString());

                            if (includePublishedAttribue)
                                wr.WriteElementString("Published", resourceInfo.IsPublished.ToString());

                            resourceHandler.SaveExtraRegistrationInfo(wr, resourceInfo, false);

                            wr.WriteEndElement();
                        }
                    }

                    wr.WriteEndElement();
                }

                // Called only after all XML has been written, so a failure while writing skips it.
                stream.Complete();
            }
        }

        /// <summary>
        /// Saves data provided to the method as a new resource.
        /// It allocates a new guid, creates a ResourceInfo object for the new resource and
        /// inserts it into the appropriate ResourceRegistry. Data file for the new resource is also stored.
        /// The method checks the name for conflicts and may assign a new name for it.
        /// Caution: this method may change 'name' parameter to make it unique.
        /// </summary>
        /// <param name="resourceTypeName"></param>
        /// <param name="newData">Data part of the resource to be saved.</param>
        /// <param name="name">Name of the resource. ref parameter as the name may be changed</param>
        /// <param name="description">Description of the resource</param>
        /// <param name="langShortName">Short name of the language the resource is created for (if applicable).</param>
        /// <param name="pars">Extra parameters to be provided to the constructor of the concrete ResourceInfo implementation.</param>
        public void MigrateResource(string resourceTypeName, IDataWithTimestamp newData, ref string name, string description, string langShortName, params object[] pars)
        {
            // The GUID set below is replaced again by CreateResource, which generates a new one on
            // this path.
            ResourceInfo resourceInfo;

            IResourceHandler handler = GetResType(resourceTypeName).ResourceHandler;

            // pars are passed to the handler to build the concrete info.
            resourceInfo = handler.CreateResourceInfo(pars);

            // We will dig down deep and change settings in the resouce here which we could not do via the parameters
            //  of the ResourceInfo constructor earlier because we wanted to use proper overloaded constructors for parameters.
            // Guid must be generated by each instance.
            resourceInfo.Guid = Guid.NewGuid();
            resourceInfo.Description = description;

            ResourceInfoWithLang resInfWithLang = resourceInfo as ResourceInfoWithLang;
            ResourceInfoWithLangPair resInfWithLangPair = resourceInfo as ResourceInfoWithLangPair;

            // Language-dependent types require a non-null language, and language-pair types are
            // not supported and throw.
            if (resInfWithLang != null)
            {
                // We keep the original constructor for languages for compatibility reasons here.
                if (langShortName == null)
                    throw new ArgumentException("Resource type " + resourceTypeName + 
                        " is language dependent and MigrateResource expects a nonnull langShortName parameter.");
                resInfWithLang.LanguageCode = langShortName;
            }
            else if (resInfWithLangPair != null)
            {
                // No support for this at the moment for new resources.
                throw new NotSupportedException("We do not expect the migration of resources that are language pair dependent in the new resfx framework.");
            }

            // No need to overwrite language as langShortName is only provided for language dependent resources.

            BasicResourceFilterInfo resourceFilterInfo = new BasicResourceFilterInfo();
            // Copy the name to ensure the original name to remains untouched.
            string name2 = (string)name.Clone();
            resourceFilterInfo.Name = name2;

            if (Instance.ListResources(resourceTypeName, resourceFilterInfo).Count != 0)
            {
                int counter = 2;
                do
                {
                    // Example: base name Foo with Foo and Foo [2] both taken. Counter 2 still
                    // finds a match, counter 3 finds none, so name becomes Foo [3].
                    resourceFilterInfo.Name = string.Format("{0} [{1}]", name2, counter.ToString());
                    counter++;
                } while (Instance.ListResources(resourceTypeName, resourceFilterInfo).Count != 0);
                name = resourceFilterInfo.Name;
            }
            resourceInfo.Name = name;

            // Name validation, registration and read-only handling happen in CreateResource; the
            // data is then saved into the new file.
            Guid guid = CreateResource(resourceTypeName, resourceInfo);

            OpenResource(resourceTypeName, guid);
            try
            {
                // Ensure that save will not throw with the default formatted timestamps...
                newData.Timestamp = TimeStampHelper.NewTimeStamp();
                bool dataChangedByOthers;
                SaveLocalData(resourceTypeName, guid, newData, out dataChangedByOthers);
            }
            finally
            {
                // Closed in finally, so a failed save does not leave the resource open; the
                // created entry itself is kept.
                CloseResource(guid);
            }
        }

        public void SetPositionAfterHeaderInStream(Stream stream, bool throwIfHeaderNotFound)
        {
            // Delegates with the resource root element name, so import streams skip the header
            // that SaveOnExport writes under that element.
            XmlHelper.SetPositionAfterHeaderInStream(stream, "RentaZoResource", true, throwIfHeaderNotFound);
        }


        /// <summary>
        /// Returns the text that follows the resource header; false means a missing header does not
        /// throw. Null input returns null.
        /// </summary>
        public string SafeGetResourceXmlStringFromString(string resourceString)
        {
            if (resourceString == null)
                return null;

            using (Stream stream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(stream))
            {
                // StreamWriter writes UTF-8 by default and StreamReader reads UTF-8 by default, so
                // the text round-trips through the memory stream.
                writer.Write(resourceString);
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                SetPositionAfterHeaderInStream(stream, false);
                using (StreamReader reader = new StreamReader(stream))
                {
                    resourceString = reader.ReadToEnd();
                }
            }

            return resourceString;
        }

        public ResourceInfo GetResourceInfo(string resourceTypeName, Guid resourceGuid, bool throwIfNotFound)
        {
            // Unknown type names throw. throwIfNotFound chooses between an exception and null for
            // an unknown GUID, and the clone keeps callers from changing registry entries.
            ResourceRegistry resourceRegistry = GetResourceRegistry(resourceTypeName);

            using (new ReadLockScope(resourceRegistry.Lock))
            {
                ResourceItem ei = resourceRegistry.GetEntryDirect(resourceGuid, throwIfNotFound);
                return ei == null ? null : ei.ResourceInfo.Clone();
            }
        }

        // For UI use only, in place of GetResourceInfo with throwIfNotFound=false and resourceInfo !=null checks.
        public ResourceInfo GetResourceInfoNoRegLock(string resourceTypeName, Guid resourceGuid, bool throwIfNotFound)
        {
            // Same as GetResourceInfo, but without the read lock.
            var resourceRegistry = GetResourceRegistry(resourceTypeName);
            var ells = resourceRegistry.GetEntryDirect(resourceGuid, throwIfNotFound);
            if (ells != null)
                return ells.ResourceInfo.Clone();
            else
                return null;
        }

        public IEnumerable<IResourceHandler> GetHandlers()
        {
            // Copies into an array in type-name order. GetResourceRegistries uses the same order,
            // so index i of both results refers to the same type.
            IResourceHandler[] ret = new IResourceHandler[resTypes.Count];

            for (int i = 0; i < resTypes.Count; ++i)
                ret[i] = resTypes.Values[i].ResourceHandler;

            return ret;
        }

        public IEnumerable<ResourceRegistry> GetResourceRegistries()
        {
            ResourceRegistry[] ret = new ResourceRegistry[resTypes.Count];

            for (int i = 0; i < resTypes.Count; ++i)
                ret[i] = resTypes.Values[i].ResourceRegistry;

            return ret;
        }

        public IResourceHandler GetHandler(string resourceTypeName)
        {
            ResType resType;
            // Each lookup throws a plain Exception naming the missing type; the three lookups
            // differ only in their message and in the part they return.
            if (!resTypes.TryGetValue(resourceTypeName, out resType))
                throw new Exception(string.Format("No resource handler exists for resource type name '{0}'.", resourceTypeName));

            return resType.ResourceHandler;
        }

        public ResourceRegistry GetResourceRegistry(string resourceTypeName)
        {
            ResType resType;
            if (!resTypes.TryGetValue(resourceTypeName, out resType))
                throw new Exception(string.Format("No resource registry exists for resource type name '{0}'.", resourceTypeName));

            return resType.ResourceRegistry;
        }

        public ResourceTypeInfo GetResourceType(string resourceTypeName)
        {
            // Resolved through Instance, so a test instance answers.
            return Instance.GetHandler(resourceTypeName).ResourceType;
        }

        public ResType GetResType(string resourceTypeName)
        {
            ResType res;
            if (!resTypes.TryGetValue(resourceTypeName, out res))
                throw new Exception(string.Format("No resource type exists for resource type name '{0}'.", resourceTypeName));

            return res;
        }

        public List<ResourceInfo> ApplyFilterOnList(List<ResourceInfo> dataList, ResourceFilterInfo filterInfo)
        {
            // A null filter returns a copy of the list, not the same list object.
            if(filterInfo==null)
                return new List<ResourceInfo>(dataList);

            List<ResourceInfo> lret = new List<ResourceInfo>();
            foreach (ResourceInfo resourceInfo in dataList)
                if (MatchedFiltering(resourceInfo, filterInfo))
                    lret.Add(resourceInfo);

            return lret;
        }

        public bool MatchedFiltering(ResourceInfo resourceInfo, ResourceFilterInfo filterInfo)
        {
            // A null filter matches everything.
            return filterInfo == null || filterInfo.IsMatch(resourceInfo);
        }

        public void ThrowResourceAlreadyExists(string resourceTypeName, ResourceInfo resourceInfo)
        {
            // Using a message format that exists verbatim in all languages.
            string message = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Message_ResourceAlreadyExists_NamedResourceKindResourceWithGuid_AlreadyExists_AllResources, resourceTypeName);
            var exception = new ResouceAlreadyExistsException(ExceptionMessageSources.UserHandled, message);

            throw exception;
        }

        /// <summary>
        /// Runs the action on every entry of every registry without taking any registry lock.
        /// </summary>
        public void ExecuteActionOnAllResourceInfos_NoServerReg(Action<ResourceInfo> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            foreach (ResourceRegistry resourceRegistry in Instance.GetResourceRegistries())
            {
                foreach (ResourceInfo resourceInfo in resourceRegistry.GetResourceInfos(false))
                {
                    action(resourceInfo);
                }
            }
        }

        /// <summary>
        /// Under the read lock, the action receives each GUID with its live entry, or null when the
        /// GUID is not registered, in list order.
        /// </summary>
        public void ExecuteActionOnResourceInfos_NoServerReg(string resourceTypeName, IList<Guid> resourceGuids,
            Action<Guid, ResourceInfo> action)
        {
            if (resourceGuids == null)
                throw new ArgumentNullException("resourceGuids");
            if (action == null)
                throw new ArgumentNullException("action");
            
            ResourceRegistry resourceRegistry = GetResType(resourceTypeName).ResourceRegistry;

            using (new ReadLockScope(resourceRegistry.Lock))
            {
                foreach (Guid guid in resourceGuids)
                {
                    var ri = resourceRegistry.GetEntryDirect(guid, false);
                    action(guid, ri == null ? null : ri.ResourceInfo);
                }
            }
        }

        public void SaveResourceDataToStream(string resourceTypeName, object data, Stream stream)
        {
            IResourceHandler handler = Instance.GetHandler(resourceTypeName);
            // Writes the raw data content only, with no header.
            handler.SaveDataContent(stream, data);
        }

        /// <summary>
        /// Writes an export: an XML header with the type and data version, then a Resource element
        /// with Guid, FileName, Name, Description, the language elements and the handler's extras,
        /// a line break, and then the data content. CloseOutput false keeps the stream open for the
        /// content appended after the header.
        /// </summary>
        public void SaveOnExport(string resourceTypeName, ResourceInfo resourceInfo, IResourceHandler resourceHandler, object data, Stream stream)
        {
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;
            xws.CloseOutput = false;
            xws.Encoding = Encoding.UTF8;
            xws.OmitXmlDeclaration = true;
            xws.NewLineOnAttributes = false;

            using (XmlWriter wr = XmlWriter.Create(stream, xws))
            {
                wr.WriteStartElement("RentaZoResource");
                wr.WriteAttributeString("ResourceType", resourceHandler.ResourceType.Name);
                // ToStringNoBuild leaves out the build part; on import, GetImportFileHeader checks
                // this version against the type's data version.
                wr.WriteAttributeString("Version", Instance.GetResourceType(resourceTypeName).DataVersion.ToStringNoBuild());

                wr.WriteStartElement("Resource");

                wr.WriteElementString("Guid", resourceInfo.Guid.ToString());
                wr.WriteElementString("FileName", resourceInfo.FileName);
                wr.WriteElementString("Name", resourceInfo.Name);
                wr.WriteElementString("Description", resourceInfo.Description);

                ResourceInfoWithLang resInfWithLang = resourceInfo as ResourceInfoWithLang;

                if (resInfWithLang != null)
                {
                    wr.WriteElementString("Language", resInfWithLang.LanguageCode);
                }

                ResourceInfoWithLangPair resInfWithLangPair = resourceInfo as ResourceInfoWithLangPair;

                if (resInfWithLangPair != null)
                {
                    wr.WriteElementString("SourceLanguage", resInfWithLangPair.SourceLanguageCode);
                    wr.WriteElementString("TargetLanguage", resInfWithLangPair.TargetLanguageCode);
                }

                resourceHandler.SaveExtraRegistrationInfo(wr, resourceInfo, true);

                wr.WriteEndElement();
                wr.WriteEndElement();
                // Separates the header from the content that follows.
                wr.WriteWhitespace("\r\n");
            }

            string tempfile;
            // The content goes to a temporary file first and is then copied into the stream as
            // UTF-8 text.
            using (TempPathHelper.GetTempFileForScope(out tempfile, null, null))
            {
                using (FileStream tempTabForContent = new FileStream(tempfile, FileMode.Create, FileAccess.Write))
                {
                    // The handler's save receives true as a third argument here, unlike
                    // SaveDataHelper's two-argument save.
                    resourceHandler.SaveDataContent(tempTabForContent, data, true);
                }
                using (StreamReader reader = new StreamReader(tempfile))
                {
                    // Reading the whole file is ok since we only handle smaller files.
                    byte[] buff = Encoding.UTF8.GetBytes(reader.ReadToEnd());
                    stream.Write(buff, 0, buff.Length);
                }
            }
        }

        /// <summary>
        /// Always throws; the message arguments are the localized type name and the resource name.
        /// </summary>
        public void ThrowResourceMissingException(string resourceTypeName, ResourceInfo resourceInfo, Exception innerException)
        {
            throw new ResourceMissingException(resourceInfo.Guid, resourceInfo.Name,
                innerException, ExceptionMessageSources.UserHandled, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.Message_ResourceKind_ResourceFileIsNotFoundTheResourceIsRemovedFromYourDirectory_AllResources, "AllResources"),
                new string[] {
                    ResourceUI.GetResourceItemName(resourceTypeName),
                    resourceInfo.Name
                }
            );
        }

        /// <summary>
        /// Resets a new info to a non-default, unpublished, local, ready state with a default
        /// last-operation result.
        /// </summary>
        private static void CleanupNewResourceInfo(ResourceInfo newResourceInfo)
        {
            newResourceInfo.IsPublished = false;
            newResourceInfo.RemoteInfo = null;
            newResourceInfo.OperationState = OperationState.Ready;
            newResourceInfo.LastOperationResult = ResourceInfo.CreateDefaultLastOperationResultInfo();
            newResourceInfo.IsDefault = false;
        }
    }
}
