/*
 * In-memory map from WorkUnitId to work unit, backed by a ConcurrentDictionary so that concurrent
 * callers can add, replace and remove entries. Lookups and deletes report a missing id with false
 * or null instead of throwing; RegisterNew and Update throw on null input, and RegisterNew also
 * throws on a duplicate id.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace RentaZo.Common.AsyncWorkUnit
{
    public class WorkUnitCollection : IEnumerable<PersistentWorkUnitInfo>
    {
        private readonly ConcurrentDictionary<Guid, PersistentWorkUnitInfo> workunits = new ConcurrentDictionary<Guid, PersistentWorkUnitInfo>();

        public WorkUnitCollection()
        {            
        }

        public WorkUnitCollection(IEnumerable<PersistentWorkUnitInfo> workunits)
        {
            // A null sequence gives an empty collection; if two entries share an id, the later one
            // replaces the earlier.
            if (workunits != null)
            {
                foreach (var wu in workunits)
                    this.workunits[wu.WorkUnitId] = wu;
            }
        }
        
        public void RegisterNew(PersistentWorkUnitInfo workunit)
        {
            if (workunit == null)
                throw new ArgumentNullException();

            // TryAdd fails when the id is already present, so an existing entry is never
            // overwritten here.
            if (!workunits.TryAdd(workunit.WorkUnitId, workunit))
                throw new ArgumentException("work unit already registered");            
        }

        public bool TryGet(Guid workUnitId, out PersistentWorkUnitInfo wu)
        {
            return workunits.TryGetValue(workUnitId, out wu);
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
            PersistentWorkUnitInfo workunit = null;
            if (workunits.TryRemove(workUnitId, out workunit))
                return workunit;

            return null;
        }
        
        public void Update(PersistentWorkUnitInfo wuinfo)
        {
            if (wuinfo == null)
                throw new ArgumentNullException();

            // Adds the unit when its id is absent and replaces the stored entry otherwise.
            workunits[wuinfo.WorkUnitId] = wuinfo;
        }

        public IEnumerator<PersistentWorkUnitInfo> GetEnumerator()
        {
            // ConcurrentDictionary.Values is a snapshot, so this enumeration does not see changes
            // made after the call.
            return workunits.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return workunits.Values.GetEnumerator();
        }
    }
}
