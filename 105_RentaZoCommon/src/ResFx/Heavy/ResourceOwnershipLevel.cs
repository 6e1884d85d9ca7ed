namespace RentaZo.Common.ResFx.Heavy
{
    public enum ResourceOwnershipLevel
    {
        /// <summary>
        /// Zero and Batch differ: Batch equals Two, not Zero.
        /// </summary>
        Zero,   // never have a chance to meddle with resource
        One,    // resource is natively owned by object
        Two,    // resource is remotely owned by other app
        /// <summary>
        /// Batch has the same value as Two, so a switch cannot hold a separate case for each, and
        /// ToString may print either name.
        /// </summary>
        Batch = 2,  // instance is never registered and owns batch resources[like copus-]
        // 038's MuseManager and 209's TBFunctions: the loader keeps no ownership, the lifecycle manager disposes it.
        None = Zero,
        // 158's CorpusFunctions: a corpus shared by all callers, loaded on demand like 038's MuseManager.
        GloballyShared = Zero
    }
}
