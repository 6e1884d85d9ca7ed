using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Bridarix.Utils;
using System.Threading;
using Bridarix.Utils.Threading;

namespace RentaZo.Security.Server
{
    /// <summary>
    /// Caches user-to-object permissions keyed by user and object. Entries leave the cache four
    /// ways: on expiry when read, by the 15-minute timer once their query time is over 60 minutes
    /// old, by LRU trimming when the count reaches the maximum, and by explicit removal per user or
    /// per object.
    /// </summary>
    public class PermissionCache
    {
        /// <summary>
        /// Key identity is the pair of user and object GUIDs, so two separately built keys with the
        /// same pair find the same entry.
        /// </summary>
        public class CacheKey: IEquatable<CacheKey>
        {
            internal readonly Guid UserSid;
            internal readonly Guid ObjectGuid;

            public CacheKey(Guid userSid, Guid objectGuid)
            {
                UserSid = userSid;
                ObjectGuid = objectGuid;
            }

            /// <summary>
            /// The project a grant holds in (null: a global grant); 237's CachingAuthorizationModule keeps a user's
            /// project grants apart from the global ones by it. Keys built without it are global ones.
            /// </summary>
            internal readonly Guid? ServerProjectGuid;

            public CacheKey(Guid userSid, Guid? serverProjectGuid, Guid objectGuid)
                : this(userSid, objectGuid)
            {
                ServerProjectGuid = serverProjectGuid;
            }

            public override int GetHashCode()
            {
                // The XOR of the two hashes is symmetric, so a key and its swapped pair hash
                // alike. Equality still tells them apart.
                return UserSid.GetHashCode() ^ ObjectGuid.GetHashCode();
            }

            public override string ToString()
            {
                return "userSid: "+UserSid+", objectGuid: " + ObjectGuid;
            }

            #region IEquatable<CacheKey> Members

            public bool Equals(CacheKey other)
            {
                return other != null && UserSid == other.UserSid && ObjectGuid == other.ObjectGuid && ServerProjectGuid == other.ServerProjectGuid;
            }

            #endregion

            public override bool Equals(object obj)
            {
                return this.Equals(obj as CacheKey);
            }
        }

        static readonly TimeSpan maintenanceTimerInterval = TimeSpan.FromMinutes(15);
        static readonly TimeSpan cacheItemMaxLifetime= TimeSpan.FromMinutes(60);

        private const string sourceForLog = "PermissionCache";
       
        private readonly Timer maintenanceTimer;
        private readonly int cacheMaxSize;
        private readonly int cacheDecrementCount;

        readonly ConcurrentDictionary<CacheKey, UserObjectPermission> permissions 
            = new ConcurrentDictionary<CacheKey, UserObjectPermission>();

        //using this to make sure only one thread is deleting LRU items at a time
        NonReentrantExecutor nonReentrantExecutor = new NonReentrantExecutor("PermissionCache.RemoveLRUItemsFromCache");

        public PermissionCache(int permissionCacheSize, int permissionCacheDecrementPercent)
        {
            cacheMaxSize = permissionCacheSize;
            // Integer arithmetic truncates. A size of 10000 at 10 percent removes 1000 items per
            // purge, while a size of 50 at 1 percent removes 0, so trimming then never shrinks the
            // cache.
            cacheDecrementCount = permissionCacheSize * permissionCacheDecrementPercent / 100;

            // The timer first fires one interval after construction and then every interval. It is
            // created here and never disposed in this class.
            maintenanceTimer = new Timer(_ => doMaintenance(),
                null, maintenanceTimerInterval, maintenanceTimerInterval);

            Log.WriteVerbose(string.Format("Permission cache created: permissionCacheSize={0}, permissionCacheDecrementPercent={1}", permissionCacheSize, permissionCacheDecrementPercent));
        }

        public void AddIfNotExists(CacheKey key, UserObjectPermission value)
        {
            if (key == null)
                return;

            if (value == null)
                return;

            // Within AddOrUpdate, a newer query time replaces the stored entry. Otherwise the
            // stored entry is kept and only its access time is bumped, so an older or equal-aged
            // result never overwrites a fresher one.
            permissions.AddOrUpdate(key, value,
                (_key, _currvalue) =>
                { 
                    if (value.QueryTime > _currvalue.QueryTime) 
                    {
                        //refresh!
                        return value;
                    }

                    _currvalue.UpdateLastAccessTime(); //Yes! This value is still valid!

                    return _currvalue; //keep current.
                }
            );

            // The size check runs after every add, including adds that only refreshed an existing
            // entry.
            PurgeIfMaxSizeReached();
        }

        /// <returns>True if value found in internal cache and not expired</returns>
        public bool TryGetValueAndUpdateAccessTimeAndRemoveIfExpired(CacheKey key, out UserObjectPermission perm)
        {
            // Reading also prunes the entry. An expired entry is removed and reported as absent,
            // so the caller re-queries. A null key makes TryGetValue throw.
            if (permissions.TryGetValue(key, out perm))
            {
                //not expired yet?
                if (!perm.IsPermissionExpired)
                {
                    perm.UpdateLastAccessTime(); //no need to remove info from our internal cache
                    return true;
                }

                //remove expired info
                permissions.TryRemove(key, out perm);
                // TryRemove may have filled perm with the expired value, or another thread may
                // have removed it first. perm is reset so callers never see an expired permission.
                perm = null;
                return false;
            }

            perm = null;
            return false;
        }

        public void RemoveObjectPermissions(Guid objectGuid)
        {
            Log.WriteVerbose("PermissionCache.RemoveObjectPermissions: " + objectGuid, sourceForLog, SessionManager.Instance.CurrentUserName);

            // Matching keys are collected first and removed in a second pass. An entry added for
            // this object between the two passes survives.
            List<CacheKey> keysToRemove = new List<CacheKey>();
            
            //iterating over the dictonary requires locking over the whole dictionary, try to refrain from using it 
            foreach (CacheKey key in permissions.Keys)
            {
                if (key.ObjectGuid == objectGuid)
                    keysToRemove.Add(key);
            }

            foreach (var k in keysToRemove)
            {
                UserObjectPermission perm;
                permissions.TryRemove(k, out perm);
            }
        }

        /// <summary>
        /// After calling this method to remove 2000 cache entries now the dictionary is using around 1MB more memory
        /// And this happens even after we call "avDict = null; GC.WaitForPendingFinalizers();" 
        /// http://stackoverflow.com/questions/5121724/does-concurrentdictionarytkey-tvalue-ever-release-memory-to-the-os (2011-aug-24)
        /// </summary>
        /// <param name="userSid"></param>
        public void RemoveUserPermissions(Guid userSid)
        {
            Log.WriteVerbose("PermissionCache.RemoveUserPermissions: " + userSid);
            
            List<CacheKey> keysToRemove = new List<CacheKey>();

            //iterating over the dictonary requires locking over the whole dictionary, try to refrain from using it 
            foreach (var key in permissions.Keys)
            {
                if (key.UserSid == userSid)
                    keysToRemove.Add(key);
            }

            foreach (var k in keysToRemove)
            {
                UserObjectPermission perm;
                permissions.TryRemove(k, out perm);
            }
        }

        public void Clear()
        {
            Log.WriteVerbose("PermissionCache.Clear");
            permissions.Clear();
        }

        public int Count { get { return permissions.Count; } }

        void doMaintenance()
        {
            try
            {
                DateTime now = DateTime.UtcNow;

                //remove items with expired permissions
                RemoveItemsOlderThan(now.AddSeconds( -1.0 * cacheItemMaxLifetime.TotalSeconds ));
            }
            catch (Exception e)
            {
                // Every failure is logged and swallowed. An exception escaping a timer callback
                // would otherwise end the process.
                Log.WriteError("PermissionCache.doMaintenance error", e, sourceForLog, "N/A");
            }
        }

        /// <summary>
        /// http://stackoverflow.com/questions/5871105/concurrentdictionary-remove-by-predicate
        /// </summary>
        void PurgeIfMaxSizeReached()
        {
            // Reaching the size hands trimming to the non-reentrant executor. If a trim is already
            // running, this attempt is skipped and the cache can stay above the limit until a
            // later add.
            if (permissions.Count >= cacheMaxSize)
            {
                //Memory Sawtooth: The following call is now async, purges run one right after another, because cache count keeps overflowing on startup
                nonReentrantExecutor.TryExecute(RemoveLRUItemsFromCache);
            }
        }

        /// <summary>
        /// Purges LRU items. 
        /// Called from PurgeIfMaxSizeReached when cache size overflow occures. (Not recomended to remove big amount of items in one step due to memory sawtooth and fragmentation.)
        /// </summary>
        internal void RemoveLRUItemsFromCache()
        {
            Log.WriteVerbose("PermissionCache.RemoveLRUItemsFromCache", sourceForLog, "N/A");

            // A snapshot is taken so that sorting does not run over a dictionary that other
            // threads keep changing.
            var items = permissions.ToArray(); //The dictionary could be locked momentarily while an item is added or removed from another thread.

            // The least recently accessed entries go first. Entries touched after the snapshot may
            // still be removed, because their access time was read earlier.
            var keysToRemove = items.OrderBy(kvp => kvp.Value.LastAccessTime).Take(cacheDecrementCount);

            foreach (var kvp in keysToRemove)
            {
                UserObjectPermission noPerm;
                var success = permissions.TryRemove(kvp.Key, out noPerm); //we don't need the returned UserObjectPermission
            }
        }

        /// <summary>
        /// Purges items from cache if cache items' (not last) update time is less than the threshold parameter
        /// </summary>
        /// <param name="createDateThreshold"></param>
        internal void RemoveItemsOlderThan(DateTime createDateThreshold)
        {
            Log.WriteVerbose("PermissionCache.removeOlderThan", sourceForLog, "N/A");

            //remove items too old
            foreach (var kvp in permissions) //The dictionary could be locked momentarily while an item is added or removed from another thread.
            {
                // The comparison uses QueryTime, not LastAccessTime, so frequently read entries
                // still age out.
                if (kvp.Value.QueryTime < createDateThreshold) //remove if old enough
                {
                    UserObjectPermission noPerm;
                    permissions.TryRemove(kvp.Key, out noPerm);
                }
            }
        }
    }
}
