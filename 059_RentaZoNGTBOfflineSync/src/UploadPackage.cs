/*
 * Immutable record bundling an upload: deleted ids, modified and new entries, and modified and
 * deleted ancestor entries.
 */
using RentaZo.NGTB.Model;

using System;
using System.Collections.Generic;

namespace RentaZo.NGTB.OfflineSync;

/// <summary>
/// The last three parameters are optional; when omitted, CheckoutServerTime is default(DateTime)
/// and FirstNewEntryId is 0.
/// </summary>
public sealed record UploadPackage(
    IReadOnlyList<int> DeletedIds,
    IReadOnlyList<Entry> ModifiedEntries,
    IReadOnlyList<Entry> NewEntries,
    IReadOnlyList<Entry> ModifiedAncestors,
    IReadOnlyList<Entry> DeletedAncestors,
    DateTime CheckoutServerTime = default,
    string MasterGuid = "",
    int FirstNewEntryId = 0);
