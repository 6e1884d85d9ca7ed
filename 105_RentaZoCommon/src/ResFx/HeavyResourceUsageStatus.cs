/*
 * Process-wide singleton that records, per resource Guid, whether that resource is in use. It
 * raises an event after every report so listeners learn of changes.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace RentaZo.Common.ResFx
{
    public class HeavyResourceUsageStatus
    {
        private static HeavyResourceUsageStatus _instance;

        /// <summary>
        /// Holds the last reported state per Guid. Entries are never removed, only overwritten.
        /// </summary>
        private ConcurrentDictionary<Guid, HeavyResourceUsageStatusDescription> _status =
            new ConcurrentDictionary<Guid, HeavyResourceUsageStatusDescription>();
        
        private HeavyResourceUsageStatus()
        {
        }

        public static HeavyResourceUsageStatus Instance
        {
            get
            {
                // Lazy creation without a lock; if two threads race, only the first instance
                // published is kept and both get that one.
                if (_instance == null) Interlocked.CompareExchange(ref _instance, new HeavyResourceUsageStatus(), null);
                return _instance;
            }
        }

        public event ResourceUsageStatusChangedDelegate ResourceUsageStatusChanged;

        /// <summary>
        /// Inserts or overwrites the flag, then fires ResourceUsageStatusChanged even when the
        /// value did not change. For example, reporting true twice raises the event twice.
        /// </summary>
        public void ReportResourceUse(Guid resourceId, bool beingUsed)
        {
            _status.AddOrUpdate(resourceId, 
                id => new HeavyResourceUsageStatusDescription { IsBeingUsed = beingUsed }, 
                (id, rsd) =>
                {
                    // The description is a struct, so the lambda gets a copy. Returning the
                    // altered copy is what stores the new flag.
                    rsd.IsBeingUsed = beingUsed;
                    return rsd;
                });
            ResourceUsageStatusChanged?.Invoke(resourceId, beingUsed);
        }

        /// <summary>
        /// A Guid that was never reported reads as not in use.
        /// </summary>
        public bool QueryResourceUse(Guid resourceId)
        {
            if (!_status.ContainsKey(resourceId)) return false;
            return _status[resourceId].IsBeingUsed;
        }

        private struct HeavyResourceUsageStatusDescription
        {
            public bool IsBeingUsed;
            public void SetStatus(bool status)
            {
                IsBeingUsed = status;
            }
        }
    }
}
