/*
 * Keeps a per-process registry of opened resources, keyed by resource Guid plus an optional
 * location Url, with a reference count, an optional named system lock and a lazily loaded data
 * cache for each entry. openResource creates an entry on first open or bumps its count, and
 * CloseResource lowers the count, frees the lock and drops the entry when the count reaches zero.
 * The GetDataInfo lookups and the cached-data methods only work on resources that are currently
 * open; otherwise getDataInfo throws ResourceNotOpenException. The dictionary is guarded by
 * locking on itself, while each entry's cached data is guarded by that entry's own DataLock
 * reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.IO;

using RentaZo.Common;
using Bridarix.Utils.Threading;
using RentaZo.Common.Interfaces;
using Bridarix.Utils;
using RentaZo.Activator.Common;

namespace RentaZo.Common.ResFx
{
    public class ResourceDataManager
    {
        /// <summary>
        /// Source name passed to every verbose log entry written by the cache methods.
        /// </summary>
        const string sourceForLog = "Resource data manager";

		/// <summary>
		/// Open resources by key; every read and write of this dictionary happens inside
		/// lock(dataInfos), which is also the object used as the lock.
		/// </summary>
		private readonly Dictionary<ResourceDataKey, ResourceDataInfo> dataInfos = new Dictionary<ResourceDataKey, ResourceDataInfo>();

        /// <summary>
        /// Dictionary key combining a resource Guid with a normalized Url, where a null Url stands
        /// for the local client.
        /// </summary>
        private class ResourceDataKey : IEquatable<ResourceDataKey>
        {
            public readonly Guid Guid;
            public readonly string Url;

            public ResourceDataKey(Guid guid, string url)
            {
                // A null Url, an empty Url and the literal "local client" all normalize to null,
                // so these three forms address the same entry.
                this.Guid = guid;
                //local client
                if (string.IsNullOrEmpty(url) || url == "local client")
                    this.Url = null;
                else
                    this.Url = url;
            }


            /// <summary>
            /// Builds the name of the named system lock used to keep a resource open exclusively
            /// across processes.
            /// </summary>
            public string GetLockName()
            {
                // Local resources lock on the Guid text alone, so every process that opens the
                // same local Guid contends for one lock.
                if (this.Url == null)
                    return this.Guid.ToString();
                else
                {
                    if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser)
                    {
                        // In multi-user deployment the current Windows user's SID is appended, so
                        // different users opening the same remote resource get separate locks
                        // while one user's processes still share one.
                        string sid = WindowsIdentity.GetCurrent().User.Value;
                        return this.Guid.ToString() + this.Url + "-" + sid;
                    }
                    return this.Guid.ToString() + this.Url;
                }
            }

            /// <summary>
            /// Hash is built from the same fields Equals compares, so equal keys always hash
            /// equally; a null Url contributes nothing.
            /// </summary>
            public override int GetHashCode()
            {
                if (this.Url == null)
                    return this.Guid.GetHashCode();
                return this.Guid.GetHashCode() ^ this.Url.GetHashCode();
            }

            public bool Equals(ResourceDataKey other)
            {
                // object.Equals is used for Url so two null (local) Urls compare equal.
                return this.Guid.Equals(other.Guid) && object.Equals(this.Url, other.Url);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return base.Equals(obj);

                ResourceDataKey rk = obj as ResourceDataKey;
                if (rk == null)
                    throw new InvalidCastException("The 'obj' argument is not a ResourceDataKey object.");

                return this.Equals(rk);
            }
        }


		/// <summary>
		/// Default resources are opened without the cross-process named lock; all others take it.
		/// </summary>
		public void OpenResource(string resourceTypeName, ResourceInfo resourceInfo)
        {
            this.openResource(resourceTypeName, resourceInfo, !resourceInfo.IsDefault);
        }
        
        /// <summary>
        /// Opens for reading only, so no named lock is ever taken and other processes are not
        /// excluded.
        /// </summary>
        public void OpenResourceForReadAll(string resourceTypeName, ResourceInfo resourceInfo)
        {
            this.openResource(resourceTypeName, resourceInfo, false);
        }

        /// <summary>
        /// Opens a resource or adds a reference to it; the whole operation runs under the
        /// dictionary lock, so two threads opening the same key are serialized and only one creates
        /// the entry.
        /// </summary>
        public void openResource(string resourceTypeName, ResourceInfo resourceInfo, bool useMutexLock)
        {
            lock (this.dataInfos)
            {
                ResourceDataKey dataInfosKey = new ResourceDataKey(resourceInfo.Guid, resourceInfo.Url);
                ResourceDataInfo dataInfo;

                // Already open in this process: only the count rises, so the file check and lock
                // acquisition below run just once per key.
                if (this.dataInfos.TryGetValue(dataInfosKey, out dataInfo)) //then the actual resource is opened before us
                {
                    IResourceOpenInfo openedInfo = dataInfo;
                    openedInfo.IncOpenCount();
                    return;
                }

                #region Resource does not opened yet:

                // The data file must exist only for local or my-computer locations; remote
                // resources skip this check.
                if (resourceInfo.Url == null || Defines.IsMyComputerUrl(resourceInfo.Url))
                {
					if (String.IsNullOrEmpty( resourceInfo.Path ) || !SafeSaveLoadFileStream.FileExists( resourceInfo.Path ))
						ResourceManager.Instance.ThrowResourceMissingException( resourceTypeName, resourceInfo,
							new FileNotFoundException( "Resource data file not found.", resourceInfo.Path ) );
                }

                // The lock name and the localized description are worked out before the try block;
                // the description is formatted with the resource name.
                string lockName = dataInfosKey.GetLockName();
                string description = ResourceUI.GetMessageRT( ResourceUI.Msgs._20_S_is_open, resourceTypeName );
                description = String.Format( description, resourceInfo.Name );

                try
                {
                    NamedSystemLock fileLock = null;
                    // When useMutexLock is false fileLock stays null, and CloseResource then has
                    // no lock to free.
                    if(useMutexLock)
                        fileLock = NamedSystemLock.AcquireLock( lockName, String.Format( RentaZoResourceManager.Instance.GetResFxString(
                            ResourceUI.GetMessageIdRT(ResourceUI.Msgs._20_S_is_open, resourceTypeName), null ), resourceInfo.Name ));
                    
                    // The initial timestamp is the data file's last-write time in UTC, or
                    // TimeStampHelper.MinTimeStamp when the file does not exist.
                    dataInfo = new ResourceDataInfo(fileLock, GetPersistedDataTimeStampOfResource(resourceInfo.Path));
                    dataInfo.Path = resourceInfo.Path;

                    IResourceOpenInfo openInfo = dataInfo;
                    // A new entry starts with a single increment, so a matching single
                    // CloseResource removes it.
                    openInfo.IncOpenCount();

                    logLock(resourceInfo, true);
                }
                catch (ExclusionException)
                {
                    // When the named lock is held elsewhere the failure is logged and rethrown,
                    // and the Add below is skipped, so no entry is registered.
                    logLock(resourceInfo, false);

                    throw;                        
                }

                this.dataInfos.Add(dataInfosKey, dataInfo);

                #endregion
            }
        }

        /// <summary>
        /// Returns true when the key is not open or this call closed it completely, and false when
        /// other opens remain; for example after two opens the first close returns false and the
        /// second returns true.
        /// </summary>
        public bool CloseResource(Guid resourceGuid, string url)
        {
            ResourceDataKey dataInfosKey = new ResourceDataKey(resourceGuid, url);

            ResourceDataInfo dataInfo;

            lock (this.dataInfos)
            {
                if (!this.dataInfos.TryGetValue(dataInfosKey, out dataInfo))
                    return true;
                IResourceOpenInfo openInfo = dataInfo;
                openInfo.DecOpenCount();

                if (openInfo.IsOpenCountZero())
                {
                    // The named lock is freed only on the last close, before the entry is removed.
                    if (openInfo.OpenLock != null)
                        openInfo.OpenLock.FreeLock();
                    this.dataInfos.Remove(dataInfosKey);
                    return true;
                }
            }

            return false;
        }

        public void CloseAllOpenResources()
        {
            // The keys are copied first because CloseResource removes entries, and removing from a
            // dictionary while enumerating it would throw. The copy is made inside the dictionary
            // lock.
            ResourceDataKey[] keys;
            lock (this.dataInfos)
            {
                keys = new ResourceDataKey[this.dataInfos.Count];
                this.dataInfos.Keys.CopyTo(keys, 0);
            }
            // Each key is closed once, so an entry opened three times drops to a count of two and
            // stays registered.
            for (int i = 0; i < keys.Length; i++)
                    this.CloseResource(keys[i].Guid, keys[i].Url);
        }

        /// <summary>
        /// Gets the datainfo of a resource guid.
        /// </summary>
        /// <param name="resourceGuid"></param>
        /// <returns></returns>
        public ResourceDataInfo GetDataInfo(Guid resourceGuid)
        {
            // A null Url means the local-client entry is looked up.
            ResourceDataInfo res;
            ResourceDataKey dataInfosKey = new ResourceDataKey(resourceGuid, null) ;
            lock (this.dataInfos)
            {
                res = this.getDataInfo(dataInfosKey);
            }
            return res;
        }

        /// <summary>
        /// Gets the datainfo of a resource guid and its timeStamp.
        /// </summary>
        /// <param name="resourceGuid"></param>
        /// <returns></returns>
        public ResourceDataInfo GetDataInfoAndTimeStamp(Guid resourceGuid, out DateTime timeStamp)
        {
            // Uses a null Url, so only the local-client entry is consulted.
            return this.GetDataInfoAndTimeStamp(resourceGuid, null, out timeStamp);
        }

        /// <summary>
        /// Gets the datainfo of a resource guid and a given url.
        /// </summary>
        /// <param name="resourceGuid"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public ResourceDataInfo GetDataInfo(Guid resourceGuid, string url)
        {
            ResourceDataKey dataInfosKey = new ResourceDataKey(resourceGuid, url);
            lock (this.dataInfos)
            {
                return this.getDataInfo(dataInfosKey);
            }
        }

        /// <summary>
        /// Gets the datainfo of a resource guid and a timeStamp for the given url.
        /// </summary>
        /// <param name="resourceGuid"></param>
        /// <param name="url"></param>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public ResourceDataInfo GetDataInfoAndTimeStamp(Guid resourceGuid, string url, out DateTime timeStamp)
        {
            // Entry and timestamp are read inside the same dictionary lock, so they belong
            // together.
            ResourceDataInfo res;
            ResourceDataKey dataInfosKey = new ResourceDataKey(resourceGuid, url);
            lock (this.dataInfos)
            {
                res = this.getDataInfo(dataInfosKey);
                timeStamp = res.TimeStamp;
            }
            return res;
        }

        /// <summary>
        /// Hands off to GetCachedDataDirect2 and returns its result as object.
        /// </summary>
        public object GetCachedData_HoldLock(string resourceTypeName, Guid resourceGuid)
        {
            return this.GetCachedDataDirect2( resourceTypeName, resourceGuid );
        }

        /// <summary>
        /// Hands off to GetCachedDataDirect and returns its result as object.
        /// </summary>
        public object GetCachedData_ReleaseLock(string resourceTypeName, Guid resourceGuid)
        {
            return this.GetCachedDataDirect( resourceTypeName, resourceGuid );

        }

        /// <summary>
        /// Gets the data from cache if it is already cached. If not it will be loaded into the data cache.
        /// </summary>
        /// <param name="resourceTypeName"></param>
        /// <param name="resourceGuid"></param>
        /// <returns></returns>
        public IDataWithTimestamp GetCachedDataDirect2(string resourceTypeName, Guid resourceGuid)
        {
            // Only the local-client entry is used; the call throws ResourceNotOpenException when
            // the resource is not open.
            ResourceDataInfo dataInfo = this.GetDataInfo(resourceGuid, null);
            ResourceManager.ResType resType;
            ResourceInfo resourceInfo;
            // Fast path under the shared read lock, so concurrent readers of already cached data
            // do not block each other.
            using (new ReadLockScope(dataInfo.DataLock))
            {
                if (dataInfo.CachedData != null)
                {
                    if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                        Log.WriteVerbose(String.Format("GetCachedDataDirect: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "true"), sourceForLog, String.Empty);
                    // The cached object's Timestamp is refreshed from the entry on every hit,
                    // because a save may have changed the entry's timestamp.
                    dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                    return dataInfo.CachedData;
                }
            }
            // The resource type and registry entry are resolved outside the write lock, so the
            // exclusive section holds only the load.
            resType = ResourceManager.Instance.GetResType(resourceTypeName);
            resourceInfo = resType.ResourceRegistry.SafeGetEntry(resourceGuid,true).ResourceInfo;
            using (new WriteLockScope(dataInfo.DataLock))
            {
                // Checked again under the write lock because another thread may have loaded the
                // data between releasing the read lock and taking the write lock; "true*" in the
                // log marks this case.
                if (dataInfo.CachedData != null)
                {
                    if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                        Log.WriteVerbose(String.Format("GetCachedDataDirect: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "true*"), sourceForLog, String.Empty);
                    dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                    return dataInfo.CachedData;
                }

                if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                    Log.WriteVerbose(String.Format("GetCachedDataDirect: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "false"), sourceForLog, String.Empty);
                // Loads the data through ResourceManager.GetDataHelper with its final argument
                // false and stores it as the entry's cache.
                dataInfo.CachedData = ResourceManager.Instance.GetDataHelper(resourceTypeName, resourceInfo, resType.ResourceHandler, false);
                dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                // Data of a published entry is flagged as living on the server side when the
                // loaded object supports change sets.
                if (dataInfo.IsPublished)
                {
                    ISupportChangeSet supportsChangeSet = dataInfo.CachedData as ISupportChangeSet;
                    if (supportsChangeSet != null) supportsChangeSet.DataIsOnServerSide = true;
                }

                return dataInfo.CachedData;
            }
        }

        /// <summary>
        /// Gets the data from cache if it is already cached. If not it will be loaded into the data cache.
        /// </summary>
        /// <param name="resourceTypeName"></param>
        /// <param name="resourceGuid"></param>
        /// <returns></returns>
        public IDataWithTimestamp GetCachedDataDirect(string resourceTypeName, Guid resourceGuid)
        {
            // Same read-check, resolve, write-check and load sequence as GetCachedDataDirect2, on
            // the local-client entry.
            ResourceDataInfo dataInfo = this.GetDataInfo(resourceGuid, null);
            ResourceManager.ResType resType;
            ResourceInfo resourceInfo;
            using (new ReadLockScope(dataInfo.DataLock))
            {
                if (dataInfo.CachedData != null)
                {
                    if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                        Log.WriteVerbose(String.Format("GetCachedDataDirect: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "true"), sourceForLog, String.Empty);
                    dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                    return dataInfo.CachedData;
                }
            }
            resType = ResourceManager.Instance.GetResType(resourceTypeName);
            resourceInfo = resType.ResourceRegistry.SafeGetEntry(resourceGuid, true).ResourceInfo;
            using (new WriteLockScope(dataInfo.DataLock))
            {
                if (dataInfo.CachedData != null)
                {
                    if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                        Log.WriteVerbose(String.Format("GetCachedDataDirect: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "true*"), sourceForLog, String.Empty);
                    dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                    return dataInfo.CachedData;
                }

                if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                    Log.WriteVerbose(String.Format("GetCachedDataDirect: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "false"), sourceForLog, String.Empty);
                dataInfo.CachedData = ResourceManager.Instance.GetDataHelper(resourceTypeName, resourceInfo, resType.ResourceHandler, false);
                dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                if (dataInfo.IsPublished)
                {
                    ISupportChangeSet supportsChangeSet = dataInfo.CachedData as ISupportChangeSet;
                    if (supportsChangeSet != null) supportsChangeSet.DataIsOnServerSide = true;
                }

                return dataInfo.CachedData;
            }
        }

        /// <summary>
        /// Gets the cached data of a resource. If the resource is not loaded (in read-only mode): it is loaded.
        /// </summary>
        /// <param name="resourceTypeName"></param>
        /// <param name="resourceInfo"></param>
        /// <param name="dataInfo"></param>
        /// <param name="resourceHandler"></param>
        /// <returns></returns>
        public IDataWithTimestamp GetCachedDataNoLock(string resourceTypeName, ResourceInfo resourceInfo, ResourceDataInfo dataInfo, IResourceHandler resourceHandler)
        {
            // Takes no lock of any kind; the caller must already hold whatever guards dataInfo,
            // unlike the Direct variants which take DataLock themselves.
            Guid resourceGuid = resourceInfo.Guid;

            // A cached value is returned as is, with its Timestamp updated from the entry.
            if (dataInfo.CachedData != null)
            {
                if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                    Log.WriteVerbose(String.Format("GetCachedDataNoLock: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "true"), sourceForLog, String.Empty);
                dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
                return dataInfo.CachedData;
            }

            if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                Log.WriteVerbose(String.Format("GetCachedDataNoLock: {0} {1} IsServedFromCache:{2}", resourceTypeName, resourceGuid, "false"), sourceForLog, String.Empty);
            // Loads through the handler passed in by the caller rather than one looked up by type
            // name.
            dataInfo.CachedData = ResourceManager.Instance.GetDataHelper(resourceTypeName, resourceInfo, resourceHandler, false);
            dataInfo.CachedData.Timestamp = dataInfo.TimeStamp;
            if (dataInfo.IsPublished)
            {
                ISupportChangeSet supportsChangeSet = dataInfo.CachedData as ISupportChangeSet;
                if (supportsChangeSet != null) supportsChangeSet.DataIsOnServerSide = true;
            }

            return dataInfo.CachedData;
        }

        // if newTimeStamp conflicts with the actual timestamp, throws an optimistic concurrency exception
        public DateTime SaveCachedData(string resourceTypeName, Guid resourceGuid, IDataWithTimestamp newDataWithTimestamp)
        {
            DateTime actualDataTimeStamp;
            // Reads the current timestamp of the local-client entry; the resource must be open or
            // ResourceNotOpenException is thrown.
            ResourceDataInfo dataInfo = this.GetDataInfoAndTimeStamp(resourceGuid, out actualDataTimeStamp);
            // A caller timestamp equal to TimeStampHelper.MinTimeStamp turns timestamp checking
            // off, both here and in the save call below.
            bool checkTimeStamp = newDataWithTimestamp.Timestamp != TimeStampHelper.MinTimeStamp;

            // Conflict when stored data is newer than the caller's copy: stored 10:05 with
            // incoming 10:00 throws, while equal timestamps pass.
            if (checkTimeStamp && actualDataTimeStamp > newDataWithTimestamp.Timestamp)
            {
                TimeStampHelper.ThrowOptimisticConcurrencyException(ConflictSubject.Resource, false);
            }

            IResourceHandler resourceHandler = ResourceManager.Instance.GetHandler(resourceTypeName);

            // Writing to disk and replacing the cache happen together under the entry's write
            // lock, so readers see either the old data and timestamp or the new pair.
            using (new WriteLockScope(dataInfo.DataLock))
            {
                bool dataChangedByOthers;
				DateTime timeStamp = ResourceManager.Instance.SaveLocalDataWithTimeStampValidation(resourceGuid, resourceHandler,
					dataInfo, newDataWithTimestamp, checkTimeStamp, out dataChangedByOthers);

                // The saved object itself becomes the cached data, and the timestamp returned by
                // the save becomes the entry's timestamp and the method's result.
                dataInfo.CachedData = newDataWithTimestamp;
                dataInfo.TimeStamp = timeStamp;
                return timeStamp;
            }
        }

        /// <summary>
        /// Saves cachedData and validates timestamp
        /// </summary>
        public void SaveDataAndUpdateInCache
            ( Guid resourceGuid, IResourceHandler resourceHandler, ResourceDataInfo dataInfo,
            IDataWithTimestamp newDataWithTimestamp, out bool dataChangedByOthers )
        {
            // Always saves with timestamp validation turned on and reports through
            // dataChangedByOthers whether the stored data had changed.
            DateTime timeStamp = ResourceManager.Instance.SaveLocalDataWithTimeStampValidation(resourceGuid, resourceHandler,
					dataInfo, newDataWithTimestamp, true, out dataChangedByOthers);
        }

        /// <summary>
        /// Gets the persisted data timestamp of a resource (associated with dataFilePath).
        /// If the file does not exist: return TimeStampHelper.MinTimeStamp. 
        /// </summary>
        /// <param name="dataFilePath"></param>
        /// <returns></returns>
        public static DateTime GetPersistedDataTimeStampOfResource(string dataFilePath)
        {
            // A missing file, or a null path since File.Exists returns false for it, yields
            // TimeStampHelper.MinTimeStamp.
            if (!File.Exists(dataFilePath))
            {
                return TimeStampHelper.MinTimeStamp;
            }

            // The file's last-write time in UTC serves as the data timestamp, so other writers of
            // the file change it too.
            DateTime result = File.GetLastWriteTimeUtc(dataFilePath);

            return result;
        }

        public static void SetPersistedDataTimeStampOfResource(string dataFilePath, DateTime timeStamp)
        {
            // Sets the file's last-write time so that GetPersistedDataTimeStampOfResource later
            // returns this timestamp.
            File.SetLastWriteTimeUtc(dataFilePath, timeStamp);
        }
        

        /// <summary>
        /// Checks whether the resource with the given guid and url is opened at most once.
        /// If the resource is not open, returns true.
        /// </summary>
        /// <param name="resourceGuid"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool ValidateDeletion(Guid resourceGuid, string url = null)
        {
            ResourceDataKey dataInfosKey = new ResourceDataKey(resourceGuid, url);
            lock (this.dataInfos)
            {
                ResourceDataInfo dataInfo;
                if (this.dataInfos.TryGetValue(dataInfosKey, out dataInfo))
                {
                    IResourceOpenInfo openInfo = dataInfo;
                    // A count of one is allowed, so the caller's own open does not block deletion
                    // while any second open does.
                    return openInfo.OpenCount <= 1;
                }
                return true;
            }
        }

        /// <summary>
        /// Writes the lock outcome only when verbose tracing is on, using the resource's Guid and
        /// short description.
        /// </summary>
        private static void logLock(IIdentifiableWithDescription identifiable, bool isSuccess)
        {
            if (Log.TraceLevel >= System.Diagnostics.TraceLevel.Verbose)
                Log.WriteVerbose(
                    String.Format("{0} resource open lock: Guid: {1} Description: {2}",
                        isSuccess ? "Successfully acquired " : "Failed to acquire ",
                        identifiable.Guid, identifiable.GetShortDescription() ));
        }

        /// <summary>
        /// Must be called while holding lock(dataInfos); throws ResourceNotOpenException for a key
        /// that is not registered.
        /// </summary>
        private ResourceDataInfo getDataInfo(ResourceDataKey resourceDataKey)
        {
            ResourceDataInfo dataInfo;
            if (!this.dataInfos.TryGetValue(resourceDataKey, out dataInfo))
                throw new ResourceNotOpenException(ExceptionMessageSources.Kmm, ResourceUI.GetMessageIdRT(ResourceUI.Msgs._25_S_not_open, "AllResources"), null);
            return dataInfo;
        }
    }

    [Serializable]
    public abstract class ResourceFilterInfo
    {
        /// <summary>
        /// Derived filters decide whether a given ResourceInfo matches.
        /// </summary>
        public abstract bool IsMatch(ResourceInfo resourceInfo);
    }

}
