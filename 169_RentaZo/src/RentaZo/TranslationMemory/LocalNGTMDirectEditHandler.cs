/*
 * Gives an in-memory editing view over one NGTM translation memory scope that the engine opens for
 * a chosen sort order and filter. CreateQueryWindow starts the scope and fills `visible`, a list
 * of scope indexes in display order. Reads go through getScopeItem, which serves newly saved
 * entries from `newEntries` and other rows from `cache`, loading about two windows of rows from
 * the engine when a row is missing. AddOperation rewrites each operation's display positions into
 * scope indexes and queues it. CommitOperations sends the queue to the engine, synchronously or on
 * a polled background thread, and Dispose ends the scope.
 */
namespace RentaZo.TranslationMemory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Bridarix.Utils;

    using RentaZo.CoreStructures;
    using RentaZo.TranslationMemory;
    using RentaZo.TranslationMemory.Common;

    using NGTM;
    using NGTM.Model;
    using NGTM.Model.Commands;
    using NGTM.Model.Extensions;
    using Roles = RentaZo.CoreStructures.Roles;

    public class LocalNGTMDirectEditHandler : ITMDirectEditHandler, IDisposable, IQueryWindow, ITryDisposable, ILifecycleManaged
    {
        private string tmName;
        private bool isOffline;
        private ulong roleMaskNPenalties;
        /// <summary>
        /// Scope indexes in display order; a display position indexes this list, and deletes and
        /// saves change it without contacting the engine.
        /// </summary>
        private List<int> visible;
        /// <summary>
        /// Scope index to loaded entry plus the engine's duplicate-cluster-head flag; holds only
        /// rows near the current window.
        /// </summary>
        private Dictionary<int, Tuple<Entry, bool>> cache;
        /// <summary>
        /// Entries saved in this window, keyed by their scope index, which is at or beyond
        /// scopeSize.
        /// </summary>
        private Dictionary<int, TMEntry> newEntries;
        private List<TMOperation> operations;
        private int windowSize;
        private int windowTopIndex;
        private string scopeHandle;
        private System.Threading.Thread thread;
        /// <summary>
        /// Marks a background commit in progress across repeated CommitOperations calls.
        /// </summary>
        private volatile bool started;
        /// <summary>
        /// Outcome of the background commit, read after the thread is joined.
        /// </summary>
        private volatile bool result;
        private int prevProgress;
        private int nextNewEntryScopeIndex;
        private int scopeSize;
        protected bool disposed;

        public LocalNGTMDirectEditHandler(string tmName, Guid guid, bool isOffline = true, string userName = "", ulong maskRolesToDisplay = 0, Roles roleToUse = default(Roles))
        {
            this.tmName = tmName;
            this.isOffline = isOffline;
            this.TMGuid = guid;
            this.UserName = userName;
            this.MaskRolesToDisplay = maskRolesToDisplay;
            this.RoleToUse = roleToUse;
            this.scopeHandle = null;
        }

        public Guid TMGuid { get; private set; }

        /// <summary>
        /// Replaces each display position in the operation with its scope index, in place. A
        /// position at or beyond the visible count gives false; a negative position becomes a huge
        /// value through the uint cast and fails the same check. Scope All, or any other type, also
        /// gives false, so the caller drops the operation.
        /// </summary>
        private bool transformToScopeIndexes(TMOperation operation, List<int> visible)
        {
            switch (operation.ScopeType)
            {
                case TMOperation.ScopeTypes.Single:
                case TMOperation.ScopeTypes.Multiple:
                    for (var i = 0; i < operation.PosIXs.Length; i++)
                    {
                        var pos = (uint)operation.PosIXs[i];
                        if (pos >= visible.Count)
                        {
                            return false;
                        }

                        operation.PosIXs[i] = visible[(int)pos];
                    }

                    return true;
                case TMOperation.ScopeTypes.All:
                default:
                    return false;
            }
        }

        public void AddOperation(TMOperation operation)
        {
            // Deletes change `visible` at once, so later display positions already reflect the
            // removed rows.
            if (operation.opType == TMOperation.OpTypes.Delete)
            {
                switch (operation.ScopeType)
                {
                    case TMOperation.ScopeTypes.Single:
                        // Walking from the last position backwards means each RemoveAt does not
                        // shift the positions still to be handled, provided they are in ascending
                        // order; each slot is overwritten with the removed scope index.
                        for (var i = operation.PosIXs.Length - 1; i >= 0; i--)
                        {
                            var tmp = visible[operation.PosIXs[i]];
                            visible.RemoveAt(operation.PosIXs[i]);
                            operation.PosIXs[i] = tmp;
                        }

                        break;
                    case TMOperation.ScopeTypes.Multiple:
                        // For Multiple, `visible` is replaced by only the listed rows, and the
                        // operation again carries their scope indexes.
                        var newVisible = new List<int>();
                        for (var i = 0; i < operation.PosIXs.Length; i++)
                        {
                            var tmp = visible[operation.PosIXs[i]];
                            newVisible.Add(tmp);
                            operation.PosIXs[i] = tmp;
                        }

                        visible = newVisible;
                        break;
                    case TMOperation.ScopeTypes.All:
                        // A delete over All returns before queueing, so it is never sent to the
                        // engine.
                        return;
                }

                operations.Add(operation);
            }
            else if (operation.opType == TMOperation.OpTypes.Save)
            {
                // New entries take scope indexes counting up from scopeSize, so IsNew recognises
                // them; the entry key is that index plus newEntryIDTempOffset. With scopeSize 50,
                // the first save gets index 50 and key 50 + 268435455.
                int index = nextNewEntryScopeIndex++;
                operation.Entry.Key = index + newEntryIDTempOffset;
                operation.PosIXs = new int[] { index };
                visible.Add(index);
                newEntries[index] = operation.Entry;
                operations.Add(operation);
            }
            else
            {
                // Other operation types are queued only if every position maps to a visible row.
                if (this.transformToScopeIndexes(operation, visible))
                {
                    operations.Add(operation);
                }
            }
        }

        /// <summary>
        /// Only stores the mask; no engine session is created here.
        /// </summary>
        public void CreateQuerySession(ulong roleMaskNPenalties)
        {
            this.roleMaskNPenalties = roleMaskNPenalties;
        }

        public IQueryWindow QueryWindow
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Must run before any read, since it creates the lists and dictionaries the other members
        /// use, and every call discards queued operations, cached rows and new entries.
        /// </summary>
        public void CreateQueryWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortDirection, QueryFilter queryFilter, uint duplicateRemovalOptions)
        {
            this.windowSize = windowSize;
            this.operations = new List<TMOperation>();

            this.cache = new Dictionary<int, Tuple<Entry, bool>>();

            this.newEntries = new Dictionary<int, TMEntry>();

            // A previous scope is ended before a new one is started, so each handler keeps at most
            // one engine scope open.
            if (!string.IsNullOrEmpty(this.scopeHandle))
            {
                ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).TMEEnd(this.tmName, this.scopeHandle);
            }

            this.scopeHandle = "TME" + Guid.NewGuid().ToString();
            // TMEStart returns the number of rows in the scope; `visible` begins as the identity
            // list 0 to scopeSize-1.
            this.scopeSize = (int)((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).TMEStart(this.tmName, this.scopeHandle, sortDimension, sortDirection, queryFilter, duplicateRemovalOptions);
            this.visible = new List<int>(this.scopeSize);

            for (int i = 0; i < this.scopeSize; i++)
            {
                this.visible.Add(i);
            }

            // Setting the property rather than the field triggers the first load, so it has to
            // come after `visible` is filled.
            this.QueryWindowBeginIndex = 0;
            this.nextNewEntryScopeIndex = this.scopeSize;
        }

        /// <summary>
        /// Loads missing rows around a display position in one engine call and evicts the rest.
        /// With WindowSize 10, firstPos 20 and AllCount 100, it loads positions 15 to 34, from half
        /// a window before firstPos to one and a half windows after it.
        /// </summary>
        private void ensureWindowAround(int firstPos)
        {
            // Nothing to load in an empty scope; this also keeps the indexing below in range.
            if (this.AllCount == 0)
            {
                return;
            }

            // check if window contains something not in cache
            bool isNonCached = false;
            for (int i = firstPos; i < Math.Min(firstPos + this.WindowSize, this.AllCount); i++)
            {
                if (!IsNew(this.visible[i]) && !cache.ContainsKey(this.visible[i]))
                {
                    isNonCached = true;
                    break;
                }
            }

            // If every row in the window is new or cached, no engine call is made.
            if (!isNonCached)
            {
                return;
            }

            // load ~ 2x the query size, centered around the query window.
            var newInCache = new List<int>(2 * this.WindowSize + 1);

            int leftEdge = Math.Max(firstPos - this.WindowSize / 2, 0);
            int rightEdge = Math.Min(firstPos + 3 * this.WindowSize / 2, this.AllCount);
            // New entries at the end are not in the engine, so the right edge is pulled back past
            // them.
            while (rightEdge > 0 && this.IsNew(this.visible[rightEdge - 1]))
            {
                rightEdge--;
            }

            for (int i = leftEdge; i < rightEdge; i++)
            {
                if (!IsNew(this.visible[i]) && !cache.ContainsKey(this.visible[i]) && this.visible[i] >= 0)
                {
                    newInCache.Add(this.visible[i]);
                }
            }

            var windowResult = ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).TMEWindow(this.tmName, this.scopeHandle, newInCache);
            foreach (var result in windowResult)
            {
                cache[result.ScopeIndex] = new Tuple<Entry, bool>(result.Entry, result.DupClusterHead);
            }

            // cleanup
            var toRemove = new List<int>();
            // Eviction compares cache keys, which are scope indexes, with the scope indexes at the
            // two edges, not with display positions.
            foreach (var item in cache)
            {
                if (item.Key < this.visible[leftEdge] || item.Key > this.visible[rightEdge - 1])
                {
                    toRemove.Add(item.Key);
                }
            }

            foreach (var item in toRemove)
            {
                cache.Remove(item);
            }
        }

        private TMEQueryWindowItem getScopeItem(int visiblePos)
        {
            // New entries are built from `newEntries`, without a duplicate flag.
            if (this.newEntries.ContainsKey(this.visible[visiblePos]))
            {
                return new TMEQueryWindowItem(this.visible[visiblePos], this.newEntries[this.visible[visiblePos]], operations);
            }

            if (!cache.ContainsKey(this.visible[visiblePos]))
            {
                // A missing row triggers a load centred on this position, after which the cache
                // lookup is expected to find it.
                ensureWindowAround(visiblePos);
            }

            var item = cache[this.visible[visiblePos]];
            return new TMEQueryWindowItem(this.visible[visiblePos], item.Item1, item.Item2, operations);
        }

        public IQueryWindowItem GetCurrentQueryWindowItem(int pos)
        {
            // `pos` is relative to the window top, so it becomes a display position before lookup.
            return this.getScopeItem(this.windowTopIndex + pos);
        }

        public int AllCount
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("LocalNGTMEditHandler");
                }

                return this.visible.Count;
            }
        }

        public int GetAllCountStoredOnClient()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("LocalNGTMEditHandler");
            }

            return this.visible.Count;
        }

        /// <summary>
        /// The configured window size, capped at the number of visible rows.
        /// </summary>
        public int WindowSize
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("LocalNGTMEditHandler");
                }

                if (this.AllCount >= this.windowSize)
                {
                    return this.windowSize;
                }

                return this.AllCount;
            }
        }

        public int QueryWindowBeginIndex
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("LocalNGTMEditHandler");
                }

                return this.windowTopIndex;
            }

            set
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("LocalNGTMEditHandler");
                }

                // Every move of the window may fetch from the engine.
                this.windowTopIndex = value;
                this.ensureWindowAround(this.windowTopIndex);
            }
        }

        public void SwitchToBuildSession()
        {
        }

        public void SwitchToQuerySession(ulong a)
        {
        }

        /// <summary>
        /// Above noProgressLimit visible rows the commit runs on a thread and the caller must call
        /// repeatedly. The first call starts it and returns 0. Later calls sleep a second, then
        /// return the progress gained in hundredths, or 100 on success and 101 on failure once the
        /// engine reports -1. Smaller scopes commit synchronously and return 100 or 101 at once.
        /// </summary>
        public uint CommitOperations(TMOperation.CommitDupeMode dummy)
        {
            if (this.AllCount > noProgressLimit)
            {
                if (!started)
                {
                    started = true;
                    result = false;
                    thread = new System.Threading.Thread(() => { started = true; result = ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).TMECommit(this.tmName, this.scopeHandle, this.operations); });
                    thread.Start();
                    prevProgress = 0;
                    return 0;
                }

                System.Threading.Thread.Sleep(1000);
                var progress = Convert.ToInt32(((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).GetProgress(this.scopeHandle));
                if (progress != -1)
                {
                    // The difference is cast to uint before dividing: from prevProgress 0 to
                    // progress 250 this returns 2 and records 250, while a gain of 99 returns 0
                    // and keeps the old baseline so small gains add up.
                    var toReturn = (uint)(progress - prevProgress) / 100;
                    if (toReturn > 0)
                    {
                        prevProgress = progress;
                    }

                    return toReturn;
                }
                else
                {
                    thread.Join();
                    // Clearing the flag lets a later call start a new commit.
                    started = false;
                    if (!result)
                    {
                        return 101;
                    }
                    else
                    {
                        return 100;
                    }
                }
            }
            else
            {
                bool commitResult = ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).TMECommit(this.tmName, this.scopeHandle, operations);
                if (!commitResult)
                {
                    return 101;
                }
                else
                {
                    return 100;
                }
            }
        }

        public ulong MaskRolesToDisplay { get; private set; }

        public Roles RoleToUse { get; private set; }

        public void Touch()
        {
        }

        public string UserName { get; private set; }

        private bool IsNew(int scopeIndex)
        {
            return scopeIndex >= this.scopeSize;
        }

        public uint GetFirstNewEntryIDFromQueryWindow()
        {
            // Matches the key the first Save in this window receives, since nextNewEntryScopeIndex
            // starts at scopeSize.
            return (uint)(this.scopeSize + newEntryIDTempOffset);
        }

        public uint GetFirstNewEntryIDFromBuildSession()
        {
            return 0u;
        }

        public void SetFlags(TMOperation operation)
        {
        }

        public void FilterFlags(bool on)
        {
        }

        public void LoadFlags(string user)
        {
        }

        /// <summary>
        /// Scans display positions from StartSegment, wrapping past the end, and stops on reaching
        /// the position after lastSegmentPos. With AllCount 5, StartSegment 3 and lastSegmentPos 2
        /// it visits 3, 4, 0, 1, 2. Out-of-range positions give null. Each visited row may load
        /// rows from the engine.
        /// </summary>
        public SearchResult Search(SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos)
        {
            if (lastSegmentPos >= this.AllCount)
            {
                return null;
            }

            if (lastSegmentPos < 0)
            {
                return null;
            }

            if (searchSettings.StartSegment >= this.AllCount)
            {
                return null;
            }

            if (searchSettings.StartSegment < 0)
            {
                return null;
            }

            int endSegment = (lastSegmentPos + 1) % this.AllCount;
            int startPosition = searchSettings.StartPosition;
            SearchSideTM forceStartSide = searchSettings.StartSide;
            int curSegment = searchSettings.StartSegment;

            do
            {
                var curItem = getScopeItem(curSegment);
                // The source side is skipped on the starting row when the search starts on the
                // target side; from the next row on, both sides are searched.
                if (searchSettings.SideToSearch.HasFlag(SearchSideTM.Source) && forceStartSide == SearchSideTM.Source)
                {
                    var occurrences = curItem.Entry.SourceSegment.Find(whatToSearch, searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, true);

                    var nextFoundOccurrence = Array.FindIndex<int>(occurrences, x => x >= startPosition);
                    if (nextFoundOccurrence != -1)
                    {
                        return new SearchResult()
                        {
                            ListPosition = curSegment,
                            FoundSide = SearchSideTM.Source,
                            RangeStart = occurrences[nextFoundOccurrence],
                            RangeLength = whatToSearch.Length,
                        };
                    }

                    // StartPosition limits only the first side searched on the starting row; later
                    // sides and rows search from offset 0.
                    startPosition = 0;
                }

                if (searchSettings.SideToSearch.HasFlag(SearchSideTM.Target))
                {
                    var occurrences = curItem.Entry.TargetSegment.Find(whatToSearch, searchSettings.CaseSensitive, searchSettings.OnlyWholeWords, true);

                    var nextFoundOccurrence = Array.FindIndex<int>(occurrences, x => x >= startPosition);
                    if (nextFoundOccurrence != -1)
                    {
                        return new SearchResult()
                        {
                            ListPosition = curSegment,
                            FoundSide = SearchSideTM.Target,
                            RangeStart = occurrences[nextFoundOccurrence],
                            RangeLength = whatToSearch.Length,
                        };
                    }
                }

                startPosition = 0;
                forceStartSide = SearchSideTM.Source;
                curSegment = (curSegment + 1) % this.AllCount;
            }
            while (curSegment != endSegment);

            return null;
        }

        #region IDisposable Support

        public void Dispose()
        {
            this.dispose(true);
        }

        ~LocalNGTMDirectEditHandler()
        {
            this.dispose(false);
        }

        /// <summary>
        /// The finalizer path only sets the flag; ending the engine scope happens only on an
        /// explicit dispose.
        /// </summary>
        protected void dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;

            if (disposing)
            {
                System.GC.SuppressFinalize(this);

                ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NGTM1)).TMEEnd(this.tmName, this.scopeHandle);
            }
        }

        public uint FirstNewEntryID
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public DateTime LastAccessed
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IQueryWindowItem this[int windowPosition]
        {
            get
            {
                return GetCurrentQueryWindowItem(windowPosition);
            }
        }

        public void MoveTo(int newStartPos)
        {
            // The chained assignment goes through the property setter, so it also loads rows
            // around the new position.
            this.windowTopIndex = this.QueryWindowBeginIndex = newStartPos;
        }

        public void Move(int offset)
        {
            throw new NotSupportedException();
        }

        public SearchResult FindNext(SearchSettingsTM searchSettings, string text, int lastSegmPos)
        {
            throw new NotSupportedException();
        }

        public bool IsAtBeginning()
        {
            return this.QueryWindowBeginIndex == 0;
        }

        public bool IsAtEnd()
        {
            throw new NotSupportedException();
        }

        public int[] GetLegacyIDsToDelete(int[] positions, bool isInclusive)
        {
            throw new NotSupportedException();
        }
    #endregion

        #region ITryDisposable Support

        /// <summary>
        /// Both try methods always return true, since dispose leaves `disposed` set whether or not
        /// it was already.
        /// </summary>
        public bool TryDispose()
        {
            this.dispose(true);
            return this.disposed;
        }

        public bool TryDisposeDirect()
        {
            this.dispose(true);
            return this.disposed;
        }
    #endregion

        /// <summary>
        /// Visible row count above which CommitOperations switches to the background, polled mode.
        /// </summary>
        private static readonly int noProgressLimit = 1000;
        private static int newEntryIDTempOffset = 268435455;
    }
}
