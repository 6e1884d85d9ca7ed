using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using RentaZo.CoreStructures;
using static RentaZo.NGTB.LegacyApi.Internal.MetaConversion;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Sessions;
using RentaZo.Termbase.Common;
using V2 = RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyApi;

/// <summary>
/// Query-mode <see cref="IQuerySession"/> on top of a V2 <see cref="IReadSession"/>.
/// Disposing the adapter disposes the underlying read session. The meta-schema is resolved
/// lazily and cached once per object.
/// </summary>
internal sealed class QuerySessionAdapter : IQuerySession
{
    private readonly IReadSession _read;
    private readonly ITermBase? _tb;
    private bool _disposed;

    /// <summary>
    /// Upper bound on the number of hits collected per lookup call.
    /// </summary>
    public int HitCountLimit { get; set; } = 512;

    // Lazily resolved on first access; cached so every translation in this session
    // shares one MetaSchema instance.
    private MetaSchema? _metaSchema;
    private bool _metaSchemaLoaded;
    private bool? _lateDisclosureModerated;

    private MetaSchema? MetaSchema()
    {
        if (!_metaSchemaLoaded)
        {
            // A null result is cached too, so a session without a termbase never re-checks; the
            // flag, not the field, marks the lookup as done.
            _metaSchema = _tb is null ? null : LegacyApi.Internal.MetaConversion.MetaSchema.From(_tb.GetMetaDefinitions());
            _metaSchemaLoaded = true;
        }
        return _metaSchema;
    }

    public QuerySessionAdapter(IReadSession read) : this(read, null) { }
    public QuerySessionAdapter(IReadSession read, ITermBase? tb)
    {
        _read = read;
        _tb = tb;
    }

    // Late-disclosure moderated termbase: the lookup methods below open a session under the
    // caller's own user instead of re-using this session. Without a termbase this stays false.
    private bool LateDisclosureModerated()
    {
        // Computed once per adapter; the termbase info is assumed not to change over the session's
        // life.
        _lateDisclosureModerated ??= _tb is not null
            && _tb.Info.IsModerated
            && _tb.Info.ModerationLateDisclosure;
        return _lateDisclosureModerated.Value;
    }

    private IReadSession OpenLookupSession(string? user, out bool ownsSession)
    {
        // When this branch is taken the caller must dispose the returned session; the shared
        // session in _read is never disposed here.
        if (_tb is not null && LateDisclosureModerated())
        {
            ownsSession = true;
            // A null user becomes an empty user name rather than falling back to this session, so
            // moderation is still applied under that name.
            return _tb.ReadSession(new SessionUser(user ?? string.Empty, IsModerator: false));
        }
        ownsSession = false;
        return _read;
    }

    public TBTermExtract[] GetTermList(
        string? pattern,
        string primaryLanguage,
        string? secondaryLanguage,
        TBFilterCriterion<TBFilterContext.Entry>? filter,
        bool lazy,
        bool exact,
        string user)
    {
        var read = OpenLookupSession(user, out bool owns);
        try
        {
            // An empty pattern is passed as null, so "" and null both list every term.
            var list = read.GetTermList(primaryLanguage, secondaryLang: secondaryLanguage, prefixFilter: string.IsNullOrEmpty(pattern) ? null : pattern);
            var extracts = new List<TBTermExtract>(list.Count);
            // The cache exists only when a filter is given, so a null cache also means "no filter"
            // in the loop below.
            Dictionary<long, bool>? cache = filter is null ? null : new Dictionary<long, bool>();
            foreach (var te in list)
            {
                // Several terms of one entry share the cached verdict, so each entry is fetched
                // and evaluated once per call.
                if (cache is not null && !EntryPassesCriterion(read, te.EntryId, filter!, cache))
                    continue;
                extracts.Add(new TBTermExtract
                {
                    EntryId = (int)te.EntryId.Value,
                    TermText = te.Text,
                    EntryLastModified = te.EntryLastModifiedUtc,
                    TermIsForbidden = te.Forbidden,
                    TranslationTexts = te.TranslationTexts.IsDefaultOrEmpty ? [] : [.. te.TranslationTexts],
                });
            }
            return extracts.ToArray();
        }
        finally
        {
            if (owns)
                read.Dispose();
        }
    }

    // Evaluate each distinct entry once against the live entry.
    private bool EntryPassesCriterion(IReadSession read, RentaZo.NGTB.Model.EntryId id, TBFilterCriterion<TBFilterContext.Entry> filter, Dictionary<long, bool> cache)
    {
        if (cache.TryGetValue(id.Value, out bool pass))
            return pass;
        var entry = read.GetEntry(id);
        // An entry that no longer exists fails the filter and its terms are dropped.
        pass = entry is not null && CriterionEvaluator.MatchesCriterion(Conversion.ToTbEntry(entry, MetaSchema()), filter);
        cache[id.Value] = pass;
        return pass;
    }

    public TBEntry GetEntry(int entryId, string user, bool loadImage)
    {
        var read = OpenLookupSession(user, out bool owns);
        try
        {
            var v2 = read.GetEntry(new RentaZo.NGTB.Model.EntryId(entryId));
            if (v2 is null) return null!;
            TBEntry entry = Conversion.ToTbEntry(v2, MetaSchema());
            if (loadImage) LegacyApi.Internal.SatelliteBridge.Load(entry, read.GetSatellite);
            return entry;
        }
        finally
        {
            if (owns)
                read.Dispose();
        }
    }

    public ITBSatelliteResource GetSatelliteResource(Guid guid)
    {
        // Read through IReadSession.GetSatellite and translate.
        var sat = _read.GetSatellite(new SatelliteRef(guid));
        // A missing satellite yields null despite the non-nullable return type.
        return sat is null ? null! : LegacyApi.Internal.SatelliteBridge.ToTbImage(sat);
    }

    // ---------------------------------------------------------------------
    // Term lookups via IReadSession
    // ---------------------------------------------------------------------

    /// <summary>
    /// Drives the V2 <c>LookupSegment</c> over the plain text of one segment.
    /// </summary>
    /// <param name="segment">Segment to look up.</param>
    /// <param name="srcLang">Source-language tag.</param>
    /// <param name="trgLang">Target-language tag.</param>
    public TBHit[] LookupSegment(RentaZo.CoreStructures.Segment segment, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry>? filter, bool lazy, string user)
    {
        // A null segment returns no hits without opening a lookup session.
        if (segment is null)
            return [];
        var plain = segment.FinalView.PlainText;
        var v2Filter = ToV2Filter(filter);
        var read = OpenLookupSession(user, out bool owns);
        try
        {
            // Only the plain text of the final view is looked up, so formatting does not affect
            // matching.
            var hits = read.LookupSegment(RentaZo.NGTB.Model.Segment.Of(plain), srcLang, trgLang, v2Filter, lazy: lazy);
            return ExpandHits(read, hits, filter);
        }
        finally
        {
            if (owns)
                read.Dispose();
        }
    }

    /// <summary>
    /// Manual lookup over a single term string.
    ///
    /// <paramref name="allowAsterisk"/> controls whether <c>*</c> in the input is treated as a wildcard
    /// (<c>true</c>) or as literal text (<c>false</c>).
    /// </summary>
    public TBHit[] LookupManual(string term, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry>? filter, bool lazy, bool onlyExact, string user, bool allowAsterisk = false)
    {
        var v2Filter = ToV2Filter(filter);
        var read = OpenLookupSession(user, out bool owns);
        try
        {
            // trgLang is not passed to the V2 manual lookup; it only reaches the caller through
            // the expanded hits.
            var hits = read.LookupManual(term ?? string.Empty, srcLang, exactOnly: onlyExact, filter: v2Filter, lazy: lazy, allowAsterisk: allowAsterisk);
            return ExpandHits(read, hits, filter);
        }
        finally
        {
            if (owns)
                read.Dispose();
        }
    }

    /// <summary>
    /// Manual lookup returning <see cref="TBTermExtract"/> rows. We adapt the
    /// standard <see cref="LookupManual"/> result — the source language is excluded entirely so
    /// only translation terms remain.
    /// </summary>
    public TBTermExtract[] LookupManualLite(string pattern, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry>? filter, bool lazy, bool onlyExact, string user)
    {
        // The same session choice and HitCountLimit as LookupManual apply here.
        var hits = LookupManual(pattern, srcLang, trgLang, filter, lazy, onlyExact, user);
        var results = new List<TBTermExtract>();
        foreach (var h in hits)
        {
            var extract = new TBTermExtract
            {
                EntryId = h.Entry.ID,
                TermText = h.SourceTerm,
                EntryLastModified = h.Entry.LastModified,
                TermIsForbidden = false,
            };
            var translations = new List<string>();
            var forbiddens = new List<bool>();
            var boundaries = new List<int[]>();
            foreach (var lang in h.Entry.Languages)
            {
                // The source language is skipped case-insensitively, so "en-US" and "EN-us" are
                // treated as the same language.
                if (string.Equals(lang.Language, srcLang, StringComparison.OrdinalIgnoreCase))
                    continue;
                foreach (var t in lang.Terms)
                {
                    translations.Add(t.Text);
                    forbiddens.Add(t.IsForbidden);
                    boundaries.Add(t.PrefixBoundaries);
                }
            }
            // The three translation arrays stay index-aligned: element i of each describes the
            // same term.
            extract.TranslationTexts = [.. translations];
            extract.TranslationIsForbiddens = [.. forbiddens];
            extract.TranslationPrefixBoundaries = [.. boundaries];
            results.Add(extract);
        }
        return results.ToArray();
    }

    // ---------------------------------------------------------------------
    // Entry history + relationships
    // ---------------------------------------------------------------------

    /// <summary>
    /// Return the audit-log for <paramref name="entryId"/>. <paramref name="user"/> is accepted
    /// for signature parity but ignored.
    /// </summary>
    public TBEntryAtomicModificationEx[] GetEntryHistory(int entryId, string user)
    {
        var id = new EntryId(entryId);
        var rows = _read.GetEntryHistory(id);
        // An entry with no history returns an empty array before the entry itself is read.
        if (rows is null || rows.Count == 0)
            return [];

        var currentEntry = _read.GetEntry(id);
        // History of a deleted entry is not returned, because translation needs the current entry.
        if (currentEntry is null)
            return [];

        return LegacyApi.Internal.ChangeLogTranslator.Translate(rows, currentEntry, MetaSchema());
    }

    /// <summary>
    /// Return the relationships of an entry, each with its partner entry materialised to a
    /// <see cref="TBEntry"/>. Partners that no longer exist are skipped.
    /// </summary>
    public List<TBEntryRelationshipInfo> ListEntryRelationships(int entryId)
    {
        var id = new EntryId(entryId);
        var rels = _read.GetRelationships(id);
        var result = new List<TBEntryRelationshipInfo>(rels.Length);
        foreach (var r in rels)
        {
            // The partner is whichever end is not this entry, so relationships in both directions
            // are reported.
            var partnerId = r.Source == id ? r.Target : r.Source;
            var partner = _read.GetEntry(partnerId);
            if (partner is null)
                continue;
            result.Add(new TBEntryRelationshipInfo((TBEntryRelationshipType)(int)r.Type, Conversion.ToTbEntry(partner, MetaSchema())));
        }
        return result;
    }

    public bool TryDispose()
    {
        // Repeated calls return true without disposing the read session a second time.
        if (_disposed)
            return true;
        _disposed = true;
        _read.Dispose();
        return true;
    }
    public bool TryDisposeDirect() => TryDispose();
    // No lifetime tracking here; touching is a no-op.
    public void Touch() { }
    /// <summary>
    /// Always reports the current time, so the session never looks idle.
    /// </summary>
    public DateTime LastAccessed => DateTime.UtcNow;

    private TBHit[] ExpandHits(
        IReadSession read,
        IReadOnlyList<V2.Hit> hits,
        TBFilterCriterion<TBFilterContext.Entry>? legacyCriterion = null)
    {
        var result = new List<TBHit>(hits.Count);
        foreach (var hit in hits)
        {
            // Each hit re-reads its entry from the same session that produced it, so moderated
            // results stay consistent.
            var entry = read.GetEntry(hit.EntryId);
            if (entry is null)
                continue;
            // Live entry that fails the legacy criterion is excluded.
            if (legacyCriterion is not null && !CriterionEvaluator.MatchesCriterion(Conversion.ToTbEntry(entry, MetaSchema()), legacyCriterion))
                continue;
            // Stop once the hit count limit is reached.
            result.AddRange(Conversion.ToTbHits(hit, entry, MetaSchema()));
            // The limit is checked after adding all hits of one V2 hit, so the result can exceed
            // HitCountLimit; e.g. a limit of 512 with 510 collected and 4 added gives 514.
            if (result.Count >= HitCountLimit)
                break;
        }
        // Entries missing from the store are skipped above and do not count toward the limit.
        return [.. result];
    }

    /// <summary>
    /// No legacy filter is forwarded to the V2 lookup; filtering is applied on the live entries.
    /// </summary>
    private static LookupFilter? ToV2Filter(TBFilterCriterion<TBFilterContext.Entry>? filter) => null;
}
