/*
 * Immutable record bundling a sync download: a checkpoint, old-to-new id pairs, acknowledged ids,
 * changed entries and deleted ids.
 */
using RentaZo.NGTB.Model;

using System.Collections.Generic;

namespace RentaZo.NGTB.OfflineSync;

public sealed record DownloadPackage(
    OfflineCheckpoint Checkpoint,
    IReadOnlyList<(int OldId, int NewId)> Reindexed,
    IReadOnlyList<int> Acknowledged,
    IReadOnlyList<Entry> Changed,
    IReadOnlyList<int> Deleted);
