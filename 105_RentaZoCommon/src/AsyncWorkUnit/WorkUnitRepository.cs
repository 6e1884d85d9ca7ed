using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Bridarix.Utils;

namespace RentaZo.Common.AsyncWorkUnit
{
    /// <summary>
    /// Keeps unfinished units in memory and all units in a cache that is refilled from storage on
    /// demand. Changes take the read lock so they can run side by side. Only the cache refill takes
    /// the write lock, so it never sees a change that is only partly applied.
    /// </summary>
    public class WorkUnitRepository
    {
        private readonly ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();

        private readonly IWorkUnitPersistentStorageService storage;        
        private readonly ExpiringCache<WorkUnitCollection> allWorkUnits;
        private readonly WorkUnitCollection activeWorkUnits;
        
        public WorkUnitRepository(IWorkUnitPersistentStorageService storage)
        {
            if (storage == null)
                throw new ArgumentNullException();

            this.storage = storage;
            // Only unfinished units are loaded at start; finished ones are reached through the
            // cache.
            this.activeWorkUnits = new WorkUnitCollection(storage.ListAndFilterWorkUnits(null).Where((w) => w.Status != PersistentWorkUnitMeta.Statuses.Finished));
            // Infinite lifetime, so the cache is rebuilt only after Invalidate.
            this.allWorkUnits = new ExpiringCache<WorkUnitCollection>(Timeout.InfiniteTimeSpan, RefreshWorkUnitCache);
        }
        
        private WorkUnitCollection RefreshWorkUnitCache()
        {
            try
            {
                Log.WriteVerbose($"WorkUnitRepository.RefreshWorkUnitCache: Trying to enter lock in write mode.");
                readerWriterLock.EnterWriteLock();
                Log.WriteVerbose($"WorkUnitRepository.RefreshWorkUnitCache: Entered lock.");

                // This method needs to be executed in the lock, because else the following might happen: 
                // One thread created a new workunit, then tries to add it and gets stuck.
                // Another thread comes here and lists all workunits and caches their value, thus missing the new
                // workunit.
                // When the first thread releases the lock it stores and then adds that same workunit (RegisterNew).

                if (allWorkUnits.TryGetValue(out var workunits))
                {
                    // Another thread may have refilled the cache while this one waited for the
                    // lock.
                    return workunits;
                }

                var storageworkunits = storage.ListAndFilterWorkUnits(null);

                // It is possible that some workunit updates (e.g. setting the status to Active) happen between
                // the time that the current thread fetched the list of workunits from the storage and the time
                // when it actualy enters the critical section. Therefore we need to use the fresher contents of
                // activeWorkUnits when it is possible.

                return new WorkUnitCollection(storageworkunits.Select((persistent) =>
                {
                    if (activeWorkUnits.TryGet(persistent.WorkUnitId, out var active))
                    {
                        return active;
                    }

                    return persistent;
                }));
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
                Log.WriteVerbose($"WorkUnitRepository.RefreshWorkUnitCache: Exited lock.");
            }
        }
        
        public void RegisterNew(PersistentWorkUnitInfo workunit)
        {
            if (workunit == null)
                throw new ArgumentNullException();

            try
            {
                Log.WriteVerbose($"WorkUnitRepository.RegisterNew ({workunit.WorkUnitId}): Trying to enter lock in read mode.");
                readerWriterLock.EnterReadLock();
                Log.WriteVerbose($"WorkUnitRepository.RegisterNew ({workunit.WorkUnitId}): Entered lock.");

                // Storage is written first, so a failing store leaves the in-memory collections
                // unchanged.
                storage.StoreNewWorkUnit(workunit);
                activeWorkUnits.RegisterNew(workunit);
                if (allWorkUnits.TryGetValue(out var workunits))
                {
                    // Need to check in the critical section, because the current cache might will be overwritten
                    // by a different thread before this thread gets here.
                    workunits.RegisterNew(workunit);
                }
            }
            finally
            {
                readerWriterLock.ExitReadLock();
                Log.WriteVerbose($"WorkUnitRepository.RegisterNew ({workunit.WorkUnitId}): Exited lock.");
            }
        }
        
        public bool TryGet(Guid workUnitId, out PersistentWorkUnitInfo wu)
        {
            // Active units are checked first, because they are the freshest and looking them up
            // avoids loading the cache.
            if (activeWorkUnits.TryGet(workUnitId, out wu))
                return true;

            // May cause a full reload from storage when the cache is empty.
            return allWorkUnits.Value.TryGet(workUnitId, out wu);
        }

        public PersistentWorkUnitInfo this[Guid workUnitId]
        {
            get
            {
                PersistentWorkUnitInfo ret;
                if (TryGet(workUnitId, out ret))
                    return ret;

                return null;
            }
        }

        public PersistentWorkUnitInfo TryDelete(Guid workUnitId)
        {
            try
            {
                Log.WriteVerbose($"WorkUnitRepository.TryDelete ({workUnitId}): Trying to enter lock in read mode.");
                readerWriterLock.EnterReadLock();
                Log.WriteVerbose($"WorkUnitRepository.TryDelete ({workUnitId}): Entered lock.");

                storage.DeleteWorkUnit(workUnitId);
                if (allWorkUnits.TryGetValue(out var workunits))
                {
                    // Need to check in the critical section, because the current cache might be overwritten
                    // by a different thread before this thread gets here.
                    workunits.TryDelete(workUnitId);
                }
                // Returns null when the unit was not active, even if storage held it.
                return activeWorkUnits.TryDelete(workUnitId);
            }
            finally
            {
                readerWriterLock.ExitReadLock();
                Log.WriteVerbose($"WorkUnitRepository.TryDelete ({workUnitId}): Exited lock.");
            }
        }
        
        /// <summary>
        /// Returns a copy, so callers can enumerate it while other threads change the collections.
        /// </summary>
        public ReadOnlyCollection<PersistentWorkUnitInfo> ListWorkUnits(bool includingFinished, IListWorkUnitsFilter filter = null)
        {
            IEnumerable<PersistentWorkUnitInfo> workunits;
            if (includingFinished)
            {
                workunits = allWorkUnits.Value;
            }
            else
            {
                workunits = activeWorkUnits;
            }

            if (filter == null)
            {
                return workunits.ToList().AsReadOnly();
            }
            else
            {
                return workunits.Where((w) => filter.IsMatch(w)).ToList().AsReadOnly();
            }
        }

        public void UpdateWorkUnit(PersistentWorkUnitInfo wuinfo)
        {
            if (wuinfo == null)
                throw new ArgumentNullException();

            try
            {
                Log.WriteVerbose($"WorkUnitRepository.UpdateWorkUnit ({wuinfo.WorkUnitId}): Trying to enter lock in read mode.");
                readerWriterLock.EnterReadLock();
                Log.WriteVerbose($"WorkUnitRepository.UpdateWorkUnit ({wuinfo.WorkUnitId}): Entered lock.");

                storage.UpdateWorkUnit(wuinfo);
                // Adds the unit to the active set even when its status is Finished.
                // CleanupFinishedWorkUnits removes such units later.
                activeWorkUnits.Update(wuinfo);
                if (allWorkUnits.TryGetValue(out var workunits))
                {
                    // Need to check in the critical section, because the current cache might will be overwritten
                    // by a different thread before this thread gets here.
                    workunits.Update(wuinfo);
                }
            }
            finally
            {
                readerWriterLock.ExitReadLock();
                Log.WriteVerbose($"WorkUnitRepository.UpdateWorkUnit ({wuinfo.WorkUnitId}): Exited lock.");
            }
        }

        /// <summary>
        /// The argument is passed straight to storage, and its meaning for null is up to the
        /// storage service.
        /// </summary>
        public void CleanupFinishedWorkUnits(DateTime? finishedBefore)
        {
            try
            {
                Log.WriteVerbose($"WorkUnitRepository.CleanupFinishedWorkUnits: Trying to enter lock in read mode.");
                readerWriterLock.EnterReadLock();
                Log.WriteVerbose($"WorkUnitRepository.CleanupFinishedWorkUnits: Entered lock.");

                storage.ListAndDeleteFinishedWorkUnits(finishedBefore);

                // The next read of all units reloads them from storage.
                allWorkUnits.Invalidate();
            }
            finally
            {
                readerWriterLock.ExitReadLock();
                Log.WriteVerbose($"WorkUnitRepository.CleanupFinishedWorkUnits: Exited lock.");
            }

            // Ids are collected into a list first, then deleted one by one.
            var workToCleanup=activeWorkUnits.Where(wu=>wu.Status == PersistentWorkUnitMeta.Statuses.Finished)
                .Select(wu=>wu.WorkUnitId).ToList();
            foreach(var wunitId in workToCleanup)
            {
                activeWorkUnits.TryDelete(wunitId);
            }

        }
    }
}
