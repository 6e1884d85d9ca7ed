/*
 * Rebuilds the previous value of each term and metadata edit in one entry's change-log history by
 * replaying the records in time order. The list is sorted in place by ModifTime. Two dictionaries
 * track the latest value: one for terms keyed by language and term, one for metadata that also
 * includes the meta declaration. Adds and edits record a value, and deletes drop the key. An edit
 * whose key already holds a value gets that value as OldValueText.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.NGTB.LegacyImport.Internal;

internal static class ChangeLogReplay
{
    public static void PopulateOldValues(List<LegacyChangeLogEntry> history)
    {
        // OrderBy is a stable sort, so records with equal times keep their read order. The list is
        // refilled so the caller walks the sorted sequence.
        LegacyChangeLogEntry[] ordered = history.OrderBy(static e => e.ModifTime).ToArray();
        history.Clear();
        history.AddRange(ordered);
        // Each dictionary is created on first use and stays null if the history has no such
        // records.
        Dictionary<(int, int), string>? termValues = null;         // term add/delete/edit
        Dictionary<(int, int, int), string>? metaValues = null;    // meta add/edit/delete

        foreach (LegacyChangeLogEntry e in history)
        {
            switch (e.ChangeType)
            {
                case LegacyChangeType.TermAdded:
                    termValues ??= new Dictionary<(int, int), string>();
                    termValues[(e.LanguageID, e.TermID)] = e.Value;
                    break;
                case LegacyChangeType.TermEdited:
                    // An edit with no recorded value, for example after add "a", delete, then edit
                    // to "b", leaves OldValueText as it was.
                    if (termValues is not null && termValues.TryGetValue((e.LanguageID, e.TermID), out var old))
                        e.OldValueText = old;
                    termValues ??= new Dictionary<(int, int), string>();
                    termValues[(e.LanguageID, e.TermID)] = e.Value;
                    break;
                case LegacyChangeType.TermDeleted:
                    termValues?.Remove((e.LanguageID, e.TermID));
                    break;
                case LegacyChangeType.MetaAdded:
                    metaValues ??= new Dictionary<(int, int, int), string>();
                    metaValues[(e.LanguageID, e.TermID, e.MetaDeclarationId)] = e.MetaValueText;
                    break;
                case LegacyChangeType.MetaEdited:
                    if (metaValues is not null)
                    {
                        if (metaValues.TryGetValue((e.LanguageID, e.TermID, e.MetaDeclarationId), out string? oldMeta))
                            e.OldValueText = oldMeta;
                    }
                    metaValues ??= new Dictionary<(int, int, int), string>();
                    metaValues[(e.LanguageID, e.TermID, e.MetaDeclarationId)] = e.MetaValueText;
                    break;
                case LegacyChangeType.MetaDeleted:
                    metaValues?.Remove((e.LanguageID, e.TermID, e.MetaDeclarationId));
                    break;
            }
        }
    }
}
