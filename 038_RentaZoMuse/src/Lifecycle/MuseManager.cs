/*
 * Manages the lifetime of Muse resources stored as subfolders of one storage directory: creating,
 * importing, renaming, updating, deleting, loading and exclusively locking them. MuseRegistry
 * keeps the list of known muses and persists it in a registry file in that directory. The manager
 * is a lazily built singleton whose constructor reads the static MuseStorageDirectory, so
 * InitInstance must set it before Instance or EnsureCreatedAsync is first used. Loaded muses are
 * held by the heavy-resource lifecycle manager rather than here, so delete, rename and exclusive
 * lock first try to dispose a loaded instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Async;
using RentaZo.Common.PerformanceCounters;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx.Heavy.Manager;
using RentaZo.Utils.Zip;
using RentaZo.Muse.Common;

namespace RentaZo.Muse.Lifecycle
{
    public class MuseManager : HrManagerBase<MuseManager.MuseRegistry, MuseInfo, MuseCreateInfo, MuseUpdateInfo>, ISupportMuseRefresh
    {
        public static string MuseStorageDirectory;
        private static LazyEx<MuseManager> _instance = new LazyEx<MuseManager>(() => new MuseManager(), LazyThreadSafetyMode.ExecutionAndPublication);

        protected override HeavyResourceTypes ResourceType => HeavyResourceTypes.Muse;

        public static MuseManager Instance => _instance.Value;

        /// <summary>
        /// Only sets the static path, rejecting null or empty values. Call it before the first use
        /// of Instance, since the registry is created from this path at that point.
        /// </summary>
        public static void InitInstance(string museStorageDirectory)
        {
            if (string.IsNullOrEmpty(museStorageDirectory))
                throw new ArgumentNullException(nameof(museStorageDirectory));
            MuseStorageDirectory = museStorageDirectory;
        }

        /// <summary>
        /// Changes only the path used for new and imported muses; the registry keeps its own base
        /// directory until ChangeDirectory updates both.
        /// </summary>
        public static void ChangeBaseDirectory(string museStorageDirectory)
        {
            if (string.IsNullOrEmpty(museStorageDirectory))
                throw new ArgumentNullException(nameof(museStorageDirectory));
            MuseStorageDirectory = museStorageDirectory;
        }

        public static Task EnsureCreatedAsync() =>
            _instance.EnsureCreatedSafeAsync();

        private MuseManager()
            : base(new MuseRegistry(MuseStorageDirectory))
        {
        }

        /// <summary>
        /// Rebuilds the registry from the folders on disk and saves it.
        /// </summary>
        void ISupportMuseRefresh.RefreshRegisteredMuses()
        {
            registry.Refresh();
        }

        #region Exceptions

        public static void ThrowAlreadyExists()
        {
            string msgId = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceAlreadyExist, "Muse");
            throw new ResouceAlreadyExistsException(ExceptionMessageSources.LocalResource, msgId);
        }

        public static void ThrowResourceNotFound(Guid resourceGuid)
        {
            throw new ResourceNotFoundException(resourceGuid, ExceptionMessageSources.LocalResource, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceNotFound, "Muse"), resourceGuid.ToString());
        }

        public static void ThrowResourceCorruptException(Guid resourceGuid)
        {
            throw new ResourceCorruptException(resourceGuid, null, ExceptionMessageSources.LocalResource,
                ResourceUI.GetMessageIdRT(ResourceUI.Msgs.General_ResourceCorrupt, "AllResources"), ResourceUI.GetResourceItemName("Muse"), resourceGuid.ToString());
        }

        public static void ThrowExclusionException()
        {
            throw new MuseExclusionException(ResourceUI.GetMessageRT(ResourceUI.Msgs.CannotDeleteExclusive, "Muse"));
        }

        #endregion

        protected override MuseInfo getInfoFromEngineImpl(Guid resourceGuid, string resourceDir, bool throwIfNotFound)
        {
            // Reads the info from the muse's folder and passes the caller's throwIfNotFound flag
            // on.
            return Muse.GetInfo(resourceDir, throwIfNotFound);
        }

        protected override MuseInfo getInfoFromLoadedResourceImpl(Guid resourceGuid)
        {
            // We don't hold a loaded resource in memory.
            return null;
        }

        /// <summary>
        /// The folder is the storage directory plus the new name. The info is read back from it
        /// with throwing enabled, so a create that left no readable info fails here.
        /// </summary>
        protected override MuseInfo createNewImpl(MuseCreateInfo createInfo)
        {
            createInfo.Directory = Path.Combine(MuseStorageDirectory, createInfo.Name);
            Muse.Create(createInfo);
            return Muse.GetInfo(createInfo.Directory, true);
        }

        /// <summary>
        /// Deletion goes ahead only when any loaded instance could be disposed and unregistered;
        /// otherwise the exclusion exception is thrown before any files are touched.
        /// </summary>
        protected override void deleteImpl(Guid resourceGuid, string resourceDir)
        {
            bool disposed;
            GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(resourceGuid, HeavyResourceTypes.Muse, out disposed);
            if (!disposed)
                ThrowExclusionException();

            Muse.Delete(resourceGuid, resourceDir);
        }

        protected override void updateInfoImpl(string resourceDir, MuseUpdateInfo updateInfo)
        {
            var info = Muse.GetInfo(resourceDir, true);
            // string.Equals compares ordinally and case-sensitively, so a change of case alone
            // counts as a rename.
            var isRenamed = !string.Equals(updateInfo.Name, info.Name);
            if (isRenamed)
            {
                // The muse is unloaded before its folder is renamed. The info is read again
                // afterwards so that the update below uses the new directory.
                TryToUnloadMuse(info.Guid);
                // This method renews the registry.
                RenameResource(info.Guid, updateInfo.Name);
                info = GetInfo(info.Guid, true);
            }

            Muse.UpdateInfo(info.Directory, updateInfo);
        }

        protected override void renameResourceImpl(Guid resourceGuid, string resourceDir, string newName)
        {
            Muse.Rename(resourceDir, newName);
        }

        /// <summary>
        /// No counters are reported for muses, and the notification below has nothing to do.
        /// </summary>
        protected override PerformanceCounterInfoCollection getPerformanceCounters(MuseInfo resourceInfo)
        {
            return new PerformanceCounterInfoCollection();
        }

        protected override void notifyPerformanceCounterManager(Guid resourceGuid, PerformanceCounterInfoCollection performanceCounters)
        {
        }

        /// <summary>
        /// Returns the instance held by the lifecycle manager, registering a loader on first
        /// request. The loader gives null for an unknown GUID, or when loading the folder raises
        /// MuseException.
        /// </summary>
        public Muse GetMuse(Guid museGuid)
        {
            return (Muse)HrLifecycleManager.Instance.GetLoadedResource_RegisterIfNotRegistered(museGuid, g =>
            {
                var info = GetInfo(g, false);
                if (info == null)
                    return null;

                try
                {
                    return new Muse(info.Directory);
                }
                catch (MuseException)
                {
                    return null;
                }
            }, ResourceOwnershipLevel.None, ResourceDisposalConditions.ConditionForHeavyResources, HeavyResourceTypes.Muse, LifecycleManagedResourceTag.None, null);
        }

        public bool TryToUnloadMuse(Guid museGuid)
        {
            bool disposed;
            GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(museGuid, HeavyResourceTypes.Muse, out disposed);
            return disposed;
        }

        /// <summary>
        /// Imports a zipped muse in these steps: extract it into a temporary folder that is
        /// discarded at the end of the scope, check it, move it into the storage directory under a
        /// free name, rename it to that name, then add it to the registry and save.
        /// </summary>
        public void ImportNewMuse(string filePath)
        {
            string tempFolder;
            using (TempPathHelper.GetTempFolderForScope(out tempFolder))
            {
                ZipIOHelper.ExtractFile(filePath, tempFolder);

                var info = Muse.GetInfo(tempFolder, false);
                // A package without readable muse info is rejected before anything is written to
                // storage.
                if (info == null)
                    throw new MuseException(RentaZoResourceManager.Instance.GetString("Muse.Import.InvalidPackage"));

                var existingMuse = GetInfo(info.Guid, false);
                // A muse with the same GUID that is already registered blocks the import, whatever
                // its name.
                if (existingMuse != null)
                    ThrowAlreadyExists();

                var museStorageDirectory = MuseStorageDirectory;
                int i = 1;
                var museName = info.Name;
                // Name clashes get a counter appended to the original name: with Glossary taken,
                // Glossary1 is tried, then Glossary2, and so on.
                while (Directory.Exists(Path.Combine(museStorageDirectory, museName)))
                {
                    museName = $"{info.Name}{i++}"; // An existing muse with the same name might exist, or was not able to renew the existing registry -> try to get a free alternative name by adding the next serial number.
                }

                var targetDirectory = Path.Combine(museStorageDirectory, museName);
                // The name comes from the package, so the resolved target is checked to lie under
                // the storage directory before anything is created there.
                if (!isInsideDirectory(museStorageDirectory, targetDirectory))
                    throw new MuseException(RentaZoResourceManager.Instance.GetString("Muse.Import.InvalidPackage"));
                Directory.CreateDirectory(targetDirectory);
                tempFolder.MoveDirectoryRetry(targetDirectory);

                // The stored name is set to the chosen folder name, which can differ from the
                // package's name, and this updated info is what gets registered.
                info = Muse.ChangeName(museName, targetDirectory);

                registry.AddNew(info);
                registry.SaveRegistry();
            }
        }

        /// <summary>
        /// Both paths are made absolute, and the base gets exactly one trailing separator. With
        /// base C:\Muses, C:\Muses\A passes, C:\MusesOther\A fails and C:\Muses itself fails. The
        /// comparison ignores case.
        /// </summary>
        private static bool isInsideDirectory(string baseDir, string path)
        {
            var fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fails unless the muse exists, the exclusive lock is obtained and the loaded instance can
        /// be unloaded. When unloading fails, the lock taken here is released before the exception
        /// propagates. On success the lock stays held until ReleaseExclusive.
        /// </summary>
        public void LockExclusive(Guid museGuid)
        {
            bool exclusivePortionLocked = false;
            try
            {
                var info = Instance.GetInfo(museGuid, true);

                if (!ResourceExclusiveLocker.TryLockResource(museGuid))
                    throw new MuseExclusionException(museGuid.ToString());

                // Set only after the lock is taken, so a failure in GetInfo or TryLockResource
                // never unlocks a lock held elsewhere.
                exclusivePortionLocked = true;

                if (!Instance.TryToUnloadMuse(museGuid))
                    throw new MuseExclusionException(museGuid.ToString());
            }
            catch
            {
                if (exclusivePortionLocked)
                {
                    ResourceExclusiveLocker.UnlockResource(museGuid);
                }
                throw;
            }
        }

        public void ReleaseExclusive(Guid museGuid)
        {
            ResourceExclusiveLocker.UnlockResource(museGuid);
        }

        public void Register(MuseInfo info)
        {
            // Clears any leftover lifecycle entry in deleted state for this GUID before the info
            // is added and the registry file is rewritten.
            HrLifecycleManager.Instance.UnregisterResourceIfInDeletedState(info.Guid);

            registry.AddNew(info);

            registry.SaveRegistry();
        }

        public void Unregister(Guid museGuid)
        {
            // Unregistering follows the same pattern as Register: clear the deleted-state entry,
            // change the list, then rewrite the file.
            HrLifecycleManager.Instance.UnregisterResourceIfInDeletedState(museGuid);

            registry.Remove(museGuid);
            registry.SaveRegistry();
        }

        public void ReloadRegistry()
        {
            registry.InitCollection();
        }

        /// <summary>
        /// The muses' folders have been moved into newPath: each muse records its directory there
        /// under its own name, and new muses and the registry then use newPath, the registry
        /// rebuilt from it.
        /// </summary>
        public void ChangeDirectory(string newPath)
        {
            // The list is read while the registry still points at the old base. The statics and
            // registry are switched only after every muse has been updated. The final Refresh
            // rescans newPath and writes the registry file there.
            var info = registry.GetResourceList();
            foreach (var mem in info)
            {
                var newMuseDir = Path.Combine(newPath, mem.Name);
                Muse.ChangeDirectory(newMuseDir);
            }

            ChangeBaseDirectory(newPath);
            registry.ChangeBaseDirectory(newPath);
            registry.Refresh();
        }

        #region Registry

        public class MuseRegistry : HrRegistryBase<MuseInfo>
        {
            const string sourceForLog = nameof(MuseRegistry);

            public const string RegistryFileName = "Muse-Registry.dat";
            private readonly object syncRoot = new object();

            public MuseRegistry(string resourceBaseDir)
                : base(resourceBaseDir)
            {
            }

            public void ChangeBaseDirectory(string resourceBaseDir)
            {
                ResourceBaseDir = resourceBaseDir;
            }

            /// <summary>
            /// Replaces the whole collection with what is found on disk, under the write lock with
            /// a 15000 timeout. It then saves outside that lock; SaveRegistry takes its own lock.
            /// </summary>
            public void Refresh()
            {
                using (new WriteLockScope(collectionLock, 15000))
                {
                    var scannedResources = rescanDirectory();
                    InfoCollection.Clear();
                    foreach (var item in scannedResources)
                        InfoCollection.Add(new HrInfoWithValidity<MuseInfo>(item));
                }

                SaveRegistry();
            }

            /// <summary>
            /// Reads each subfolder of the base directory. Folders whose info cannot be read are
            /// logged and skipped, and when two folders carry the same GUID, the one listed first
            /// is kept. A missing base directory yields an empty list.
            /// </summary>
            private IEnumerable<MuseInfo> rescanDirectory()
            {
                if (!Directory.Exists(ResourceBaseDir))
                    return new List<MuseInfo>();

                var result = new List<MuseInfo>();
                foreach (var dir in Directory.GetDirectories(ResourceBaseDir))
                {
                    // Set only after GetInfo succeeds, so the ArgumentException raised for a GUID
                    // already in the list is reported as a duplicate rather than as an unreadable
                    // directory.
                    bool infoAcquired = false;
                    try
                    {
                        var info = Muse.GetInfo(dir, true);
                        infoAcquired = true;
                        if (result.Any(r => r.Guid == info.Guid))
                            throw new ArgumentException(info.Guid.ToString());
                        result.Add(info);
                    }
                    catch (Exception ex)
                    {
                        if (infoAcquired && ex is ArgumentException)
                        {
                            ExceptionHandler.Instance.ProcessException(ex, "A Muse with the same GUID is already registered (e.g. it is possible if a directory of a Muse is copy-pasted and then renamed) " + dir,
                                sourceForLog, Log.NullArgument, true);
                        }
                        else if (!ResourceDirectoryNameLimit.PathFits(dir, HeavyResourceTypes.Muse))
                            Log.WriteError("The Muse information object could not be read from directory: " + dir, ex, sourceForLog, null);
                        else
                            ExceptionHandler.Instance.ProcessException(ex, "The Muse information object could not be read from directory: " + dir,
                                sourceForLog, Log.NullArgument, false);

                        // ignore resources that can't be loaded but continue
                    }
                }

                return result;
            }

            public override void SaveRegistry()
            {
                // syncRoot keeps concurrent saves from writing the file at the same time, and
                // FileMode.Create replaces any earlier file. The layout is the serialization flags
                // followed by the array of infos.
                lock (syncRoot)
                {
                    string fileName = Path.Combine(ResourceBaseDir, RegistryFileName);
                    if (!Directory.Exists(ResourceBaseDir))
                        Directory.CreateDirectory(ResourceBaseDir);

                    using (var stream = SafeSaveLoadFileStream.CreateForWriting(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        var helper = new ByteBufferWithStream(stream, ByteBufferWithStream.Mode.Write);
                        var serializationHelper = new CompactSerializationHelper(helper, false, false);
                        serializationHelper.SaveFlags();
                        helper.CompactSaveArray(GetResourceList().ToList(), false);
                        stream.Complete();
                    }
                }
            }

            /// <summary>
            /// Loads the saved infos. A missing file raises FileNotFoundException, and a skip
            /// region flagged in the data is passed over after the array is read.
            /// </summary>
            private IEnumerable<MuseInfo> loadRegistry()
            {
                string fileName = Path.Combine(ResourceBaseDir, RegistryFileName);

                if (!SafeSaveLoadFileStream.FileExists(fileName))
                    throw new FileNotFoundException(fileName);
                var results = new List<MuseInfo>();

                using (var stream = SafeSaveLoadFileStream.CreateForReading(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    ByteBufferWithStream buffer = new ByteBufferWithStream(stream, ByteBufferWithStream.Mode.Read);
                    var serializationHelper = new CompactSerializationHelper(buffer);

                    results.AddRange(buffer.CreateAndCompactLoadArray(false, b => new MuseInfo(b, null)));

                    if (serializationHelper.GetSkipBytes())
                    {
                        serializationHelper.SkipToEndOfSkipRegion();
                    }
                }

                return results;
            }

            /// <summary>
            /// Leaves the collection empty when the base directory is missing. Otherwise it uses
            /// the registry file when one exists and rescans the folders only when it does not; the
            /// rescan result is not saved here.
            /// </summary>
            protected override void InitInfoCollection()
            {
                Log.WriteInfo("Begin initializing MuseRegistry info collection.", sourceForLog, null);

                if (!Directory.Exists(ResourceBaseDir))
                    return;

                IEnumerable<MuseInfo> loadedInfos;
                string fileName = Path.Combine(ResourceBaseDir, RegistryFileName);

                if (SafeSaveLoadFileStream.FileExists(fileName))
                    loadedInfos = loadRegistry();
                else
                    loadedInfos = rescanDirectory();

                foreach (var info in loadedInfos)
                    InfoCollection.Add(new HrInfoWithValidity<MuseInfo>(info));

                Log.WriteInfo("Finished initializing MuseRegistry info collection.", sourceForLog, null);
            }

            #region Override exceptions

            /// <summary>
            /// Each override forwards to the manager's static throw helpers, so the registry and
            /// the manager raise the same exceptions.
            /// </summary>
            public override void ThrowResourceAllreadyExistsException()
            {
                MuseManager.ThrowAlreadyExists();
            }

            public override void ThrowResourceNotFoundException(Guid resourceGuid)
            {
                MuseManager.ThrowResourceNotFound(resourceGuid);
            }

            public override void ThrowResourceCorruptException(Guid resourceGuid)
            {
                MuseManager.ThrowResourceCorruptException(resourceGuid);
            }

            #endregion
        }
        #endregion
    }
}
