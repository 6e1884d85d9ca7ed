/*
 * Stores dictionary entries through SQL text from a Queries object, on a connection the caller
 * owns: an Entry row, its lang items, each lang item's terms, MetaValue rows at entry, lang-item,
 * term or global scope, and image blobs kept in a Satellite table and referenced by Guid. Reads
 * build the Entry header first, then attach children with record `with` copies, either one entry
 * at a time or in chunks of at most 500 distinct ids. Writes insert the header, then lang items,
 * then terms, which also go to the term index; metas are bound to the row id each insert returns.
 * Updates delete and re-create all child rows and drop only the satellite blobs the entry no
 * longer references, so the before-set of refs must be read before the children are deleted.
 * Pending-edit rows, checkout snapshots and id allocation are thin wrappers over single statements
 * or the EntryIdAllocator.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using System.Globalization;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Storage;

/// <summary>
/// Holds no per-entry state: every method takes the connection to use, so transaction scope and
/// connection lifetime stay with the caller.
/// </summary>
internal sealed class EntryStore
{
    /// <summary>
    /// SQL text for every statement except GetAllEntryIds and the global-meta delete in
    /// SaveGlobalMetas, which are written inline.
    /// </summary>
    private readonly Queries _q;
    /// <summary>
    /// Only handed on to IndexBuilder.IndexTerm when terms are inserted.
    /// </summary>
    private readonly IndexStore _index;
    /// <summary>
    /// Built from the same queries object. InsertRow allocates from it, and NextId,
    /// ResetIdAllocation and EnsureNextIdAtLeast forward to it.
    /// </summary>
    private readonly EntryIdAllocator _ids;

    /// <summary>
    /// Target id of Global-scope metas. LoadGlobalMetas and SaveGlobalMetas pass the literal 0L,
    /// which equals this value.
    /// </summary>
    public const long GlobalMetaTargetId = 0L;

    public EntryStore(Queries queries, IndexStore indexStore)
    {
        _q = queries;
        _index = indexStore;
        _ids = new EntryIdAllocator(queries);
    }

    // ── Counts / Stats queries ──

    public int CountAll(DbConnection conn)
    {
        // Convert.ToInt32 accepts whatever numeric type the provider returns for the scalar, and
        // throws OverflowException if the count is outside int range.
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.CountAllEntries;
        return Convert.ToInt32(cmd.ExecuteScalar());
    }

    /// <summary>
    /// A null or DBNull scalar, as on an empty table, gives DateTime.MinValue so callers can
    /// compare without a null check. Otherwise the stored text goes through ParseUtc.
    /// </summary>
    public DateTime GetMaxModifiedUtc(DbConnection conn)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectMaxEntryModifiedUtc;
        var v = cmd.ExecuteScalar();
        return v is null or DBNull ? DateTime.MinValue : ParseUtc(v.ToString()!);
    }

    /// <summary>
    /// Returns the first column of every row for one entry and skips NULLs; an unknown id yields an
    /// empty list.
    /// </summary>
    public List<string> GetEntryMainLangs(DbConnection conn, EntryId id)
    {
        var result = new List<string>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectEntryMainLangs;
        cmd.AddParam("@id", id.Value);
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            if (!r.IsDBNull(0))
            {
                result.Add(r.GetString(0));
            }
        }
        return result;
    }

    // ── Satellite resources (image blobs) ──

    /// <summary>Insert the blob into the Satellite table; return a new SatelliteRef or None
    /// if bytes is null/empty.</summary>
    public SatelliteRef StoreSatellite(DbConnection conn, byte[]? bytes, string? mimeType, string? fileName)
    {
        // Null and zero-length input store nothing and return SatelliteRef.None, so no empty blob
        // row is ever written.
        if (bytes is null || bytes.Length == 0) return SatelliteRef.None;
        // A fresh Guid is made on each call, so storing the same bytes twice yields two separate
        // rows with different refs.
        var guid = Guid.NewGuid();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.InsertSatellite;
        cmd.AddParam("@id", guid.ToByteArray());
        // A null mime type or file name is stored as an empty string, so reading it back gives
        // empty strings rather than null.
        cmd.AddParam("@mime", mimeType ?? string.Empty);
        cmd.AddParam("@name", fileName ?? string.Empty);
        // The length is stored as a long next to the blob.
        cmd.AddParam("@len", (long)bytes.Length);
        cmd.AddParam("@bytes", bytes);
        cmd.ExecuteNonQuery();
        return new SatelliteRef(guid);
    }

    /// <summary>The blob behind a SatelliteRef, or null if the row doesn't exist.</summary>
    public SatelliteResource? GetSatellite(DbConnection conn, SatelliteRef reference)
    {
        // A None ref returns null without touching the database.
        if (reference.IsNone) return null;
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectSatellite;
        cmd.AddParam("@id", reference.Id.ToByteArray());
        using var r = cmd.ExecuteReader();
        if (!r.Read()) return null;
        // A NULL bytes column becomes an empty array, so a row that is found always carries a
        // non-null byte array.
        return new SatelliteResource(
            reference,
            r.GetStringOrEmpty(0),
            r.GetStringOrEmpty(1),
            r.GetInt64(2),
            r.GetBlobOrNull(3) ?? Array.Empty<byte>());
    }

    // ── ID allocation ──
    // Peek the next id; actual allocation happens at insert time.

    public int NextId(DbConnection conn) => checked((int)_ids.Peek(conn));

    /// <summary>Clears the entry-id counter.</summary>
    public void ResetIdAllocation(DbConnection conn) => _ids.Reset(conn);

    /// <summary>Lifts the next-id counter to at least <paramref name="nextId"/>. No-op if it
    /// is already higher.</summary>
    public void EnsureNextIdAtLeast(DbConnection conn, long nextId) => _ids.EnsureAtLeast(conn, nextId);

    // ── Entry read/write ──

    public Entry? GetEntry(DbConnection conn, EntryId id)
    {
        // Declared outside the using block so the header outlives the reader.
        Entry? entry = null;
        // The reader is closed when this block ends, before the meta and lang-item queries below
        // run on the same connection.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectEntryById;
            cmd.AddParam("@id", id.Value);
            using var reader = cmd.ExecuteReader();
            // For an unknown id, no child queries are issued.
            if (!reader.Read()) return null;
            // Column order 0..14 must match SelectEntryById and is repeated in
            // LoadEntryHeadersBatch. Timestamps go through ParseUtc and the image blob through
            // DecodeImageRef. Languages and metas start empty and are filled after the reader
            // closes.
            entry = new Entry(
                new EntryId(reader.GetInt64(0)),
                reader.GetStringOrEmpty(1),
                ParseUtc(reader.GetStringOrEmpty(2)),
                reader.GetStringOrEmpty(3),
                ParseUtc(reader.GetStringOrEmpty(4)),
                reader.GetStringOrEmpty(5),
                reader.GetStringOrEmpty(6),
                reader.GetStringOrEmpty(7),
                reader.GetStringOrEmpty(8),
                reader.GetStringOrEmpty(9),
                reader.GetStringOrEmpty(10),
                DecodeImageRef(reader.GetBlobOrNull(11)),
                ImmutableArray<LangItem>.Empty,
                ImmutableArray<MetaValue>.Empty,
                reader.GetInt32(12) != 0,
                (PendingState)reader.GetInt32(13),
                (uint)reader.GetInt64(14));
        }
        // Load metas + lang items + terms.
        var metas = LoadAllMetasForEntry(conn, entry.Id);
        // All metas for the entry come from a single query. LoadLangItems then issues one query
        // for lang items and one per lang item for terms, and takes lang and term metas from this
        // preloaded set instead of querying again.
        return entry with
        {
            Languages = LoadLangItems(conn, entry.Id, metas),
            CustomMetas = metas.EntryMetas,
        };
    }

    /// <summary>Batch-loads entries (unchecked-out view). Groups by entryId so the
    /// same entry only pays the hydration cost once even when ids repeat.
    ///
    /// <para>Fetches every entry header, then every lang item across all entries in one
    /// IN-clause, then every term across all lang items, then every meta across every
    /// entry/lang item/term. The IN-clauses are chunked at 500 ids to stay under the
    /// parameter cap.</para>
    ///
    /// <para>Order of the returned list matches <paramref name="ids"/> exactly, including
    /// duplicates; unknown ids come back as null entries.</para></summary>
    public IReadOnlyList<Entry?> GetEntries(DbConnection conn, IReadOnlyList<EntryId> ids)
    {
        // Null or empty ids return an empty array without querying.
        if (ids is null || ids.Count == 0)
        {
            return Array.Empty<Entry?>();
        }

        // Slots that are never filled stay null; this is how unknown ids are reported.
        var results = new Entry?[ids.Count];

        // groups maps entryId -> result-array indices that need this entry (dedup + order).
        var groups = new Dictionary<long, List<int>>(ids.Count);
        // Holds each distinct id in first-seen order, and chunking walks this list. Example: ids
        // [7, 3, 7] give distinctIds [7, 3] and groups {7: [0, 2], 3: [1]}.
        var distinctIds = new List<long>(ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            long id = ids[i].Value;
            if (!groups.TryGetValue(id, out var slots))
            {
                slots = new List<int>(1);
                groups[id] = slots;
                distinctIds.Add(id);
            }
            slots.Add(i);
        }

        // Keeps each IN-clause at 500 id parameters or fewer. The meta query binds three scope
        // parameters on top of these.
        const int MaxParams = 500;
        // Each chunk runs four batch reads: headers, lang items, the terms of those lang items,
        // and metas of all three scopes under the chunk's entries. With 1200 distinct ids the
        // chunks cover indices 0..499, 500..999 and 1000..1199.
        for (int start = 0; start < distinctIds.Count; start += MaxParams)
        {
            int chunkEnd = Math.Min(start + MaxParams, distinctIds.Count);
            int chunkLen = chunkEnd - start;

            var entriesByEntryId = LoadEntryHeadersBatch(conn, distinctIds, start, chunkLen);
            var langByEntryId = LoadLangItemsBatch(conn, distinctIds, start, chunkLen);
            var langIds = CollectLangItemIds(langByEntryId);
            // Term loading chunks lang-item ids on its own, because 500 entries can own more than
            // 500 lang items.
            var termsByLangId = LoadTermsBatch(conn, langIds);
            var metaIndex = LoadAllMetasForEntriesBatch(conn, distinctIds, start, chunkLen);

            for (int k = start; k < chunkEnd; k++)
            {
                long entryId = distinctIds[k];
                // An id with no Entry row leaves its result slots null, and any lang items or
                // metas returned for it are ignored.
                if (!entriesByEntryId.TryGetValue(entryId, out var hydrated)) continue;

                var langBuilder = ImmutableArray.CreateBuilder<LangItem>(4);
                if (langByEntryId.TryGetValue(entryId, out var rawLangs))
                {
                    for (int li = 0; li < rawLangs.Count; li++)
                    {
                        var raw = rawLangs[li];
                        // A lang item with no terms gets an empty array. Otherwise each term
                        // receives its term-scope metas from this chunk's MetaIndex.
                        ImmutableArray<Term> terms = termsByLangId.TryGetValue(raw.Id.Value, out var rawTerms)
                            ? AttachTermMetas(rawTerms, metaIndex)
                            : ImmutableArray<Term>.Empty;
                        langBuilder.Add(new LangItem(
                            raw.Id, raw.Lang, raw.Definition, terms,
                            metaIndex.MetasForLang(raw.Id.Value), raw.UniqueId));
                    }
                }
                var entryWithChildren = hydrated with
                {
                    Languages = langBuilder.ToImmutable(),
                    CustomMetas = metaIndex.MetasForEntry(entryId),
                };

                // Every slot that asked for this id receives the same Entry instance.
                foreach (int slot in groups[entryId])
                {
                    results[slot] = entryWithChildren;
                }
            }
        }

        return results;
    }

    private Dictionary<long, Entry> LoadEntryHeadersBatch(DbConnection conn, List<long> distinctIds, int chunkStart, int chunkLen)
    {
        var result = new Dictionary<long, Entry>(chunkLen);
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.BuildSelectEntriesByIds(chunkLen);
        for (int k = 0; k < chunkLen; k++)
        {
            cmd.AddParam("@p" + k, distinctIds[chunkStart + k]);
        }
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            var entry = new Entry(
                new EntryId(reader.GetInt64(0)),
                reader.GetStringOrEmpty(1),
                ParseUtc(reader.GetStringOrEmpty(2)),
                reader.GetStringOrEmpty(3),
                ParseUtc(reader.GetStringOrEmpty(4)),
                reader.GetStringOrEmpty(5),
                reader.GetStringOrEmpty(6),
                reader.GetStringOrEmpty(7),
                reader.GetStringOrEmpty(8),
                reader.GetStringOrEmpty(9),
                reader.GetStringOrEmpty(10),
                DecodeImageRef(reader.GetBlobOrNull(11)),
                ImmutableArray<LangItem>.Empty,
                ImmutableArray<MetaValue>.Empty,
                reader.GetInt32(12) != 0,
                (PendingState)reader.GetInt32(13),
                (uint)reader.GetInt64(14));
            // Rows are keyed by entry id; if an id came back twice, the later row wins.
            result[entry.Id.Value] = entry;
        }
        return result;
    }

    /// <summary>
    /// Groups lang-item rows under their owning entry id from column 0. Within each entry, rows
    /// keep the order the query returns them in.
    /// </summary>
    private Dictionary<long, List<RawLangItem>> LoadLangItemsBatch(DbConnection conn, List<long> distinctIds, int chunkStart, int chunkLen)
    {
        var result = new Dictionary<long, List<RawLangItem>>(chunkLen);
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.BuildSelectLangItemsByEntries(chunkLen);
        for (int k = 0; k < chunkLen; k++)
        {
            cmd.AddParam("@p" + k, distinctIds[chunkStart + k]);
        }
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            long entryId = reader.GetInt64(0);
            var item = new RawLangItem(
                new LangItemId(reader.GetInt64(1)),
                reader.GetStringOrEmpty(2),
                reader.GetStringOrEmpty(3),
                (uint)reader.GetInt64(4));
            if (!result.TryGetValue(entryId, out var list))
            {
                list = new List<RawLangItem>(4);
                result[entryId] = list;
            }
            list.Add(item);
        }
        return result;
    }

    /// <summary>
    /// Flattens every lang-item id of the chunk into one list for LoadTermsBatch. The first pass
    /// only sizes the list.
    /// </summary>
    private static List<long> CollectLangItemIds(Dictionary<long, List<RawLangItem>> langItemsByEntry)
    {
        int total = 0;
        foreach (var kvp in langItemsByEntry) total += kvp.Value.Count;
        var ids = new List<long>(total);
        foreach (var kvp in langItemsByEntry)
        {
            foreach (var li in kvp.Value)
            {
                ids.Add(li.Id.Value);
            }
        }
        return ids;
    }

    /// <summary>Chunks lang-item ids in blocks of 500 and issues one IN-clause SELECT per
    /// block against the Term table. Returns a langItemId → terms list map.</summary>
    private Dictionary<long, List<Term>> LoadTermsBatch(DbConnection conn, List<long> langItemIds)
    {
        // The capacity is the number of lang items, which is the most distinct keys this map can
        // get.
        var result = new Dictionary<long, List<Term>>(langItemIds.Count);
        // With no lang items, no query is issued.
        if (langItemIds.Count == 0) return result;

        const int MaxParams = 500;
        for (int start = 0; start < langItemIds.Count; start += MaxParams)
        {
            // The last block may be shorter: 1203 ids give blocks of 500, 500 and 203.
            int chunkLen = Math.Min(MaxParams, langItemIds.Count - start);
            using var cmd = conn.CreateCommand();
            cmd.CommandText = _q.BuildSelectTermsByLangItems(chunkLen);
            for (int k = 0; k < chunkLen; k++)
            {
                cmd.AddParam("@p" + k, langItemIds[start + k]);
            }
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                long langItemId = reader.GetInt64(0);
                // Column 0 is the owning lang item, so the term columns sit one position later
                // than in LoadTerms. Prefix boundaries are decoded by UnpackPrefixBounds, and
                // metas are attached later by AttachTermMetas.
                var term = new Term(
                    new TermId(reader.GetInt64(1)),
                    reader.GetStringOrEmpty(2),
                    (CaseSensitivity)reader.GetInt64(3),
                    (PartialMatch)reader.GetInt64(4),
                    reader.GetInt64(5) != 0,
                    reader.GetStringOrEmpty(6),
                    new Grammar(
                        reader.GetStringOrEmpty(7),
                        reader.GetStringOrEmpty(8),
                        reader.GetStringOrEmpty(9)),
                    UnpackPrefixBounds(reader.GetBlobOrNull(10)),
                    ImmutableArray<MetaValue>.Empty,
                    (uint)reader.GetInt64(11));
                if (!result.TryGetValue(langItemId, out var list))
                {
                    list = new List<Term>(2);
                    result[langItemId] = list;
                }
                list.Add(term);
            }
        }
        return result;
    }

    /// <summary>Issues one IN-clause SELECT for the chunk of entry ids against MetaValue
    /// for Entry + LangItem + Term scopes. Per-row decides which bucket to push into via the
    /// `scope` column so we don't need three separate queries.</summary>
    private MetaIndex LoadAllMetasForEntriesBatch(DbConnection conn, List<long> distinctIds, int chunkStart, int chunkLen)
    {
        // Each bucket stays null until a row of its scope appears; MetaIndex treats a null bucket
        // as no metas for any id.
        Dictionary<long, ImmutableArray<MetaValue>.Builder>? entryMetas = null;
        Dictionary<long, ImmutableArray<MetaValue>.Builder>? langMetas = null;
        Dictionary<long, ImmutableArray<MetaValue>.Builder>? termMetas = null;

        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.BuildSelectAllMetaValuesForEntries(chunkLen);
        // The three scope values are bound as parameters for the query text, while the switch
        // below buckets rows by the literal values 1, 2 and 3.
        cmd.AddParam("@entry", (int)MetaScope.Entry);
        cmd.AddParam("@lang", (int)MetaScope.Language);
        cmd.AddParam("@term", (int)MetaScope.Term);
        for (int k = 0; k < chunkLen; k++)
        {
            cmd.AddParam("@p" + k, distinctIds[chunkStart + k]);
        }
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            int scope = (int)reader.GetInt64(0);
            long targetId = reader.GetInt64(1);
            string type = reader.GetStringOrEmpty(2);
            int typeIdValue = (int)reader.GetInt64(3);

            // Columns 4 to 8 carry the encoded value. Rows the codec cannot decode come back null
            // and are dropped.
            var meta = MetaValueCodec.Decode(type, typeIdValue, reader, 4, 5, 6, 7, 8);
            if (meta is null) continue;

            Dictionary<long, ImmutableArray<MetaValue>.Builder>? dict;
            switch (scope)
            {
                case 1: dict = entryMetas ??= new(); break;
                case 2: dict = langMetas ??= new(); break;
                case 3: dict = termMetas ??= new(); break;
                // Any other scope value skips the row.
                default: continue;
            }
            // Each scope has its own dictionary, so an entry id that equals a lang-item or term id
            // cannot collide.
            if (!dict.TryGetValue(targetId, out var list))
            {
                list = ImmutableArray.CreateBuilder<MetaValue>();
                dict[targetId] = list;
            }
            list.Add(meta);
        }
        return new MetaIndex(entryMetas, langMetas, termMetas);
    }

    /// <summary>
    /// Returns copies of the raw terms with their term-scope metas set; terms without metas get an
    /// empty array.
    /// </summary>
    private static ImmutableArray<Term> AttachTermMetas(List<Term> raws, MetaIndex metas)
    {
        var builder = ImmutableArray.CreateBuilder<Term>(raws.Count);
        for (int i = 0; i < raws.Count; i++)
        {
            builder.Add(raws[i] with { CustomMetas = metas.MetasForTerm(raws[i].Id.Value) });
        }
        return builder.ToImmutable();
    }

    /// <summary>Loads every MetaValue row under one entry (entry, lang-item and term scopes)
    /// in a single query and buckets them by scope.</summary>
    private EntryMetaSet LoadAllMetasForEntry(DbConnection conn, EntryId entryId)
    {
        // Entry metas need no dictionary, because every scope-1 row here belongs to this one
        // entry; targetId is ignored for them.
        ImmutableArray<MetaValue>.Builder? entryMetas = null;
        Dictionary<long, ImmutableArray<MetaValue>.Builder>? langMetas = null;
        Dictionary<long, ImmutableArray<MetaValue>.Builder>? termMetas = null;

        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectAllMetaValuesForEntry;
        cmd.AddParam("@eid", entryId.Value);
        cmd.AddParam("@entry", (int)MetaScope.Entry);
        cmd.AddParam("@lang", (int)MetaScope.Language);
        cmd.AddParam("@term", (int)MetaScope.Term);
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            int scope = (int)reader.GetInt64(0);
            long targetId = reader.GetInt64(1);
            string type = reader.GetStringOrEmpty(2);
            int typeIdValue = (int)reader.GetInt64(3);

            var meta = MetaValueCodec.Decode(type, typeIdValue, reader, 4, 5, 6, 7, 8);
            if (meta is null) continue;

            // Uses the same literal buckets as the batch loader: 1 for entry, 2 for lang item, 3
            // for term. Any other value matches no branch, so the row is dropped.
            if (scope == 1)
            {
                entryMetas ??= ImmutableArray.CreateBuilder<MetaValue>();
                entryMetas.Add(meta);
            }
            else if (scope == 2)
            {
                langMetas ??= new();
                if (!langMetas.TryGetValue(targetId, out var list))
                {
                    list = ImmutableArray.CreateBuilder<MetaValue>();
                    langMetas[targetId] = list;
                }
                list.Add(meta);
            }
            else if (scope == 3)
            {
                termMetas ??= new();
                if (!termMetas.TryGetValue(targetId, out var list))
                {
                    list = ImmutableArray.CreateBuilder<MetaValue>();
                    termMetas[targetId] = list;
                }
                list.Add(meta);
            }
        }
        // An entry with no entry-scope metas yields an empty array, never a default one.
        return new EntryMetaSet(
            entryMetas?.ToImmutable() ?? ImmutableArray<MetaValue>.Empty,
            langMetas,
            termMetas);
    }

    /// <summary>Row from LangItem table without its children (terms, metas). Batch loader
    /// issues one row here per lang item across all entries in a chunk, then does a second
    /// query against Term covering all lang-item ids in the chunk, then bulk-loads metas.</summary>
    private readonly struct RawLangItem
    {
        public RawLangItem(LangItemId id, string lang, string definition, uint uniqueId)
        {
            Id = id;
            Lang = lang;
            Definition = definition;
            UniqueId = uniqueId;
        }
        public LangItemId Id { get; }
        public string Lang { get; }
        public string Definition { get; }
        public uint UniqueId { get; }
    }

    /// <summary>Scope-bucketed MetaValue lists loaded by the batch read paths. Lookup is
    /// by the raw long id (entryId / langItemId / termId) and returns an empty immutable
    /// array when the id has no metas of that scope.</summary>
    private readonly struct MetaIndex
    {
        /// <summary>
        /// Any of the three can be null when the chunk had no rows of that scope.
        /// </summary>
        private readonly Dictionary<long, ImmutableArray<MetaValue>.Builder>? _entryMetas;
        private readonly Dictionary<long, ImmutableArray<MetaValue>.Builder>? _langMetas;
        private readonly Dictionary<long, ImmutableArray<MetaValue>.Builder>? _termMetas;

        public MetaIndex(
            Dictionary<long, ImmutableArray<MetaValue>.Builder>? entryMetas,
            Dictionary<long, ImmutableArray<MetaValue>.Builder>? langMetas,
            Dictionary<long, ImmutableArray<MetaValue>.Builder>? termMetas)
        {
            _entryMetas = entryMetas;
            _langMetas = langMetas;
            _termMetas = termMetas;
        }

        /// <summary>
        /// Each call builds a new immutable array from the builder, so repeated lookups for one id
        /// return equal but separate arrays.
        /// </summary>
        public ImmutableArray<MetaValue> MetasForEntry(long entryId)
            => _entryMetas is not null && _entryMetas.TryGetValue(entryId, out var b)
                ? b.ToImmutable()
                : ImmutableArray<MetaValue>.Empty;

        public ImmutableArray<MetaValue> MetasForLang(long langItemId)
            => _langMetas is not null && _langMetas.TryGetValue(langItemId, out var b)
                ? b.ToImmutable()
                : ImmutableArray<MetaValue>.Empty;

        public ImmutableArray<MetaValue> MetasForTerm(long termId)
            => _termMetas is not null && _termMetas.TryGetValue(termId, out var b)
                ? b.ToImmutable()
                : ImmutableArray<MetaValue>.Empty;
    }

    /// <summary>Metas loaded for one entry, bucketed by scope: the entry's own metas, and
    /// lang-item / term metas keyed by their ids.</summary>
    private readonly struct EntryMetaSet
    {
        public EntryMetaSet(
            ImmutableArray<MetaValue> EntryMetas,
            Dictionary<long, ImmutableArray<MetaValue>.Builder>? LangMetasById,
            Dictionary<long, ImmutableArray<MetaValue>.Builder>? TermMetasById)
        {
            this.EntryMetas = EntryMetas;
            this.LangMetasById = LangMetasById;
            this.TermMetasById = TermMetasById;
        }

        public ImmutableArray<MetaValue> EntryMetas { get; }
        public Dictionary<long, ImmutableArray<MetaValue>.Builder>? LangMetasById { get; }
        public Dictionary<long, ImmutableArray<MetaValue>.Builder>? TermMetasById { get; }

        /// <summary>
        /// Follows the same rules as MetaIndex: a missing dictionary or a missing id gives an empty
        /// array.
        /// </summary>
        public ImmutableArray<MetaValue> MetasForLang(long langItemId)
            => LangMetasById is not null && LangMetasById.TryGetValue(langItemId, out var b)
                ? b.ToImmutable()
                : ImmutableArray<MetaValue>.Empty;

        public ImmutableArray<MetaValue> MetasForTerm(long termId)
            => TermMetasById is not null && TermMetasById.TryGetValue(termId, out var b)
                ? b.ToImmutable()
                : ImmutableArray<MetaValue>.Empty;
    }

    /// <summary>
    /// Canonical insert: with no owner, InsertRow uses InsertEntryWithId, and a pinnedId bypasses
    /// the allocator.
    /// </summary>
    public EntryId InsertEntry(DbConnection conn, Entry entry, long? pinnedId = null)
        => InsertRow(conn, entry, pinnedId, null, null);

    public void UpdateEntry(DbConnection conn, Entry entry)
    {
        // The id names the row to overwrite, so an entry that was never stored is rejected up
        // front.
        if (entry.Id.IsNone) throw new ArgumentException("Cannot update entry with no id");

        // Which image resources the entry referenced before the update: the Image field plus
        // image metas at any scope (entry/lang/term). Once the children are rewritten below,
        // recompute what's still referenced and drop the difference.
        var previousRefs = GetSatelliteRefsForEntry(conn, entry.Id);

        // Update the Entry row itself.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.UpdateEntry;
            cmd.AddParam("@id", entry.Id.Value);
            // Unlike InsertRow, a default CreatedUtc is written as given; only a default
            // LastModifiedUtc is replaced with the current UTC time.
            BindEntryRow(cmd, entry, entry.CreatedUtc, entry.LastModifiedUtc == default ? DateTime.UtcNow : entry.LastModifiedUtc);
            cmd.ExecuteNonQuery();
        }

        // Children are replaced wholesale: lang items and all entry, lang and term metas are
        // deleted, then re-created from entry.Languages and entry.CustomMetas. The inserts never
        // bind the LangItemId or TermId values held by the passed entry, so stored child ids come
        // from the new rows.
        DeleteChildRows(conn, entry.Id);
        InsertLangItemsAndTerms(conn, entry.Id, entry.Languages);
        InsertMetas(conn, MetaScope.Entry, entry.Id.Value, entry.CustomMetas);

        // Drop only the satellite blobs this entry itself stopped referencing.
        var gone = Except(previousRefs, SatelliteRefsOf(entry));
        // Example: the entry referenced {A, B} before and now references {B, C}, so gone is {A}
        // and only A's Satellite row is deleted.
        DeleteSatellites(conn, gone);
    }

    public void DeleteEntry(DbConnection conn, EntryId id)
    {
        // The entry's own images are removed together with it.
        var refs = GetSatelliteRefsForEntry(conn, id);
        // The refs were read above, before this delete, because GetSatelliteRefsForEntry finds
        // them through the entry's rows.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteEntry;
            cmd.AddParam("@id", id.Value);
            cmd.ExecuteNonQuery();
        }
        // MetaValue rows with target_id=id need explicit delete (no FK from MetaValue to Entry).
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteMetasForEntry;
            cmd.AddParam("@id", id.Value);
            cmd.AddParam("@entry", (int)MetaScope.Entry);
            cmd.AddParam("@lang", (int)MetaScope.Language);
            cmd.AddParam("@term", (int)MetaScope.Term);
            cmd.ExecuteNonQuery();
        }
        // Blobs are deleted last, after the rows that pointed at them.
        DeleteSatellites(conn, refs);
    }

    /// <summary>Snapshot of every image SatelliteRef stored for the entry: Image field and
    /// image metas at entry, lang-item and term scope. Must run BEFORE the children are
    /// deleted; UpdateEntry uses it as the "before" set.</summary>
    private List<SatelliteRef> GetSatelliteRefsForEntry(DbConnection conn, EntryId id)
    {
        var list = new List<SatelliteRef>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectSatelliteRefsForEntry;
        cmd.AddParam("@id", id.Value);
        cmd.AddParam("@imagekind", 7);
        cmd.AddParam("@entry", (int)MetaScope.Entry);
        cmd.AddParam("@lang", (int)MetaScope.Language);
        cmd.AddParam("@term", (int)MetaScope.Term);
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            var blob = r.GetBlobOrNull(0);
            // Only 16-byte blobs can form a Guid; NULL or wrong-size values are skipped.
            if (blob is not null && blob.Length == 16) list.Add(new SatelliteRef(new Guid(blob)));
        }
        return list;
    }

    /// <summary>Removes the Satellite rows behind the given refs, skipping None refs.</summary>
    private void DeleteSatellites(DbConnection conn, List<SatelliteRef> gone)
    {
        // An empty list creates no command.
        if (gone.Count == 0) return;

        using var del = conn.CreateCommand();
        del.CommandText = _q.DeleteSatellite;
        // One command is reused, and only the parameter value changes for each ref.
        var idParam = del.CreateParameter();
        idParam.ParameterName = "@id";
        del.Parameters.Add(idParam);
        foreach (var r in gone)
        {
            if (r.IsNone) continue;
            idParam.Value = r.Id.ToByteArray();
            del.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Collects the image refs the in-memory entry still holds: the Image field, then image metas
    /// at entry, lang-item and term scope. This is the after-set that UpdateEntry compares with
    /// GetSatelliteRefsForEntry.
    /// </summary>
    private static List<SatelliteRef> SatelliteRefsOf(Entry entry)
    {
        var list = new List<SatelliteRef>();
        if (entry.Image is { } img && !img.IsNone) list.Add(img);
        AddImageMetas(list, entry.CustomMetas);
        foreach (var li in entry.Languages)
        {
            AddImageMetas(list, li.CustomMetas);
            foreach (var t in li.Terms) AddImageMetas(list, t.CustomMetas);
        }
        return list;
    }

    private static void AddImageMetas(List<SatelliteRef> refs, ImmutableArray<MetaValue> metas)
    {
        // Default arrays count as empty, so entries built without metas do not throw on
        // enumeration.
        if (metas.IsDefaultOrEmpty) return;
        foreach (var m in metas)
        {
            if (m is MetaValue.Image img && !img.Ref.IsNone) refs.Add(img.Ref);
        }
    }

    /// <summary>Refs in <paramref name="from"/> that <paramref name="keep"/>
    /// doesn't reference anymore — UpdateEntry's old-refs diff. Both lists stay tiny, so the
    /// nested scan is fine.</summary>
    private static List<SatelliteRef> Except(List<SatelliteRef> from, List<SatelliteRef> keep)
    {
        // If keep is empty, every old ref is gone and the input list itself is returned; if from
        // is empty, nothing needs dropping.
        if (from.Count == 0 || keep.Count == 0) return from;
        var gone = new List<SatelliteRef>();
        foreach (var r in from)
            if (!keep.Contains(r)) gone.Add(r);
        return gone;
    }

    private void BindEntryRow(DbCommand cmd, Entry entry, DateTime created, DateTime modified)
    {
        cmd.AddParam("@creator", entry.Creator);
        cmd.AddParam("@created", FormatUtc(created));
        cmd.AddParam("@modifier", entry.Modifier);
        cmd.AddParam("@modified", FormatUtc(modified));
        cmd.AddParam("@domain", entry.Domain);
        cmd.AddParam("@subject", entry.Subject);
        cmd.AddParam("@client", entry.ClientId);
        cmd.AddParam("@project", entry.ProjectId);
        cmd.AddParam("@note", entry.Note);
        cmd.AddParam("@caption", entry.ImageCaption);
        // A null Image binds null, and DecodeImageRef turns that back into null on read.
        cmd.AddParam("@img", entry.Image is { } img ? img.Id.ToByteArray() : null);
        cmd.AddParam("@needs_mod", entry.NeedsModeration ? 1 : 0);
        cmd.AddParam("@pending", (int)entry.PendingState);
        // NextUniqueId is a uint widened to long, so values above int.MaxValue still fit.
        cmd.AddParam("@next_uid", (long)entry.NextUniqueId);
    }

    /// <summary>Current Entry.next_unique_id for this entry. 0 when the entry doesn't
    /// exist.</summary>
    public uint GetNextUniqueId(DbConnection conn, EntryId id)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectEntryNextUniqueId;
        cmd.AddParam("@id", id.Value);
        var v = cmd.ExecuteScalar();
        // The cast to uint keeps only the low 32 bits without a check, the same way the entry
        // readers convert this column.
        return v is null or DBNull ? 0u : (uint)Convert.ToInt64(v);
    }

    /// <summary>
    /// Binds only the id, the moderation flag as 1 or 0, and the pending state's integer value.
    /// </summary>
    public void SetModeration(DbConnection conn, EntryId id, bool needsModeration, PendingState pendingState)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.UpdateEntryModeration;
        cmd.AddParam("@id", id.Value);
        cmd.AddParam("@needs_mod", needsModeration ? 1 : 0);
        cmd.AddParam("@pending", (int)pendingState);
        cmd.ExecuteNonQuery();
    }

    /// <summary>Pending insert: new row derived from canonical, with pending markers set.
    /// Returns the newly allocated id.</summary>
    public EntryId InsertPendingEntry(DbConnection conn, Entry entry, string? owner, long? supersedesId, long? pinnedId = null)
        => InsertRow(conn, entry, pinnedId, owner, supersedesId);

    /// <summary>
    /// Shared by InsertEntry and InsertPendingEntry; the two differ only in owner and supersedesId.
    /// </summary>
    private EntryId InsertRow(DbConnection conn, Entry entry, long? pinnedId, string? owner, long? supersedesId)
    {
        // One timestamp serves both defaults, so a new entry given neither timestamp gets equal
        // created and modified times.
        var now = DateTime.UtcNow;
        var created = entry.CreatedUtc == default ? now : entry.CreatedUtc;
        var modified = entry.LastModifiedUtc == default ? now : entry.LastModifiedUtc;

        // A caller-pinned id lands as-is; otherwise the allocator hands out a fresh one.
        long assignedId = pinnedId ?? _ids.Allocate(conn);
        // The owner decides the statement: null writes a canonical row, non-null writes a pending
        // row carrying the owner and the optional superseded id, which is bound as null when
        // absent.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = owner is null ? _q.InsertEntryWithId : _q.InsertPendingEntry;
            cmd.AddParam("@id", assignedId);
            BindEntryRow(cmd, entry, created, modified);
            if (owner is not null)
            {
                cmd.AddParam("@owner", owner);
                cmd.AddParam("@supersedes", supersedesId.HasValue ? (object)supersedesId.Value : null);
            }
            cmd.ExecuteNonQuery();
        }
        if (pinnedId is not null)
        {
            // Keep the allocation ledger ahead of any ids force-inserted through this path.
            _ids.ObserveAssigned(conn, assignedId);
        }

        // Insert child rows.
        var entryId = new EntryId(assignedId);
        // Children are inserted under the assigned id, so pinned and allocated inserts build the
        // same child rows.
        InsertLangItemsAndTerms(conn, entryId, entry.Languages);
        InsertMetas(conn, MetaScope.Entry, entryId.Value, entry.CustomMetas);
        return entryId;
    }

    /// <summary>Find a pending row for a user targeting a given canonical entry. Returns the pending
    /// row's id and state, or null if none exists.</summary>
    public (EntryId PendingId, PendingState State)? FindPendingForCanonicalByOwner(DbConnection conn, long canonicalId, string owner)
    {
        // A null owner is matched as an empty string. If several rows match, only the first is
        // read.
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectPendingForCanonicalByOwner;
        cmd.AddParam("@c", canonicalId);
        cmd.AddParam("@u", owner ?? string.Empty);
        using var r = cmd.ExecuteReader();
        if (!r.Read()) return null;
        return (new EntryId(r.GetInt64(0)), (PendingState)r.GetInt32(1));
    }

    /// <summary>Read pending metadata for one entry.</summary>
    public (string? Owner, long? SupersedesId, PendingState State) GetPendingInfo(DbConnection conn, EntryId id)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectPendingInfo;
        cmd.AddParam("@id", id.Value);
        using var r = cmd.ExecuteReader();
        // A missing row reads as no owner, no superseded id and PendingState.None, so callers
        // cannot tell it apart from a row holding those values.
        if (!r.Read()) return (null, null, PendingState.None);
        string? owner = r.IsDBNull(0) ? null : r.GetString(0);
        long? supersedes = r.IsDBNull(1) ? null : r.GetInt64(1);
        return (owner, supersedes, (PendingState)r.GetInt32(2));
    }

    /// <summary>All pending rows owned by the given user.</summary>
    public IReadOnlyList<(EntryId PendingId, long? SupersedesId, PendingState State)> LoadPendingByOwner(
        DbConnection conn, string owner)
    {
        var list = new List<(EntryId, long?, PendingState)>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectPendingByOwner;
        // A null owner is matched as an empty string, as in FindPendingForCanonicalByOwner.
        cmd.AddParam("@u", owner ?? string.Empty);
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            long? supersedes = r.IsDBNull(1) ? null : r.GetInt64(1);
            list.Add((new EntryId(r.GetInt64(0)), supersedes, (PendingState)r.GetInt32(2)));
        }
        return list;
    }

    /// <summary>Every pending row in the dictionary. Callers that only care about a specific
    /// owner use <see cref="LoadPendingByOwner"/>.</summary>
    public IReadOnlyList<(long PendingId, string Owner, long? SupersedesId, PendingState State)> LoadAllPending(DbConnection conn)
    {
        var list = new List<(long, string, long?, PendingState)>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectAllPending;
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            long? supersedes = r.IsDBNull(2) ? null : r.GetInt64(2);
            // A NULL owner column reads as an empty string.
            list.Add((r.GetInt64(0), r.GetStringOrEmpty(1), supersedes, (PendingState)r.GetInt32(3)));
        }
        return list;
    }

    /// <summary>All pending rows targeting a given canonical entry.</summary>
    public IReadOnlyList<(EntryId PendingId, string Owner, PendingState State)> LoadPendingForCanonical(
        DbConnection conn, long canonicalId)
    {
        var list = new List<(EntryId, string, PendingState)>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectPendingByCanonical;
        cmd.AddParam("@c", canonicalId);
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            // A NULL owner column reads as an empty string here too.
            list.Add((new EntryId(r.GetInt64(0)), r.GetStringOrEmpty(1), (PendingState)r.GetInt32(2)));
        }
        return list;
    }

    /// <summary>Clear pending markers after apply or reject (does NOT delete the row).</summary>
    public void ClearPending(DbConnection conn, EntryId id)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.ClearPendingMarkers;
        cmd.AddParam("@id", id.Value);
        cmd.ExecuteNonQuery();
    }

    // ── Entry-level checkout snapshots ──

    public void SaveCheckoutSnapshot(DbConnection conn, Entry baseline)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SaveCheckoutSnapshot;
        cmd.AddParam("@id", baseline.Id.Value);
        // EntrySnapshotCodec turns the baseline into one payload, stored under the baseline's id.
        cmd.AddParam("@payload", EntrySnapshotCodec.Serialize(baseline));
        cmd.ExecuteNonQuery();
    }

    public Entry? LoadCheckoutSnapshot(DbConnection conn, EntryId id)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.LoadCheckoutSnapshot;
        cmd.AddParam("@id", id.Value);
        using var r = cmd.ExecuteReader();
        if (!r.Read()) return null;
        var payload = r.GetBlobOrNull(0);
        // A missing row and a NULL payload both return null.
        return payload is null ? null : EntrySnapshotCodec.Deserialize(payload);
    }

    public void ClearCheckoutSnapshots(DbConnection conn)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.ClearCheckoutSnapshots;
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Deletes lang items and every meta at entry, lang and term scope under the entry; the Entry
    /// row itself is left in place.
    /// </summary>
    private void DeleteChildRows(DbConnection conn, EntryId entryId)
    {
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteLangItemsForEntry;
            cmd.AddParam("@id", entryId.Value);
            cmd.ExecuteNonQuery();
        }
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.DeleteMetasForEntry;
            cmd.AddParam("@id", entryId.Value);
            cmd.AddParam("@entry", (int)MetaScope.Entry);
            cmd.AddParam("@lang", (int)MetaScope.Language);
            cmd.AddParam("@term", (int)MetaScope.Term);
            cmd.ExecuteNonQuery();
        }
    }

    private void InsertLangItemsAndTerms(DbConnection conn, EntryId entryId, ImmutableArray<LangItem> languages)
    {
        // A default or empty array inserts nothing.
        if (languages.IsDefaultOrEmpty) return;

        foreach (var li in languages)
        {
            long langItemId;
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = _q.InsertLangItem;
                cmd.AddParam("@eid", entryId.Value);
                cmd.AddParam("@lang", li.Lang);
                // Stores the lowercased language part before the first dash as well as the full
                // tag, e.g. "en" for "en-US".
                cmd.AddParam("@main", MainLang(li.Lang));
                cmd.AddParam("@def", li.Definition);
                cmd.AddParam("@uid", (long)li.UniqueId);
                // The scalar returned by InsertLangItem is taken as the new row's id and must be a
                // long; the lang item's own Id is never bound.
                langItemId = (long)cmd.ExecuteScalar()!;
            }
            // Lang metas and terms are inserted under that returned id.
            InsertMetas(conn, MetaScope.Language, langItemId, li.CustomMetas);
            InsertTerms(conn, langItemId, li.Lang, li.Terms);
        }
    }

    private void InsertTerms(DbConnection conn, long langItemId, string lang, ImmutableArray<Term> terms)
    {
        if (terms.IsDefaultOrEmpty) return;

        foreach (var t in terms)
        {
            long termRowId;
            // Both forms are computed once and reused for the Term row and for the index, so
            // stored and indexed text agree.
            var normIndex = Normalize(t.Text);
            var fuzzNorm = IndexBuilder.ComputeFuzzyNormalized(t.Text, lang);
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = _q.InsertTerm;
                cmd.AddParam("@lid", langItemId);
                cmd.AddParam("@text", t.Text);
                cmd.AddParam("@norm", normIndex);
                cmd.AddParam("@fuzznorm", fuzzNorm);
                cmd.AddParam("@case", (int)t.CaseSense);
                cmd.AddParam("@partial", (int)t.PartialMatch);
                cmd.AddParam("@forbid", t.Forbidden ? 1 : 0);
                cmd.AddParam("@example", t.Example);
                cmd.AddParam("@gen", t.Grammar.Gender);
                cmd.AddParam("@num", t.Grammar.Number);
                cmd.AddParam("@pos", t.Grammar.PartOfSpeech);
                // Empty boundaries are stored as NULL; see PackPrefixBounds.
                cmd.AddParam("@bounds", PackPrefixBounds(t.PrefixBoundaries));
                cmd.AddParam("@uid", (long)t.UniqueId);
                termRowId = (long)cmd.ExecuteScalar()!;
            }
            InsertMetas(conn, MetaScope.Term, termRowId, t.CustomMetas);

            // Index the term text (normalized and fuzzy forms).
            IndexBuilder.IndexTerm(_index, conn, termRowId, lang, normIndex, fuzzNorm, t.PartialMatch, t.PrefixBoundaries);
        }
    }

    private void InsertMetas(
        DbConnection conn, MetaScope scope, long targetId, ImmutableArray<MetaValue> metas)
    {
        if (metas.IsDefaultOrEmpty) return;
        foreach (var m in metas)
        {
            // Each meta gets its own command. The codec picks the value columns and binds them
            // under the @m_ prefix, while scope, target and name are bound here.
            var col = MetaValueCodec.Encode(m);
            using var cmd = conn.CreateCommand();
            cmd.CommandText = _q.InsertMetaValue;
            cmd.AddParam("@scope", (int)scope);
            cmd.AddParam("@target", targetId);
            cmd.AddParam("@name", m.Name);
            MetaValueCodec.BindEncoded(cmd, "@m_", col);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Reads every lang-item row first and only then loads terms, so the lang-item reader is closed
    /// before the per-item term queries run. This costs one term query per lang item, unlike the
    /// batched path in GetEntries.
    /// </summary>
    private ImmutableArray<LangItem> LoadLangItems(DbConnection conn, EntryId entryId, EntryMetaSet metas)
    {
        var builder = ImmutableArray.CreateBuilder<LangItem>(4);
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectLangItemsByEntry;
            cmd.AddParam("@eid", entryId.Value);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var li = new LangItem(
                    new LangItemId(r.GetInt64(0)),
                    r.GetStringOrEmpty(1),
                    r.GetStringOrEmpty(2),
                    ImmutableArray<Term>.Empty,
                    ImmutableArray<MetaValue>.Empty,  // filled below from metas
                    (uint)r.GetInt64(3));
                builder.Add(li);
            }
        }
        // For each lang item, load terms + its lang-scope metas (from the pre-loaded set).
        for (int i = 0; i < builder.Count; i++)
        {
            var li = builder[i];
            builder[i] = li with
            {
                Terms = LoadTerms(conn, li.Id, metas),
                CustomMetas = metas.MetasForLang(li.Id.Value),
            };
        }
        return builder.ToImmutable();
    }

    private ImmutableArray<Term> LoadTerms(DbConnection conn, LangItemId langItemId, EntryMetaSet metas)
    {
        var builder = ImmutableArray.CreateBuilder<Term>(initialCapacity: 2);
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = _q.SelectTermsByLangItem;
            cmd.AddParam("@lid", langItemId.Value);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                // Same fields as LoadTermsBatch, but without the lang-item column at index 0, so
                // every index is one lower.
                var term = new Term(
                    new TermId(r.GetInt64(0)),
                    r.GetStringOrEmpty(1),
                    (CaseSensitivity)r.GetInt64(2),
                    (PartialMatch)r.GetInt64(3),
                    r.GetInt64(4) != 0,
                    r.GetStringOrEmpty(5),
                    new Grammar(r.GetStringOrEmpty(6), r.GetStringOrEmpty(7), r.GetStringOrEmpty(8)),
                    UnpackPrefixBounds(r.GetBlobOrNull(9)),
                    ImmutableArray<MetaValue>.Empty,
                    (uint)r.GetInt64(10));
                builder.Add(term);
            }
        }
        // Term metas come from the set loaded once for the whole entry, not from a query per term.
        for (int i = 0; i < builder.Count; i++)
        {
            var t = builder[i];
            builder[i] = t with { CustomMetas = metas.MetasForTerm(t.Id.Value) };
        }
        return builder.ToImmutable();
    }

    /// <summary>Returns the actual IDs of every Entry row in this dictionary, in ascending
    /// order. Ids don't stay dense after deletes, so callers iterating every entry should ask
    /// this rather than guessing <c>1..Count+1</c>.</summary>
    public List<long> GetAllEntryIds(DbConnection conn)
    {
        var list = new List<long>();
        using var cmd = conn.CreateCommand();
        // Inline SQL, not taken from Queries.
        cmd.CommandText = "SELECT id FROM Entry ORDER BY id";
        using var r = cmd.ExecuteReader();
        while (r.Read()) list.Add(r.GetInt64(0));
        return list;
    }

    /// <summary>
    /// Global metas live under MetaScope.Global with target id 0.
    /// </summary>
    public ImmutableArray<MetaValue> LoadGlobalMetas(DbConnection conn)
        => LoadMetas(conn, MetaScope.Global, 0L);

    /// <summary>
    /// Replaces instead of merging: every existing global meta row is deleted before the new set is
    /// inserted, so an empty array clears them all.
    /// </summary>
    public void SaveGlobalMetas(DbConnection conn, ImmutableArray<MetaValue> metas)
    {
        // Clear all Global-scope rows, resave.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = "DELETE FROM MetaValue WHERE scope=@scope AND target_id=@id";
            cmd.AddParam("@scope", (int)MetaScope.Global);
            cmd.AddParam("@id", 0L);
            cmd.ExecuteNonQuery();
        }
        InsertMetas(conn, MetaScope.Global, 0L, metas);
    }

    private ImmutableArray<MetaValue> LoadMetas(DbConnection conn, MetaScope scope, long targetId)
    {
        var builder = ImmutableArray.CreateBuilder<MetaValue>();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = _q.SelectMetaValuesForTarget;
        cmd.AddParam("@scope", (int)scope);
        cmd.AddParam("@id", targetId);
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            var type = r.GetStringOrEmpty(0);
            int typeIdValue = (int)r.GetInt64(1);
            // The columns sit two lower than in the entry loaders because this query returns no
            // scope or target columns. Rows that cannot be decoded are skipped.
            var mv = MetaValueCodec.Decode(type, typeIdValue, r, 2, 3, 4, 5, 6);
            if (mv is not null)
            {
                builder.Add(mv);
            }
        }
        return builder.ToImmutable();
    }

    /// <summary>Decodes the stored prefix-boundary sequence from its binary form.
    ///
    /// <para>Format: little-endian Int32 array, no count prefix. Blobs shorter than 4 bytes
    /// or with a length that is not a multiple of 4 map to the empty sequence.</para></summary>
    internal static ImmutableArray<int> UnpackPrefixBounds(byte[]? blob)
    {
        // Example: a 6-byte blob fails the multiple-of-4 check and yields an empty sequence.
        if (blob is null || blob.Length < 4 || (blob.Length % 4) != 0)
        {
            return ImmutableArray<int>.Empty;
        }
        int count = blob.Length / 4;
        var builder = ImmutableArray.CreateBuilder<int>(count);
        for (int i = 0; i < count; i++)
        {
            // Example: bytes 0x2C 0x01 0x00 0x00 0x0A 0x00 0x00 0x00 decode to [300, 10]. The top
            // byte shifted left by 24 reaches the sign bit, so negative values survive the round
            // trip.
            int value = blob[i * 4]
                      | (blob[i * 4 + 1] << 8)
                      | (blob[i * 4 + 2] << 16)
                      | (blob[i * 4 + 3] << 24);
            builder.Add(value);
        }
        return builder.ToImmutable();
    }

    // ── Helpers ──

    /// <summary>Decodes the stored image reference as a SatelliteRef; null on a missing or
    /// wrong-size blob, which callers treat as "no image".</summary>
    private static SatelliteRef? DecodeImageRef(byte[]? blob)
        => blob is not null && blob.Length == 16 ? new SatelliteRef(new Guid(blob)) : null;

    /// <summary>Stores the prefix boundaries as a little-endian Int32 array (4 bytes each);
    /// an empty/absent sequence maps to NULL.</summary>
    private static byte[]? PackPrefixBounds(ImmutableArray<int> bounds)
    {
        // Mapping empty to NULL keeps this symmetric with UnpackPrefixBounds, which turns NULL
        // back into an empty sequence.
        if (bounds.IsDefaultOrEmpty) return null;
        var blob = new byte[bounds.Length * 4];
        for (int i = 0; i < bounds.Length; i++)
        {
            int value = bounds[i];
            // Example: 300 packs to 0x2C 0x01 0x00 0x00, and -1 packs to four 0xFF bytes.
            blob[i * 4]     = (byte)(value & 0xFF);
            blob[i * 4 + 1] = (byte)((value >> 8) & 0xFF);
            blob[i * 4 + 2] = (byte)((value >> 16) & 0xFF);
            blob[i * 4 + 3] = (byte)((value >> 24) & 0xFF);
        }
        return blob;
    }

    private static string MainLang(string lang)
    {
        // "en" from "en-US"
        if (string.IsNullOrEmpty(lang)) return string.Empty;
        // A dash at index 0, or no dash at all, keeps the whole tag: "-x" stays "-x" and "ZH"
        // becomes "zh".
        int dash = lang.IndexOf('-');
        return (dash > 0 ? lang.Substring(0, dash) : lang).ToLowerInvariant();
    }

    /// <summary>
    /// Example: "  Apple Pie " becomes "apple pie", and null becomes the empty string.
    /// Culture-invariant lowercasing keeps stored values independent of the current culture.
    /// </summary>
    private static string Normalize(string text)
        => (text ?? string.Empty).Trim().ToLowerInvariant();

    /// <summary>The term-text normalization used for the stored norm column.</summary>
    internal static string NormalizeTermText(string text) => Normalize(text);

    private static string FormatUtc(DateTime dt)
    {
        // Local and Unspecified kinds both go through ToUniversalTime, which treats Unspecified as
        // local time.
        var utc = dt.Kind == DateTimeKind.Utc ? dt : dt.ToUniversalTime();
        // The round-trip "o" format keeps ticks and the Z suffix, so ParseUtc restores a Utc
        // DateTime.
        return utc.ToString("o", CultureInfo.InvariantCulture); // ISO-8601
    }

    /// <summary>
    /// Parses a stored timestamp as UTC, for every store and session that reads one.
    /// </summary>
    internal static DateTime ParseUtc(string s)
    {
        // Empty or unparseable text gives DateTime.MinValue instead of throwing.
        if (string.IsNullOrEmpty(s)) return DateTime.MinValue;
        // Values without a zone are taken as UTC; values with 'Z' or an offset are adjusted to
        // UTC, so a parsed value is always of kind Utc.
        return DateTime.TryParse(s, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var dt)
            ? dt : DateTime.MinValue;
    }
}
