using System;
using System.Collections.Generic;

namespace RentaZo.Common.ResFx.Heavy
{
    public static class ResourceExclusiveLocker
    {
        /// <summary>
        /// Set of locked resource guids. The set itself is the monitor for every method, so the
        /// check and update happen together under one lock.
        /// </summary>
        private static readonly HashSet<Guid> guidsOfResourcesLocked = new HashSet<Guid>();

        /// <summary>Gets exclusive lock on a given heavy resource.</summary>
        /// <returns>true if lock is obtained successfully, false otherwise.</returns>
        public static bool TryLockResource(Guid resGuid)
        {
            lock (guidsOfResourcesLocked)
            {
                // Add returns false when the guid is already present, so a second attempt fails
                // instead of nesting. Locks are not counted and are not tied to an owner.
                bool lockObtained = guidsOfResourcesLocked.Add(resGuid);
                return lockObtained;
            }
        }

        /// <summary>Checks whether the resource has been locked by another party.</summary>
        /// <returns>true if the resource is locked, false otherwise.</returns>
        public static bool IsLocked(Guid resGuid)
        {
            lock (guidsOfResourcesLocked)
            {
                return guidsOfResourcesLocked.Contains(resGuid);
            }
        }

        /// <summary>Releases lock on a given heavy resource.</summary>
        public static void UnlockResource(Guid resGuid)
        {
            lock (guidsOfResourcesLocked)
            {
                // Removing a guid that was never locked does nothing.
                guidsOfResourcesLocked.Remove(resGuid);
            }
        }
    }
}
