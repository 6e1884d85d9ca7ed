/*
 * Presents a term base's read and edit sessions through a position-based view session. A lazily
 * built list of entry IDs, ordered and filtered from the current sort, filter and language
 * settings, maps each item position to an entry. An LRU cache of up to 128 fetched entries sits in
 * front of the read session. Changing the sort, filter or language discards the ID list, and the
 * next access rebuilds it through EnsureView. Each write opens its own edit session, commits, then
 * evicts the touched entry from the cache. Find and replace collects sorted hits keyed by view
 * position and walks them with a cursor that sits on the last returned hit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Bridarix.Utils;
using RentaZo.NGTB.Model;
using RentaZo.Termbase.Common;
using MetaConversion = RentaZo.NGTB.LegacyApi.Internal.MetaConversion;
using LegacyFilter = RentaZo.Termbase.Common.TBFilter;
using LegacyEntry = RentaZo.Termbase.Common.TBEntry;
using LegacyAtomicMod = RentaZo.Termbase.Common.TBEntryAtomicModificationEx;
using LegacyItemDescriptor = RentaZo.Termbase.Common.ItemDescriptor;
using LegacyTBSort = RentaZo.Termbase.Common.TBSortOrder;
using V2SortKey = RentaZo.NGTB.Model.SortKey;
using V2SortDirection = RentaZo.NGTB.Model.SortDirection;
using V2BrowseQuery = RentaZo.NGTB.Model.BrowseQuery;
using V2Entry = RentaZo.NGTB.Model.Entry;
using V2EntryId = RentaZo.NGTB.Model.EntryId;
using V2SatelliteRef = RentaZo.NGTB.Model.SatelliteRef;
using LegacyFindOptions = RentaZo.Termbase.Common.TBFindOptions;
using LegacySearchResult = RentaZo.Termbase.Common.TBSearchResult;
using FindPattern = RentaZo.NGTB.FindReplace.FindPattern;
using FindMatch = RentaZo.NGTB.FindReplace.FindMatch;
using FindMatchType = RentaZo.NGTB.FindReplace.FindMatchType;
using FindCase = RentaZo.NGTB.FindReplace.FindCase;
using V2Finder = RentaZo.NGTB.FindReplace.Finder;
using V2Replacer = RentaZo.NGTB.FindReplace.Replacer;
using ChangeTranslator = RentaZo.NGTB.LegacyApi.Internal.ChangeLogTranslator;
using LegacySatelliteBridge = RentaZo.NGTB.LegacyApi.Internal.SatelliteBridge;

namespace RentaZo.NGTB.LegacyApi
{
    internal sealed class ViewSessionAdapter : IViewSession, ITryDisposable, ILifecycleManaged, IBatchedViewSession
    {
        private readonly ITermBase _tb;
        private readonly string _user;
        private readonly bool _userIsModerator;
        /// <summary>
        /// Index in this list is the item position. Null means stale, and EnsureView rebuilds it on
        /// the next access. DeleteItem overwrites a slot with EntryId.None instead of removing it,
        /// so the positions of later items do not shift.
        /// </summary>
        private List<V2EntryId> _viewItems;
        private TBSortDimension _sortDim;
        private LegacyTBSort _sortOrder;
        private LegacyFilter _filter;
        /// <summary>
        /// Both language fields start empty, and their setters turn null into empty, so
        /// ToBrowseQuery never receives a null language.
        /// </summary>
        private string _sourceLang = string.Empty;
        private string _targetLang = string.Empty;
        private bool _disposed;
        /// <summary>
        /// Opened on first use by Read(), then reused for every read until TryDispose disposes it
        /// and clears the field.
        /// </summary>
        private IReadSession _read;
        private MetaConversion.MetaSchema _metaSchema;
        /// <summary>
        /// A separate flag, rather than a null check on _metaSchema, makes the schema load at most
        /// once even if MetaSchema.From returns null.
        /// </summary>
        private bool _metaSchemaLoaded;

        private const int EntryCacheSize = 128;
        /// <summary>
        /// LRU order: the front holds the most recently used entry and the back is evicted first.
        /// Every insert and removal must update this list and _entryCacheIndex together, or lookups
        /// would return nodes that are no longer in the list.
        /// </summary>
        private readonly LinkedList<KeyValuePair<V2EntryId, V2Entry>> _entryCacheOrder = new LinkedList<KeyValuePair<V2EntryId, V2Entry>>();
        /// <summary>
        /// Maps an entry ID to its node in _entryCacheOrder, so a cache hit can be found and moved
        /// to the front without scanning the list.
        /// </summary>
        private readonly Dictionary<V2EntryId, LinkedListNode<KeyValuePair<V2EntryId, V2Entry>>> _entryCacheIndex = new Dictionary<V2EntryId, LinkedListNode<KeyValuePair<V2EntryId, V2Entry>>>();

        /// <summary>
        /// A null user becomes empty. That name, together with the moderator flag, is passed to
        /// every read and edit session and checked by EnsureUserMatches.
        /// </summary>
        public ViewSessionAdapter(ITermBase tb, string user, bool userIsModerator)
        {
            _tb = tb;
            _user = user ?? string.Empty;
            _userIsModerator = userIsModerator;
        }

        public TBSortDimension SortDimension
        {
            get => _sortDim;
            // Only the ID list is dropped. Cached entries are keyed by ID, so they stay valid
            // across a re-sort.
            set { _sortDim = value; _viewItems = null; }
        }

        public LegacyTBSort SortOrder
        {
            get => _sortOrder;
            set { _sortOrder = value; _viewItems = null; }
        }

        public int ItemCount
        {
            // Forces the view to be built. The count includes slots that DeleteItem has set to
            // EntryId.None.
            get { EnsureView(); return _viewItems.Count; }
        }

        public string SourceLanguage
        {
            get => _sourceLang;
            set { _sourceLang = value ?? string.Empty; _viewItems = null; }
        }

        public string TargetLanguage
        {
            get => _targetLang;
            set { _targetLang = value ?? string.Empty; _viewItems = null; }
        }

        /// <summary>
        /// Sets all three values with a single invalidation. A null filter means no filtering, both
        /// in ToBrowseQuery and in NeedsLegacyFilterPass.
        /// </summary>
        public void ChangeFilterSort(TBSortDimension sortDimension, LegacyTBSort sortOrder, TBFilter filter)
        {
            _sortDim = sortDimension;
            _sortOrder = sortOrder;
            _filter = filter;
            _viewItems = null;
        }

        public void TidyUpView()
        {
            // Discards only the ID list, which forces a rebuild on the next access. The entry
            // cache is kept.
            _viewItems = null;
        }

        /// <summary>
        /// Linear scan that compares the raw ID value with entryID. It returns the first matching
        /// position, or -1 when the entry is not in the current view.
        /// </summary>
        public int GetEntryPosition(int entryID)
        {
            EnsureView();
            for (int i = 0; i < _viewItems.Count; i++)
            {
                if (_viewItems[i].Value == entryID) return i;
            }
            return -1;
        }

        public ItemDescriptor GetItem(int itemPos)
        {
            EnsureView();
            // An out-of-range position gives an empty descriptor instead of throwing. The same
            // happens below when the entry cannot be read.
            if (itemPos < 0 || itemPos >= _viewItems.Count) return new ItemDescriptor();

            V2Entry v2 = FetchEntry(_viewItems[itemPos]);
            if (v2 is null) return new ItemDescriptor();

            return BuildItemDescriptor(v2);
        }

        /// <summary>
        /// The change log is read only when the term base is logged or the entry needs moderation;
        /// otherwise it stays an empty array. History is queried from the read session on every
        /// call and is not cached.
        /// </summary>
        private ItemDescriptor BuildItemDescriptor(V2Entry entry)
        {
            LegacyAtomicMod[] changeLog = Array.Empty<LegacyAtomicMod>();
            if (_tb.Info.IsLogged || entry.NeedsModeration)
            {
                IReadOnlyList<ChangeRecord> records = Read().GetEntryHistory(entry.Id);
                if (records != null && records.Count > 0)
                    changeLog = ChangeTranslator.Translate(records, entry, MetaSchema());
            }

            return new ItemDescriptor(
                entry: Conversion.ToTbEntry(entry, MetaSchema()),
                needsModeration: entry.NeedsModeration,
                changes: changeLog);
        }

        /// <summary>
        /// Clamps the request to the view. For example, with 10 items, start 8 and count 5, take is
        /// Math.Min(5, 2) = 2, giving positions 8 and 9. A negative start becomes 0, and a start at
        /// or past the end returns an empty list.
        /// </summary>
        public IReadOnlyList<LegacyItemDescriptor> GetItemRange(int startItemPos, int count)
        {
            if (count <= 0) return Array.Empty<LegacyItemDescriptor>();
            EnsureView();

            int total = _viewItems.Count;
            if (startItemPos < 0) startItemPos = 0;
            if (startItemPos >= total) return Array.Empty<LegacyItemDescriptor>();

            int take = Math.Min(count, total - startItemPos);
            int[] positions = new int[take];
            for (int i = 0; i < take; i++) positions[i] = startItemPos + i;
            return GetItems(positions);
        }

        /// <summary>
        /// The result has one slot per requested position, in input order. Out-of-range positions
        /// and deleted (EntryId.None) slots get empty descriptors. Cached entries are served first,
        /// and all misses are then fetched with one batched read.
        /// </summary>
        public IReadOnlyList<LegacyItemDescriptor> GetItems(int[] itemPositions)
        {
            if (itemPositions == null || itemPositions.Length == 0) return Array.Empty<LegacyItemDescriptor>();
            EnsureView();

            int total = _viewItems.Count;
            LegacyItemDescriptor[] result = new LegacyItemDescriptor[itemPositions.Length];

            #region [ first pass: satisfy whatever we can from the LRU cache; remember the misses ]
            List<V2EntryId> missIds = new List<V2EntryId>(itemPositions.Length);
            List<int> missSlot = new List<int>(itemPositions.Length);
            for (int slot = 0; slot < itemPositions.Length; slot++)
            {
                int idx = itemPositions[slot];
                if (idx < 0 || idx >= total) { result[slot] = new ItemDescriptor(); continue; }
                V2EntryId id = _viewItems[idx];
                if (id.Equals(V2EntryId.None)) { result[slot] = new ItemDescriptor(); continue; }

                // A cache hit is moved to the front of the LRU list so that it is evicted last.
                if (_entryCacheIndex.TryGetValue(id, out LinkedListNode<KeyValuePair<V2EntryId, V2Entry>> node))
                {
                    _entryCacheOrder.Remove(node);
                    _entryCacheOrder.AddFirst(node);
                    result[slot] = BuildItemDescriptor(node.Value.Value);
                    continue;
                }

                // If the same uncached position is requested twice, both slots are added here.
                // SeedCacheEntry's ContainsKey check then stops the second one from adding a
                // duplicate cache node.
                missIds.Add(id);
                missSlot.Add(slot);
            }
            #endregion

            #region [ second pass: fetch the misses in one batched call ]
            if (missIds.Count > 0)
            {
                // The fetched list is read by the same index as missIds and missSlot, so each
                // result is paired with the request at that index. Null results get empty
                // descriptors and are not cached.
                IReadOnlyList<V2Entry> fetched = Read().GetEntries(missIds);
                for (int i = 0; i < missSlot.Count; i++)
                {
                    int slot = missSlot[i];
                    V2Entry entry = fetched[i];
                    if (entry is null) { result[slot] = new ItemDescriptor(); continue; }
                    SeedCacheEntry(missIds[i], entry);
                    result[slot] = BuildItemDescriptor(entry);
                }
            }
            return result;
            #endregion
        }

        /// <summary>
        /// Skips an ID that is already cached, leaving its LRU position as it is. At 128 entries it
        /// first drops the tail, so adding the 129th distinct entry evicts the least recently used
        /// one and the count stays at 128.
        /// </summary>
        private void SeedCacheEntry(V2EntryId id, V2Entry entry)
        {
            if (_entryCacheIndex.ContainsKey(id)) return;
            LinkedListNode<KeyValuePair<V2EntryId, V2Entry>> node;
            if (_entryCacheIndex.Count >= EntryCacheSize)
            {
                LinkedListNode<KeyValuePair<V2EntryId, V2Entry>> victim = _entryCacheOrder.Last;
                _entryCacheIndex.Remove(victim.Value.Key);
                _entryCacheOrder.RemoveLast();
            }
            node = _entryCacheOrder.AddFirst(new KeyValuePair<V2EntryId, V2Entry>(id, entry));
            _entryCacheIndex[id] = node;
        }

        public LegacyEntry GetItemEntry(int itemPos)
        {
            // Builds the full descriptor, including any change log, and returns only its entry. An
            // out-of-range position yields the entry of an empty descriptor.
            return GetItem(itemPos).Entry;
        }

        /// <summary>
        /// Avoids building a descriptor and returns false for an out-of-range position or an entry
        /// that cannot be read.
        /// </summary>
        public bool GetItemNeedsModeration(int itemPos)
        {
            EnsureView();
            if (itemPos < 0 || itemPos >= _viewItems.Count) return false;
            V2Entry v2 = FetchEntry(_viewItems[itemPos]);
            return v2 != null && v2.NeedsModeration;
        }

        public void AddItem(LegacyEntry entry)
        {
            // The entry's modifier must equal the session user, ignoring case, or a TBException is
            // thrown before anything is written.
            EnsureUserMatches(entry?.Modifier, nameof(AddItem));
            // Building the view first guarantees that _viewItems is non-null when the new ID is
            // appended below.
            EnsureView();
            using (IInteractiveEditSession session = OpenWrite())
            {
                // Satellite resources are stored through the same session before the entry itself
                // is added, and both are committed together.
                LegacySatelliteBridge.Store(entry, session.StoreSatellite);
                V2EntryId id = session.AddEntry(Conversion.ToV2Entry(entry, _user, MetaSchema()));
                session.Commit();
                // The new ID is appended at the end whatever the sort order or filter, and keeps
                // that position until the view is rebuilt.
                _viewItems.Add(id);
            }
        }

        public void UpdateItem(int itemPos, LegacyEntry entry, bool updateModifUser)
        {
            EnsureUserMatches(entry?.Modifier, nameof(UpdateItem));
            EnsureView();
            // An out-of-range position is silently ignored, but only after the user check has
            // passed.
            if (itemPos < 0 || itemPos >= _viewItems.Count) return;
            V2EntryId id = _viewItems[itemPos];

            using (IInteractiveEditSession session = OpenWrite())
            {
                LegacySatelliteBridge.Store(entry, session.StoreSatellite);
                // EnsureUserMatches has already required the modifier to equal the session user
                // ignoring case, so updateModifUser mainly chooses which casing is stored. The
                // with-expression binds the converted entry to the ID of this view slot.
                V2Entry v2 = Conversion.ToV2Entry(entry, updateModifUser ? _user : (entry.Modifier ?? _user), MetaSchema()) with { Id = id };
                session.UpdateEntry(v2);
                session.Commit();
                // Only the cache entry is evicted. The ID list is kept, so the item stays at its
                // position even if the edit changes its sort key.
                InvalidateCacheEntry(id);
            }
        }

        /// <summary>
        /// Checks the explicit user argument, not an entry modifier. On success the slot becomes
        /// EntryId.None so that later positions keep their index. An access-denied failure is
        /// rethrown as TBException with the same message, and in that case the slot and cache are
        /// left unchanged.
        /// </summary>
        public void DeleteItem(int itemPos, string user)
        {
            EnsureUserMatches(user, nameof(DeleteItem));
            EnsureView();
            if (itemPos < 0 || itemPos >= _viewItems.Count) return;
            V2EntryId id = _viewItems[itemPos];

            using (IInteractiveEditSession session = OpenWrite())
            {
                try
                {
                    session.DeleteEntry(id);
                    session.Commit();
                    _viewItems[itemPos] = V2EntryId.None;
                    InvalidateCacheEntry(id);
                }
                catch (EntryAccessDeniedException ex)
                {
                    throw new TBException(ex.Message);
                }
            }
        }

        private SessionUser SessionUser() => new SessionUser(_user, _userIsModerator);

        /// <summary>
        /// Each write opens its own edit session, which the caller disposes through using. A
        /// read-only term base surfaces as TBReadOnlyException carrying the original message, with
        /// -1 as the second argument.
        /// </summary>
        private IInteractiveEditSession OpenWrite()
        {
            try
            {
                return _tb.InteractiveEditSession(SessionUser());
            }
            catch (ReadOnlyException ex)
            {
                throw new TBReadOnlyException(ex.Message, -1);
            }
        }

        /// <summary>
        /// Ordinal, case-insensitive comparison with null treated as empty, so a null candidate
        /// passes only when the session user is empty.
        /// </summary>
        private void EnsureUserMatches(string candidate, string operation)
        {
            if (!StringComparer.OrdinalIgnoreCase.Equals(candidate ?? string.Empty, _user ?? string.Empty))
                throw new TBException($"{operation}: user '{candidate ?? string.Empty}' does not match the view session user '{_user ?? string.Empty}'.");
        }

        //  Find & Replace state — populated by IssueNewSearch, walked by FindNext / FindPrevious, modified by ReplaceCurrent / ReplaceAll.
        //  Hits carry view positions so they resolve back to entries via _viewItems.
        private List<LegacySearchResult> _searchResults;
        /// <summary>
        /// Index of the most recently returned hit. It can also sit at -1 before the first hit or
        /// at Count past the last one, and FindCurrent returns null in both of those positions.
        /// </summary>
        private int _searchCursor;
        private string _searchPattern;
        private LegacyFindOptions _searchOptions;

        /// <summary>
        /// Returns the number of hits. Null text becomes an empty pattern, which BuildSearchResults
        /// turns into zero hits, and null options become default options.
        /// </summary>
        public int IssueNewSearch(string text, int startPos, LegacyFindOptions options)
        {
            _searchPattern = text ?? string.Empty;
            _searchOptions = options ?? new LegacyFindOptions();

            _searchResults = BuildSearchResults(_searchPattern, _searchOptions);
            _searchCursor = InitialSearchCursor(startPos, _searchOptions);

            return _searchResults.Count;
        }

        /// <summary>
        /// After this call every Find method returns null until IssueNewSearch runs again.
        /// </summary>
        public void EndSearch()
        {
            _searchResults = null;
            _searchCursor = 0;
            _searchPattern = null;
            _searchOptions = null;
        }

        /// <summary>
        /// With 3 hits and the cursor at 2, next is 3. With WrapAround it becomes 0 and the first
        /// hit is returned; otherwise the method returns null. Whenever null is returned, the
        /// cursor is left unchanged.
        /// </summary>
        public LegacySearchResult FindNext()
        {
            if (_searchResults is null || _searchResults.Count == 0) return null;
            int next = _searchCursor + 1;
            if (next >= _searchResults.Count)
            {
                if (_searchOptions?.WrapAround == true) next = 0;
                else return null;
            }
            //  Walking off the start of the list (forward-search cursor=-1 before the first FindNext call) is the legacy
            //  default; clamp rather than wrap.
            if (next < 0) next = 0;
            _searchCursor = next;
            return _searchResults[_searchCursor];
        }

        /// <summary>
        /// With 3 hits and the cursor at 0, prev is -1. With WrapAround it becomes 2; otherwise
        /// null is returned. A cursor parked at Count moves to 2, the last hit.
        /// </summary>
        public LegacySearchResult FindPrevious()
        {
            if (_searchResults is null || _searchResults.Count == 0) return null;
            int prev = _searchCursor - 1;
            if (prev < 0)
            {
                if (_searchOptions?.WrapAround == true) prev = _searchResults.Count - 1;
                else return null;
            }
            //  Same over-range clamp as above: when the cursor was parked one element past the end by a forward FindNext
            //  that returned null, a follow-up FindPrevious should land on the LAST hit (the user is going back).
            if (prev >= _searchResults.Count) prev = _searchResults.Count - 1;
            _searchCursor = prev;
            return _searchResults[_searchCursor];
        }

        public LegacySearchResult FindCurrent()
        {
            if (_searchResults is null || _searchResults.Count == 0) return null;
            if (_searchCursor < 0 || _searchCursor >= _searchResults.Count) return null;
            return _searchResults[_searchCursor];
        }

        /// <summary>
        /// Returns the count from ApplyReplacement, which is 0 when there is no current hit or
        /// nothing was applied. In that second case the hit list is still rebuilt and the cursor is
        /// repositioned.
        /// </summary>
        public int ReplaceCurrent(string text)
        {
            LegacySearchResult current = FindCurrent();
            if (current is null) return 0;

            string replacement = text ?? string.Empty;
            int replaced = ApplyReplacement(current, replacement);

            //  Re-collect the pattern after mutation, then resume the cursor from the absolute position of the replaced
            //  hit and the replacement length, so stepping continues from the next hit after the substituted span.
            _searchResults = BuildSearchResults(_searchPattern ?? string.Empty, _searchOptions ?? new LegacyFindOptions());
            _searchCursor = ResumeCursorAfterReplace(current, replacement);

            return replaced;
        }

        /// <summary>
        /// Forward example: if the replaced hit was at start 10 in a term and the replacement is 3
        /// characters long, the threshold is 13. The first hit in a later item, language or term,
        /// or in the same term at start 13 or later, has index i, and the cursor is set to i - 1.
        /// Hits that begin inside the substituted span are skipped.
        /// </summary>
        private int ResumeCursorAfterReplace(LegacySearchResult replacedHit, string replacement)
        {
            if (_searchResults is null || _searchResults.Count == 0) return -1;
            bool wrap = _searchOptions?.WrapAround ?? false;

            if (_searchOptions?.SearchForward ?? true)
            {
                //  FindNext increments the cursor first, so park it one before the first hit at or after the end of the
                //  replacement. When no such hit exists, park it past the end (or before the start when wrapping).
                int threshold = replacedHit.StartPos + replacement.Length;
                for (int i = 0; i < _searchResults.Count; i++)
                {
                    int cmp = CompareResumeKey(_searchResults[i], replacedHit, threshold);
                    if (cmp >= 0) return i - 1;
                }
                return wrap ? -1 : _searchResults.Count;
            }

            //  FindPrevious decrements the cursor first, so park it one after the last hit before the replaced span.
            for (int i = _searchResults.Count - 1; i >= 0; i--)
            {
                int cmp = CompareResumeKey(_searchResults[i], replacedHit, replacedHit.StartPos);
                if (cmp < 0) return i + 1;
            }
            return wrap ? _searchResults.Count : -1;
        }

        /// <summary>
        /// Uses the same ordering as the sort in BuildSearchResults: item position, language
        /// ignoring case, term, then start. The linear scans in ResumeCursorAfterReplace depend on
        /// that sort. The final step compares against anchorStart instead of the anchor's own
        /// start, so the caller chooses the threshold.
        /// </summary>
        private static int CompareResumeKey(LegacySearchResult hit, LegacySearchResult anchor, int anchorStart)
        {
            int cmp = hit.ItemPosition.CompareTo(anchor.ItemPosition);
            if (cmp != 0) return cmp;
            cmp = string.Compare(hit.Language, anchor.Language, StringComparison.OrdinalIgnoreCase);
            if (cmp != 0) return cmp;
            cmp = hit.TermID.CompareTo(anchor.TermID);
            if (cmp != 0) return cmp;
            return hit.StartPos.CompareTo(anchorStart);
        }

        /// <summary>
        /// Hits are grouped by item position, and each group goes through one fetch, one
        /// replacement and one commit. Returns the total number of replacements applied. The search
        /// is ended afterwards, so its hit positions are not used again.
        /// </summary>
        public int ReplaceAll(string text, bool approvePending)
        {
            if (_searchResults is null || _searchResults.Count == 0) return 0;
            string replacement = text ?? string.Empty;

            int totalReplaced = 0;
            //  Group hits by item position so each entry is updated + committed exactly once.
            Dictionary<int, List<LegacySearchResult>> byItem = new Dictionary<int, List<LegacySearchResult>>();
            foreach (var hit in _searchResults)
            {
                if (!byItem.TryGetValue(hit.ItemPosition, out List<LegacySearchResult> bucket))
                {
                    bucket = new List<LegacySearchResult>();
                    byItem[hit.ItemPosition] = bucket;
                }
                bucket.Add(hit);
            }

            foreach (var kvp in byItem)
            {
                int itemPos = kvp.Key;
                int n = ReplaceAllInItem(itemPos, kvp.Value, replacement);
                totalReplaced += n;
            }

            EndSearch();
            return totalReplaced;
        }

        /// <summary>
        /// An empty pattern returns at once without building the view. Otherwise every term from
        /// the read session is scanned. Matches on entries that are not in the current view are
        /// dropped, and the rest are sorted by item position, language, term and start.
        /// </summary>
        private List<LegacySearchResult> BuildSearchResults(string pattern, LegacyFindOptions options)
        {
            List<LegacySearchResult> results = new List<LegacySearchResult>();
            if (string.IsNullOrEmpty(pattern)) return results;

            EnsureView();
            FindPattern query = ToFindPattern(pattern, options);
            //  Build a quick EntryId -> ViewItem position lookup so the Finder's EntryId-keyed match hits resolve back to the
            //  virtual-grid row the legacy form expects in TBSearchResult.ItemPosition. Linear scan per match would be O(N*M).
            Dictionary<long, int> idToViewPos = new Dictionary<long, int>(_viewItems.Count);
            // Uses indexer assignment, so an ID that appears more than once in the view maps to
            // its last position.
            for (int i = 0; i < _viewItems.Count; i++) idToViewPos[_viewItems[i].Value] = i;

            foreach (FindMatch m in V2Finder.Scan(Read().EnumerateTerms(), query))
            {
                if (!idToViewPos.TryGetValue(m.EntryId.Value, out int viewPos)) continue;
                results.Add(new LegacySearchResult(viewPos, m.Lang, m.TermIndex, m.StartPos, m.Length));
            }

            results.Sort((a, b) =>
            {
                int cmp = a.ItemPosition.CompareTo(b.ItemPosition);
                if (cmp != 0) return cmp;
                cmp = string.Compare(a.Language, b.Language, StringComparison.OrdinalIgnoreCase);
                if (cmp != 0) return cmp;
                cmp = a.TermID.CompareTo(b.TermID);
                if (cmp != 0) return cmp;
                return a.StartPos.CompareTo(b.StartPos);
            });
            return results;
        }

        /// <summary>
        /// Any match type other than ExactOnly and WholeWordsOnly becomes a substring search. Any
        /// case policy other than IgnoreCase becomes case-sensitive.
        /// </summary>
        private static FindPattern ToFindPattern(string text, LegacyFindOptions options)
        {
            FindMatchType matchType = options.MatchType switch
            {
                TBManualMatchingPolicy.ExactOnly => FindMatchType.ExactOnly,
                TBManualMatchingPolicy.WholeWordsOnly => FindMatchType.WholeWordsOnly,
                _ => FindMatchType.Substring,
            };
            FindCase caseMatch = options.CaseMatch == TBCaseMatchingPolicy.IgnoreCase
                ? FindCase.Insensitive
                : FindCase.Sensitive;
            return new FindPattern(text, matchType, caseMatch);
        }

        /// <summary>
        /// Only ItemPosition is compared with startPos, so startPos is a view row, not a character
        /// offset. Forward example: with hits at rows 2, 5, 5 and 9 and startPos 5, index 1
        /// matches, so the cursor is 0 and FindNext returns index 1. Backward example: with
        /// startPos 6 the last row at or below 6 is at index 2, so the cursor is 3 and FindPrevious
        /// returns index 2.
        /// </summary>
        private int InitialSearchCursor(int startPos, LegacyFindOptions options)
        {
            if (_searchResults is null || _searchResults.Count == 0) return -1;
            //  cursor is the index of the most recently returned hit; the standard VCL walking semantic is:
            //    - "next" call increments cursor and returns results[cursor]
            //    - "previous" call decrements cursor and returns results[cursor]
            //  So the right starting value is "before the first hit at-or-after startPos" for forward searches (so the
            //  first FindNext call lands on that hit) and "after the last hit at-or-before startPos" for backward searches
            //  (so the first FindPrevious call lands on that hit).
            if (options.SearchForward)
            {
                for (int i = 0; i < _searchResults.Count; i++)
                {
                    if (_searchResults[i].ItemPosition >= startPos) return i - 1;
                }
                return options.WrapAround ? -1 : _searchResults.Count;
            }
            for (int i = _searchResults.Count - 1; i >= 0; i--)
            {
                if (_searchResults[i].ItemPosition <= startPos) return i + 1;
            }
            return options.WrapAround ? _searchResults.Count : -1;
        }

        //  Replaces the single matched range in the target entry. Returns 0 if the entry can't be located or nothing
        //  was replaced.
        private int ApplyReplacement(LegacySearchResult target, string replacement)
        {
            // Rebuilds a FindMatch from the coordinates stored in the hit and computes the
            // replacement on the fetched entry in memory. An edit session is opened only when at
            // least one range was actually replaced.
            if (_viewItems is null || target.ItemPosition < 0 || target.ItemPosition >= _viewItems.Count) return 0;
            V2EntryId id = _viewItems[target.ItemPosition];
            V2Entry original = FetchEntry(id);
            if (original is null) return 0;

            FindMatch match = new FindMatch(id, target.Language, target.TermID, target.StartPos, target.Length);
            var (updated, applied) = V2Replacer.ReplaceAll(original, new[] { match }, replacement);
            if (applied == 0) return 0;

            using (IInteractiveEditSession session = OpenWrite())
            {
                session.UpdateEntry(updated);
                session.Commit();
                InvalidateCacheEntry(id);
                return applied;
            }
        }

        //  Bulk variant: groups every hit on the same item into a single update+commit.
        private int ReplaceAllInItem(int itemPos, List<LegacySearchResult> hits, string replacement)
        {
            // Every hit for this item is passed to one Replacer call against the same fetched
            // entry, and the item is committed once. A position that is out of range or an entry
            // that cannot be read contributes 0.
            if (_viewItems is null || itemPos < 0 || itemPos >= _viewItems.Count) return 0;
            V2EntryId id = _viewItems[itemPos];
            V2Entry original = FetchEntry(id);
            if (original is null) return 0;

            List<FindMatch> matches = new List<FindMatch>(hits.Count);
            foreach (var h in hits)
            {
                matches.Add(new FindMatch(id, h.Language, h.TermID, h.StartPos, h.Length));
            }
            var (updated, applied) = V2Replacer.ReplaceAll(original, matches, replacement);
            if (applied == 0) return 0;

            using (IInteractiveEditSession session = OpenWrite())
            {
                session.UpdateEntry(updated);
                session.Commit();
                InvalidateCacheEntry(id);
                return applied;
            }
        }

        /// <summary>
        /// Builds the full descriptor and returns its change log. That log is empty when the term
        /// base is not logged, the entry needs no moderation, or the position is out of range.
        /// </summary>
        public LegacyAtomicMod[] GetItemChangeLog(int itemPos)
        {
            return GetItem(itemPos).ChangeLog;
        }

        /// <summary>
        /// All three shorter overloads call the four-argument version. By default they pass
        /// approveEntryLevel true and no language list.
        /// </summary>
        public void ApproveItem(int itemPos)
        {
            ApproveItem(itemPos, entry: null, approveEntryLevel: true, approveLanguages: null);
        }

        public void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages)
        {
            ApproveItem(itemPos, entry: null, approveEntryLevel: approveEntryLevel, approveLanguages: approveLanguages);
        }

        public void ApproveItem(int itemPos, LegacyEntry entry)
        {
            ApproveItem(itemPos, entry: entry, approveEntryLevel: true, approveLanguages: null);
        }

        /// <summary>
        /// When an entry is given, its satellites and content are saved in the same edit session as
        /// the approval, so all of it commits together. An out-of-range position is ignored.
        /// </summary>
        public void ApproveItem(int itemPos, LegacyEntry entry, bool approveEntryLevel, string[] approveLanguages)
        {
            EnsureView();
            if (itemPos < 0 || itemPos >= _viewItems.Count) return;
            V2EntryId id = _viewItems[itemPos];

            using (IInteractiveEditSession session = OpenWrite())
            {
                try
                {
                    if (entry != null)
                    {
                        LegacySatelliteBridge.Store(entry, session.StoreSatellite);
                        V2Entry v2 = Conversion.ToV2Entry(entry, _user, MetaSchema()) with { Id = id };
                        session.UpdateEntry(v2);
                    }
                    session.ApproveEntry(id);
                    session.Commit();
                    InvalidateCacheEntry(id);
                    // The whole view is discarded after approval, so any item positions the caller
                    // holds may point elsewhere once the view is rebuilt.
                    _viewItems = null;
                }
                catch (EntryAccessDeniedException ex)
                {
                    throw new TBException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as ApproveItem: one edit session, eviction from the cache, a
        /// full view reset, and access-denied failures rethrown as TBException.
        /// </summary>
        public void RevertItem(int itemPos)
        {
            EnsureView();
            if (itemPos < 0 || itemPos >= _viewItems.Count) return;
            V2EntryId id = _viewItems[itemPos];

            using (IInteractiveEditSession session = OpenWrite())
            {
                try
                {
                    session.RevertEntry(id);
                    session.Commit();
                    InvalidateCacheEntry(id);
                    _viewItems = null;
                }
                catch (EntryAccessDeniedException ex)
                {
                    throw new TBException(ex.Message);
                }
            }
        }

        //  Returns the stored satellite resource as a legacy image resource.
        public ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            // Returns null when the read session returns no resource for the GUID.
            SatelliteResource satRes = Read().GetSatellite(new V2SatelliteRef(guid));
            return satRes is not null ? LegacySatelliteBridge.ToTbImage(satRes) : null;
        }

        //  Per-language maximum term counts, copied from the read session.
        public Dictionary<string, int> MaximumTermCounts
        {
            // Every get calls the read session again and returns a new dictionary.
            get
            {
                Dictionary<string, int> result = new Dictionary<string, int>();
                foreach (var kvp in Read().GetMaxTermCounts()) result[kvp.Key] = kvp.Value;
                return result;
            }
        }

        /// <summary>
        /// Can be called more than once: only the first call clears the view and both cache
        /// structures and disposes the read session. It returns true in every case.
        /// </summary>
        public bool TryDispose()
        {
            if (_disposed) return true;
            _disposed = true;
            _viewItems = null;
            _entryCacheOrder.Clear();
            _entryCacheIndex.Clear();
            ((IDisposable)_read)?.Dispose();
            _read = null;
            return true;
        }

        // ---------- shared lifecycle shims ----------
        // Lifecycle management disposes the adapter directly; there is no idle tracking.
        public bool TryDisposeDirect() => TryDispose();

        public void Touch()
        {
            //  No idle-timer pressure on the legacy adapter.
        }

        /// <summary>
        /// Reports the current UTC time on every read.
        /// </summary>
        public DateTime LastAccessed => DateTime.UtcNow;

        /// <summary>
        /// The read session is opened with the same user and moderator flag that SessionUser()
        /// passes to edit sessions.
        /// </summary>
        private IReadSession Read() => _read ?? (_read = _tb.ReadSession(new SessionUser(_user, _userIsModerator)));

        /// <summary>
        /// Loaded from the term base's meta definitions on first use, then shared by every
        /// conversion and change-log translation.
        /// </summary>
        private MetaConversion.MetaSchema MetaSchema()
        {
            if (!_metaSchemaLoaded)
            {
                _metaSchema = MetaConversion.MetaSchema.From(_tb.GetMetaDefinitions());
                _metaSchemaLoaded = true;
            }
            return _metaSchema;
        }

        /// <summary>
        /// A hit moves to the front of the LRU list. A miss reads the entry, evicts the tail when
        /// 128 entries are held, and inserts the new one at the front. A null entry is not cached,
        /// so a missing ID is queried again on every call.
        /// </summary>
        private V2Entry FetchEntry(V2EntryId id)
        {
            if (_entryCacheIndex.TryGetValue(id, out LinkedListNode<KeyValuePair<V2EntryId, V2Entry>> node))
            {
                _entryCacheOrder.Remove(node);
                _entryCacheOrder.AddFirst(node);
                return node.Value.Value;
            }

            V2Entry entry = Read().GetEntry(id);
            if (entry is null) return null;

            if (_entryCacheIndex.Count >= EntryCacheSize)
            {
                var victim = _entryCacheOrder.Last;
                _entryCacheIndex.Remove(victim.Value.Key);
                _entryCacheOrder.RemoveLast();
            }

            node = _entryCacheOrder.AddFirst(new KeyValuePair<V2EntryId, V2Entry>(id, entry));
            _entryCacheIndex[id] = node;

            return entry;
        }

        /// <summary>
        /// Does nothing when the ID is not cached. Otherwise it removes the node from both
        /// structures.
        /// </summary>
        private void InvalidateCacheEntry(V2EntryId id)
        {
            if (_entryCacheIndex.TryGetValue(id, out var node))
            {
                _entryCacheOrder.Remove(node);
                _entryCacheIndex.Remove(id);
            }
        }

        /// <summary>
        /// Returns at once while the ID list is current. Otherwise both paths send the same browse
        /// query, so server-side filtering and sorting come first. The slow path then keeps only
        /// the rows that pass the client-side filter, in the order the server returned them.
        /// </summary>
        private void EnsureView()
        {
            if (_viewItems is not null) return;

            IReadSession read = Read();

            BrowseQuery query = ToBrowseQuery();
            if (!NeedsLegacyFilterPass(_filter))
            {
                // Fast path: the filter is fully expressed in the query, so only IDs are fetched
                // and no entries are converted.
                IReadOnlyList<V2EntryId> ordered = read.BrowseIds(query);
                _viewItems = new List<V2EntryId>(ordered.Count);
                foreach (V2EntryId id in ordered) _viewItems.Add(id);
                return;
            }
            //  Slow path: per-row content checks (CustomCriterion / TextCriteria / NoteFilterMode / ...) require the legacy
            //  entry, so we re-evaluate every row client-side.
            _viewItems = new List<V2EntryId>();
            foreach (V2Entry v2Entry in read.Browse(query))
            {
                TBEntry legacyEntry = Conversion.ToTbEntry(v2Entry, MetaSchema());
                if (CriterionEvaluator.MatchesFilter(legacyEntry, _filter)) _viewItems.Add(v2Entry.Id);
            }
        }

        /// <summary>True when the legacy filter has fields the BrowseIds path cannot apply (per-row content checks, free-text clauses,
        /// note-flag predicates, sentinel-bounded modification dates, ForbiddenTerm, CustomCriterion). Callers still need the in-memory pass for these.</summary>
        private static bool NeedsLegacyFilterPass(LegacyFilter filter)
        {
            if (filter is null) return false;
            if (filter.CustomCriterion != null) return true;
            if (filter.TextCriteria != null && filter.TextCriteria.Length > 0) return true;
            // MinValue and MaxValue act as "unbounded" markers. Any other date, for example a
            // ModifiedAfter of a real day, forces the slow path.
            if (filter.NoteFilterMode != TBNoteFilterMode.All) return true;
            if (filter.ModifiedAfter != DateTime.MinValue) return true;
            if (filter.ModifiedBefore != DateTime.MaxValue) return true;
            if (filter.ForbiddenTerm) return true;
            return false;
        }

        /// <summary>
        /// Starts from a browse of all entries for the source language. A null or empty filter
        /// array leaves that dimension unrestricted. Source and Target sorts also set the sort
        /// language, and any other sort dimension leaves the query's default sort.
        /// </summary>
        private BrowseQuery ToBrowseQuery()
        {
            BrowseQuery q = BrowseQuery.All(_sourceLang);

            if (_filter != null)
            {
                if (_filter.Domain != null && _filter.Domain.Length > 0) q = q with { Domains = ImmutableArray.CreateRange(_filter.Domain) };
                if (_filter.Subject != null && _filter.Subject.Length > 0) q = q with { Subjects = ImmutableArray.CreateRange(_filter.Subject) };
                if (_filter.Authors != null && _filter.Authors.Length > 0) q = q with { Authors = ImmutableArray.CreateRange(_filter.Authors) };
                if (_filter.ClientID != null && _filter.ClientID.Length > 0) q = q with { ClientIds = ImmutableArray.CreateRange(_filter.ClientID) };
                if (_filter.ProjectID != null && _filter.ProjectID.Length > 0) q = q with { ProjectIds = ImmutableArray.CreateRange(_filter.ProjectID) };
            }

            q = _sortDim switch
            {
                TBSortDimension.Modifier => q with { SortKey = V2SortKey.Modifier },
                TBSortDimension.LastModified => q with { SortKey = V2SortKey.LastModified },
                TBSortDimension.Domain => q with { SortKey = V2SortKey.Domain },
                TBSortDimension.Subject => q with { SortKey = V2SortKey.Subject },
                TBSortDimension.Source => q with { SortKey = V2SortKey.SourceTerm, SortLang = _sourceLang },
                TBSortDimension.Target => q with { SortKey = V2SortKey.TargetTerm, SortLang = _targetLang },
                _ => q,
            };

            // Only Descending maps to descending order; every other sort order value becomes
            // ascending.
            q = q with { SortDirection = _sortOrder == LegacyTBSort.Descending ? V2SortDirection.Descending : V2SortDirection.Ascending };
            return q;
        }
    }
}
