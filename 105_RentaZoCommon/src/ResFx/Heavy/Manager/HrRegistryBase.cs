/*
 * Base registry for heavy resources that keeps an in-memory map from GUID to resource info wrapped
 * in HrInfoWithValidity, guarded by a reader-writer lock with a 15-second timeout. Derived classes
 * fill the map in InitInfoCollection. The protected static GetPropList scans a base directory into
 * one info per subdirectory and throws when GUIDs or names repeat. Add, update and remove take the
 * write lock and can check names for uniqueness. Replaced or removed wrappers are invalidated. The
 * NoLock variants serve callers that already hold the lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Threading;
using RentaZo.Common.Resources;

namespace RentaZo.Common.ResFx.Heavy.Manager
{
    public abstract class HrRegistryBase<TInfoType>
        where TInfoType : class, IIdentifiable, ISupportName, IDirectoryBased
    {

        #region // members //
        /// <summary>
        /// InfoCollection has no locking of its own, so every access here goes through
        /// collectionLock, taken either by the method itself or by the caller of a NoLock variant.
        /// </summary>
        protected readonly InfoCollection<HrInfoWithValidity<TInfoType>> InfoCollection = new InfoCollection<HrInfoWithValidity<TInfoType>>();
        public string ResourceBaseDir { get; protected set; }

        /// <summary>
        /// The timeout is in milliseconds and is passed to every lock scope in this class.
        /// </summary>
        protected const int LockTimeout = 15 * 1000; // 15 seconds

        protected readonly ReaderWriterLockSlim collectionLock = new ReaderWriterLockSlim();

        #endregion

        protected HrRegistryBase() { }

        /// <summary>
        /// InitInfoCollection is dispatched to the derived override while still in this base
        /// constructor, so it runs before the derived constructor body has set any of its own
        /// state.
        /// </summary>
        protected HrRegistryBase(string resourceBaseDir)
        {
            ResourceBaseDir = resourceBaseDir;
            InitCollection();
            DumpInfoCollection();
        }

        public void InitCollection()
        {
            // Clearing and reloading happen under one write lock, so readers never see a partly
            // filled collection.
            using (new WriteLockScope(collectionLock, LockTimeout))
            {
                InfoCollection.Clear();
                // Runs while the write lock taken by InitCollection is held.
                InitInfoCollection();
            }
        }

        protected abstract void InitInfoCollection();

        #region AddNew, Update

        public void AddNew(TInfoType info)
        {
            // An empty GUID is rejected before any lock is taken.
            if (info.Guid == Guid.Empty)
                throw new ArgumentException("info.Guid");

            using (new WriteLockScope(collectionLock, LockTimeout))
            {
                // The name check is exact, case-sensitive and scans every entry, so an add costs
                // time linear in the registry size.
                var sameNameExists = InfoCollection.GetAll().Any(item => item.Name == info.Name);
                if (sameNameExists)
                    ThrowResourceAllreadyExistsException();

                // Adding a duplicate GUID makes the dictionary throw ArgumentException; this turns
                // it into the same already-exists error as a duplicate name.
                try
                {
                    InfoCollection.Add(new HrInfoWithValidity<TInfoType>(info));
                }
                catch (ArgumentException)
                {
                    ThrowResourceAllreadyExistsException();
                }
            }
        }

        public void Update(TInfoType info, bool performNameCheck = false)
        {
            Update(info, performNameCheck, true);
        }

        private void Update(TInfoType info, bool performNameCheck, bool lockCollection)
        {
            if (info.Guid == System.Guid.Empty)
                throw new ArgumentException("info.Guid");

            // With lockCollection false the using statement receives null, which C# allows and
            // skips disposing, so the caller must already hold the write lock.
            using (lockCollection ? new WriteLockScope(collectionLock, LockTimeout) : null)
            {
                if (performNameCheck)
                {
                    // HasSameName excludes the entry with the same GUID, so an info that keeps its
                    // own name passes the check.
                    var sameNameExists = InfoCollection.GetAll().Any(item => HasSameName(item.ResourceInfo, info));
                    if (sameNameExists)
                        ThrowResourceAllreadyExistsException();
                }

                // Only an existing GUID is replaced; for an unknown GUID nothing is stored and the
                // call returns silently rather than adding the info.
                var oldInfo = InfoCollection.Update(new HrInfoWithValidity<TInfoType>(info));
                if (oldInfo == null)
                    return;
                // The replaced wrapper is invalidated, while the new wrapper holds the given info.
                oldInfo.Invalidate();
            }
        }

        public void UpdateNoLock(TInfoType info, bool performNameCheck = false)
        {
            Update(info, performNameCheck, false);
        }

        /// <summary>
        /// Read-modify-write under one write lock: the delegate receives the current info and its
        /// result is stored through UpdateNoLock, so no other writer can interleave between read
        /// and store.
        /// </summary>
        public void Update(Guid resourceGuid, Func<TInfoType, TInfoType> updateInfo, bool performNameCheck = false)
        {
            using (new WriteLockScope(collectionLock, LockTimeout))
            {
                // Uses the no-lock read because this method already holds the write lock.
                var oldResourceInfo = GetInfoNoLock(resourceGuid);
                if (oldResourceInfo == null)
                    ThrowResourceNotFoundException(resourceGuid);

                // The delegate runs while the write lock is held.
                var newResourceInfo = updateInfo(oldResourceInfo);
                UpdateNoLock(newResourceInfo, performNameCheck);
            }
        }

        /// <summary>
        /// By default a clash means the same name on a different GUID; derived classes may override
        /// the rule.
        /// </summary>
        protected virtual bool HasSameName(TInfoType a, TInfoType b)
        {
            return a.Name == b.Name && a.Guid != b.Guid;
        }

        public abstract void ThrowResourceAllreadyExistsException();
        #endregion

        #region Remove

        /// <summary>
        /// Like the batch overload, this invalidates the removed entry.
        /// </summary>
        public void Remove(Guid resourceGuid)
        {
            // An unknown GUID returns null from Remove, so the null-conditional skips invalidation
            // and nothing happens.
            using (new WriteLockScope(collectionLock, LockTimeout))
                InfoCollection.Remove(resourceGuid)?.Invalidate();
        }

        public void Remove(IEnumerable<System.Guid> resourceGuids)
        {
            // All removals share one lock acquisition, and GUIDs that are not present are skipped.
            using (new WriteLockScope(collectionLock, LockTimeout))
                foreach (var guid in resourceGuids)
                    InfoCollection.Remove(guid)?.Invalidate();
        }

        #endregion

        public bool ResourceWithNameExists(string resourceName)
        {
            using (new ReadLockScope(collectionLock, LockTimeout))
            {
                // Uses the same exact, case-sensitive comparison as AddNew.
                var sameNameExists = InfoCollection.GetAll().Any(item => item.Name == resourceName);
                return sameNameExists;
            }
        }

        /// <summary>
        /// Returns the wrapper rather than the bare info, or null for an unknown GUID.
        /// </summary>
        public HrInfoWithValidity<TInfoType> GetInfoWithValidity(Guid resourceGuid)
        {
            using (new ReadLockScope(collectionLock, LockTimeout))
            {
                var info = InfoCollection[resourceGuid];
                return info;
            }
        }

        public TInfoType GetInfo(Guid resourceGuid, bool lockCollection = true)
        {
            using (lockCollection ? new ReadLockScope(collectionLock, LockTimeout) : null)
            {
                var infoWithValidity = InfoCollection[resourceGuid];
                TInfoType resourceInfo = infoWithValidity?
                    .ResourceInfo;
                return resourceInfo;
            }
        }

        public TInfoType GetInfoNoLock(Guid resourceGuid)
        {
            return GetInfo(resourceGuid, false);
        }

        /// <summary>
        /// With null, every resource is returned in the collection's enumeration order. With a
        /// list, unknown GUIDs are dropped and a GUID listed twice appears twice.
        /// </summary>
        public TInfoType[] GetResourceList(IEnumerable<Guid> resourceGuids = null)
        {
            using (new ReadLockScope(collectionLock, LockTimeout))
            {
                IList<TInfoType> resources = new List<TInfoType>();

                if (resourceGuids == null)
                {
                    foreach (var resInfo in InfoCollection.GetAll())
                        resources.Add(resInfo.ResourceInfo);
                }
                else
                {
                    foreach (var resourceGuid in resourceGuids)
                    {
                        var infoWithValidity = InfoCollection[resourceGuid];
                        var resInfo = infoWithValidity?.ResourceInfo;
                        if (resInfo != null)
                            resources.Add(resInfo);
                    }
                }

                // The array is built inside the lock, so later changes to the collection do not
                // alter the returned array.
                return resources.ToArray();
            }
        }

        // this function is thread safe
        private void DumpInfoCollection()
        {
            // Takes only the read lock; the constructor calls this after InitCollection has
            // released its write lock.
            using (new ReadLockScope(collectionLock, LockTimeout))
            {
                var builder = new StringBuilder();

                builder.AppendLine(GetType().FullName + " items:");

                foreach (var item in InfoCollection.GetAll())
                    builder.AppendLine("\t" + item.ResourceInfo);

                builder.AppendLine("-------------------------------------------------");

                Log.WriteVerbose(builder.ToString());
            }
        }

        /// <summary>
        /// Each immediate subdirectory of resourceBaseDir becomes one info through getInfoFunc,
        /// keyed by the full directory path, and a missing base directory yields an empty
        /// dictionary. A directory whose info cannot be read is logged and left out, so one broken
        /// resource does not stop the scan. Duplicated GUIDs or names among the infos that were
        /// read are all logged and then raised as a single exception.
        /// </summary>
        protected static IDictionary<string, TInfo> GetPropList<TInfo>(HeavyResourceTypes resType,
            string resourceBaseDir, Func<string, TInfo> getInfoFunc, bool parallelize = false)
            where TInfo : IIdentifiableSupportName
        {
            IDictionary<string, TInfo> allResInfos;
            // ConcurrentDictionary is used when parallel because Parallel.ForEach adds from
            // several threads; its keys are distinct directory paths, so Add does not meet
            // duplicates.
            if (!parallelize)
                allResInfos = new Dictionary<string, TInfo>();
            else
                allResInfos = new ConcurrentDictionary<string, TInfo>();
            if (!Directory.Exists(resourceBaseDir))
                return allResInfos;

            var resTypeStr = HeavyResourceTypeHelper.GetResourceTypeName(resType);
            // The suffix must be ".archived" plus exactly five digits at the end:
            // "tm.archived00042" is skipped, "tm.archived123" is not.
            var archiveRegex = new Regex("\\.archived[0-9]{5}$");
            var skipList = new[] { ".tmslist.rox", ".tmslistv12.rox", "__NGTM" };

            void ProcessDirectory(string dir)
            {
                var dirName = System.IO.Path.GetFileName(dir);
                if (archiveRegex.IsMatch(dirName))
                    return;
                if (skipList.Contains(dirName))
                    return;
                try
                {
                    TInfo resInfo = getInfoFunc(dir);
                    string resDirName = System.IO.Path.GetFileName(dir);
                    // A mismatch between resource name and directory name only produces a warning;
                    // the resource is still registered.
                    if (resInfo.Name != resDirName)
                        Log.WriteWarning(string.Format("The name of the {0} does not match the name of its directory. This can cause confusion. Directory: {1}",
                            resTypeStr, dir));

                    allResInfos.Add(dir, resInfo);
                }
                catch (Exception e)
                {
                    string resInfoErrorMessage = string.Format("The {0} information object could not be acquired for the {0} directory: {1}",
                        resTypeStr, dir);
                    // When the path exceeds the length limit for this resource type, the failure
                    // is only logged as an error; otherwise it goes to the general exception
                    // handler.
                    if (!ResourceDirectoryNameLimit.PathFits(dir, resType))
                        Log.WriteError(resInfoErrorMessage, e, resTypeStr + "Registry");
                    else
                        ExceptionHandler.Instance.ProcessException(e, resInfoErrorMessage, resTypeStr + "Registry", "null", false);
                }
            }

            var resourceDirs = Directory.EnumerateDirectories(resourceBaseDir);
            // The parallel branch enumerates lazily with EnumerateDirectories, the sequential
            // branch uses GetDirectories; both visit the same immediate subdirectories.
            if (parallelize)
            {
                Parallel.ForEach(resourceDirs, dir => ProcessDirectory(dir));
            }
            else
            {
                foreach (var dir in Directory.GetDirectories(resourceBaseDir))
                    ProcessDirectory(dir);
            }

            // The check runs after the scan and covers only the infos that were read successfully;
            // for example, a copied directory renamed to "B" shares its GUID with "A", and both
            // paths appear in one group.
            var sameGuidResources = allResInfos
                .GroupBy(res => res.Value.Guid)
                .Where(g => g.Count() > 1)
                .ToArray();

            if (sameGuidResources.Length > 0)
            {
                var builderSameResGuid = new StringBuilder();
                builderSameResGuid.AppendLine($"The following {resTypeStr} objects have the same GUID (e.g. it is possible if a directory of a {resTypeStr} is copy-pasted and then renamed): ");
                foreach (var group in sameGuidResources)
                {
                    builderSameResGuid.AppendFormat($"\t{resTypeStr} Guid: ");
                    builderSameResGuid.AppendFormat("{0}{1}{0}", '"', group.Key.ToString());
                    builderSameResGuid.AppendFormat($"; {resTypeStr} directories: ");
                    builderSameResGuid.Append(string.Join(",", group
                        .Select(res => "\"" + res.Key + "\"")
                        .ToArray()));
                }
                Log.WriteError(builderSameResGuid.ToString());
            }

            // GroupBy uses default string equality, so names that differ only in letter case are
            // not reported as duplicates.
            var sameNameResources = allResInfos
                .GroupBy(res => res.Value.Name)
                .Where(g => g.Count() > 1)
                .ToArray();

            if (sameNameResources.Length > 0)
            {
                var builderSameResName = new StringBuilder();
                builderSameResName.AppendLine($"The following {resTypeStr} objects have the same Name.");

                foreach (var group in sameNameResources)
                {
                    builderSameResName.AppendFormat($"\t{resTypeStr} Name: ");
                    builderSameResName.AppendFormat("{0}{1}{0}", '"', group.Key);
                    builderSameResName.AppendFormat($"; {resTypeStr} directories: ");
                    builderSameResName.Append(string.Join(",", group
                        .Select(res => "\"" + res.Key + "\"")
                        .ToArray()));
                }

                Log.WriteError(builderSameResName.ToString());
            }

            // Both kinds of clash are logged before this throws, so one failed start reports every
            // conflict at once.
            if (sameGuidResources.Length > 0 || sameNameResources.Length > 0)
                throw new Exception("Server can not be started due to having resources with duplicate GUIDs or names. See previously logged error messages to find out which reasources are causing the problem.");

            return allResInfos;
        }

        protected static IDictionary<string, TInfo> GetPropListParallel<TInfo>(HeavyResourceTypes resType,
            string resourceBaseDir, Func<string, TInfo> getInfoFunc) 
            where TInfo : IIdentifiableSupportName => GetPropList(resType, resourceBaseDir, getInfoFunc, true);

        #region Abstract methods

        public abstract void ThrowResourceNotFoundException(Guid resourceGuid);

        public abstract void ThrowResourceCorruptException(Guid resourceGuid);

        public abstract void SaveRegistry();

        #endregion
    }
}
