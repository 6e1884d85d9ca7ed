namespace RentaZo.NGTB.Storage;

/// <summary>
/// Well-known keys in a term base's opaque settings store. The app's own uppercase
/// key/value pairs (WordCount, Extension Features, ...) are its business and need no
/// constants; only keys the engine itself reads are pinned here.
/// </summary>
internal static class ReservedInfoKeys
{
    /// <summary>
    /// The monotonic entry-id counter: the id the NEXT added entry gets (0-based, never
    /// recycled). The app caches this at load and mints the next N client-side, then
    /// <see cref="RentaZo.NGTB.ITermBase.SetSetting"/>s back last+N on a clean close — so
    /// this value, consumed as "new entries begin here", must never move backwards or to
    /// an id that is live. A backup restore deliberately resets it to zero
    /// (NgtbSession.Restore): with empty job caches and no pending entries, the next
    /// add re-mints the pre-backup run and overlaps ids the tagger may have persisted
    /// while that session was unsaved; <see cref="IdSpaceReplacedUtc"/> fences that.
    /// </summary>
    public const string NextEntryId = "__ngtb.NextEntryId";

    /// <summary>
    /// Epoch stamp written whenever the id space is replaced wholesale (backup restore).
    /// A writable job that loaded at an earlier epoch must not key writes by a cached id
    /// out of the new space — that is how a restore's id recycling (restore resets the
    /// counter to zero) would silently overwrite a different live entry. Absent on a
    /// store that never restored.
    /// </summary>
    public const string IdSpaceReplacedUtc = "__ngtb.IdSpaceReplacedUtc";
}
