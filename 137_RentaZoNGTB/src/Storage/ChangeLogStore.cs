/*
 * Records and reads back per-entry change history, and lists entry ids changed or deleted since a
 * given time, using SQL from a Queries object on a connection the caller opens and owns. Append
 * flattens the ChangeRecord's target subtype into a kind code with optional language, term id and
 * metadata-name columns, and encodes the old and new values through MetaValueCodec.
 * GetEntryHistory reads those columns back in a fixed order and rebuilds the same subtype. Term
 * text shares the value columns by being wrapped as a text value with an empty name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

internal sealed class ChangeLogStore
{
    private readonly Queries _q;

    public ChangeLogStore(Queries queries)
    {
        _q = queries;
    }

    public List<long> GetEntryIdsModifiedSince(DbConnection conn, DateTime sinceUtc)
    {
        return SelectIds(conn, _q.SelectEntryIdsModifiedSince, sinceUtc);
    }

    public List<long> GetEntryIdsDeletedSince(DbConnection conn, DateTime sinceUtc)
    {
        return SelectIds(conn, _q.SelectEntryIdsDeletedSince, sinceUtc);
    }

    private static List<long> SelectIds(DbConnection conn, string sql, DateTime sinceUtc)
    {
        var result = new List<long>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        // The cutoff is converted to UTC and bound as invariant round-trip text. A DateTime of
        // Unspecified kind is treated as local time by ToUniversalTime.
        cmd.AddParam("@since", sinceUtc.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            result.Add(reader.GetInt64(0));
        }
        return result;
    }

    private const int TgtEntry = 0;
    private const int TgtLanguage = 1;
    private const int TgtTerm = 2;
    private const int TgtEntryMeta = 3;
    private const int TgtLanguageMeta = 4;
    private const int TgtTermMeta = 5;

    public void Append(DbConnection conn, ChangeRecord rec)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.InsertChangeLog;
        cmd.AddParam("@eid", rec.EntryId.Value);
        // Formatted as given, without the ToUniversalTime step SelectIds applies, so the caller
        // must already pass a UTC value.
        cmd.AddParam("@t", rec.ModifTimeUtc.ToString("o", CultureInfo.InvariantCulture));
        // A null modifier is stored as empty, and GetStringOrEmpty reads it back the same way, so
        // history cannot tell null from empty.
        cmd.AddParam("@who", rec.Modifier ?? string.Empty);
        cmd.AddParam("@act", (int)rec.Action);

        int kind;
        string? lang = null;
        long? tid = null;
        string? meta = null;
        MetaValue? oldMv = null;
        MetaValue? newMv = null;
        string? oldText = null;
        string? newText = null;

        switch (rec.Target)
        {
            case ChangeTarget.Entry:
                kind = TgtEntry;
                break;
            case ChangeTarget.Language l:
                kind = TgtLanguage;
                lang = l.Lang;
                break;
            case ChangeTarget.Term term:
                kind = TgtTerm;
                lang = term.Lang;
                // TermId.None is stored as a null term id, and GetEntryHistory turns a null back
                // into TermId.None.
                tid = term.TermId.IsNone ? (long?)null : term.TermId.Value;
                oldText = term.OldText;
                newText = term.NewText;
                break;
            case ChangeTarget.EntryMeta em:
                kind = TgtEntryMeta;
                meta = em.Name;
                oldMv = em.OldValue;
                newMv = em.NewValue;
                break;
            case ChangeTarget.LanguageMeta lm:
                kind = TgtLanguageMeta;
                lang = lm.Lang;
                meta = lm.Name;
                oldMv = lm.OldValue;
                newMv = lm.NewValue;
                break;
            case ChangeTarget.TermMeta tm:
                kind = TgtTermMeta;
                lang = tm.Lang;
                tid = tm.TermId.IsNone ? (long?)null : tm.TermId.Value;
                meta = tm.Name;
                oldMv = tm.OldValue;
                newMv = tm.NewValue;
                break;
            default:
                throw new InvalidOperationException("Unknown ChangeTarget: " + rec.Target.GetType().FullName);
        }

        cmd.AddParam("@tgt", kind);
        cmd.AddParam("@lang", lang);
        cmd.AddParam("@tid", tid);
        cmd.AddParam("@meta", meta);

        // Only Term targets carry text, and for them oldMv and newMv are null. A term changed from
        // "a" to "b" stores text values with an empty name holding "a" and "b". Null text gives a
        // null value.
        var oldEncVal = MetaValueCodec.Encode(WrapTextIfNeeded(rec.Target, oldMv, oldText));
        var newEncVal = MetaValueCodec.Encode(WrapTextIfNeeded(rec.Target, newMv, newText));
        MetaValueCodec.BindEncoded(cmd, "@old_", oldEncVal);
        MetaValueCodec.BindEncoded(cmd, "@new_", newEncVal);

        cmd.ExecuteNonQuery();
    }

    public IReadOnlyList<ChangeRecord> GetEntryHistory(DbConnection conn, EntryId entryId)
    {
        var list = new List<ChangeRecord>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectChangeLogByEntry;
        cmd.AddParam("@eid", entryId.Value);
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            // Column positions must match SelectChangeLogByEntry: sequence, time, modifier,
            // action, kind, language, term id and metadata name, then a type column plus five
            // payload columns for the old value (8–13) and for the new value (14–19).
            long seq = reader.GetInt64(0);
            DateTime timeUtc = EntryStore.ParseUtc(reader.GetStringOrEmpty(1));
            string modifier = reader.GetStringOrEmpty(2);
            var action = (ChangeAction)(int)reader.GetInt64(3);
            int tgt = (int)reader.GetInt64(4);
            string? lang = reader.GetStringOrNull(5);
            long? tid = reader.GetInt64OrNull(6);
            string? meta = reader.GetStringOrNull(7);
            int? oldType = (int?)reader.GetInt64OrNull(8);
            // A null metadata name, as on Term rows, decodes with an empty name, which matches the
            // empty name WrapTextIfNeeded wrote.
            var oldMv = MetaValueCodec.Decode(meta ?? string.Empty, oldType, reader, 9, 10, 11, 12, 13);
            int? newType = (int?)reader.GetInt64OrNull(14);
            var newMv = MetaValueCodec.Decode(meta ?? string.Empty, newType, reader, 15, 16, 17, 18, 19);

            // Reverses the switch in Append. Null language or name columns become empty strings,
            // and on Term rows any decoded value that is not text yields null text.
            ChangeTarget target = tgt switch
            {
                TgtEntry => new ChangeTarget.Entry(),
                TgtLanguage => new ChangeTarget.Language(lang ?? string.Empty),
                TgtTerm => new ChangeTarget.Term(
                    lang ?? string.Empty,
                    tid.HasValue ? new TermId(tid.Value) : TermId.None,
                    (oldMv as MetaValue.Text)?.Value,
                    (newMv as MetaValue.Text)?.Value),
                TgtEntryMeta => new ChangeTarget.EntryMeta(meta ?? string.Empty, oldMv, newMv),
                TgtLanguageMeta => new ChangeTarget.LanguageMeta(lang ?? string.Empty, meta ?? string.Empty, oldMv, newMv),
                TgtTermMeta => new ChangeTarget.TermMeta(lang ?? string.Empty, tid.HasValue ? new TermId(tid.Value) : TermId.None, meta ?? string.Empty, oldMv, newMv),
                _ => throw new InvalidOperationException("Unknown target kind: " + tgt)
            };

            list.Add(new ChangeRecord(seq, entryId, timeUtc, modifier, action, target));
        }
        return list;
    }

    /// <summary>
    /// Returns a text value with an empty name only for a Term target with non-null text. Otherwise
    /// it passes metaValue through, which for Term targets is null.
    /// </summary>
    private static MetaValue? WrapTextIfNeeded(ChangeTarget target, MetaValue? metaValue, string? termText)
    {
        if (target is ChangeTarget.Term && termText != null)
        {
            return new MetaValue.Text(string.Empty, termText);
        }
        return metaValue;
    }
}
