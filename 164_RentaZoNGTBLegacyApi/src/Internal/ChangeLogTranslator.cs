/*
 * Turns one entry's change records into legacy modification records, with result[i] made from
 * records[i]. Term-metadata records carry only a term id, so the records are first replayed in
 * list order to find the text each term had at that point. Each record is then mapped on its own:
 * target and action become legacy enums, and metadata values become plain objects, with value-set
 * indexes read as labels through the optional schema.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;
using System.Collections.Immutable;
using System.Linq;
using Model = RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyApi.Internal;

internal static class ChangeLogTranslator
{
    /// <summary>
    /// Null or empty input gives an empty array. A null schema makes value-set metadata fall back
    /// to index strings.
    /// </summary>
    public static TBEntryAtomicModificationEx[] Translate(
        IReadOnlyList<Model.ChangeRecord> records,
        Model.Entry entry,
        MetaConversion.MetaSchema? schema = null)
    {
        if (records == null || records.Count == 0)
            return Array.Empty<TBEntryAtomicModificationEx>();

        // Every index from 0 to records.Count - 1 gets a key in this map, so the lookup in the
        // loop below cannot miss.
        var termTextAtTime = BuildTermTextTimeline(records, entry);

        var result = new TBEntryAtomicModificationEx[records.Count];
        for (int i = 0; i < records.Count; i++)
        {
            result[i] = TranslateOne(records[i], termTextAtTime[i], schema);
        }
        return result;
    }

    /// <summary>
    /// Maps each record index to a term text. A Term record maps to its old text or an empty
    /// string, a TermMeta record maps to the text its term id had at that point or null, and any
    /// other target maps to null.
    /// </summary>
    private static Dictionary<int, string?> BuildTermTextTimeline(
        IReadOnlyList<Model.ChangeRecord> records,
        Model.Entry entry)
    {
        var result = new Dictionary<int, string?>(records.Count);

        // Seeded first from Add records and from the old text of each term's first rename, then
        // from the entry's current terms; an Add record's text wins because the other sources only
        // fill ids not yet present.
        var birthByGuid = new Dictionary<Model.TermId, string>();
        for (int i = 0; i < records.Count; i++)
        {
            if (records[i].Target is Model.ChangeTarget.Term birth &&
                records[i].Action == Model.ChangeAction.Add)
            {
                if (!birth.TermId.IsNone)
                    birthByGuid[birth.TermId] = birth.NewText ?? string.Empty;
            }
            else if (records[i].Target is Model.ChangeTarget.Term renamed &&
                records[i].Action == Model.ChangeAction.Update &&
                !renamed.TermId.IsNone && !birthByGuid.ContainsKey(renamed.TermId) &&
                !string.IsNullOrEmpty(renamed.OldText))
            {
                birthByGuid[renamed.TermId] = renamed.OldText!;
            }
        }
        // Current terms fill only ids that no record seeded, so a term never named by a Term
        // record still resolves to its present text.
        if (!entry.Languages.IsDefaultOrEmpty)
        {
            foreach (var lang in entry.Languages)
            {
                if (lang.Terms.IsDefaultOrEmpty)
                    continue;
                foreach (var t in lang.Terms)
                {
                    if (!birthByGuid.ContainsKey(t.Id))
                        birthByGuid[t.Id] = t.Text;
                }
            }
        }

        // Example: an Add of id X with text "a" followed by a TermMeta on X gives "a". An Update
        // of X from "a" to "b" moves the map to "b", so a later TermMeta on X gives "b". After a
        // Delete of X, a TermMeta on X gives null.
        for (int i = 0; i < records.Count; i++)
        {
            var rec = records[i];

            switch (rec.Target)
            {
                case Model.ChangeTarget.Term t:
                    result[i] = t.OldText ?? string.Empty;

                    // An Update with empty new text leaves the map as it is, and so does any Add.
                    if (rec.Action == Model.ChangeAction.Update)
                    {
                        if (!t.TermId.IsNone && !string.IsNullOrEmpty(t.NewText!))
                            birthByGuid[t.TermId] = t.NewText!;
                    }
                    else if (rec.Action == Model.ChangeAction.Delete)
                    {
                        if (t.TermId.IsNone)
                            continue;
                        birthByGuid.Remove(t.TermId);
                    }

                    continue;

                case Model.ChangeTarget.TermMeta tm:
                    result[i] = !tm.TermId.IsNone
                        ? (birthByGuid.TryGetValue(tm.TermId, out var text) ? text : null)
                        : null;
                    continue;

                default:
                    result[i] = null;
                    continue;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the legacy record from the modifier (empty when null), the time, and the mapped
    /// target and action, with inConflict always false. It then sets language, term, meta name and
    /// values according to the target kind; an Entry target sets none of these.
    /// </summary>
    private static TBEntryAtomicModificationEx TranslateOne(
        Model.ChangeRecord rec,
        string? termTextAtTime,
        MetaConversion.MetaSchema? schema)
    {
        var legacy = new TBEntryAtomicModificationEx(
            rec.Modifier ?? string.Empty,
            rec.ModifTimeUtc,
            ToTbTarget(rec.Target),
            ToTbAction(rec.Action),
            inConflict: false);

        switch (rec.Target)
        {
            case Model.ChangeTarget.Language l:
                legacy.Language = l.Lang;
                break;

            case Model.ChangeTarget.Term t:
                legacy.Language = t.Lang;
                legacy.Term = t.OldText ?? string.Empty;
                legacy.NewValue = t.NewText;
                legacy.OldValue = t.OldText;
                break;

            case Model.ChangeTarget.EntryMeta em:
                legacy.Meta = em.Name;
                legacy.NewValue = ToPrimitive(em.NewValue, schema?.Entry);
                legacy.OldValue = ToPrimitive(em.OldValue, schema?.Entry);
                break;

            case Model.ChangeTarget.LanguageMeta lm:
                legacy.Language = lm.Lang;
                legacy.Meta = lm.Name;
                legacy.NewValue = ToPrimitive(lm.NewValue, schema?.Language);
                legacy.OldValue = ToPrimitive(lm.OldValue, schema?.Language);
                break;

            case Model.ChangeTarget.TermMeta tm:
                legacy.Language = tm.Lang;
                // The term text comes from the replayed timeline and is null when the id was
                // unknown or already deleted at that point.
                legacy.Term = termTextAtTime;
                legacy.Meta = tm.Name;
                legacy.NewValue = ToPrimitive(tm.NewValue, schema?.Term);
                legacy.OldValue = ToPrimitive(tm.OldValue, schema?.Term);
                break;
        }

        return legacy;
    }

    /// <summary>
    /// Scalars pass through, and an int vector becomes a new array, empty for a default or empty
    /// one. An image becomes its reference id or null, a value set becomes a label, and anything
    /// else gives null.
    /// </summary>
    private static object? ToPrimitive(Model.MetaValue? v,
        IReadOnlyDictionary<string, Model.MetaDefinition>? defs)
    {
        if (v is null)
            return null;
        switch (v)
        {
            case Model.MetaValue.Text t:     return t.Value;
            case Model.MetaValue.Integer i:  return i.Value;
            case Model.MetaValue.Real r:     return r.Value;
            case Model.MetaValue.Bool b:     return b.Value;
            case Model.MetaValue.DateTimeUtc d: return d.Value;
            case Model.MetaValue.IntVector iv:
                return iv.Values.IsDefaultOrEmpty ? Array.Empty<int>() : iv.Values.ToArray();
            case Model.MetaValue.Image img:
                return img.Ref.IsNone ? (object?)null : img.Ref.Id;
            case Model.MetaValue.ValueSet vs:
                return ResolveValueSetLabel(vs, defs);
            default:
                return null;  
        }
    }

    /// <summary>
    /// Returns the label at SelectedIndex when the schema defines the name and the index is in
    /// range, and otherwise the index as text. For example, with ["low", "high"], index 1 gives
    /// "high" and index 5 gives "5". MetaConversion's label lookup returns an empty string in that
    /// case instead.
    /// </summary>
    private static string ResolveValueSetLabel(Model.MetaValue.ValueSet vs,
        IReadOnlyDictionary<string, Model.MetaDefinition>? defs)
    {
        if (defs != null &&
            defs.TryGetValue(vs.Name, out var def) &&
            !def.AllowedValues.IsDefaultOrEmpty &&
            vs.SelectedIndex >= 0 && vs.SelectedIndex < def.AllowedValues.Length)
        {
            return def.AllowedValues[vs.SelectedIndex];
        }

        return vs.SelectedIndex.ToString();
    }

    /// <summary>
    /// Unrecognised target kinds map to Entry.
    /// </summary>
    private static TBModifTarget ToTbTarget(Model.ChangeTarget target)
    {
        switch (target)
        {
            case Model.ChangeTarget.Entry:        return TBModifTarget.Entry;
            case Model.ChangeTarget.Language:     return TBModifTarget.Language;
            case Model.ChangeTarget.Term:         return TBModifTarget.Term;
            case Model.ChangeTarget.EntryMeta:    return TBModifTarget.EntryMeta;
            case Model.ChangeTarget.LanguageMeta: return TBModifTarget.LanguageMeta;
            case Model.ChangeTarget.TermMeta:     return TBModifTarget.TermMeta;
            default:                              return TBModifTarget.Entry;
        }
    }

    /// <summary>
    /// Add maps to Create and Update maps to Modify; any other value also maps to Modify.
    /// </summary>
    private static TBModifAction ToTbAction(Model.ChangeAction action)
    {
        switch (action)
        {
            case Model.ChangeAction.Add:    return TBModifAction.Create;
            case Model.ChangeAction.Update: return TBModifAction.Modify;
            case Model.ChangeAction.Delete: return TBModifAction.Delete;
            default:                        return TBModifAction.Modify;
        }
    }
}
