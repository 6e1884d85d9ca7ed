/*
 * Decides whether an idle resource should be disposed, based on how long ago it was last accessed
 * and, once a shorter idle time has passed, on the machine's physical memory load. The three
 * thresholds are fixed at construction and also appear in ToString.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.Diagnostics;

namespace RentaZo.Common.ResFx.Heavy
{
    internal class MemoryLimitAndExpirationBasedResourceDisposalCondition:IResourceDisposalCondition
    {
        #region Fields
        private readonly TimeSpan expirationTimeSpan;
        private readonly int physMemLoadLimitInPercent;
        private readonly TimeSpan minTimeOfNotUsingTMBeforeUnloadIsAllowed;
        #endregion

        #region Constructor
        public MemoryLimitAndExpirationBasedResourceDisposalCondition(TimeSpan expirationTimeSpan, int physMemLoadLimitInPercent, TimeSpan minTimeOfNotUsingTMBeforeUnloadIsAllowed)
        {
            this.expirationTimeSpan = expirationTimeSpan;
            this.physMemLoadLimitInPercent = physMemLoadLimitInPercent;
            this.minTimeOfNotUsingTMBeforeUnloadIsAllowed = minTimeOfNotUsingTMBeforeUnloadIsAllowed;
        }
        #endregion

        #region Public methods
        public bool IsToBeDisposed(IResourceAccessInfo accessInfo)
        {
            TimeSpan timePassedAfterLastAccess = DateTime.UtcNow - accessInfo.TimeOfLastAccess;

            bool dispose = timePassedAfterLastAccess > expirationTimeSpan; // Unconditional dispose when too much time passed after last accessing.
            // With expiration 30 min, minimum idle 5 min and limit 80: idle 40 min disposes at
            // once; idle 10 min disposes only if the load is above 80; idle 3 min never disposes.
            // The memory load is queried only when the first test fails and the minimum idle time
            // has passed.
            dispose = dispose || (timePassedAfterLastAccess > minTimeOfNotUsingTMBeforeUnloadIsAllowed && getMemoryLoad() > physMemLoadLimitInPercent); // Conditional unload (memory overload).
            return dispose;
        }

        public override string ToString()
        {
            return string.Format("Type: {0}; ExpirationTimeSpan: {1}, PhysMemLoadLimitInPercent: {2}, MinTimeOfNotUsingTMBeforeUnloadIsAllowed: {3}",
                GetType(), expirationTimeSpan, physMemLoadLimitInPercent, minTimeOfNotUsingTMBeforeUnloadIsAllowed
                );
        }
        #endregion

        #region Non-public methods
        private static uint getMemoryLoad()
        {
            uint memoryLoad = MemInfo.GetMemoryLoad();

            if (Log.TraceLevel >= Log.LevelVerbose) Log.WriteVerbose("Memory load percent: " + memoryLoad);

            return memoryLoad;
        }
        #endregion
    }
}
