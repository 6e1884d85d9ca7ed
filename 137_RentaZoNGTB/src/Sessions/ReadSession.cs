using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using System.Globalization;
using RentaZo.NGTB.Fuzzy;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;
using RentaZo.NGTB.Tokenization;
using SortKey = RentaZo.NGTB.Model.SortKey;

// The session owns a pooled connection and the path-level lock; both are
// released on Dispose. Queries route through Queries / EntryStore /
// ChangeLogStore / RelationshipStore over the same connection.

namespace RentaZo.NGTB.Sessions;

internal sealed class ReadSession : IReadSession, IDisposable
{
    private const int DefaultHitCountLimit = 512;

    private readonly Queries _q;
    private readonly EntryStore _entries;
    private readonly ChangeLogStore _changeLog;
    private readonly RelationshipStore _relationships;
    private readonly IndexCacheManager _indexCache;
    private readonly DbConnection _conn;
    private readonly Action<DbConnection> _returnConn;
    private readonly IDisposable _lock;
    private readonly Func<TermBaseInfo> _infoProvider;
    private readonly SessionUser? _user;
    private bool _disposed;

    // Per-search entry-view memoization; only meaningful while a
    // LookupSegment is running (cleared at its start).
    private Dictionary<long, Entry?>? _entryCache;
    // Moderation visibility cache, shared by the lookup and browse hit paths;
    // lazily built once per session (only when moderation is active). The set
    // holds EntryIds (concept id == entry id) to drop from results.
    private HashSet<long>? _moderationDropIds;

    // Fuzzy search scratch workspace, allocated once per session on first
    // fuzzy lookup and reused afterwards.
    private SellersWorkspace? _sellersWorkspace;

    // Max candidate terms to score per fuzzy search (top N by trigram overlap
    // fed to per-term fuzzy alignment).
    private const int FuzzyMaxCandidates = 500;

    public ReadSession(
        Queries queries,
        EntryStore entries,
        ChangeLogStore changeLog,
        RelationshipStore relationships,
        IndexCacheManager indexCache,
        DbConnection conn,
        Action<DbConnection> returnConn,
        IDisposable lockRelease,
        Func<TermBaseInfo> infoProvider,
        SessionUser? user)
    {
        _q = queries;
        _entries = entries;
        _changeLog = changeLog;
        _relationships = relationships;
        _indexCache = indexCache;
        _conn = conn;
        _returnConn = returnConn;
        _lock = lockRelease;
        _infoProvider = infoProvider;
        _user = user;
    }

    // ---------------- Entry materialisation ----------------

    public Entry? GetEntry(EntryId id)
    {
        ThrowIfDisposed();
        var entry = _entries.GetEntry(_conn, id);
        if (entry is null)
        {
            return null;
        }
        var info = _infoProvider();
        // Moderation off → every returned entry is treated as approved:
        // no view transform, no pending reads.
        if (!info.IsModerated)
        {
            return entry;
        }
        // A security-denied read cannot be represented; throw rather than
        // return null (null stays the legitimate "no such entry" signal).
        return ResolveModeratedRead(entry, id, info)
            ?? throw new EntryAccessDeniedException("Entry is pending and not visible to this user.");
    }

    public IReadOnlyList<Entry?> GetEntries(IReadOnlyList<EntryId> ids)
    {
        ThrowIfDisposed();
        var entries = _entries.GetEntries(_conn, ids);
        var info = _infoProvider();
        if (!info.IsModerated)
        {
            return entries;
        }
        var arr = new Entry?[entries.Count];
        for (int i = 0; i < entries.Count; i++)
        {
            var raw = entries[i];
            // Each position keeps its input id, so a hidden entry becomes null in place and the
            // list stays aligned with ids.
            arr[i] = raw is null ? null : ResolveModeratedRead(raw, ids[i], info);
        }
        return arr;
    }

    // Single moderated-read visibility transform, used by GetEntry and the
    // hit-materialising paths.
    private Entry? ResolveModeratedRead(Entry raw, EntryId id, TermBaseInfo info)
    {
        // No user identity → no moderation context: read the raw entry.
        if (_user is null)
        {
            return raw;
        }
        var (creator, createdBy, state) = _entries.GetPendingInfo(_conn, id);
        bool lateDisclosure = info.ModerationLateDisclosure;
        // A new-born row has a creator but no canonical target (createdBy null). Rows with a
        // creator and a target are edits or deletions of an existing entry.
        bool isNewBorn = creator is not null && createdBy is null
            && state == PendingState.NewBorn;
        if (isNewBorn)
        {
            if (_user.IsModerator)
            {
                return raw;  // moderator views own + non-owned new-borns alike
            }
            // Without late disclosure every participant sees new-borns. With it, only the creator
            // sees them, matched by name ignoring case, and a null user name compares as empty.
            return (!lateDisclosure
                    || string.Equals(_user.Name ?? string.Empty, creator, StringComparison.OrdinalIgnoreCase))
                ? raw
                : null;      // other participant: invisible until approved
        }
        if (_user.IsModerator)
        {
            var running = _entries.LoadPendingForCanonical(_conn, id.Value);
            return ModeratorView.Resolve(_entries, _conn, id, raw, running);
        }
        if (lateDisclosure)
        {
            var forOwner = _entries.FindPendingForCanonicalByOwner(
                _conn, id.Value, _user.Name ?? string.Empty);
            if (forOwner is null)
            {
                return raw;
            }
            if (forOwner.Value.State == PendingState.Deleted)
            {
                return null;  // owner's own running deletion hides the entry
            }
            var pending = _entries.GetEntry(_conn, forOwner.Value.PendingId);
            // The pending copy is re-stamped with the canonical id, so callers never see the
            // pending row's own id. If the pending row has vanished, the raw entry is shown.
            return pending is not null ? pending with { Id = id } : raw;
        }
        var any = _entries.LoadPendingForCanonical(_conn, id.Value);
        if (any.Count == 0)
        {
            return raw;
        }
        // The latest pending row decides visibility when late disclosure is off. This relies on
        // LoadPendingForCanonical returning rows oldest first.
        var last = any[^1];
        if (last.State == PendingState.Deleted)
        {
            return null;     // a running deletion as the latest pending row hides the entry
        }
        var anyPending = _entries.GetEntry(_conn, last.PendingId);
        return anyPending is not null ? anyPending with { Id = id } : raw;
    }

    // Drop hits whose entry is hidden from this user. The drop set is loaded
    // once per session (only when moderation is active) and cached.
    private IReadOnlyList<Hit> FilterHitsByModeration(List<Hit> hits)
    {
        var drop = ModerationDropIds();
        if (drop.Count == 0)
        {
            return hits;
        }
        // Filtering runs after hitLimit was enforced, so a moderated lookup can return fewer than
        // maxHits hits.
        hits.RemoveAll(h => drop.Contains(h.EntryId.Value));
        return hits;
    }

    private HashSet<long> ModerationDropIds()
    {
        if (_moderationDropIds is not null)
        {
            return _moderationDropIds;
        }
        var drop = new HashSet<long>();
        // Moderators, anonymous sessions and non-late-disclosure bases get an empty set. Hit lists
        // are then returned unfiltered.
        if (_user is not null && !_user.IsModerator)
        {
            var info = _infoProvider();
            if (info.IsModerated && info.ModerationLateDisclosure)
            {
                string me = _user.Name ?? string.Empty;
                foreach (var (pid, creator, createdBy, state) in _entries.LoadAllPending(_conn))
                {
                    bool isOwner = string.Equals(creator ?? string.Empty, me,
                        StringComparison.OrdinalIgnoreCase);
                    // A null createdBy marks a new-born here as well. This matches the check in
                    // ResolveModeratedRead, except that state is not tested in this loop.
                    if (createdBy is null)
                    {
                        // new-born pending row
                        if (!isOwner)
                        {
                            drop.Add(pid);  // other participant's new-born: invisible
                        }
                        continue;
                    }
                    // edit/delete row targeting canonical = createdBy
                    if (isOwner)
                    {
                        // owner's own pending shows instead of the original;
                        // a running deletion hides the entry entirely
                        drop.Add(createdBy.Value);
                        if (state == PendingState.Deleted)
                        {
                            drop.Add(pid);
                        }
                    }
                    else
                    {
                        // someone else's edit/delete is not disclosed
                        drop.Add(pid);
                    }
                }
            }
        }
        // The set is cached even when empty, and it is never rebuilt for the life of the session.
        // Pending changes made after the first call are not reflected.
        _moderationDropIds = drop;
        return drop;
    }

    // ---------------- Browse ----------------

    public IEnumerable<Entry> Browse(BrowseQuery query)
    {
        ThrowIfDisposed();
        var sortedIds = LoadSortedIds(query);
        return MaterialiseStream(sortedIds);
    }

    private IEnumerable<Entry> MaterialiseStream(IReadOnlyList<EntryId> ids)
    {
        var info = _infoProvider();
        foreach (var id in ids)
        {
            // The stream is lazy and re-checks disposal per item, because enumeration can outlive
            // or race with Dispose.
            ThrowIfDisposed();
            var entry = _entries.GetEntry(_conn, id);
            if (entry is null)
            {
                continue;
            }
            // With moderation off every returned entry is approved — no
            // transform, no pending reads.
            if (info.IsModerated)
            {
                var resolved = ResolveModeratedRead(entry, id, info);
                if (resolved is null)
                {
                    continue;
                }
                entry = resolved;
            }
            yield return entry;
        }
    }

    public IReadOnlyList<EntryId> BrowseIds(BrowseQuery query)
    {
        ThrowIfDisposed();
        return LoadSortedIds(query);
    }

    public IEnumerable<TermSnapshot> EnumerateTerms()
    {
        ThrowIfDisposed();
        // The disposal check runs eagerly here; the iterator itself does not re-check while
        // yielding snapshots.
        return EnumerateTermsImpl();
    }

    private IEnumerable<TermSnapshot> EnumerateTermsImpl()
    {
        foreach (var lang in _infoProvider().Languages)
        {
            if (string.IsNullOrEmpty(lang))
            {
                continue;
            }
            var cache = _indexCache.GetTermInfoCache(_conn, lang);
            foreach (var snap in cache.EnumerateSnapshots())
            {
                yield return snap;
            }
        }
    }

    public IReadOnlyDictionary<string, int> GetMaxTermCounts()
    {
        ThrowIfDisposed();
        return _indexCache.GetMaxTermCounts(_conn, _infoProvider().Languages);
    }

    public int Count(BrowseQuery query)
    {
        ThrowIfDisposed();
        return LoadFilteredIds(query).Count;
    }

    private IReadOnlyList<EntryId> LoadSortedIds(BrowseQuery query)
    {
        var ids = LoadFilteredIds(query);
        // For non-term sorts, the order comes from SQL. A missing or empty SortLang leaves SQL's
        // id order.
        if (query.SortKey != SortKey.SourceTerm && query.SortKey != SortKey.TargetTerm)
        {
            return ids;
        }
        var lang = query.SortLang ?? string.Empty;
        if (string.IsNullOrEmpty(lang))
        {
            return ids;
        }
        var sortKeys = _indexCache.GetTermInfoCache(_conn, lang).GetSortKeysByEntry();
        int n = ids.Count;
        var keyed = new (long Id, string Key)[n];
        for (int i = 0; i < n; i++)
        {
            long id = ids[i].Value;
            // Entries without a sort-language term get a null key. string.Compare orders null
            // before every string, so such entries come first ascending and last descending.
            sortKeys.TryGetValue(id, out string? key);
            keyed[i] = (id, key);
        }
        Array.Sort(keyed,
            query.SortDirection == SortDirection.Descending ? s_sortKeyDescComparer : s_sortKeyAscComparer);
        var sorted = new EntryId[n];
        for (int i = 0; i < n; i++)
        {
            sorted[i] = new EntryId(keyed[i].Id);
        }
        return sorted;
    }

    // Module-level comparers for the sorted-id pipeline: key compared
    // OrdinalIgnoreCase, ties broken by id, for both directions.
    private static readonly IComparer<(long Id, string Key)> s_sortKeyAscComparer = new SortKeyComparer(false);
    private static readonly IComparer<(long Id, string Key)> s_sortKeyDescComparer = new SortKeyComparer(true);

    private sealed class SortKeyComparer : IComparer<(long Id, string Key)>
    {
        private readonly bool _descending;
        internal SortKeyComparer(bool descending) => _descending = descending;
        public int Compare((long Id, string Key) a, (long Id, string Key) b)
        {
            int cmp = string.Compare(a.Key, b.Key, StringComparison.OrdinalIgnoreCase);
            if (cmp == 0)
            {
                // Ties are broken by id before the direction is applied, so descending also
                // reverses id order among equal keys.
                cmp = a.Id.CompareTo(b.Id);
            }
            return _descending ? -cmp : cmp;
        }
    }

    // ---------------- Search ----------------

    public IReadOnlyList<Hit> LookupSegment(
        Segment segment,
        string sourceLang,
        string? targetLang = null,
        LookupFilter? filter = null,
        int? maxHits = null,
        bool lazy = true)
    {
        ThrowIfDisposed();
        if (segment is null || string.IsNullOrWhiteSpace(segment.Text))
        {
            return Array.Empty<Hit>();
        }
        // A negative maxHits clamps to 0. That skips both the exact and fuzzy stages and yields no
        // hits.
        int hitLimit = maxHits.HasValue ? Math.Max(0, maxHits.Value) : DefaultHitCountLimit;

        var tokenizer = TokenizerFactory.GetTokenizer(sourceLang);
        var segTok = tokenizer.Tokenize(segment.Text);
        if (segTok.Tokens.Count == 0)
        {
            return Array.Empty<Hit>();
        }

        var wordIndex = _indexCache.GetWordIndex(_conn, sourceLang);
        var prefixLookup = _indexCache.GetPrefixLookup(_conn, sourceLang);
        var termCache = _indexCache.GetTermInfoCache(_conn, sourceLang);

        var hits = new List<Hit>(capacity: 32);
        // Dedup key: (entryId, termId, matchStart).
        var dedup = new HashSet<(long, long, int)>();
        // Per-search entry-view cache: several candidate terms often share one entry.
        _entryCache?.Clear();

        // For each source-segment word position, look up hashes (including prefix variants).
        for (int pos = 0; pos < segTok.Tokens.Count && hits.Count < hitLimit; pos++)
        {
            var tok = segTok.Tokens[pos];
            var normalizedSpan = segTok.NormalizedText.AsSpan(tok.NormStart, tok.NormLength);

            // Prefix variants — collect hashes of word[..boundary] for each known prefix that matches.
            Span<int> prefixStack = stackalloc int[256];
            // The first pass uses a 256-slot stack buffer. On overflow the call is repeated into a
            // heap array sized to the word length, on the assumption that a word has at most one
            // prefix boundary per character.
            var (prefixCount, prefixOverflow) = prefixLookup.GetPrefixes(normalizedSpan, prefixStack);
            // If overflow occurred, grow the stack into a heap array.
            int[] prefixHeap = null;
            if (prefixOverflow)
            {
                prefixHeap = new int[normalizedSpan.Length];
                (prefixCount, _) = prefixLookup.GetPrefixes(normalizedSpan, prefixHeap);
                prefixStack = prefixHeap;
            }

            // Collect all target hashes (the word itself + its prefix variants)
            int totalHashes = 1 + prefixCount;
            // 256 slots cover the word hash plus up to 255 prefix hashes. A larger count switches
            // to a heap buffer so stackalloc stays bounded.
            Span<uint> allHashes = totalHashes <= 256
                ? stackalloc uint[256]
                : new uint[totalHashes];
            int hashIdx = 0;
            allHashes[hashIdx++] = WordHasher.Hash(normalizedSpan);
            for (int pi = 0; pi < prefixCount; pi++)
            {
                uint prefixHash = WordHasher.Hash(normalizedSpan[..prefixStack[pi]]);
                // Deduplicate (prefix hash may equal word hash)
                bool duplicate = false;
                // The linear duplicate scan is quadratic in the number of prefixes, which is
                // acceptable because prefixes per word are few. Duplicates would only cause
                // repeated index lookups, because hits are deduped later anyway.
                for (int k = 0; k < hashIdx; k++)
                {
                    if (allHashes[k] == prefixHash)
                    {
                        duplicate = true;
                        break;
                    }
                }
                if (!duplicate)
                {
                    allHashes[hashIdx++] = prefixHash;
                }
            }

            for (int h = 0; h < hashIdx; h++)
            {
                // Offset 0 holds each term's last word. This lets a multi-word term be found from
                // the segment word where it ends.
                var matches = wordIndex.Lookup(0, allHashes[h]);
                foreach (var m in matches)
                {
                    if (m.WordCount == 1 && m.IsFirstWord)
                    {
                        // Single-word term match
                        if (termCache.TryGet(m.TermId, out var ti))
                        {
                            // Verify by partial-match settings
                            if (ValidateSingleWord(tokenizer, ti, segTok, tok, normalizedSpan))
                            {
                                AddSingleWordHit(hits, dedup, ti, sourceLang, targetLang, filter, segTok, pos, lazy);
                            }
                        }
                    }
                    else if (m.WordCount > 1 && !m.IsFirstWord)
                    {
                        // Multi-word: this word was a non-first. Verify the preceding
                        // (WordCount-1) words exist and the term text matches.
                        int startPos = pos - (m.WordCount - 1);
                        if (startPos >= 0 &&
                            VerifyMultiWordMatch(wordIndex, m.TermId, m.WordCount, startPos, segTok) &&
                            termCache.TryGet(m.TermId, out var ti))
                        {
                            AddMultiWordHit(hits, dedup, ti, sourceLang, targetLang, filter, segTok, startPos, pos, lazy);
                        }
                    }
                }
            }
        }

        // Fuzzy stage: trigram candidate prefilter + Levenshtein edit distance.
        if (hits.Count < hitLimit && TokenizerFactory.IsFuzzyCapable(sourceLang))
        {
            var fuzzy = _indexCache.GetFuzzyCandidateProvider(_conn, sourceLang);
            GatherFuzzyCandidates(
                segTok, sourceLang, targetLang, filter, hits, dedup,
                termCache, fuzzy, hitLimit, lazy);
        }

        return FilterHitsByModeration(hits);
    }

    private static bool ValidateSingleWord(
        ITokenizer tokenizer,
        TermInfoCache.TermInfo ti,
        TokenizedText segTok,
        Token tok,
        ReadOnlySpan<char> normalizedSpan)
    {
        var caseRel = TokenizerFactory.ToCaseRelation(ti.CaseSense, isSegmentLookup: true);
        // Terms with the default case sense compare the segment surface with
        // the term text; all others compare normalized forms.
        var src = ti.CaseSense == default
                      ? segTok.SurfaceText.AsSpan(tok.SurfaceStart, tok.SurfaceLength)
                      : normalizedSpan;
        ReadOnlySpan<char> dst;
        if (ti.CaseSense == default)
        {
            dst = ti.TermText.AsSpan();
        }
        else
        {
            var termTokens = tokenizer.Tokenize(ti.TermNormalized);
            // A multi-token normalized term keeps its full normalized text as the comparison
            // target.
            dst = termTokens.Tokens.Count == 1
                ? termTokens.NormalizedText.AsSpan(termTokens.Tokens[0].NormStart, termTokens.Tokens[0].NormLength)
                : ti.TermNormalized.AsSpan();
        }
        // Variable and unknown values fall back to 0, but Any and Variable return before the rate
        // is used.
        int unMatchRate = ti.PartialMatch switch
        {
            PartialMatch.Any  => 0,
            PartialMatch.Half => 50,
            PartialMatch.None => 100,
            _                 => 0,
        };
        int oUnMatchRate = unMatchRate;
        if (ti.PartialMatch == PartialMatch.Any)
        {
            return tokenizer.Match(src, dst, caseRel, MatchAlignment.Whole, out _);
        }
        // Try full match first, then the limited prefixes of the term.
        if (tokenizer.Match(src, dst, caseRel, MatchAlignment.Whole, out _))
        {
            return true;
        }
        if (ti.PartialMatch == PartialMatch.Custom)
        {
            if (ti.PrefixBoundaries.IsDefaultOrEmpty)
            {
                return false;
            }
            foreach (var boundary in ti.PrefixBoundaries)
            {
                // Boundaries outside 1..term length are ignored rather than clamped.
                if (boundary > 0 && boundary <= dst.Length)
                {
                    var prefix = dst[..boundary];
                    if (tokenizer.Match(src, prefix, caseRel, MatchAlignment.Prefix, out _))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        // Plain prefix match, gated by the partial-match unmatch rate.
        return tokenizer.Match(src, dst, caseRel, MatchAlignment.Prefix, out var prefixResult)
            && prefixResult.TotalEffectiveLength * oUnMatchRate <= prefixResult.MatchEffectiveLength * 100;
    }

    private static bool VerifyMultiWordMatch(
        IWordIndex wordIndex,
        long termId,
        int wordCount,
        int startWordPos,
        TokenizedText segTok)
    {
        // Walk the remaining term offsets: the word at each mapped query
        // position should hash to a row with (termId, offset i). Skip i=0; we
        // already confirmed it via the initial Lookup call.
        for (int i = 1; i < wordCount; i++)
        {
            // Term offset i sits at query position startWordPos + (wordCount - 1 - i).
            int posInQuery = startWordPos + (wordCount - 1 - i);
            if (posInQuery < 0 || posInQuery >= segTok.Tokens.Count)
            {
                return false;
            }
            var tok = segTok.Tokens[posInQuery];
            uint h = WordHasher.Hash(segTok.NormalizedText.AsSpan(tok.NormStart, tok.NormLength));
            var rows = wordIndex.Lookup(i, h);
            bool matched = false;
            foreach (var r in rows)
            {
                if (r.TermId != termId)
                {
                    continue;
                }
                // At the last offset only the first-word row counts.
                if (i == wordCount - 1 && !r.IsFirstWord)
                {
                    continue;
                }
                matched = true;
                break;
            }
            if (!matched)
            {
                return false;
            }
        }
        return true;
    }

    private void AddSingleWordHit(
        List<Hit> hits,
        HashSet<(long, long, int)> dedup,
        TermInfoCache.TermInfo ti,
        string sourceLang,
        string? targetLang,
        LookupFilter? filter,
        TokenizedText segTok,
        int wordPos,
        bool lazy)
    {
        var tok = segTok.Tokens[wordPos];
        int matchStart = tok.SurfaceStart;
        int matchLen = tok.SurfaceLength;
        AddHitFromTermInfo(hits, dedup, ti, sourceLang, targetLang, filter, matchStart, matchLen, matchRate: 100, lazy);
    }

    private void AddMultiWordHit(
        List<Hit> hits,
        HashSet<(long, long, int)> dedup,
        TermInfoCache.TermInfo ti,
        string sourceLang,
        string? targetLang,
        LookupFilter? filter,
        TokenizedText segTok,
        int startWordPos,
        int endWordPos,
        bool lazy)
    {
        var startTok = segTok.Tokens[startWordPos];
        var endTok = segTok.Tokens[endWordPos];
        int matchStart = startTok.SurfaceStart;
        int matchEnd = endTok.SurfaceStart + endTok.SurfaceLength;
        int matchLen = matchEnd - matchStart;
        AddHitFromTermInfo(hits, dedup, ti, sourceLang, targetLang, filter, matchStart, matchLen, matchRate: 100, lazy);
    }

    private void AddHitFromTermInfo(
        List<Hit> hits,
        HashSet<(long, long, int)> dedup,
        TermInfoCache.TermInfo ti,
        string sourceLang,
        string? targetLang,
        LookupFilter? filter,
        int matchStart,
        int matchLen,
        int matchRate,
        bool lazy)
    {
        // Segment-side subtag gate: for non-lazy schemas a sub-tagged term row
        // serves only segments of the matching sub-tag.
        if (!lazy && !SegmentSubLanguageAllowed(ti.Language, sourceLang))
        {
            return;
        }
        // The dedup intentionally ignores the match length so different
        // visits of the same term at the same start still dedup.
        if (!dedup.Add((ti.EntryId, ti.TermId, matchStart)))
        {
            return;
        }
        // Read the whole Entry record once per distinct entry per search
        // (cached) and derive all hit fields from it.
        var entry = LoadEntryWithCache(new EntryId(ti.EntryId));
        if (entry is null)
        {
            return;
        }
        if (filter is not null && !PassesFilter(entry, filter))
        {
            return;
        }

        EmitTargetHits(hits, entry, sourceLang, ti.TermText, new TermId(ti.TermId),
            targetLang, matchStart, matchLen, matchRate, lazy);
    }

    // ---------------- Fuzzy stage (edit-distance match) ----------------

    // Trigram-prefilter candidates from the fuzzy posting index, score each
    // segment term-window against each candidate term via Levenshtein edit
    // distance, and emit a hit per surviving match range.
    private void GatherFuzzyCandidates(
        TokenizedText segTok,
        string sourceLang,
        string? targetLang,
        LookupFilter? filter,
        List<Hit> hits,
        HashSet<(long, long, int)> dedup,
        TermInfoCache termCache,
        IFuzzyCandidateProvider fuzzy,
        int hitLimit,
        bool lazy)
    {
        if (!fuzzy.HasData)
        {
            return;
        }
        var normStr = segTok.NormalizedText;
        // Fewer than three normalized characters cannot form a trigram.
        if (normStr.Length < 3)
        {
            return; // segment too short for trigram prefilter
        }
        var options = LevenshteinOptions.ForLanguage(IndexBuilder.GetMainLang(sourceLang));
        var settings = options.Settings;
        // Build the query trigrams from the language-normalized surface text.
        var mappedInput = options.NormalizeString(segTok.SurfaceText, false, out _);
        var queryTrigrams = new HashSet<Trigram>();
        // Trigrams come from the mapped surface text, but scoring and matching use normStr. The
        // two strings may differ in length, so positions are not shared between them.
        for (int i = 0; i + 3 <= mappedInput.Length; i++)
        {
            queryTrigrams.Add(new Trigram(mappedInput[i], mappedInput[i + 1], mappedInput[i + 2]));
        }
        var candidates = fuzzy.ScoreCandidates(queryTrigrams, FuzzyMaxCandidates);
        if (candidates.Count == 0)
        {
            return;
        }

        // The workspace is reused across searches on one session, so fuzzy lookups on the same
        // session must not run concurrently.
        _sellersWorkspace ??= new SellersWorkspace();
        var tokenizer = TokenizerFactory.GetTokenizer(sourceLang);
        var srcSpans = new List<FuzzyTermMatcher.WordSpan>(segTok.Tokens.Count);
        foreach (var t in segTok.Tokens)
        {
            srcSpans.Add(new FuzzyTermMatcher.WordSpan(t.NormStart, t.NormLength));
        }

        // A candidate is a cheap dictionary lookup (no per-candidate SELECT):
        // the term text, language, entry id, and partial-match semantics all
        // come from the term-info cache.
        foreach (var (candTermId, _) in candidates)
        {
            if (!termCache.TryGet(candTermId, out var ti))
            {
                continue;
            }
            // Fuzzy matching only considers terms with PartialMatch.Any.
            if (ti.PartialMatch != PartialMatch.Any)
            {
                continue;
            }
            var candTermText = ti.TermNormalized;
            var candMapped = options.UsesCharMapping
                ? options.ApplyCharMapping(candTermText)
                : candTermText;
            int screen = LevenshteinCalculator.ScreenMatchRate(
                normStr.AsSpan(), candMapped.AsSpan(), settings);
            // The screen is a cheap upper-bound check that rejects candidates before the costlier
            // per-window alignment.
            if (screen < settings.MinMatchRate)
            {
                continue;
            }
            var dstTokens = tokenizer.Tokenize(candTermText);
            int dstCount = dstTokens.Tokens.Count;
            var hits2 = FuzzyTermMatcher.MatchTerm(
                normStr.AsSpan(),
                srcSpans,
                candTermText.AsSpan(),
                candMapped.AsSpan(),
                dstCount,
                settings,
                _sellersWorkspace);
            foreach (var h in hits2)
            {
                AddHitFromTermInfo(
                    hits, dedup, ti, sourceLang, targetLang, filter,
                    h.Offset, h.Length, h.MatchRate, lazy);
                // Only the fuzzy stage stops mid-candidate at the limit, so it never exceeds
                // hitLimit by more than one EmitTargetHits batch.
                if (hits.Count >= hitLimit)
                {
                    return;
                }
            }
        }
    }

    // Read an entry once per distinct id per search (lazy-cached). Misses are
    // cached as null too, so a missing entry is read only once.
    private Entry? LoadEntryWithCache(EntryId id)
    {
        _entryCache ??= new Dictionary<long, Entry?>();
        if (!_entryCache.TryGetValue(id.Value, out var entry))
        {
            entry = _entries.GetEntry(_conn, id);
            _entryCache[id.Value] = entry;
        }
        return entry;
    }

    private static void EmitTargetHits(
        List<Hit> hits,
        Entry entry,
        string sourceLang,
        string sourceTerm,
        TermId sourceTermId,
        string? targetLang,
        int matchStart,
        int matchLength,
        int matchRate,
        bool lazy)
    {
        var targetMain = targetLang is not null ? IndexBuilder.GetMainLang(targetLang) : null;
        bool emittedTarget = false;
        if (!entry.Languages.IsDefaultOrEmpty)
        {
            foreach (var li in entry.Languages)
            {
                // Skip the source-lang slot; emit target-hits if matching
                if (string.Equals(li.Lang, sourceLang, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (targetLang is not null && !TargetLanguageEmitted(li.Lang, targetLang, targetMain, lazy))
                {
                    continue;
                }
                // Project the language's terms to their texts for the hit.
                if (!li.Terms.IsDefaultOrEmpty && li.Terms.Length > 0)
                {
                    var termTexts = ImmutableArray.CreateBuilder<string>(li.Terms.Length);
                    foreach (var t in li.Terms)
                    {
                        termTexts.Add(t.Text ?? string.Empty);
                    }
                    hits.Add(new Hit(
                        EntryId: entry.Id,
                        SourceLang: sourceLang,
                        SourceTerm: sourceTerm,
                        SourceTermId: sourceTermId,
                        TargetLang: li.Lang,
                        TargetTerms: termTexts.ToImmutable(),
                        MatchPositionInSegment: matchStart,
                        MatchLengthInSegment: matchLength,
                        MatchRate: matchRate));
                    emittedTarget = true;
                }
            }
        }
        if (!emittedTarget)
        {
            hits.Add(new Hit(
                EntryId: entry.Id,
                SourceLang: sourceLang,
                SourceTerm: sourceTerm,
                SourceTermId: sourceTermId,
                TargetLang: null,
                TargetTerms: ImmutableArray<string>.Empty,
                MatchPositionInSegment: matchStart,
                MatchLengthInSegment: matchLength,
                MatchRate: matchRate));
        }
    }

    // ---------------- Manual (concordance) lookup ----------------

    public IReadOnlyList<Hit> LookupManual(
        string pattern,
        string lang,
        bool exactOnly = false,
        LookupFilter? filter = null,
        bool lazy = true,
        bool allowAsterisk = false)
    {
        ThrowIfDisposed();
        // "hello * world" matches entries containing "hello" followed by
        // "world" at a later position.
        if (allowAsterisk && SplitByAsterisk(pattern, out var tokens))
        {
            return LookupManualAsterisk(tokens, lang, exactOnly, filter, lazy);
        }
        return LookupManualSingle(pattern, lang, exactOnly, filter, lazy);
    }

    // The bare (no-wildcard) manual lookup — the single-term path.
    private IReadOnlyList<Hit> LookupManualSingle(
        string pattern,
        string lang,
        bool exactOnly,
        LookupFilter? filter,
        bool lazy)
    {
        // For exact-only, an empty pattern matches nothing.
        if (string.IsNullOrEmpty(pattern) & exactOnly)
        {
            return Array.Empty<Hit>();
        }
        var mainLang = MainLang(lang);
        var matches = LoadManualMatches(pattern, mainLang, exactOnly);
        if (matches.Count == 0)
        {
            return Array.Empty<Hit>();
        }
        var hits = new List<Hit>();
        // Entry slot — a sweep hits many terms of one entry; read once.
        var entryCache = new Dictionary<long, Entry?>();
        // An empty pattern in non-exact mode skips tokenized matching entirely. Every cached
        // manual candidate is then emitted with a match over the whole term text.
        bool isSubstring = !string.IsNullOrEmpty(pattern);
        // Per-language pattern tokenization: the pattern is tokenized at most
        // once per distinct term language in the match set.
        var patternNormCache = isSubstring
            ? new Dictionary<string, (ITokenizer Tokenizer, TokenizedText PatternTok)>(StringComparer.Ordinal)
            : null;
        foreach (var (termId, termText, entryId, srcLang, normPattern) in matches)
        {
            // Segment-side subtag gate: non-lazy manual lookups require the
            // full compound language.
            if (!lazy && !ManualSubLanguageMatches(srcLang, lang))
            {
                continue;
            }
            var src = termText ?? string.Empty;
            int matchStart = 0;
            int matchLength = src.Length;
            // Exact matches come straight from SQL with an empty TokenizedText placeholder. They
            // report position 0 and the full term length instead of a matched span.
            if (isSubstring && !exactOnly)
            {
                // Partial matching goes through the tokenizer-aware matcher,
                // not a raw ordinal scan.
                if (!patternNormCache!.TryGetValue(srcLang, out var pn))
                {
                    var tok = TokenizerFactory.GetTokenizer(srcLang);
                    pn = (tok, tok.Tokenize(pattern));
                    patternNormCache[srcLang] = pn;
                }
                if (!TextLikeMatcher.TryMatch(pn.Tokenizer, pn.PatternTok, normPattern,
                        allowPrefix: true, allowSuffix: true, out matchStart, out matchLength))
                {
                    continue;
                }
            }
            if (!entryCache.TryGetValue(entryId.Value, out var entry))
            {
                entry = _entries.GetEntry(_conn, entryId);
                entryCache[entryId.Value] = entry;
            }
            if (entry is null)
            {
                continue;
            }
            if (filter is not null && !PassesFilter(entry, filter))
            {
                continue;
            }
            EmitTargetHits(hits, entry, srcLang, src, termId, null,
                matchStart, matchLength, matchRate: 100, lazy: lazy);
        }
        // Moderation visibility applies to hit-returning reads too.
        return FilterHitsByModeration(hits);
    }

    // True when the input contains at least one '*' and splits into >1 tokens.
    private static bool SplitByAsterisk(string input, out List<string> tokens)
    {
        tokens = new List<string>();
        int idx = 0;
        while (true)
        {
            int star = input.IndexOf('*', idx);
            if (star < 0)
            {
                break;
            }
            // Empty pieces between adjacent stars or at the ends are skipped. "a**b" splits into
            // ["a","b"], while "*a" and "a*" give one token and fall back to the single-term path
            // with the star still inside the pattern.
            if (star > idx)
            {
                tokens.Add(input.Substring(idx, star - idx));
            }
            idx = star + 1;
        }
        // When the input has no star at all, idx stays 0 and the whole input becomes the only
        // token. The method then returns false.
        if (idx < input.Length)
        {
            tokens.Add(input.Substring(idx));
        }
        return tokens.Count > 1;
    }

    // Each token's hits must keep a strictly increasing match position
    // within the same entry; entries not present in every token's hit set
    // are dropped.
    private IReadOnlyList<Hit> LookupManualAsterisk(
        List<string> tokens,
        string lang,
        bool exactOnly,
        LookupFilter? filter,
        bool lazy)
    {
        var initial = LookupManualSingle(tokens[0], lang, exactOnly, filter, lazy);
        if (initial.Count == 0)
        {
            return Array.Empty<Hit>();
        }
        var hitsByEntry = new Dictionary<long, Hit>();
        var runsByEntry = new List<(long EntryId, List<int> Positions)>();
        foreach (var hit in initial)
        {
            // Only the last hit per entry is kept for output, but every initial hit starts its own
            // run. An entry with two first-token hits can therefore appear twice in the result.
            hitsByEntry[hit.EntryId.Value] = hit;
            runsByEntry.Add((hit.EntryId.Value, new List<int> { hit.MatchPositionInSegment }));
        }
        for (int i = 1; i < tokens.Count; i++)
        {
            foreach (var hit in LookupManualSingle(tokens[i], lang, exactOnly, filter, lazy))
            {
                foreach (var run in runsByEntry)
                {
                    // Hits of a later token extend a run only when they sit strictly after that
                    // run's last recorded position. Several hits of one token can each extend the
                    // run in the same pass, because the last position advances as they are added.
                    if (run.EntryId == hit.EntryId.Value
                        && hit.MatchPositionInSegment > run.Positions[^1])
                    {
                        run.Positions.Add(hit.MatchPositionInSegment);
                    }
                }
            }
            int required = i + 1;
            // After token i a run must hold i + 1 positions. For "a * b * c", the counts are 1,
            // then 2 after "b", then 3 after "c"; a run that fell behind is dropped.
            runsByEntry.RemoveAll(run => run.Positions.Count < required);
            if (runsByEntry.Count == 0)
            {
                return Array.Empty<Hit>();
            }
        }
        // Emit the first token's hit for each surviving run, in run order.
        var result = new List<Hit>(runsByEntry.Count);
        foreach (var run in runsByEntry)
        {
            // Emission follows run order, which is the order of the first token's hits, not entry
            // id.
            if (hitsByEntry.TryGetValue(run.EntryId, out var firstHit))
            {
                result.Add(firstHit);
            }
        }
        return result;
    }

    private IReadOnlyList<(TermId TermId, string? TermText, EntryId EntryId, string Language, TokenizedText NormalizedPattern)> LoadManualMatches(
        string pattern,
        string mainLang,
        bool exactOnly)
    {
        if (!exactOnly)
        {
            // Non-exact path: the per-termbase cached candidate list replaces
            // a per-search scan + tokenize.
            return _indexCache.GetTermInfoCache(_conn, mainLang).GetManualCandidates();
        }
        var emptyTok = new TokenizedText();
        var matches = new List<(TermId, string?, EntryId, string, TokenizedText)>();
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = _q.LookupManualExact;
        cmd.AddParam("@main", mainLang);
        // The pattern is lowercased invariantly before binding, so the exact query is expected to
        // compare against lowercased stored text.
        cmd.AddParam("@pattern", pattern.ToLowerInvariant());
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            matches.Add((
                new TermId(r.GetInt64(0)),
                r.GetStringOrEmpty(1),
                new EntryId(r.GetInt64(2)),
                r.GetStringOrEmpty(3),
                emptyTok));
        }
        return matches;
    }

    // ---------------- Filter / extract / API verbs ----------------

    private static bool PassesFilter(Entry entry, LookupFilter filter)
    {
        if (filter.IsEmpty)
        {
            return true;
        }
        if (!filter.Domains.IsDefaultOrEmpty
            && filter.Domains.Length > 0
            && !ContainsCaseInsensitive(filter.Domains, entry.Domain))
        {
            return false;
        }
        if (!filter.Subjects.IsDefaultOrEmpty
            && filter.Subjects.Length > 0
            && !ContainsCaseInsensitive(filter.Subjects, entry.Subject))
        {
            return false;
        }
        if (!filter.Authors.IsDefaultOrEmpty
            && filter.Authors.Length > 0
            && !ContainsCaseInsensitive(filter.Authors, entry.Modifier))
        {
            return false;
        }
        return true;
    }

    private static bool ContainsCaseInsensitive(ImmutableArray<string> values, string? target)
    {
        foreach (var v in values)
        {
            if (string.Equals(v, target, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    public IReadOnlyList<TermExtract> GetTermList(
        string lang,
        string? secondaryLang = null,
        string? prefixFilter = null)
    {
        ThrowIfDisposed();
        var mainLang = MainLang(lang);
        var rows = new List<TermExtract>();
        using var cmd = _conn.CreateCommand();
        var baseSql = string.IsNullOrEmpty(prefixFilter)
            ? _q.SelectTermListByMainLang
            : _q.SelectTermListByMainLangPrefixed;
        cmd.CommandText = baseSql + _q.SelectTermListOrderBy;
        cmd.AddParam("@main", mainLang);
        if (!string.IsNullOrEmpty(prefixFilter))
        {
            cmd.AddParam("@prefix", prefixFilter.ToLowerInvariant());
        }
        using (var r = cmd.ExecuteReader())
        {
            while (r.Read())
            {
                rows.Add(new TermExtract(
                    EntryId: new EntryId(r.GetInt64(2)),
                    TermId: new TermId(r.GetInt64(0)),
                    Text: r.GetStringOrEmpty(3),
                    Lang: r.GetStringOrEmpty(1),
                    Forbidden: r.GetInt32(4) != 0,
                    EntryLastModifiedUtc: EntryStore.ParseUtc(r.GetStringOrEmpty(5)),
                    TranslationTexts: ImmutableArray<string>.Empty));
            }
        }
        // Hide entries pending another participant's approval; no-op for
        // moderator views and moderation-disabled term bases.
        var drop = ModerationDropIds();
        // Entries hidden by moderation are removed before translations load, so hidden ids are
        // never queried.
        if (drop.Count > 0)
        {
            rows.RemoveAll(te => drop.Contains(te.EntryId.Value));
        }
        // Stamp each row with the secondary language's term texts of its entry.
        if (!string.IsNullOrEmpty(secondaryLang) && rows.Count > 0)
        {
            var secondaryMain = MainLang(secondaryLang);
            // A secondary language equal to the main one would only echo the same terms, so no
            // translations are attached.
            if (string.Equals(secondaryMain, mainLang, StringComparison.OrdinalIgnoreCase))
            {
                return rows;
            }
            var translations = LoadSecondaryTranslations(secondaryMain, rows);
            for (int i = 0; i < rows.Count; i++)
            {
                // Rows whose entry has no secondary-language term keep an empty TranslationTexts.
                if (translations.TryGetValue(rows[i].EntryId.Value, out var texts))
                {
                    rows[i] = rows[i] with { TranslationTexts = texts };
                }
            }
        }
        return rows;
    }

    // Returns one EntryId -> translations dictionary for every row (entries without
    // a secondary translation are absent). Entry ids are queried in chunks to stay
    // within SQLite's parameter limit.
    private Dictionary<long, ImmutableArray<string>> LoadSecondaryTranslations(
        string secondaryMainLang,
        List<TermExtract> mainTerms)
    {
        const int chunkSize = 500;
        // Unique entry IDs only — an extract repeats an entry once per term row.
        var zerosUnique = new List<long>();
        var zerosSeen = new HashSet<long>();
        foreach (var row in mainTerms)
        {
            if (zerosSeen.Add(row.EntryId.Value))
            {
                zerosUnique.Add(row.EntryId.Value);
            }
        }
        var stamped = new Dictionary<long, ImmutableArray<string>.Builder>();
        // Chunks of 500 keep each command's bound parameters (@p0..@p499 plus @sec) under SQLite's
        // parameter limit.
        for (int i = 0; i < zerosUnique.Count; i += chunkSize)
        {
            int chunkLen = Math.Min(chunkSize, zerosUnique.Count - i);
            using var cmd = _conn.CreateCommand();
            cmd.CommandText = _q.BuildSelectTermTextsByEntriesAndMainLang(chunkLen);
            cmd.AddParam("@sec", secondaryMainLang);
            for (int k = 0; k < chunkLen; k++)
            {
                cmd.AddParam("@p" + k, zerosUnique[i + k]);
            }
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    long entryId = r.GetInt64(0);
                    string text = r.GetStringOrEmpty(1);
                    if (!stamped.TryGetValue(entryId, out var builder))
                    {
                        builder = ImmutableArray.CreateBuilder<string>();
                        stamped[entryId] = builder;
                    }
                    builder.Add(text);
                }
            }
        }
        var result = new Dictionary<long, ImmutableArray<string>>(stamped.Count);
        foreach (var kv in stamped)
        {
            result[kv.Key] = kv.Value.ToImmutable();
        }
        return result;
    }

    // ---------------- History ----------------

    public IReadOnlyList<ChangeRecord> GetEntryHistory(EntryId id)
    {
        ThrowIfDisposed();
        return _changeLog.GetEntryHistory(_conn, id);
    }

    public IReadOnlyList<EntryId> EntryIdsModifiedSince(DateTime sinceUtc)
    {
        ThrowIfDisposed();
        var ids = _changeLog.GetEntryIdsModifiedSince(_conn, sinceUtc);
        var arr = new List<EntryId>(ids.Count);
        foreach (var id in ids)
        {
            arr.Add(new EntryId(id));
        }
        return arr;
    }

    public IReadOnlyList<EntryId> EntryIdsDeletedSince(DateTime sinceUtc)
    {
        ThrowIfDisposed();
        var ids = _changeLog.GetEntryIdsDeletedSince(_conn, sinceUtc);
        var arr = new List<EntryId>(ids.Count);
        foreach (var id in ids)
        {
            arr.Add(new EntryId(id));
        }
        return arr;
    }

    public SatelliteResource GetSatellite(SatelliteRef reference)
    {
        ThrowIfDisposed();
        return _entries.GetSatellite(_conn, reference);
    }

    public ImmutableArray<Relationship> GetRelationships(EntryId id)
    {
        ThrowIfDisposed();
        // This guard runs before the store query, so it can refuse the call on term bases where
        // the flag is not set.
        RelationshipStore.EnsureQTerm(_infoProvider().IsQTerm);
        return _relationships.SelectForEntry(_conn, id);
    }

    // ---------------- Lifecycle ----------------

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        // The flag is set first so a throwing return or unlock is not repeated by a second
        // Dispose. The connection is returned before the lock is released.
        _disposed = true;
        _returnConn(_conn);
        _lock.Dispose();
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(ReadSession));
        }
    }

    // ---------------- Filter SQL ----------------

    private List<EntryId> LoadFilteredIds(BrowseQuery query)
    {
        string sortCol = query.SortKey switch
        {
            SortKey.Domain       => "domain",
            SortKey.Subject      => "subject",
            SortKey.Modifier     => "modifier",
            SortKey.LastModified => "modified_utc",
            // Term sorts are applied in memory via the term-info cache
            // (LoadSortedIds).
            SortKey.SourceTerm   => string.Empty,
            SortKey.TargetTerm   => string.Empty,
            _                    => "id",
        };
        // Filters, sorting and the moderation flag are pushed into SQL.
        var sqlCmd = _q.BuildBrowseSelectIds(new BrowseSqlInput(
            query.Domains, query.Subjects, query.Authors, query.ClientIds, query.ProjectIds, sortCol,
            query.SortDirection == SortDirection.Descending,
            query.RequireNeedsModeration));
        var ids = new List<EntryId>(capacity: 1024);
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = sqlCmd.Sql;
        foreach (var (key, value) in sqlCmd.Parameters)
        {
            cmd.AddParam(key, value);
        }
        using (var r = cmd.ExecuteReader())
        {
            while (r.Read())
            {
                ids.Add(new EntryId(r.GetInt64(0)));
            }
        }
        // Post-SQL predicate walk: each surviving candidate is loaded fully and
        // evaluated against the criterion.
        if (query.Criterion is not null)
        {
            // The criterion walk loads every candidate entry, one read per id, after SQL
            // filtering. Cost grows with the SQL result size.
            ids = ApplyCriterion(ids, query.Criterion);
        }
        return ids;
    }

    private List<EntryId> ApplyCriterion(List<EntryId> candidates, RentaZo.NGTB.Model.FilterCriterion criterion)
    {
        var info = _infoProvider();
        var surviving = new List<EntryId>(candidates.Count);
        foreach (var id in candidates)
        {
            var entry = _entries.GetEntry(_conn, id);
            if (entry is null)
            {
                continue;
            }
            // The criterion is evaluated against the entry as this user sees
            // it; entries hidden by moderation never match.
            if (info.IsModerated)
            {
                entry = ResolveModeratedRead(entry, id, info);
                if (entry is null)
                {
                    continue;
                }
            }
            if (FilterEvaluator.Matches(criterion, entry))
            {
                surviving.Add(id);
            }
        }
        return surviving;
    }

    // In-memory sort of materialised entries by the first term text in the
    // sort language, for term sort keys; other keys keep the input order.
    private static IReadOnlyList<Entry> SortEntries(List<Entry> entries, BrowseQuery query)
    {
        if (query.SortKey == SortKey.SourceTerm || query.SortKey == SortKey.TargetTerm)
        {
            var sortLang = query.SortLang ?? string.Empty;
            int direction = query.SortDirection == SortDirection.Descending ? -1 : 1;
            // Each comparison rescans languages via FirstTermText and recomputes MainLang, unlike
            // the precomputed keys in LoadSortedIds.
            entries.Sort((a, b) =>
            {
                var ka = FirstTermText(a, sortLang);
                var kb = FirstTermText(b, sortLang);
                int cmp = string.Compare(ka, kb, StringComparison.OrdinalIgnoreCase);
                if (cmp == 0)
                {
                    cmp = a.Id.Value.CompareTo(b.Id.Value);
                }
                return cmp * direction;
            });
        }
        return entries;
    }

    private static string FirstTermText(Entry e, string lang)
    {
        if (e.Languages.IsDefaultOrEmpty)
        {
            return string.Empty;
        }
        foreach (var li in e.Languages)
        {
            if (string.Equals(MainLang(li.Lang), MainLang(lang), StringComparison.OrdinalIgnoreCase))
            {
                if (!li.Terms.IsDefaultOrEmpty && li.Terms.Length > 0)
                {
                    return li.Terms[0].Text ?? string.Empty;
                }
            }
        }
        return string.Empty;
    }

    // ---------------- Helpers ----------------

    private static string MainLang(string? lang)
    {
        if (string.IsNullOrEmpty(lang))
        {
            return string.Empty;
        }
        int dash = lang.IndexOf('-');
        // Only the part before the first dash is kept, lowercased. For example, "PT-br" becomes
        // "pt"; a leading dash keeps the whole string.
        return (dash > 0 ? lang[..dash] : lang).ToLowerInvariant();
    }

    // The lowercased part after the first dash; empty when there is none.
    private static string SubLang(string? lang)
    {
        if (string.IsNullOrEmpty(lang))
        {
            return string.Empty;
        }
        int dash = lang.IndexOf('-');
        // A leading dash or trailing dash yields no subtag. For example, "-x" and "en-" both
        // return empty.
        if (dash <= 0 || dash + 1 >= lang.Length)
        {
            return string.Empty;
        }
        return lang[(dash + 1)..].ToLowerInvariant();
    }

    // True when a term row's language may serve a segment of the requested
    // language: untagged rows serve everything; tagged rows serve only an
    // identical requested subtag.
    private static bool SegmentSubLanguageAllowed(string? candidateLang, string? requestedLang)
    {
        var candSub = SubLang(candidateLang);
        // For segment "en-US", rows tagged "en" and "en-US" serve it, but "en-GB" does not. A
        // segment with no subtag accepts only untagged rows.
        return candSub.Length == 0 || string.Equals(candSub, SubLang(requestedLang), StringComparison.Ordinal);
    }

    // Non-lazy concordance requires the candidate's subtag to equal the
    // requested one (both untagged also matches).
    private static bool ManualSubLanguageMatches(string candidateLang, string? requestedLang)
    {
        return string.Equals(SubLang(candidateLang), SubLang(requestedLang), StringComparison.Ordinal);
    }

    // Target-hit emission scope. Non-lazy: exact compound language or the
    // bare target main language. Lazy: exact or same main language.
    private static bool TargetLanguageEmitted(string candidateLang, string targetLang, string? targetMain, bool lazy)
    {
        if (string.Equals(candidateLang, targetLang, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        if (!lazy)
        {
            // Non-lazy accepts a bare main-language row: for target "de-AT", rows tagged "de-AT"
            // or "de" qualify, but "de-DE" does not. Lazy accepts all three.
            return string.Equals(candidateLang, targetMain, StringComparison.OrdinalIgnoreCase);
        }
        return string.Equals(IndexBuilder.GetMainLang(candidateLang), targetMain, StringComparison.OrdinalIgnoreCase);
    }
}
