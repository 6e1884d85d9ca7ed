using System.Collections.Generic;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.OfflineSync
{
    /// <summary>
    /// GetOfflineConstructData's payload: the construct file's meta record
    /// (OfflineCheckpoint with no baseline) and every entry.
    /// </summary>
    public sealed record ConstructPackage(OfflineCheckpoint Checkpoint,
        IReadOnlyList<Entry> Entries);
}
