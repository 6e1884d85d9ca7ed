/*
 * Builds the moderator's view of an entry by loading its modified pending versions through the
 * store and merging them into the canonical entry. The result carries the canonical id and is
 * flagged as Modified and awaiting moderation.
 */
using System.Collections.Generic;
using System.Data.Common;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Sessions;

/// <summary>The moderator views the canonical entry merged with its pending modified sub-entry versions.</summary>
internal static class ModeratorView
{
    public static Entry Resolve(EntryStore entries, DbConnection conn, EntryId canonicalId, Entry canonical,
        IReadOnlyList<(EntryId SubEntryId, string SubmitterName, PendingState State)> versions)
    {
        if (versions.Count == 0) return canonical;

        var modified = new List<Entry>();
        foreach (var v in versions)
        {
            // Versions in other states, and sub-entries the store returns null for, are skipped.
            if (v.State != PendingState.Modified) continue;
            Entry? pending = entries.GetEntry(conn, v.SubEntryId);
            if (pending != null) modified.Add(pending);
        }

        // Even with no loadable modified version, the canonical entry is shown flagged as modified
        // and pending.
        if (modified.Count == 0)
            return canonical with { Id = canonicalId, NeedsModeration = true, PendingState = PendingState.Modified };

        Entry merged = EntryThreeWayMerge.MergeConcurrentEdits(canonical, modified);
        // The last version in the given order supplies the modifier and timestamp, so the caller's
        // ordering decides which submitter is shown.
        Entry last = modified[modified.Count - 1];
        return merged with
        {
            Id = canonicalId,
            Modifier = last.Modifier,
            LastModifiedUtc = last.LastModifiedUtc,
            NeedsModeration = true,
            PendingState = PendingState.Modified,
        };
    }
}
