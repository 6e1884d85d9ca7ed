/*
 * Presents one TranslationDocumentCore to an editor through an optional filter and sort map, so
 * callers address rows by view position while every write reaches the core at the row index that
 * rx returns. Filter, Sort, UnSort and DropFilter rebuild that map only while no row is dirty, and
 * each records a URFilterSort item. Row edits record UREditRow, URSetSource or row-level items on
 * an undo stack. That stack has a merge bookmark and a full-copy snapshot, and each of these must
 * be opened and closed in order. A per-row needsUpdateOnView array and its counter tell the view
 * which rows to redraw, and a lazily rebuilt SegmentCounts cache supplies statistics for the
 * filtered subset. Split, join and range replacement need an unfiltered, unsorted accessor, while
 * saving, versioning and role questions go to the project context and its storage service; the
 * nested DocAccessorForSynchronization applies server sync results by core row index.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.Application;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;
using CpPathHelper = RentaZo.CoreStructures.CpPathHelper;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Translation.Data;
using RentaZo.Translation.Data.EditSource;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.Translation.Storage;
using RentaZo.Translation.Versioning;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation {
    /// <summary>
    /// Public row indices on this class are view indices unless a method says otherwise: the
    /// indexer, the flag array and most setters take a view index and pass rx(index) to dataCore.
    /// GetRowNoFilterSort, GetRowIndex, ReplaceRow and the synchronization accessor work with core
    /// indices instead, so mixing the two index spaces while a filter or sort is active addresses
    /// the wrong row.
    /// </summary>
    public class DocumentAccessor : IDocumentAccessor, IDocumentEditingUsernamesProvider {
        /// <summary>
        /// The only store of row data; this class keeps no copy of rows, only index maps, flags and
        /// undo history built around it.
        /// </summary>
        private TranslationDocumentCore dataCore;

        /// <summary>
        /// Supplies the project directory, permission and role answers, repetition lookups (it is
        /// passed where an IKnowRepetitions is expected) and the storage service used by the save
        /// methods.
        /// </summary>
        internal IProjectContext ProjectContext;

        /// <summary>
        /// Built from the core and the project directory in the constructor and queried by document
        /// guid and row id in GetEmbeddedSegmentMatches.
        /// </summary>
        private EmbeddedSegmentMatchContainer embeddedSegmentMatchStore;
        /// <summary>
        /// Topic entries keyed by row guid; read by HasTopic and GetTopics and by the HasTopic
        /// filter option, and replaced by UpdateTopicsFromView and UpdateAllTopics.
        /// </summary>
        private RowTopicsContainer rowTopicsWithNotes;
        /// <summary>
        /// Holds rejected row copies keyed by document guid and row id for documents whose
        /// DocumentType is 2; it is written to disk at the start of every save method.
        /// </summary>
        private LocalCopyConflictRowContainer localCopyConflictRowContainer;

        /// <summary>
        /// Read once from ProjectContext.NoSplitJoin in the constructor; while true,
        /// canSplitSegment and canJoinSegments refuse every split and join before looking at
        /// individual rows.
        /// </summary>
        public bool NoSplitJoinSegmentsOfDocument;

        #region Filtered-sorted rows:

        /// <summary>
        /// View-to-core index map: fsi[viewIndex] is the core row index, and null means identity.
        /// Filter keeps only matching rows, and Sort permutes whatever list is current. For
        /// example, core rows 0 to 4 filtered down to {1,3,4} and then sorted descending give fsi =
        /// {4,3,1}, so view row 0 is core row 4 and RowCount is 3.
        /// </summary>
        private int[] fsi = null;
        /// <summary>
        /// Holds the undoTag object last passed to Filter; non-null makes IsFiltered true even when
        /// fsi is null, which DropFilter handles separately.
        /// </summary>
        private object filterTag = null;            // filteringoptions
        /// <summary>
        /// Holds the ISortPredicate last passed to Sort; Filter and DropFilter re-apply it after
        /// changing the row set, so the sort order survives filter changes.
        /// </summary>
        private object sortTag = null;              // isortpredicate
        #endregion

        #region UI updates:

        /// <summary>
        /// Indexed by view row and replaced with a fresh array whenever the visible row set or the
        /// core row count changes, so its length follows RowCount at those points.
        /// </summary>
        bool[] needsUpdateOnView;           // this is pretty loose, not mandatory always to set it but any time, dirty-mark flag must be up
        /// <summary>
        /// Counts the true entries in needsUpdateOnView only as long as every change to the array
        /// goes through setUIUpdateNeeded, ClearUpdateFlag, ClearAllUpdateFlags or
        /// SetAllUpdateFlags; split and join refuse to run while it is nonzero unless
        /// allowDirtyViewOrData is set.
        /// </summary>
        int rowsInNeedOfUpdate;

        #endregion

        #region Segment counter cache:

        /// <summary>
        /// Cleared by every edit that can change counts; the filtered statistic getters rebuild
        /// segStatisticsFiltered only when this is false and a filter is active.
        /// </summary>
        private bool segStatisticsFilteredUpToDate = false;
        private SegmentCounts segStatisticsFiltered;

        #endregion

        #region Undo/redo stuff:

        /// <summary>
        /// The top of each stack is its last element. Any new edit clears redoList, and undo and
        /// redo move items between the two lists.
        /// </summary>
        List<UndoRedoItem> undoList = new List<UndoRedoItem>();
        List<UndoRedoItem> redoList = new List<UndoRedoItem>();

        /// <summary>
        /// Defaults to false, and while it is false every recording method returns at once and
        /// undo/redo calls throw.
        /// </summary>
        bool maintainUndoRedo;
        /// <summary>
        /// purgeOldUndoItems trims the bottom of undoList until there are at most this many non-big
        /// items, not counting row-level items.
        /// </summary>
        public int SmallChangeLimit = 20;
        /// <summary>
        /// Maximum number of items with BigChange set that purgeOldUndoItems keeps on undoList.
        /// </summary>
        public int BigChangeLimit = 5;

        /// <summary>
        /// The undoList count at OpenMergeBookMark time, so items at or above this index are the
        /// ones MergeFromBookMark collapses; -1 means no bookmark is open.
        /// </summary>
        private int mergeBookMark = -1;
        /// <summary>
        /// The serialized core state taken by OpenFullCopy. Null means no full copy is open, and an
        /// empty array means the snapshot failed for lack of memory, in which case CloseFullCopy
        /// discards all history.
        /// </summary>
        private byte[] beforeFullCopy;
        /// <summary>
        /// Set by SplitSegment and JoinSegments, reset by OpenFullCopy, and handed to the
        /// URFullCopy that CloseFullCopy creates.
        /// </summary>
        bool splitJoinOccuredInFullCopy = false;

        #endregion

        #region LQA model stuff

        /// <summary>
        /// May be null; HasLQAModel treats null and the default empty model alike.
        /// </summary>
        private readonly LQAModel documentLQAModel;

        #endregion

        /// <summary>
        /// May be null, in which case SupportsBasicFormatting and SupportsSuperScriptSubScript
        /// answer false and stripping removes those formats.
        /// </summary>
        private TagDefinitionContainer tagDefinition;

        /// <summary>
        /// Queried in isReadonlyWithoutLockingCore for the server editions checked there.
        /// </summary>
        private readonly DocumentAccessorAuthCodeCache authCodeCache = new DocumentAccessorAuthCodeCache();

        /// <summary>
        /// Only projectContext and dataCore are checked for null; the tag definition, preview info
        /// and LQA model are stored as given. The update flag array starts with one false entry per
        /// core row because no filter exists yet.
        /// </summary>
        public DocumentAccessor(IProjectContext projectContext, TranslationDocumentCore dataCore, TagDefinitionContainer tagDefinition, ExternalPreviewInfoContainer externalPreviewInfo, LQAModel lqaModel) {

            if (projectContext == null) {
                throw new ArgumentNullException("projectContext");
            }

            if (dataCore == null) {
                throw new ArgumentNullException("dataCore");
            }

            this.dataCore = dataCore;
            this.ProjectContext = projectContext;
            this.tagDefinition = tagDefinition;
            this.ExternalPreviewInfo = externalPreviewInfo;
            documentLQAModel = lqaModel;
            this.needsUpdateOnView = new bool[dataCore.Rows.Count];
            this.embeddedSegmentMatchStore = new EmbeddedSegmentMatchContainer(dataCore, projectContext.ProjectDirectory);
            this.rowTopicsWithNotes = new RowTopicsContainer();
            this.localCopyConflictRowContainer = new LocalCopyConflictRowContainer(dataCore, projectContext.ProjectDirectory);

            // The project's no-split/join decision is read once here; later changes in the project
            // context reach this accessor only if a caller writes the public field.
            NoSplitJoinSegmentsOfDocument = ProjectContext.NoSplitJoin(dataCore.DocumentGuid);
        }

        public DocumentInfo DocumentInfo {
            get {
                return dataCore.DocumentInfo;
            }
        }

        public ViewMemberDocumentContainer MemberDocumentInfos {
            get {
                return dataCore.MemberDocumentInfos;
            }
        }

        /// <summary>
        /// Maps the view index through rx, so with fsi = {4,3,1} this[0] returns core row 4; an
        /// index at or past RowCount fails on the array or the core.
        /// </summary>
        public TranslationRow this[int rowIndex] {
            get {
                return dataCore[rx(rowIndex)];
            }
        }

        /// <summary>
        /// Scans the core rows in storage order and returns a core index, not a view index, since
        /// the filter map is never consulted; gi always equals i. Returns -1 when no row has the
        /// guid.
        /// </summary>
        public int GetRowIndex(Guid g) {
            int gi = 0;
            for (int i = 0; i < dataCore.Rows.Count; ++i) {
                TranslationRow trdi = dataCore.Rows[i];
                if (trdi.RowID == g) {
                    return gi;
                }
                gi++;
            }

            return -1;
        }

        /// <summary>
        /// Reads the core row directly, bypassing the filter map; used where callers already hold a
        /// core index.
        /// </summary>
        public TranslationRow GetRowNoFilterSort(int rowIndex) {
            return dataCore[rowIndex];
        }

        /// <summary>
        /// Inverse of rx by linear scan. With fsi = {4,3,1}, asking for core row 3 returns 1, and
        /// asking for core row 0 returns -1 because that row is filtered out. Without filter or
        /// sort the index is returned as given.
        /// </summary>
        public int GetFilterSortRowIndex(int rowIndex) { // basically, find i such that fsi[i]==rowIndex
            if (!IsFilteredSorted) {
                return rowIndex;
            }
            for (int ix = 0; ix < fsi.Length; ix++) {
                if (fsi[ix] == rowIndex) {
                    return ix;
                }
            }

            return -1;
        }

        /// <summary>
        /// Reads fsi directly rather than through rx, so it expects a filter or sort to be active.
        /// </summary>
        public TranslationRow GetRowByFilterSortIndex(int index) {
            return dataCore[fsi[index]];
        }

        public Guid DocumentGuid {
            get {
                return dataCore.DocumentGuid;
            }
        }

        public ReadOnlyDocumentCore AsReadOnly(bool includeVersionHistory = true) {
            // When includeVersionHistory is false the version argument is null; TagDefinition and
            // ExternalPreviewInfo are dereferenced here, so both must be set.
            return dataCore.AsReadOnly(ProjectDirectory,
                TagDefinition.GetSingle(),
                ExternalPreviewInfo.GetSingle(),
                includeVersionHistory ? DocVersion : null,
                DocumentLQAModel);
        }

        /// <summary>
        /// List of usernames of users that have confirmed a segment (translator role, not proofreader). Case insensitive compare..
        /// </summary>
        public List<string> CommittingTranslatorNames {
            // Walks all core rows regardless of the filter and keeps confirmed commit entries with
            // a non-empty user name and role 1000. The set compares case-insensitively, so "Anna"
            // and "anna" collapse to whichever spelling was added first.
            get {
                HashSet<string> commitUsers = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase); // WIN-2865

                foreach (TranslationRowImpl tri in this.Rows) {
                    foreach (UserConfirmInfo confirmInfo in tri.Decoration.CommitInfo.Where(u => u.IsConfirmed && !string.IsNullOrEmpty(u.UserName) && u.Role == 1000)) {
                        commitUsers.Add(confirmInfo.UserName);
                    }
                }

                // Sorting makes the output order independent of row order and of hash set
                // enumeration.
                return commitUsers.OrderBy(x => x).ToList(); // sorted to get a consistent order (it's shared with tasksTab)
            }
        }

        /// <summary>
        /// List of usernames of users that last modified anything in this document.
        /// </summary>
        public List<string> LastModifyingUserNames {
            // Walks all core rows regardless of the filter, skips empty names and removes
            // duplicates case-insensitively before sorting.
            get {
                HashSet<string> res = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                foreach (TranslationRowImpl tri in this.Rows) {
                    if (!string.IsNullOrEmpty(tri.Decoration.LastModifyingUser)) {
                        res.Add(tri.Decoration.LastModifyingUser);
                    }
                }

                return res.OrderBy(x => x).ToList();
            }
        }

        public string CurrentUserName {
            get { return this.UserName; }
        }

        /// <summary>
        /// Raises the counter only on a false-to-true change, so flagging view row 5 twice leaves
        /// rowsInNeedOfUpdate at 1.
        /// </summary>
        private void setUIUpdateNeeded(int idx) {
            if (!needsUpdateOnView[idx]) {
                needsUpdateOnView[idx] = true;
                rowsInNeedOfUpdate++;
            }
        }

        /// <summary>
        /// Checks every core row, not only the visible ones, so a dirty row hidden by the current
        /// filter still blocks filter and sort changes.
        /// </summary>
        private bool checkAllClean() {
            for (int i = 0; i != AllRowCount; i++) {
                if (GetRowNoFilterSort(i).Decoration.Dirty) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects view indices of dirty visible rows; its only use in this class is as diagnostic
        /// data for CollectionInvariantException.
        /// </summary>
        private List<int> getDirtyRows() {
            List<int> dirtyRows = new List<int>();
            for (int i = 0; i != RowCount; i++) {
                if (this[i].Decoration.Dirty) {
                    dirtyRows.Add(i);
                }
            }
            return dirtyRows;
        }

        public bool IsSorted {
            get {
                return this.sortTag != null;
            }
        }

        public bool IsFiltered {
            get {
                return this.filterTag != null;
            }
        }

        /// <summary>
        /// Removes the sort while keeping any filter. A filtered map keeps its row set but returns
        /// to core order, so {4,3,1} becomes {1,3,4}; an unfiltered map is dropped entirely.
        /// Returns the new view index of core row currentRowOriginalIX, or -1 if it is hidden.
        /// </summary>
        public int UnSort(int currentRowOriginalIX) {
            if (!checkAllClean()) {
                throw new CollectionInvariantException("Changing filter but data is dirty", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (sortTag == null) {
                throw new CollectionInvariantException("Calling UnSort but document is not sorted", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            // figure all these undo/redo stuff:
            int[] fsiOld = fsi;
            if (filterTag != null) {
                List<int> l = new List<int>(fsi);
                l.Sort();
                fsi = l.ToArray();
            } else {
                fsi = null;
            }

            // The two flags separate the four kinds of filter/sort items: UnSort passes (true,
            // true), Sort (true, false), Filter (false, false) and DropFilter (false, true). The
            // before and after tags are the old predicate and null.
            addFilterSortUndoItem(new URFilterSort(dataCore.Rows.Count, currentRowOriginalIX, fsiOld, fsi, true, true, sortTag, null));

            // The tag is cleared only after the undo item captured it, and GetCurrentIndex then
            // maps through the new fsi.
            this.sortTag = null;
            return GetCurrentIndex(currentRowOriginalIX);
        }

        /// <summary>
        /// Sorts the current visible list, or all core rows when no map exists, so a sort never
        /// brings hidden rows back. List.Sort is not stable, so rows the predicate ranks equal may
        /// change relative order between sorts.
        /// </summary>
        public int Sort(ISortPredicate pred, int currentRowOriginalIX) {
            if (!checkAllClean()) {
                throw new CollectionInvariantException("Changing filter but data is dirty", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            // figure all these undo/redo stuff:
            int[] fsiOld = fsi;

            List<int> l;
            if (fsi == null) {
                l = new List<int>(dataCore.Rows.Count);
                for (int i = 0; i != dataCore.Rows.Count; i++) {
                    l.Add(i);
                }
            } else {
                l = new List<int>(fsi);
            }

            // Compares core rows by index, so the sort permutes indices and never moves rows
            // inside the core.
            SortPredicate sp = new SortPredicate(pred, dataCore.Rows);
            l.Sort(sp);
            fsi = l.ToArray();

            // Filter and DropFilter call Sort with the current tag, so in that case the before and
            // after tags of this item are the same predicate, and the sort item lands on the undo
            // list before the filter item.
            object undoTagOld = sortTag;
            this.sortTag = pred;

            addFilterSortUndoItem(new URFilterSort(dataCore.Rows.Count, currentRowOriginalIX, fsiOld, fsi, true, false, undoTagOld, sortTag));
            return GetCurrentIndex(currentRowOriginalIX);
        }

        /// <summary>
        /// Adapts an ISortPredicate over rows into a comparer over core indices, so
        /// List&lt;int&gt;.Sort can order the index map.
        /// </summary>
        private class SortPredicate : Comparer<int> {
            private ISortPredicate pred;
            private ReadOnlyRowCollection rows;

            public SortPredicate(ISortPredicate pred, ReadOnlyRowCollection rows) {
                this.pred = pred;
                this.rows = rows;
            }

            public override int Compare(int x, int y) {
                return pred.Compare(rows[x], rows[y]);
            }
        }

        /// <summary>
        /// Filter accepts any object as undoTag, so this cast succeeds only when callers pass a
        /// DocumentFilteringOptions there.
        /// </summary>
        public DocumentFilteringOptions? GetCurrentFilterOptions() {
            if (filterTag == null) {
                return null;
            } else {
                return (DocumentFilteringOptions)filterTag;
            }
        }

        public ISortPredicate GetCurrentSortOptions() {
            if (sortTag == null) {
                return null;
            } else {
                return (ISortPredicate)sortTag;
            }
        }

        /// <summary>
        /// Visits only the rows visible now, so a second filter narrows the first instead of
        /// replacing it: if filter A left {1,3,4} and predicate B matches core rows 0 and 3, fsi
        /// becomes {3}. The map holds core indices even though the predicate receives view indices.
        /// </summary>
        public int Filter(IFilterPredicate pred, int currentRowOriginalIX, object undoTag) {
            if (!checkAllClean()) {
                throw new CollectionInvariantException("Changing filter but data is dirty", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            // figure all these undo/redo stuff:
            List<int> filteredList = new List<int>();

            for (int i = 0; i != RowCount; i++) {
                if (pred.Visit(this, i)) {
                    filteredList.Add(rx(i));
                }
            }

            int[] fsiOld = fsi;
            // The map changes before the re-sort so Sort orders the new filtered set, not the
            // previous one.
            fsi = filteredList.ToArray();
            if (sortTag != null) {
                Sort((ISortPredicate)sortTag, currentRowOriginalIX);
            }

            // The fresh flag array has one entry per visible row and all entries false, so the
            // counter restarts at 0 and the view must redraw itself as a whole.
            segStatisticsFilteredUpToDate = false;
            needsUpdateOnView = new bool[RowCount];
            rowsInNeedOfUpdate = 0;
            // The undo item stores the previous filter tag and the caller's undoTag, so undo and
            // redo can hand the matching tag back to the UI.
            addFilterSortUndoItem(new URFilterSort(dataCore.Rows.Count, currentRowOriginalIX, fsiOld, fsi, false, false, filterTag, undoTag));
            this.filterTag = undoTag;
            return GetCurrentIndex(currentRowOriginalIX);
        }

        /// <summary>
        /// Returns the view index of core row currentRowOriginalIX in the unfiltered, possibly
        /// still sorted, order. With only a sort active, fsi is not null, so the sort is rebuilt
        /// over all rows and an undo item is recorded.
        /// </summary>
        public int DropFilter(int currentRowOriginalIX) {
            if (!checkAllClean()) {
                throw new CollectionInvariantException("Changing filter but data is dirty", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (fsi == null) {
                // A filter tag left without its index map (DropFilterSort) is cleared here.
                this.filterTag = null;
                return GetCurrentIndex(currentRowOriginalIX);
            }

            // figure all these undo/redo stuff:
            int[] fsiOld = fsi;

            // Resetting to identity first makes the following Sort order every core row rather
            // than the filtered subset.
            this.fsi = null;
            if (sortTag != null) {
                Sort((ISortPredicate)sortTag, currentRowOriginalIX);
            }

            segStatisticsFilteredUpToDate = false;
            needsUpdateOnView = new bool[RowCount];
            rowsInNeedOfUpdate = 0;
            // By now RowCount covers every core row, so filtering markers are cleared
            // document-wide, and each row that had some is flagged for redraw.
            for (int i = 0; i != RowCount; i++) {
                ClearFilteringMarkers(i);
            }
            addFilterSortUndoItem(new URFilterSort(dataCore.Rows.Count, currentRowOriginalIX, fsiOld, fsi, false, true, filterTag, null));

            this.filterTag = null;
            return GetCurrentIndex(currentRowOriginalIX);
        }

        #region IDocumentAccessor Members

        /// <summary>
        /// True after DropFilterSort too, since that leaves filterTag set, which is why the split,
        /// join and replace guards also trip in that state.
        /// </summary>
        public bool IsFilteredSorted {
            get { return this.IsFiltered || this.IsSorted; }
        }

        public bool IsReadOnlyOldVersion {
            get { return dataCore.IsReadOnlyOldVersion; }
            set { dataCore.IsReadOnlyOldVersion = value; }
        }

        /// <summary>
        /// Counts only warnings from the Hunspell and GrammarCheck generators that are not ignored;
        /// warnings from other generators never count, whatever their state.
        /// </summary>
        private static int nonIgnoredRegularWarningCount(TranslationRow status) {
            IgnoreInfo i;
            int warningCount = 0;

            foreach (SegmentCheckInfo si in status.Decoration.Warnings) {
                if (si.GeneratorId == ErrorWarningProviderID.Hunspell // #6556 telling Hunspell and GramCheck aside
                    || si.GeneratorId == ErrorWarningProviderID.GrammarCheck) {
                    if (!status.Decoration.IsSegmentCheckIgnored(si, out i)) {
                        warningCount++;
                    }
                }
            }

            return warningCount;
        }

        /// <summary>
        /// Returns on the first warning with the given generator id; ignored warnings are counted
        /// as present here.
        /// </summary>
        private static bool hasWarningFromGenerator(TranslationRow status, ErrorWarningProviderID generatorId) {
            foreach (SegmentCheckInfo si in status.Decoration.Warnings) {
                if (si.GeneratorId == generatorId) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A row counts as restricted when it is locked, lies outside the user's assigned region,
        /// or has any read-only reason. Locked rejects unrestricted rows and NotLocked rejects
        /// restricted ones; any other option passes every row. For example, an unlocked row outside
        /// the assigned region passes Locked.
        /// </summary>
        private static bool lockedMatchesFilter(DocumentAccessor accessor, TranslationRow row, int rowIndex, RowFilterOptions rfo) {
            if (rfo.LockedMatching == RowFilterOptions.LockedMatchingOptions.Locked
                && !row.Decoration.Locked
                && !accessor.IsReadonlyNotAssignedRegion(rowIndex) // !! #8450
                && !row.Decoration.ReadOnlyReasons.Any()) {
                return false;
            }

            if (rfo.LockedMatching == RowFilterOptions.LockedMatchingOptions.NotLocked) {
                if (row.Decoration.Locked
                || accessor.IsReadonlyNotAssignedRegion(rowIndex) // !! #8450
                || row.Decoration.ReadOnlyReasons.Any()) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Both bounds are inclusive: with lower 75 and upper 99, rates 75 and 99 pass and 100
        /// fails.
        /// </summary>
        private static bool matchrateFilter(TranslationRow row, RowFilterOptions rfo) {
            if (row.Decoration.MatchRate < rfo.MatchrateLower) {
                return false;
            }

            if (row.Decoration.MatchRate > rfo.MatchrateUpper) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the change mark onto two flags: ChangeConflict gives change and conflict,
        /// LocalCopyChanged gives change only, LocalCopyConflict gives conflict only, and every
        /// other mark gives neither.
        /// </summary>
        private static void getSycnhroWarnings(TranslationRow status, out bool hasChange, out bool hasConflict) {
            hasChange = false;
            hasConflict = false;

            switch (status.Decoration.ChangeMark) {
                default:
                    return;

                case RowDecorationImpl.RowChangeMarks.ChangeConflict:
                    hasChange = true;
                    hasConflict = true;
                    return;

                case RowDecorationImpl.RowChangeMarks.LocalCopyChanged:
                    hasChange = true;
                    return;

                case RowDecorationImpl.RowChangeMarks.LocalCopyConflict:
                    hasConflict = true;
                    break;
            }
        }

        /// <summary>
        /// Ors together every enabled status option and returns true at the first one the row
        /// satisfies. Some options combine state with match rate: StatusPreBelow100 needs state
        /// 1000 and rate below 100, and StatusXTranslated looks only at rate 102. With
        /// RepetitionYes and RepetitionNo both set, every row matches. repTable is consulted only
        /// for those two options.
        /// </summary>
        private static bool statusMatchesFilter(TranslationRow row, RowFilterOptions rfo, DocumentAccessor acc, IKnowRepetitions repTable, int rowIndex) {
            RowDecoration status = row.Decoration;

            if (rfo.StatusNotStarted) {
                if (status.TranslationState == 0) {
                    return true;
                }
            }

            if (rfo.StatusEdited) {
                if (status.TranslationState == 2000) {
                    return true;
                }
            }

            if (rfo.AutoSplitJoined) {
                if (status.AutoSplitJoinState != 0) {
                    return true;
                }
            }

            if (rfo.StatusRejected) {
                if (status.TranslationState == 7000) {
                    return true;
                }
            }

            if (rfo.StatusAssembled) {
                if (status.TranslationState == 4000) {
                    return true;
                }
            }

            if (rfo.StatusMachineTranslated) {
                if (status.TranslationState == 6000) {
                    return true;
                }
            }

            if (rfo.StatusPreBelow100) {
                if (status.TranslationState == 1000 && status.MatchRate < 100) {
                    return true;
                }
            }

            if (rfo.StatusPreUnambiguous) {
                if (status.TranslationState == 1000 && !status.MultipleExactMatches) {
                    if (status.MatchRate == 100 || status.MatchRate == 101) {
                        return true;
                    }
                }
            }

            if (rfo.StatusMultiple100_101Matches) {
                if (status.MultipleExactMatches) {
                    if (status.MatchRate == 100 || status.MatchRate == 101) {
                        if (status.TranslationState == 1000) {
                            return true;
                        }
                    }
                }
            }

            if (rfo.StatusXTranslated) {
                if (status.MatchRate == 102) {
                    return true;
                }
            }

            if (rfo.StatusTCMatch) {
                if (status.HitForOriginalSegementVersion) {
                    return true;
                }
            }

            if (rfo.StatusConfirmed) {
                if (status.TranslationState == 3000) {
                    return true;
                }
            }

            if (rfo.StatusReviewer1Confirmed) {
                if (status.TranslationState == 3200) {
                    return true;
                }
            }

            if (rfo.StatusProofread) {
                if (status.TranslationState == 5000) {
                    return true;
                }
            }

            if (rfo.HasError) {
                // Only the error count matters; the error content is not inspected.
                if (status.Errors.Count() > 0) {
                    return true;
                }
            }

            if (rfo.HasLiveWarning) {
                if (nonIgnoredRegularWarningCount(row) > 0) {
                    return true;
                }
            }

            if (rfo.HasFindReplaceMark) {
                if (status.FindMarkers.Count() > 0) {
                    return true;
                }
            }

            if (rfo.RepetitionYes) {
                if (repTable.IsRepetition(acc.GetDocumentGuidOfRow(rowIndex), row.RowID)) {
                    return true;
                }
            }

            if (rfo.RepetitionNo) {
                if (!repTable.IsRepetition(acc.GetDocumentGuidOfRow(rowIndex), row.RowID)) {
                    return true;
                }
            }

            if (rfo.HasComment) {
                // Deleted comments are kept in the decoration but never count here.
                if (row.Decoration.Comments.Where(x => !x.IsDeleted).Count() > 0) {
                    return true;
                }
            }

            if (rfo.HasTopic) {
                if (acc.rowTopicsWithNotes.HasTopic(row.RowID)) {
                    return true;
                }
            }

            if (rfo.AutoPropagated) {
                if (status.Propagated && !status.AutoPropagateDisabled) {
                    return true;
                }
            }

            if (rfo.HasChangeTracked) {
                if (row.Source.HasInsertionsOrDeletions || row.Target.HasInsertionsOrDeletions) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ors together the sync-related options. HasConflictAccepted matches only
        /// LocalCopyConflict, HasConflictRejected only ChangeConflict, and HasChange only
        /// LocalCopyChanged, following the flags getSycnhroWarnings returns. HasModifiedAfter needs
        /// a strictly later modification time.
        /// </summary>
        private static bool conflictMatchesFilter(TranslationRow row, RowFilterOptions rfo, DocumentAccessor acc, IKnowRepetitions repTable, int rowIndex) {
            RowDecoration status = row.Decoration;

            if (rfo.BilingUpdateWarning) {
                if (hasWarningFromGenerator(row, ErrorWarningProviderID.DocSync_BilingSuggestion)) {
                    return true;
                }
            }

            if (rfo.HasLastModifyingUserName) {
                if (rfo.LastModifyingUserNames.Any(userName => userName.Equals(status.LastModifyingUser, StringComparison.InvariantCultureIgnoreCase))) {
                    return true;
                }
            }

            if (rfo.HasModifyingTranslator) {
                foreach (UserConfirmInfo u in row.Decoration.CommitInfo) {
                    if (u.IsConfirmed && u.Role == 1000 && rfo.ModifyingTranslators.Any(translatorName => translatorName.Equals(u.UserName, StringComparison.InvariantCultureIgnoreCase))) {
                        return true;
                    }
                }
            }

            if (rfo.HasModifiedAfter && rfo.ModifiedAfter < row.Decoration.LastModified) {
                return true;
            }

            getSycnhroWarnings(row, out bool hasChange, out bool hasConflict);
            if (rfo.HasConflictAccepted && !hasChange && hasConflict) {
                return true;
            }

            if (rfo.HasConflictRejected && hasChange && hasConflict) {
                return true;
            }

            if (rfo.HasChange && hasChange && !hasConflict) {
                return true;
            }

            if (rfo.NoInsertedMatch) {
                if (row.Decoration.InsertedMatch == null) {
                    return true;
                }
            }

            // Needs both an inserted match and its target, and matches when the current target no
            // longer equals that target by Equals.
            if (rfo.InsertedMatchEdited) {
                if (row.Decoration.InsertedMatch != null && row.Decoration.InsertedMatch.Target != null) {
                    if (!row.Target.Equals(row.Decoration.InsertedMatch.Target)) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// CommentText is split on commas and each trimmed piece is searched case-insensitively in
        /// the non-deleted comments; "typo, style" matches a comment containing "Typo". An empty
        /// piece, as from a trailing comma, matches any non-deleted comment, since IndexOf of an
        /// empty string returns 0.
        /// </summary>
        private static bool commentTagsMatchesFilter(TranslationRow row, RowFilterOptions rfo, DocumentAccessor acc, IKnowRepetitions repTable, int rowIndex) {
            RowDecoration status = row.Decoration;

            if (rfo.CommentText != null) {
                string[] kwts = rfo.CommentText.Split(',');
                foreach (string kwt in kwts) {
                    string kWord = kwt.Trim();

                    if (row.Decoration.Comments.Where(x => !x.IsDeleted).Any(x => (x.Text.IndexOf(kWord, 0, StringComparison.InvariantCultureIgnoreCase) != -1))) {
                        return true;
                    }
                }
            }

            if (rfo.HasLQAError) {
                if (row.Decoration.LQAErrors.Count > 0) {
                    return true;
                }
            }

            if (rfo.HasRentaZoTagSource) {
                if (row.Source.FinalView.NumberOfStructuralTags > 0) {
                    return true;
                }
            }

            if (rfo.HasRentaZoTagTarget) {
                if (row.Target.FinalView.NumberOfStructuralTags > 0) {
                    return true;
                }
            }

            // Null means no inline tag condition, an empty list means any inline tag on the source
            // matches, and otherwise each non-empty pattern is parsed and only its first parsed
            // item is compared with every final inline tag.
            if (rfo.InlineTagsSource != null) {
                if (rfo.InlineTagsSource.Count == 0) {
                    if (row.Source.FinalITags.Length > 0) {
                        return true;
                    }
                } else if (rfo.InlineTagsSource.Count > 0) {
                    foreach (string x in rfo.InlineTagsSource) {
                        if (x != "") {
                            InlineTagAttrItem iai = InlineTagAttrMatcher.CreateInlineTagAttrItemList(x)[0];
                            foreach (InlineTag it in row.Source.FinalITags) {
                                if (iai.MatchesInlineTag(it)) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            if (rfo.InlineTagsTarget != null) {
                if (rfo.InlineTagsTarget.Count == 0) {
                    if (row.Target.FinalITags.Length > 0) {
                        return true;
                    }
                } else if (rfo.InlineTagsTarget.Count > 0) {
                    foreach (string x in rfo.InlineTagsTarget) {
                        if (x != "") {
                            InlineTagAttrItem iai = InlineTagAttrMatcher.CreateInlineTagAttrItemList(x)[0];
                            foreach (InlineTag it in row.Target.FinalITags) {
                                if (iai.MatchesInlineTag(it)) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The lock test is a mandatory gate; after it, the match-rate, status, sync and
        /// comment/tag groups are alternatives, and a row passes if any enabled group matches. With
        /// a 90–100 match-rate range and StatusConfirmed, a confirmed row at 80 passes through the
        /// status group and an unconfirmed row at 95 passes through the match-rate group.
        /// </summary>
        public static bool RowMatchesFilter(TranslationRow trd, RowFilterOptions rfo, DocumentAccessor acc, int rowIndex, IKnowRepetitions repetionTable) {
            if (rfo == null) {
                return true;
            }

            // A failed lock test rejects the row even when other groups would match.
            if (!lockedMatchesFilter(acc, trd, rowIndex, rfo)) {
                return false;
            }

            bool matchrateSet = rfo.HasMatchrate;
            if (matchrateSet) {
                if (matchrateFilter(trd, rfo)) {
                    return true;
                }
            }

            bool statusSet =
                rfo.StatusNotStarted
                || rfo.StatusEdited
                || rfo.StatusAssembled
                || rfo.StatusPreBelow100
                || rfo.StatusPreUnambiguous
                || rfo.StatusMultiple100_101Matches
                || rfo.StatusMachineTranslated
                || rfo.StatusConfirmed
                || rfo.StatusReviewer1Confirmed
                || rfo.StatusProofread
                || rfo.StatusRejected
                || rfo.AutoSplitJoined
                || rfo.StatusXTranslated
                || rfo.HasError
                || rfo.HasLiveWarning
                || rfo.RepetitionYes
                || rfo.RepetitionNo
                || rfo.HasComment
                || rfo.AutoPropagated
                || rfo.HasFindReplaceMark
                || rfo.HasChangeTracked
                || rfo.StatusTCMatch;
            //-----------------------
            bool syncSet =
                rfo.BilingUpdateWarning
                || rfo.HasChange
                || rfo.HasConflictAccepted
                || rfo.HasConflictRejected
                || rfo.HasLastModifyingUserName
                || rfo.HasModifyingTranslator
                || rfo.HasModifiedAfter
                || rfo.InsertedMatchEdited
                || rfo.NoInsertedMatch;
            //-----------------------
            bool jobParameterSet =
                !string.IsNullOrEmpty(rfo.CommentText)
                || rfo.HasLQAError
                || rfo.HasRentaZoTagSource
                || rfo.HasRentaZoTagTarget
                || rfo.InlineTagsSource != null
                || rfo.InlineTagsTarget != null;
            //-----------------------
            if (statusSet && statusMatchesFilter(trd, rfo, acc, repetionTable, rowIndex)) {
                return true;
            }
            if (syncSet && conflictMatchesFilter(trd, rfo, acc, repetionTable, rowIndex)) {
                return true;
            }
            if (jobParameterSet && commentTagsMatchesFilter(trd, rfo, acc, repetionTable, rowIndex)) {
                return true;
            }

            // Reached only when no enabled group matched, so the row passes only if no group was
            // enabled at all, leaving just the lock test in force.
            return !(statusSet || syncSet || jobParameterSet || matchrateSet);
        }

        public bool RowMatchesFilter(int i, RowFilterOptions rfo, IKnowRepetitions repetitionTable = null) {
            // Maps the view index to its row and falls back to the project context as the
            // repetition table when none is given.
            return RowMatchesFilter(this[i], rfo, this, i, repetitionTable ?? ProjectContext);
        }

        #endregion

        /// <summary>
        /// View-to-core index: identity without a map; with fsi = {4,3,1}, rx(2) = 1.
        /// </summary>
        private int rx(int idx) {
            if (fsi == null) {
                return idx;
            }
            return fsi[idx];
        }

        public void ClearSegsCache() {
            this.segStatisticsFilteredUpToDate = false;
        }

        /// <summary>
        /// Recounts only visible rows, so the filtered statistics describe the current subset; the
        /// cache stays valid until an edit or filter change clears segStatisticsFilteredUpToDate.
        /// </summary>
        private void countSegsCacheForFiltered() {
            this.segStatisticsFiltered = new SegmentCounts();
            for (int r = 0; r != RowCount; r++) {
                this.segStatisticsFiltered.AddRowInfo(this[r]);
            }
            this.segStatisticsFilteredUpToDate = true;
        }

        public int AllWordCount {
            get {
                return this.dataCore.SegmentStatistics.WordsAll;
            }
        }

        public int AllCharCount {
            get {
                return this.dataCore.SegmentStatistics.CharsAll;
            }
        }

        #region IDocumentAccessor Members

        /// <summary>
        /// Here and in the similar Segs, Words and Chars getters below, a filtered accessor returns
        /// counts over the visible rows from the lazily rebuilt cache, and an unfiltered one, even
        /// if sorted, returns the core's whole-document statistics.
        /// </summary>
        public int SegsConfirmed {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsConfirmed;
                } else {
                    return this.AllSegsConfirmed;
                }
            }
        }

        public int SegsLocked {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsLocked;
                } else {
                    return this.AllSegsLocked;
                }
            }
        }

        public int WordsConfirmed {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.WordsConfirmed;
                } else {
                    return this.AllWordsConfirmed;
                }
            }
        }

        public int CharsConfirmed {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.CharsConfirmed;
                } else {
                    return this.AllCharsConfirmed;
                }
            }
        }

        /// <summary>
        /// These All getters ignore filtering and read the core's statistics directly.
        /// </summary>
        public int AllSegsConfirmed {
            get {
                return this.dataCore.SegmentStatistics.SegmentsConfirmed;
            }
        }

        public int AllWordsConfirmed {
            get {
                return this.dataCore.SegmentStatistics.WordsConfirmed;
            }
        }

        public int AllCharsConfirmed {
            get {
                return this.dataCore.SegmentStatistics.CharsConfirmed;
            }
        }

        public int SegsProofread {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsProofread;
                } else {
                    return this.AllSegsProofread;
                }
            }
        }

        public int WordsProofread {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.WordsProofread;
                } else {
                    return this.AllWordsProofread;
                }
            }
        }

        public int CharsProofread {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.CharsProofread;
                } else {
                    return this.AllCharsProofread;
                }
            }
        }

        public int AllSegsProofread {
            get {
                return this.dataCore.SegmentStatistics.SegmentsProofread;
            }
        }

        public int AllWordsProofread {
            get {
                return this.dataCore.SegmentStatistics.WordsProofread;
            }
        }

        public int AllCharsProofread {
            get {
                return this.dataCore.SegmentStatistics.CharsProofread;
            }
        }

        public int SegsReviewer1Confirmed {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsReviewer1Confirmed;
                } else {
                    return this.AllSegsReviewer1Confirmed;
                }
            }
        }

        public int WordsReviewer1Confirmed {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.WordsReviewer1Confirmed;
                } else {
                    return this.AllWordsReviewer1Confirmed;
                }
            }
        }

        public int CharsReviewer1Confirmed {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.CharsReviewer1Confirmed;
                } else {
                    return this.AllCharsReviewer1Confirmed;
                }
            }
        }

        public int AllSegsReviewer1Confirmed {
            get {
                return this.dataCore.SegmentStatistics.SegmentsReviewer1Confirmed;
            }
        }

        public int AllWordsReviewer1Confirmed {
            get {
                return this.dataCore.SegmentStatistics.WordsReviewer1Confirmed;
            }
        }

        public int AllCharsReviewer1Confirmed {
            get {
                return this.dataCore.SegmentStatistics.CharsReviewer1Confirmed;
            }
        }

        public int AllSegsLocked {
            get {
                return this.dataCore.SegmentStatistics.SegmentsLocked;
            }
        }

        public int AllWordsLocked {
            get {
                return this.dataCore.SegmentStatistics.WordsLocked;
            }
        }

        public int AllCharsLocked {
            get {
                return this.dataCore.SegmentStatistics.CharsLocked;
            }
        }

        public int SegsEmpty {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsEmpty;
                } else {
                    return this.dataCore.SegmentStatistics.SegmentsEmpty;
                }
            }
        }

        public int SegsPre {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsPreTranslated;
                } else {
                    return this.dataCore.SegmentStatistics.SegmentsPreTranslated;
                }
            }
        }

        public int SegsFrag {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsFragmentAssembled;
                } else {
                    return this.dataCore.SegmentStatistics.SegmentsFragmentAssembled;
                }
            }
        }

        public int SegsMTTranslated {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsMTTranslated;
                } else {
                    return this.dataCore.SegmentStatistics.SegmentsMTTranslated;
                }
            }
        }

        public int SegsEdited {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsEdited;
                } else {
                    return this.dataCore.SegmentStatistics.SegmentsEdited;
                }
            }
        }

        public int SegsRejected {
            get {
                if (this.IsFiltered) {
                    if (!this.segStatisticsFilteredUpToDate) {
                        this.countSegsCacheForFiltered();
                    }
                    return this.segStatisticsFiltered.SegmentsRejected;
                } else {
                    return this.dataCore.SegmentStatistics.SegmentsRejected;
                }
            }
        }

        /// <summary>
        /// Raised after list changes so the UI can refresh its undo/redo entries; AddRowUndoRedo,
        /// addUndoItem and CloseFullCopy suppress it while a merge bookmark is open.
        /// </summary>
        public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

        public bool MaintainUndoRedo {
            get {
                return maintainUndoRedo;
            }
            set {
                // Switching off while a bookmark or full copy is open would leave that operation
                // unclosed, so it throws instead.
                if (!value) {
                    if (mergeBookMark != -1 || beforeFullCopy != null) {
                        throw new CollectionInvariantException("Setting MaintainUndoRedo to false but there is a bookmark or full copy open", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                    }
                }
                maintainUndoRedo = value;
                // Switching off discards all history; switching back on starts with whatever the
                // lists hold, which is empty after a switch-off.
                if (!maintainUndoRedo) {
                    undoList.Clear();
                    redoList.Clear();
                    this.mergeBookMark = -1;
                    this.beforeFullCopy = null;
                    if (UndoRedoListChanged != null) {
                        UndoRedoListChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Refuses to run while a bookmark or full copy is open; CloseFullCopy therefore nulls
        /// beforeFullCopy before calling this.
        /// </summary>
        public void ClearUndoRedoLists() {
            if (mergeBookMark != -1 || beforeFullCopy != null) {
                throw new CollectionInvariantException("ClearUndoRedo() called but there is a bookmark or full copy open", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            undoList.Clear();
            redoList.Clear();
            this.mergeBookMark = -1;
            this.beforeFullCopy = null;
            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        public int UndoListLength {
            get {
                return undoList.Count;
            }
        }

        /// <summary>
        /// Index 0 is the oldest item; the most recent is at UndoListLength - 1.
        /// </summary>
        public IUndoRedoItem GetUndoListItem(int ix) {
            return undoList[ix];
        }

        public int RedoListLength {
            get {
                return redoList.Count;
            }
        }

        public IUndoRedoItem GetRedoListItem(int ix) {
            return redoList[ix];
        }

        public bool HasMergeBookmark { get { return mergeBookMark != -1; } }

        public bool HasFullUndoCopy { get { return beforeFullCopy != null; } }

        /// <summary>
        /// Records a row-level edit and clears redo. The edit merges into the top item when that
        /// item is row-level for the same row and ruri.CanMergeWithPrevious accepts it, so
        /// successive edits in one row can become one undo step. Row-level items are refused while
        /// a bookmark or full copy is open.
        /// </summary>
        public void AddRowUndoRedo(int rowIX, IRowUndoRedoItem ruri) {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1) {
                throw new CollectionInvariantException("Adding row-level undo item but there is an unclosed bookmark", rowIX, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy != null) {
                throw new CollectionInvariantException("Adding row-level undo item but there is a full copy open", rowIX, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            redoList.Clear();

            bool mergeWithExistingItem = true;
            URRowEditItem rei = null;
            if (undoList.Count == 0) {
                mergeWithExistingItem = false;
            } else {
                rei = undoList[undoList.Count - 1] as URRowEditItem;
                if (rei == null || rei.RowNum != rowIX) {
                    mergeWithExistingItem = false;
                } else {
                    mergeWithExistingItem = ruri.CanMergeWithPrevious(rei.RowUndoRedoItem);
                }
            }

            if (mergeWithExistingItem) {
                rei.RowUndoRedoItem.MergeIntoMe(ruri);
            } else {
                undoList.Add(new URRowEditItem(rowIX, ruri));
            }

            purgeOldUndoItems();

            // The bookmark was checked to be -1 above, so the event fires whenever handlers exist.
            if (mergeBookMark == -1 && UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        private bool topIsRowUndoRedo() {
            if (undoList.Count == 0) {
                return false;
            }
            return undoList[undoList.Count - 1] is URRowEditItem;
        }

        /// <summary>
        /// Scans the whole list rather than stopping at the first non-row item, for the reason the
        /// inner comment gives.
        /// </summary>
        private bool anyRowUndoRedo() {
            if (undoList.Count == 0) {
                return false;
            }
            for (int i = undoList.Count - 1; i >= 0; i--) {
                if (undoList[i] is URRowEditItem) {
                    return true;
                }
                // cannot stop at non-row level UR items since the undo stack may start with some if they come after a sync
            }
            return false;
        }

        /// <summary>
        /// Moves every row-level item anywhere in undoList into the given UREditRow, from the top
        /// down, so AddRowEdit receives the newest first. Row-level items can only lie below an
        /// open bookmark, so subtracting the removed count keeps the bookmark on the same item: [R,
        /// R, A] with bookmark 3 becomes [A] with bookmark 1.
        /// </summary>
        private void mergeRowEditsIntoItem(UndoRedoItem uri) {
            if (!(uri is UREditRow)) {
                throw new CollectionInvariantException("Merging row edits into an undo item that is not UREditRow", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            UREditRow ure = uri as UREditRow;
            int countRemoved = 0;
            for (int i = undoList.Count - 1; i >= 0; i--) {
                if (undoList[i] is URRowEditItem) {
                    URRowEditItem rowUndo = undoList[i] as URRowEditItem;
                    undoList.RemoveAt(i);
                    ure.AddRowEdit(rowUndo);
                    countRemoved++;
                }
            }
            if (mergeBookMark != -1) {
                mergeBookMark -= countRemoved;
            }
        }

        /// <summary>
        /// Items added after this point are collapsed into one MergedURItems by MergeFromBookMark;
        /// row-level edits and filter/sort changes are refused until then.
        /// </summary>
        public void OpenMergeBookMark() {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1) {
                throw new CollectionInvariantException("Starting new merge bookmark but there is an unclosed bookmark", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy != null) {
                throw new CollectionInvariantException("Starting new merge bookmark but there is a full copy open", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            mergeBookMark = undoList.Count;
        }

        /// <summary>
        /// Collapses everything added since OpenMergeBookMark into one MergedURItems in original
        /// order: [A, B, C, D] with bookmark 1 becomes [A, Merged(B, C, D)]. If nothing was added,
        /// the bookmark just closes. Any row-level item left anywhere on the list makes it throw.
        /// </summary>
        public void MergeFromBookMark(string displayText) {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark == -1) {
                throw new CollectionInvariantException("Merging from bookmark but no bookmark has been set", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy != null) {
                throw new CollectionInvariantException("Merging from bookmark but there is a full copy open", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (mergeBookMark == undoList.Count) {
                this.mergeBookMark = -1;
                return;
            }

            foreach (UndoRedoItem uri in undoList) {
                if (uri is URRowEditItem) {
                    throw new CollectionInvariantException("Merging from bookmark but there are URRowEdit items in undo list", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                }
            }

            List<UndoRedoItem> urisToMerge = new List<UndoRedoItem>();
            for (int i = this.mergeBookMark; i != undoList.Count; i++) {
                urisToMerge.Add(undoList[i]);
            }
            // No purge runs here, so the undo limits are enforced again on the next addUndoItem or
            // row-level addition.
            undoList.RemoveRange(mergeBookMark, undoList.Count - mergeBookMark);
            undoList.Add(new MergedURItems(displayText, urisToMerge));
            mergeBookMark = -1;

            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Serializes the whole core as the before image for an operation too large for per-row
        /// undo, such as split, join or source change. Running out of memory stores an empty array
        /// instead of failing, and CloseFullCopy then drops all history. It is refused while a
        /// row-level item is on top.
        /// </summary>
        public void OpenFullCopy() {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1) {
                throw new CollectionInvariantException("Opening full copy but there is a merge bookmark", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy != null) {
                throw new CollectionInvariantException("Opening full copy but there is already a copy open", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (topIsRowUndoRedo()) {
                throw new CollectionInvariantException("Opening full copy but there is URRowEditItem on top", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            try {
                ByteBuffer bb = new ByteBuffer(84975);
                dataCore.SaveForUndoRedo(bb);
                this.beforeFullCopy = bb.GetRawBufferCopy();
            } catch (OutOfMemoryException) {
                this.beforeFullCopy = new byte[0];
            }

            // Reset per full copy so the URFullCopy records only splits and joins made inside this
            // copy.
            splitJoinOccuredInFullCopy = false;
        }

        /// <summary>
        /// Counts big and other non-row items, then removes from the bottom until both counts are
        /// within limits. With SmallChangeLimit 20 and 21 small items, the oldest small item goes;
        /// row-level items met at the bottom are removed too without changing either count.
        /// </summary>
        private void purgeOldUndoItems() {
            int smallChanges = 0;
            int bigChanges = 0;
            foreach (UndoRedoItem uri in undoList) {
                if (uri.BigChange) {
                    bigChanges++;
                } else {
                    if (!(uri is URRowEditItem)) { // a row-level item isn't counted at all as a "small change"
                        smallChanges++;
                    }
                }
            }
            while (smallChanges > this.SmallChangeLimit || bigChanges > this.BigChangeLimit) {
                if (undoList[0].BigChange) {
                    bigChanges--;
                } else if (!(undoList[0] is URRowEditItem)) {
                    smallChanges--;
                }
                undoList.RemoveAt(0);
            }
        }

        /// <summary>
        /// Serializes the current core as the after image and pushes a URFullCopy with both images
        /// and the split/join flag. If either snapshot could not be taken, the whole history is
        /// cleared, since this change cannot be undone. beforeFullCopy is null on return in every
        /// case.
        /// </summary>
        public void CloseFullCopy(string displayText) {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1) {
                throw new CollectionInvariantException("Closing full copy but there is a merge bookmark", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy == null) {
                throw new CollectionInvariantException("Closing full copy but there is no copy open", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            redoList.Clear();

            if (beforeFullCopy.Length != 0) {
                bool clearEverythingAndBail = false;
                ByteBuffer bb = null;
                byte[] afterFullCopy = null;
                try {
                    // The before image's length is used as the initial buffer size for the after
                    // image, since both serialize the same document.
                    bb = new ByteBuffer(beforeFullCopy.Length);
                    dataCore.SaveForUndoRedo(bb);
                    afterFullCopy = bb.GetRawBufferCopy();
                } catch (OutOfMemoryException) {
                    clearEverythingAndBail = true;
                    // Nulled before ClearUndoRedoLists, which throws while a full copy is open.
                    this.beforeFullCopy = null;
                    ClearUndoRedoLists();
                }

                if (!clearEverythingAndBail) {
                    undoList.Add(new URFullCopy(displayText, this.beforeFullCopy, afterFullCopy, splitJoinOccuredInFullCopy));
                    purgeOldUndoItems();
                }
            } else {
                this.beforeFullCopy = null;
                ClearUndoRedoLists();
            }

            this.beforeFullCopy = null;
            if (mergeBookMark == -1 && UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Records a filter or sort change and clears redo, refusing while a bookmark or full copy
        /// is open or a row-level item is on top; no purge runs here.
        /// </summary>
        private void addFilterSortUndoItem(URFilterSort item) {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1 || beforeFullCopy != null) {
                throw new CollectionInvariantException("Adding filter/sort undo item but there is an open bookmark or full copy", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (topIsRowUndoRedo()) {
                throw new CollectionInvariantException("Adding filter/sort undo item but there is URRowEditItem on top", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            redoList.Clear();
            undoList.Add(item);
            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Records a regular undo item, clears redo and invalidates the filtered statistics. A
        /// UREditRow first absorbs every pending row-level item. Big items are refused inside a
        /// bookmark or above a row-level item. Purging is skipped while a bookmark is open so that
        /// the items after it stay available for merging.
        /// </summary>
        private void addUndoItem(UndoRedoItem item) {
            if (!maintainUndoRedo) {
                return;
            }
            if (item.BigChange && mergeBookMark != -1) {
                throw new CollectionInvariantException("Adding large undo item but there is an unclosed bookmark", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (item.BigChange && topIsRowUndoRedo()) {
                throw new CollectionInvariantException("Adding large undo item but there is URRowEditItem on top", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            // While a full copy is open the item is discarded, because the URFullCopy made at
            // close time restores the whole document, including this change.
            if (beforeFullCopy != null) {
                return;
            }

            redoList.Clear();

            if (item is UREditRow) {
                mergeRowEditsIntoItem(item);
            }

            undoList.Add(item);

            if (mergeBookMark == -1) {
                purgeOldUndoItems();
            }

            if (mergeBookMark == -1 && UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }

            this.segStatisticsFilteredUpToDate = false;
        }

        public void UpdateTopicsFromView(Guid rowGuid, List<TopicEntryWithNotes> topicsWithNotes) {
            // Keyed by row guid, so the update applies whichever view position the row has.
            rowTopicsWithNotes.UpdateTopics(rowGuid, topicsWithNotes);
        }

        public List<TopicEntryWithNotes> GetTopics(int rowIdx) {
            return rowTopicsWithNotes[this[rowIdx].RowID];
        }

        public bool HasTopic(int rowIdx) {
            return rowTopicsWithNotes.HasTopic(this[rowIdx].RowID);
        }

        /// <summary>
        /// Removes row-level items for this row from anywhere in undoList, matching RowNum against
        /// the same index value callers passed to AddRowUndoRedo.
        /// </summary>
        public void PurgeRowLevelUndo(int row) {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1) {
                throw new CollectionInvariantException("PurgeRowLevelUndo called but there is an unclosed bookmark", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy != null) {
                throw new CollectionInvariantException("PurgeRowLevelUndo called but there is a full copy open", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            bool removedAny = false;
            for (int i = undoList.Count - 1; i >= 0; i--) {
                if (undoList[i] is URRowEditItem) {
                    URRowEditItem ure = undoList[i] as URRowEditItem;
                    if (ure.RowNum == row) {
                        undoList.RemoveAt(i);
                        removedAny = true;
                    }
                }
            }

            if (removedAny && UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        public bool IsTopUndoRowLevel {
            get {
                // Reads the last element, so undoList must not be empty.
                return this.undoList[undoList.Count - 1] is URRowEditItem;
            }
        }

        /// <summary>
        /// Moves the top row-level item to redo and returns its row and payload; this class does
        /// not apply the undo, the caller does. lastRowLevelItem is true when the list is now empty
        /// or its new top is not row-level.
        /// </summary>
        public void UndoLastRowLevel(out int rowIX, out IRowUndoRedoItem rowUndoRedo, out bool lastRowLevelItem) {
            if (!maintainUndoRedo) {
                throw new CollectionInvariantException("UndoLastRowLevel called but no Undo/Redo info maintained", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (!IsTopUndoRowLevel) {
                throw new CollectionInvariantException("UndoLastRowLevel called but top item is not row level", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            UndoRedoItem uri = undoList[undoList.Count - 1];
            URRowEditItem ruri = uri as URRowEditItem;
            rowIX = ruri.RowNum;
            rowUndoRedo = ruri.RowUndoRedoItem;
            undoList.RemoveAt(undoList.Count - 1);
            lastRowLevelItem = undoList.Count == 0 || !IsTopUndoRowLevel;

            redoList.Add(uri);

            this.segStatisticsFilteredUpToDate = false;
            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Tells the caller how to refresh after UndoLast or RedoLast: which row to show, which
        /// info providers to rerun, whether the row count changed and which UI tag applies.
        /// </summary>
        public struct UndoRedoResult {
            public int RowToShow; //-1 if this change did not update only one row (document was changed fully)
            public InfoProvisionType ProvidersToRun;
            public int RowCountChange; //0 if RowCount did not change, 65536 if it changed.
            public object UndoTag; // for filter/sort changes: what does the UI want when it does this undo/redo (not use this API member when changing DocView sorting etc!)
        }

        /// <summary>
        /// Undoes the top non-row item by type. Filter/sort items restore the previous map and tag
        /// and flag every row; full copies restore the core snapshot, force a full save and flag
        /// every row; one-row and merged items undo themselves and update flags through the passed
        /// array. The item then moves to redo.
        /// </summary>
        public UndoRedoResult UndoLast() {
            if (!maintainUndoRedo) {
                throw new CollectionInvariantException("UndoLast called but no Undo/Redo info maintained", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (IsTopUndoRowLevel) {
                throw new CollectionInvariantException("UndoLast called but top item is row level", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            UndoRedoResult ret = new UndoRedoResult();

            UndoRedoItem uri = undoList[undoList.Count - 1];

            if (uri is URFilterSort) {
                URFilterSort urfs = uri as URFilterSort;
                int showRow;
                // The item writes the previous map straight into fsi.
                urfs.Undo(out showRow, out fsi);
                needsUpdateOnView = new bool[RowCount];
                ret.RowToShow = GetCurrentIndex(showRow);
                if (urfs.FilterOrSortItem == UndoRedoConsts.FilterSortFilterItem) {
                    ret.UndoTag = urfs.UndoTagBefore;
                    filterTag = urfs.UndoTagBefore;
                } else {
                    if (urfs.UndoTagBefore == null) {
                        // A null sort tag is replaced by 42 in the result, so a sort undo always
                        // returns a non-null UndoTag while sortTag itself becomes null.
                        ret.UndoTag = 42;
                    } else {
                        ret.UndoTag = urfs.UndoTagBefore;
                    }
                    sortTag = urfs.UndoTagBefore;
                }
                // Filter and sort changes always report the row-count change value, since the
                // visible row count may have changed.
                ret.RowCountChange = 65536;
                for (int i = 0; i != needsUpdateOnView.Length; i++) {
                    needsUpdateOnView[i] = true;
                }
                rowsInNeedOfUpdate = needsUpdateOnView.Length;

            } else if (uri is URFullCopy) {
                uri.FullUndo(dataCore);
                dataCore.FullSaveNeeded = true;
                ret.RowToShow = -1;
                // When the restored snapshot has a different row count, the flag array is
                // re-created at the new size before every entry is set; otherwise the existing
                // array is reused.
                if ((uri as URFullCopy).RowCountChanged) {
                    needsUpdateOnView = new bool[RowCount];
                    ret.RowCountChange = 65536;
                } else {
                    ret.RowCountChange = 0;
                }
                for (int i = 0; i != needsUpdateOnView.Length; i++) {
                    needsUpdateOnView[i] = true;
                }
                rowsInNeedOfUpdate = needsUpdateOnView.Length;

            } else if (uri is OneRowItem || uri is MergedURItems) {
                int showRow = uri.Undo(dataCore, needsUpdateOnView, ref rowsInNeedOfUpdate);
                ret.RowToShow = showRow;
                ret.RowCountChange = 0;
            } else {
                throw new CollectionInvariantException("Forgotten undo/redo type", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            // Evaluated before RemoveAt because it reads the top of undoList, which is still this
            // item; after a row-count change the redo items no longer fit the document, so redo is
            // cleared.
            bool rowCountChange = IsRowCountChangedByLastUndoOperation();
            undoList.RemoveAt(undoList.Count - 1);
            if (!rowCountChange) {
                redoList.Add(uri);
            } else {
                redoList.Clear(); // a rowcount change happened, all redo items are invalid now
            }
            this.segStatisticsFilteredUpToDate = false;
            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }

            ret.ProvidersToRun = uri.ProvidersToRun;

            return ret;
        }

        /// <summary>
        /// Reads the top item, so the list must not be empty.
        /// </summary>
        public bool IsRowCountChangedByLastUndoOperation() {
            URFullCopy urfc = undoList[undoList.Count - 1] as URFullCopy;
            return urfc != null && urfc.RowCountChanged;
        }

        public bool IsRowCountChangedByLastRedoOperation() {
            URFullCopy urfc = redoList[redoList.Count - 1] as URFullCopy;
            return urfc != null && urfc.RowCountChanged;
        }

        public bool IsTopRedoRowLevel {
            get {
                return this.redoList[redoList.Count - 1] is URRowEditItem;
            }
        }

        /// <summary>
        /// Moves the top redo row-level item back to undo and returns it for the caller to reapply.
        /// isFirstRowLevelItem is true when the undo top before this push was empty or not
        /// row-level.
        /// </summary>
        public void RedoLastRowLevel(out int rowIX, out IRowUndoRedoItem rowUndoRedo, out bool isFirstRowLevelItem) {
            if (!maintainUndoRedo) {
                throw new CollectionInvariantException("RedoLastRowLevel called but no Undo/Redo info maintained", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (!IsTopRedoRowLevel) {
                throw new CollectionInvariantException("RedoLastRowLevel called but top item is not row level", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            UndoRedoItem uri = redoList[redoList.Count - 1];
            URRowEditItem ruri = uri as URRowEditItem;
            rowIX = ruri.RowNum;
            rowUndoRedo = ruri.RowUndoRedoItem;
            isFirstRowLevelItem = undoList.Count == 0 || !(undoList[undoList.Count - 1] is URRowEditItem);

            redoList.RemoveAt(redoList.Count - 1);

            undoList.Add(uri);

            this.segStatisticsFilteredUpToDate = false;
            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Mirror of UndoLast: applies the top redo item by type using its after state, then moves
        /// it back onto undoList in every branch.
        /// </summary>
        public UndoRedoResult RedoLast() {
            if (!maintainUndoRedo) {
                throw new CollectionInvariantException("UndoLast called but no Undo/Redo info maintained", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            UndoRedoResult ret = new UndoRedoResult();

            UndoRedoItem uri = redoList[redoList.Count - 1];
            if (uri is URFilterSort) {
                URFilterSort urfs = uri as URFilterSort;
                int showRow;
                urfs.Redo(out showRow, out fsi);
                needsUpdateOnView = new bool[RowCount];
                ret.RowToShow = GetCurrentIndex(showRow);
                if (urfs.FilterOrSortItem == UndoRedoConsts.FilterSortFilterItem) {
                    ret.UndoTag = urfs.UndoTagAfter;
                    filterTag = urfs.UndoTagAfter;
                } else {
                    if (urfs.UndoTagAfter == null) {
                        ret.UndoTag = 42;
                    } else {
                        ret.UndoTag = urfs.UndoTagAfter;
                    }
                    sortTag = urfs.UndoTagAfter;
                }
                ret.RowCountChange = 65536;
                for (int i = 0; i != needsUpdateOnView.Length; i++) {
                    needsUpdateOnView[i] = true;
                }
                rowsInNeedOfUpdate = needsUpdateOnView.Length;

            } else if (uri is URFullCopy) {
                uri.FullRedo(dataCore);
                dataCore.FullSaveNeeded = true;
                ret.RowToShow = -1;
                if ((uri as URFullCopy).RowCountChanged) {
                    needsUpdateOnView = new bool[RowCount];
                    ret.RowCountChange = 65536;
                } else {
                    ret.RowCountChange = 0;
                }
                for (int i = 0; i != needsUpdateOnView.Length; i++) {
                    needsUpdateOnView[i] = true;
                }
                rowsInNeedOfUpdate = needsUpdateOnView.Length;

            } else if (uri is OneRowItem || uri is MergedURItems) {
                int showRow = uri.Redo(dataCore, needsUpdateOnView, ref rowsInNeedOfUpdate);
                ret.RowToShow = showRow;
                ret.RowCountChange = 0;
            } else {
                throw new CollectionInvariantException("Forgotten undo/redo type", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            redoList.RemoveAt(redoList.Count - 1);
            undoList.Add(uri);

            this.segStatisticsFilteredUpToDate = false;
            if (UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }

            ret.ProvidersToRun = uri.ProvidersToRun;

            return ret;
        }

        /// <summary>
        /// Checks only the preconditions for synchronization and changes nothing.
        /// </summary>
        internal void CheckUndoStateBeforeSync() {
            if (!maintainUndoRedo) {
                return;
            }
            if (mergeBookMark != -1) {
                throw new CollectionInvariantException("PurgeURFromFirstFullCopy called but there is an unclosed bookmark", 0, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (beforeFullCopy != null) {
                throw new CollectionInvariantException("PurgeURFromFirstFullCopy called but there is a full copy open", 0, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (undoList.Count > 0 && undoList[undoList.Count - 1] is URRowEditItem) {
                throw new CollectionInvariantException("PurgeURFromFirstFullCopy called but there is an URRowEditItem at the undo stack top", 0, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
        }

        /// <summary>
        /// Drops the URFullCopy nearest the top of each list together with everything below it,
        /// keeping only later items: undo [A, F1, B, F2, C] becomes [C]. A list without any
        /// URFullCopy is left unchanged.
        /// </summary>
        internal void PurgeURFromFirstFullCopy() {
            if (!maintainUndoRedo) {
                return;
            }
            bool anythingDeleted = false;
            int cut = 0;
            for (int i = undoList.Count - 1; i >= 0; i--) {
                if (undoList[i] is URFullCopy) {
                    cut = i + 1;
                    anythingDeleted = true;
                    break;
                }
            }
            undoList.RemoveRange(0, cut);
            cut = 0;
            for (int i = redoList.Count - 1; i >= 0; i--) {
                if (redoList[i] is URFullCopy) {
                    cut = i + 1;
                    anythingDeleted = true;
                    break;
                }
            }
            redoList.RemoveRange(0, cut);
            if (anythingDeleted && UndoRedoListChanged != null) {
                UndoRedoListChanged();
            }
        }

        #endregion

        #region IDocumentAccessor nem-tag funkciok

        public LQAModel DocumentLQAModel {
            get {
                return documentLQAModel;
            }
        }

        public bool HasLQAModel {
            get {
                // Null and the default empty model both count as no model; UpdateDecoration and
                // UpdateComments receive this value.
                return this.documentLQAModel != null && !documentLQAModel.IsDefaultEmptyModel;
            }
        }

        public TagDefinitionContainer TagDefinition {
            get {
                return tagDefinition;
            }
        }

        /// <summary>
        /// A row index of -1 yields null. Views look up the definition of the member document that
        /// owns the row; plain documents use the Guid.Empty entry.
        /// </summary>
        public RentaZo.CoreStructures.TagDefinition GetTagDefinitionForRow(int row) {
            if (row == -1) {
                return null;
            }

            if (DocumentInfo.IsView) {
                return tagDefinition[GetDocumentGuidOfRow(row)];
            } else {
                return tagDefinition[Guid.Empty];
            }
        }

        /// <summary>
        /// Negative rows and a missing tag definition container both answer false.
        /// </summary>
        public bool SupportsBasicFormatting(int row) {
            if (row < 0) {
                return false;
            }

            if (this.tagDefinition == null) {
                return false;
            }

            return GetTagDefinitionForRow(row).SupportsBasicFormatting;
        }

        public bool SupportsSuperScriptSubScript(int row) {
            if (row < 0) {
                return false;
            }

            if (this.tagDefinition == null) {
                return false;
            }

            return GetTagDefinitionForRow(row).SupportsSuperSubScript;
        }

        /// <summary>
        /// Depends only on the old-version flag; the row is not consulted.
        /// </summary>
        public bool SupportsXmlCommands(int row) {
            if (IsReadOnlyOldVersion) {
                return false;
            }

            return true;
        }

        public ExternalPreviewInfoContainer ExternalPreviewInfo { get; private set; }

        #endregion

        #region IDocumentAccessor non-tag UI support functions

        /// <summary>
        /// The visible row count: all core rows without a map, otherwise the map's length.
        /// </summary>
        public int RowCount {
            get {
                if (fsi == null) {
                    return this.AllRowCount;
                }
                return fsi.Length;
            }
        }

        public ReadOnlyRowCollection Rows { get { return dataCore.Rows; } }

        public int AllRowCount {
            get {
                return dataCore.Rows.Count;
            }
        }

        public int GetOriginalIndex(int row) {
            return rx(row);
        }

        /// <summary>
        /// Core-to-view index by linear scan through rx. Negative input comes back unchanged; a
        /// hidden row gives -1. With fsi = {4,3,1}, core row 1 maps to view row 2.
        /// </summary>
        public int GetCurrentIndex(int row) {
            if (fsi == null || row < 0) {
                return row;
            }

            if (row == -1) {
                return row;
            }

            for (int i = 0; i < RowCount; ++i) {
                if (rx(i) == row) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Searches only visible rows, so a hidden row's guid gives -1.
        /// </summary>
        public int GetCurrentIndex(Guid row) {
            for (int i = 0; i < RowCount; ++i) {
                if (this[i].RowID == row) {
                    return i;
                }
            }

            return -1;
        }

        public bool IsTargetEditable(int row) {
            if (this.IsReadonly(row)) {
                return false;
            }
            return true;
        }

        public bool SourceEqualTargetForConfirm(int row) {
            // When the user setting is off, the check is skipped and the result is false.
            if (!RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.WarnConfirmingSourceEqualsTargetSegments) {
                return false;
            }

            return ConfirmChecker.SourceEqualTarget(this[row].Source, this[row].Target, RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ConfirmSourceEqTargetOnlyContentWords, RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ConfirmSourceEqTargetIgnoreFormatting);
        }

        public AutoPropagateHashTable RepetitionTable { get { return dataCore.AutoPropagateHashTable; } }

        internal void ResetDocumentSlices(IDocumentSliceInfo[] documentsSlices) {
            dataCore.SetSlices(documentsSlices, true);
        }

        internal void RecalculateSegmentStatistics() {
            dataCore.RecalculateSegmentStatistics();
        }

        #endregion

        #region IDocumentAccessor UI update request functions

        public void GetDocumentErrorWarningCount(out int errors, out int warnings, out int unconfirmed, out int empty) {
            dataCore.GetDocumentErrorWarningCount(out errors, out warnings, out unconfirmed, out empty);
        }

        public MinRequiredVersion GetMinimumRequiredContentVersion() {
            return dataCore.MinRequiredContentVersion.Version;
        }

        /// <summary>
        /// Indexed by view row; the array is re-created whenever the visible set or row count
        /// changes.
        /// </summary>
        public bool RowNeedsUpdate(int row) {
            return needsUpdateOnView[row];
        }

        public void ClearUpdateFlag(int row) {
            if (needsUpdateOnView[row]) {
                needsUpdateOnView[row] = false;
                rowsInNeedOfUpdate--;
            }
        }

        /// <summary>
        /// The early return relies on the counter matching the array.
        /// </summary>
        public void ClearAllUpdateFlags() {
            if (rowsInNeedOfUpdate == 0) {
                return;
            }
            for (int i = 0; i != needsUpdateOnView.Length; i++) {
                needsUpdateOnView[i] = false;
            }
            rowsInNeedOfUpdate = 0;
        }

        public void SetAllUpdateFlags() {
            for (int i = 0; i != needsUpdateOnView.Length; i++) {
                needsUpdateOnView[i] = true;
            }
            rowsInNeedOfUpdate = needsUpdateOnView.Length;
        }

        public void SetUIUpdateNeededForRow(int rowIndex) {
            setUIUpdateNeeded(rowIndex);
        }

        #endregion

        #region IDocumentAccessor segment decoration change functions

        /// <summary>
        /// Adds only highlights not already present, comparing start, length and the creator
        /// object's type name, and treats missing highlights as an empty list. Nothing is written
        /// when the result is empty, and no UI flag is set here.
        /// </summary>
        public void AddHighlights(int row, IEnumerable<RowDecorations.Highlight> highLights) {
            List<RowDecorations.Highlight> currentHighLights = new List<RowDecorations.Highlight>(this[row].Decoration.SourceHighlights ?? new RowDecorations.Highlight[0]);

            if (highLights != null) {
                foreach (RowDecorations.Highlight newHighlight in highLights) {
                    bool exists = false;
                    foreach (RowDecorations.Highlight chi in currentHighLights) {
                        if (chi.Start == newHighlight.Start && chi.Length == newHighlight.Length && chi.Creator.GetCreatorObject().GetType().Name == newHighlight.Creator.GetCreatorObject().GetType().Name) {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists) {
                        currentHighLights.Add(newHighlight);
                    }
                }
            }

            if (currentHighLights.Count > 0) {
                dataCore.SetSourceHighlights(rx(row), currentHighLights.ToArray());
            }
        }

        public void ClearHighlights(int row) {
            dataCore.SetSourceHighlights(rx(row), null);
        }

        public void ClearSpellingErrors(int guiRow) {
            // Clearing spelling errors also resets the grammar ignore-once flag to false.
            dataCore.SetSpellingErrors(rx(guiRow), null);
            dataCore.SetGrammarIgnoreOnce(rx(guiRow), false);
        }

        /// <param name="spellingErrors">If this is null, the spelling errors  are removed from this row. If its not null, it must contain all spelling errors, i.e. this is a replace.</param>
        public void SetSpellingErrors(int row, IEnumerable<RowDecorations.CachedSpellingError> spellingErrors) {
            // Rows at or past RowCount are silently ignored.
            if (row < RowCount) {
                dataCore.SetSpellingErrors(rx(row), spellingErrors == null ? null : spellingErrors.ToArray());
            }
        }

        public void SetGrammarErrors(int row, IEnumerable<RowDecorations.GrammarErrorWithIgnoreOnce> grammarErrors) {
            if (row < RowCount) {
                dataCore.SetGrammarErrors(rx(row), grammarErrors == null ? null : grammarErrors.ToArray());
            }
        }

        public void SetGrammarIgnoreOnce(int row) {
            dataCore.SetGrammarIgnoreOnce(rx(row), true);
        }

        public void SetMTLookupResult(int row, RowDecorations.MTLookupResultCollection mtCache) {
            dataCore.SetMTLookupResult(rx(row), mtCache);
        }

        #endregion

        #region IDocumentAccessor structural functions

        /// <summary>
        /// A filtered or sorted accessor always throws, even when throwException is false.
        /// Otherwise the checks run in order: the project-wide no-split rule, read-only or locked
        /// state, then the core's own rule; in query mode each failure returns false.
        /// </summary>
        private bool canSplitSegment(int row, bool throwException, ILockSegmentChecker lockSegmentChecker = null) {
            if (IsFilteredSorted) {
                throw new CollectionInvariantException("Attempting to split segment in a filtered/sorted accessor", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (NoSplitJoinSegmentsOfDocument) {
                if (throwException) {
                    throw new CollectionInvariantException("Attempting to split but project does not allow split/join,", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                } else {
                    return false;
                }
            }

            if (IsReadonly(row, null, null, lockSegmentChecker)) {
                if (throwException) {
                    throw new CollectionInvariantException("Attempting to split but at segment is read-only or locked", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                } else {
                    return false;
                }
            }

            if (!dataCore.CanSplitSegment(rx(row), lockSegmentChecker)) {
                if (throwException) {
                    throw new CollectionInvariantException("Attempting to split but at segment is read-only or locked", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                } else {
                    return false;
                }
            }

            return true;
        }

        public bool CanSplitSegment(int row, ILockSegmentChecker lockSegmentChecker = null) {
            return canSplitSegment(row, false, lockSegmentChecker);
        }

        /// <summary>
        /// Same preconditions as SplitSegment, but it only returns the rows a split would produce
        /// and changes nothing.
        /// </summary>
        public TranslationRowImpl[] GetSplittedRows(int rowIdx, CharIndex positionInSegment, bool allowDirtyViewOrData) {
            if (IsFilteredSorted) {
                throw new CollectionInvariantException("Attempting to split segments in a filtered/sorted accessor", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (!allowDirtyViewOrData) {
                if (!checkAllClean()) {
                    throw new CollectionInvariantException("Attempting to split segments but data is dirty", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                }
                if (rowsInNeedOfUpdate != 0) {
                    throw new CollectionInvariantException("Attempting to split segments but view is not up-to-date", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                }
            }

            // With undo maintained, the split must happen inside an open full copy, because only a
            // URFullCopy can undo a row-count change.
            if (maintainUndoRedo && beforeFullCopy == null) {
                throw new CollectionInvariantException("Attempting to split segments but there is no open full copy", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            canSplitSegment(rowIdx, true);
                       
            return dataCore.GetSplitRows(rx(rowIdx), positionInSegment);
        }

        /// <summary>
        /// Splits one row inside an open full copy when undo is on. Preconditions follow
        /// GetSplittedRows. The split adds a row, so the flag array is re-created for the new core
        /// count and every entry is set.
        /// </summary>
        public void SplitSegment(int rowIdx, CharIndex positionInSegment, bool allowDirtyViewOrData) {
            if (IsFilteredSorted) {
                throw new CollectionInvariantException("Attempting to split segments in a filtered/sorted accessor", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (!allowDirtyViewOrData) {
                if (!checkAllClean()) {
                    throw new CollectionInvariantException("Attempting to split segments but data is dirty", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                }
                if (rowsInNeedOfUpdate != 0) {
                    throw new CollectionInvariantException("Attempting to split segments but view is not up-to-date", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                }
            }

            if (maintainUndoRedo && beforeFullCopy == null) {
                throw new CollectionInvariantException("Attempting to split segments but there is no open full copy", rowIdx, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            canSplitSegment(rowIdx, true);

            dataCore.SplitSegment(rx(rowIdx), positionInSegment);
            
            this.needsUpdateOnView = new bool[this.dataCore.Rows.Count];
            for (int i = 0; i != needsUpdateOnView.Length; i++) {
                needsUpdateOnView[i] = true;
            }
            this.rowsInNeedOfUpdate = needsUpdateOnView.Length;
            this.segStatisticsFilteredUpToDate = false;
            this.splitJoinOccuredInFullCopy = true;
        }

        /// <summary>
        /// Used in query mode by CanJoinSegments and in throwing mode by the join methods. An
        /// out-of-range span returns false in both modes. Every row in the span is checked for
        /// read-only or lock state before the core decides.
        /// </summary>
        private bool canJoinSegments(int start, int len, bool throwException, ILockSegmentChecker lockSegmentChecker = null) {
            if (IsFilteredSorted) {
                throw new CollectionInvariantException("Attempting to join segments in a filtered/sorted accessor", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (NoSplitJoinSegmentsOfDocument) {
                if (throwException) {
                    throw new CollectionInvariantException("Attempting to join but at segment is read-only or locked", start, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                } else {
                    return false;
                }
            }

            if (start + len > dataCore.Rows.Count) {
                return false;
            }

            for (int i = start; i < start + len; i++) {
                if (IsReadonly(i, null, null, lockSegmentChecker)) {
                    if (throwException) {
                        throw new CollectionInvariantException("Attempting to join but at segment is read-only or locked", i, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                    } else {
                        return false;
                    }
                }
            }

            if (!dataCore.CanJoinSegments(rx(start), len, lockSegmentChecker)) {
                if (throwException) {
                    throw new CollectionInvariantException("Attempting to join but at least one segment does not allow splits and joins", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                } else {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check if joining segments between indexes start and start+len is allowed with respect to read-only rows and with respect to TagsParametersConverter
        /// </summary>
        public bool CanJoinSegments(int start, int len, ILockSegmentChecker lockSegmentChecker = null) {
            return canJoinSegments(start, len, false, lockSegmentChecker);
        }

        /// <summary>
        /// Validates that start lies inside the core, len is at least 2 and the span fits: with 10
        /// rows, start 8 and len 3 fail because 8 + 3 &gt; 10. Unlike JoinSegments it does not
        /// check dirty state or the full copy, since it only builds the joined row.
        /// </summary>
        public TranslationRowImpl GetJoinedRows(int start, int len) {
            if (start >= dataCore.Rows.Count || start < 0 || len < 2 || start + len > dataCore.Rows.Count) {
                throw new ArgumentException("Invalid join range: start=" + start.ToString() + " len=" + len.ToString());
            }

            canJoinSegments(start, len, true);

            return dataCore.GetJoinedRows(rx(start), len);
        }

        /// <summary>
        /// Joins segments into one
        /// </summary>
        /// <param name="start">Index of first segment (0-based)</param>
        /// <param name="len">Number of segments. Must be at least 2</param>
        public void JoinSegments(int start, int len, bool allowDirtyViewOrData) {
            #region fail-fast

            // The checks run before any change so that a failed join leaves the document
            // untouched.
            if (IsFilteredSorted) {
                throw new CollectionInvariantException("Attempting to join segments in a filtered/sorted accessor", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (!checkAllClean() && !allowDirtyViewOrData) {
                throw new CollectionInvariantException("Attempting to join segments but data is dirty", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (rowsInNeedOfUpdate != 0 && !allowDirtyViewOrData) {
                throw new CollectionInvariantException("Attempting to join segments but view is not up-to-date", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (maintainUndoRedo && beforeFullCopy == null) {
                throw new CollectionInvariantException("Attempting to join segments but there is no open full copy", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            if (start >= dataCore.Rows.Count || start < 0 || len < 2 || start + len > dataCore.Rows.Count) {
                throw new ArgumentException("Invalid join range: start=" + start.ToString() + " len=" + len.ToString());
            }

            canJoinSegments(start, len, true);
            #endregion

            // After the join the core has len - 1 fewer rows, so the flag array is rebuilt to the
            // new count and every entry is set.
            dataCore.JoinSegments(rx(start), len);

            this.segStatisticsFilteredUpToDate = false;
            this.splitJoinOccuredInFullCopy = true;
            this.needsUpdateOnView = new bool[dataCore.Rows.Count];
            for (int i = 0; i < needsUpdateOnView.Length; i++) {
                needsUpdateOnView[i] = true;
            }
            this.rowsInNeedOfUpdate = needsUpdateOnView.Length;
        }

        /// <summary>
        /// Replaces rows with index between <paramref name="replaceFrom"/> and <paramref name="replaceFrom"/>+<paramref name="replaceLength"/> with the rows specified in <paramref name="newRows"/>
        /// </summary>
        public void ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows) {
            // Bounds are checked against the core, and a filtered or sorted accessor is refused.
            // No undo item is recorded and no full copy is required; the flag array is rebuilt for
            // the new count with every row flagged.
            if (replaceFrom < 0 || replaceLength < 0 || replaceFrom + replaceLength > this.dataCore.Rows.Count) {
                throw new ArgumentOutOfRangeException("replaceFrom or replaceLength");
            }
            if (IsFilteredSorted) {
                throw new CollectionInvariantException("Attempting to ReplaceRowRange segments in a filtered/sorted accessor", -1, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            dataCore.ReplaceRowRange(replaceFrom, replaceLength, newRows);
            this.needsUpdateOnView = new bool[this.dataCore.Rows.Count];
            for (int i = 0; i < needsUpdateOnView.Length; i++) {
                needsUpdateOnView[i] = true;
            }
            this.rowsInNeedOfUpdate = needsUpdateOnView.Length;
        }

        /// <summary> 
        /// Replaces one row at index rowIdx with the new row specified in newRow
        /// </summary>
        public void ReplaceRow(int rowIdx, TranslationRowImpl newRow) {
            // rowIdx is a core index: it is checked against the core count and written without rx.
            // It is allowed while filtered, and only the redraw flag needs the view index; a
            // hidden row is not flagged.
            if (rowIdx < 0 || rowIdx >= this.dataCore.Rows.Count) {
                throw new ArgumentOutOfRangeException("rowIdx");
            }

            dataCore.ReplaceRowRange(rowIdx, 1, new TranslationRowImpl[] { newRow });
            int indexInCurrentView = rowIdx;
            if (IsFilteredSorted) {
                indexInCurrentView = GetCurrentIndex(rowIdx);
            }
            if (indexInCurrentView >= 0) {
                // The counter is raised only when the flag was not already set, so it keeps
                // counting only the set flags.
                setUIUpdateNeeded(indexInCurrentView);
            }
        }
        #endregion

        #region Translation functions

        /// <summary>
        /// Returns whether this segment can be modified, or is read-only.
        /// The reason can be the locking, a read-only region or the document being an old (read-only) version.
        /// The optional state and lock values may be passed in when they are already known by the caller.
        /// </summary>
        public bool IsReadonly(int rowIndex, ushort? stateFromView = null, bool? lockedFromView = null, ILockSegmentChecker lockSegmentChecker = null) {
            // An old version is always read-only. A locked row is read-only unless
            // lockSegmentChecker reports CanLockSegment as true, so with no checker a locked row
            // always is. Callers may pass the lock and state shown in the view instead of the
            // stored ones.
            if (dataCore.IsReadOnlyOldVersion) {
                return true;
            }

            if ((lockedFromView ?? this[rowIndex].Decoration.Locked) && lockSegmentChecker?.CanLockSegment() != true) {
                return true;
            }

            return IsReadonlyWithoutLocking(rowIndex, stateFromView);
        }

        public bool IsReadonlyNotAssignedRegion(int rowIndex) {
            // Asks the project with the core index, not the view index.
            return !ProjectContext.IsRowInAssignedRegion(this.DocumentGuid, rx(rowIndex));
        }

        /// <summary>
        /// Adds the state rule to the core checks: a row in state 5000 is read-only for users who
        /// are not proofreaders of it. stateFromView lets the view test a state it has not written
        /// yet.
        /// </summary>
        public bool IsReadonlyWithoutLocking(int rowIndex, ushort? stateFromView = null) {
            if (isReadonlyWithoutLockingCore(rowIndex)) {
                return true;
            }

            ushort state = stateFromView ?? this[rowIndex].Decoration.TranslationState;

            //validated by #8130 (#475):
            if (state == 5000 && !ProjectContext.IsUserProofreaderForRow(dataCore.DocumentGuid, GetOriginalIndex(rowIndex))) {
                return true; // segment is under review
            }

            return false;
        }

        /// <summary>
        /// Checks server editions against the auth code cache, then read-only reasons. For views it
        /// translates to the source document guid and row before asking the project, and finally
        /// checks the old-version flag.
        /// </summary>
        private bool isReadonlyWithoutLockingCore(int rowIndex) {
            if (ProjectContext.StrongestEditionAtOpen == Edition.EditionTypes.Servertms
                || ProjectContext.StrongestEditionAtOpen == Edition.EditionTypes.ServertmsLawDepEdition) {
                if (this.authCodeCache.GetAuthCode(9) != 1) {
                    return true;
                }
            }

            if (this[rowIndex].Decoration.ReadOnlyReasons.Any()) {
                return true;
            }

            Guid g = this.DocumentGuid;
            int rsx = rx(rowIndex);
            //determine original document and row index:
            if (this.dataCore.IsView) {
                g = this.dataCore.ViewInfo.GetSrcDocumentGuidForRow(rsx);
                rsx = this.dataCore.ViewInfo.GetSrcDocumentRowIdxForRow(rsx);
            }
            //check readonly decision of helper (org-viewsegment-lock (#3643) and role-wise area lock)
            if (ProjectContext.IsRowReadonly(g, rsx)) {
                return true;
            }

            if (dataCore.IsReadOnlyOldVersion) {
                return true; // #7694
            }

            return false;
        }

        /// <summary>
        /// Skips the lock and the state 5000 rule; stateFromView is accepted but not used.
        /// </summary>
        public bool IsReadonlyForQARuns(int rowIndex, ushort? stateFromView = null) {
            return isReadonlyWithoutLockingCore(rowIndex);
        }

        public Segment GetPrecedingSource(int row) {
            // Views store neighbor segments in the decoration. Plain documents take the previous
            // core row, not the previous view row, so the context stays the same under filtering;
            // the first core row has none.
            if (dataCore.IsView) {
                return this[row].Decoration.PreviousSegment;
            } else {
                return rx(row) == 0 ? null : iceSpiceContext(row, -1);
            }
        }

        public Segment GetFollowingSource(int row) {
            if (dataCore.IsView) {
                return this[row].Decoration.NextSegment;
            } else {
                return rx(row) == dataCore.Rows.Count - 1 ? null : iceSpiceContext(row, +1);
            }
        }

        /// <summary>
        /// The neighbor is core row rx(row) + offset, and the current row's Meta builds the context
        /// from it.
        /// </summary>
        private Segment iceSpiceContext(int row, int offset) {
            TranslationRow trdOffset = dataCore[rx(row) + offset];
            return this[row].Meta.GetIceSpiceContext(trdOffset);
        }

        private void setTarget(int row, Segment s) {
            // Formatting the row's tag definition does not support is removed before the target
            // reaches the core.
            s = s.StripUnsupportedFormatting(SupportsBasicFormatting(row), SupportsSuperScriptSubScript(row));
            dataCore.ReplaceTarget(rx(row), s);
        }

        public void SetTarget(int row, Segment s) {
            // Locked rows are skipped silently; SetTargetEvenIfLocked skips this check.
            if (this[row].Decoration.Locked) {
                return;
            }

            SetTargetEvenIfLocked(row, s);
        }

        public void SetTargetEvenIfLocked(int row, Segment s) {
            // The old target is read before writing, and the new one is read back afterwards, so
            // the undo item holds the stripped version actually stored.
            Segment os = this[row].Target;
            setTarget(row, s);

            addUndoItem(new UREditRow(row, rx(row), os, this[row].Target, null, null, null));
            setUIUpdateNeeded(row);
        }

        /// <summary>
        /// Sets all editable row data.
        /// This version is used with the view, and no further undo items are saved: it relies on the single URRowEdit generated in SetSourceFromView()!
        /// </summary>
        public void SetTargetAndInfoFromView(int row, EditableRowData rowData, string undoMessage, bool allowDirtyView = false) {
            // Refuses when the view has a pending redraw for this row and when the view tries to
            // move a row into state 3000, 3200 or 5000. Comments and ranges are merged even for
            // locked rows; the target and remaining fields are skipped only when the row is locked
            // or not editable and stays locked.
            if (!allowDirtyView && needsUpdateOnView[row]) {
                throw new CollectionInvariantException("View sets target and info but view is not up-to-date", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (rowData.TranslationState == 3000 && this[row].Decoration.TranslationState != 3000) {
                throw new CollectionInvariantException("View must not set translation state to any \"confirmed\" flavor", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (rowData.TranslationState == 5000 && this[row].Decoration.TranslationState != 5000) {
                throw new CollectionInvariantException("View must not set translation state to any \"confirmed\" flavor", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (rowData.TranslationState == 3200 && this[row].Decoration.TranslationState != 3200) {
                throw new CollectionInvariantException("View must not set translation state to any \"confirmed\" flavor", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            dataCore.MergeComments(rx(row), rowData.Comments, false);

            dataCore.MergeSegmentRanges(rx(row), true, rowData.SourceRanges);
            dataCore.MergeSegmentRanges(rx(row), true, rowData.InvalidSourceRanges);
            dataCore.MergeSegmentRanges(rx(row), false, rowData.TargetRanges);
            dataCore.MergeSegmentRanges(rx(row), false, rowData.InvalidTargetRanges);

            dataCore.PurgeUnownedRanges(rx(row));

            if (this[row].Decoration.Locked || !IsTargetEditable(row)) {
                if (rowData.Locked) {
                    return;
                }
            }

            Segment oldTarget = this[row].Target;
            // The decoration is cloned before any setter runs, so the undo item holds the pre-edit
            // state.
            RowDecorationImpl orgDecor = (this[row].Decoration as RowDecorationImpl).CloneThroughByteBuffer();

            setTarget(row, rowData.Target);
            dataCore.SetLocked(rx(row), rowData.Locked, null);
            dataCore.SetAutoPropagateDisabled(rx(row), rowData.AutoPropagateDisabled);
            dataCore.SetInsertedMatch(rx(row), rowData.InsertedMatch);
            dataCore.SetTranslationState(rx(row), rowData.TranslationState);
            onRowEditSaveEditingTime(row);

            addUndoItem(new UREditRow(row, rx(row), oldTarget, rowData.Target, orgDecor, this[row].Decoration as RowDecorationImpl, undoMessage));
        }

        /// <summary>
        /// Change source of a row.
        /// You must not use this if the document maintains undo/redo, unless a full copy is open!
        /// </summary>
        /// <param name="s">The source</param>
        /// <param name="storeOriginalSource">Indicates whether this method should set the segment original for the row, which will then be saved until the document is saved.</param>
        public void SetSource(int row, Segment s, bool storeOriginalSource, IEditSourceChecker editSourceChecker = null) {
            // setSource records a URSetSource, but addUndoItem discards items while a full copy is
            // open, so undo of this change comes from the full copy's snapshot.
            if (maintainUndoRedo && !HasFullUndoCopy) {
                throw new InvalidOperationException("SetSource must not be called if document maintains undo/redo, unless if there is a full copy open.");
            }
            if (this[row].Decoration.Locked) {
                return;
            }

            setSource(row, s, null, storeOriginalSource);

            setUIUpdateNeeded(row);
        }

        /// <summary>
        /// The first change with setSegmentOriginal stores the current source and its ranges as the
        /// original; later changes keep that first original. So "A" changed to "B" stores original
        /// "A", and then "B" changed to "C" still keeps "A". The undo item records before and after
        /// for both.
        /// </summary>
        private void setSource(int row, Segment after, List<SegmentRange> rangesAfter, bool setSegmentOriginal) {
            after = after.StripUnsupportedFormatting(SupportsBasicFormatting(row), SupportsSuperScriptSubScript(row));

            Segment before = this[row].Source;
            List<SegmentRange> rangesBefore = new List<SegmentRange>(this[row].Decoration.SourceSegmentRanges);
            Segment origSourceBefore = this[row].Decoration.OriginalSource;
            if (setSegmentOriginal && origSourceBefore == null) {
                List<SegmentRange> origSourceRangesBefore = null;
                Segment origSourceAfter = before;
                List<SegmentRange> origSourceRangesAfter = new List<SegmentRange>(rangesBefore);
                dataCore.ReplaceSourceAndOrig(rx(row), after, origSourceAfter, null);
                (dataCore[rx(row)].Decoration as RowDecorationImpl).SetOrigSourceSegmentRanges(origSourceRangesAfter.ToArray());

                if (rangesAfter != null) {
                    dataCore.MergeSegmentRanges(rx(row), true, rangesAfter);
                }

                addUndoItem(new URSetSource(row, rx(row), before, rangesBefore, after, rangesAfter, origSourceBefore, origSourceRangesBefore, origSourceAfter, origSourceRangesAfter));

            } else {
                dataCore.ReplaceSource(rx(row), after, null);
                if (rangesAfter != null) {
                    dataCore.MergeSegmentRanges(rx(row), true, rangesAfter);
                }
                addUndoItem(new URSetSource(row, rx(row), before, rangesBefore, after, rangesAfter));
            }

            this.segStatisticsFilteredUpToDate = false;
        }

        /// <summary>
        /// Change source of a row as part of a final view update operations.
        /// You must not use this if the document maintains undo/redo, unless a full copy is open!
        /// This method does not save undo items, since URRowEdit is created in the corresponding SetTargetAndInfoFromView()
        /// Note: we also save the original segment (i.e, the one that arrives here as <paramref name="s"/>)
        /// </summary>
        /// <param name="row">The row to modify</param>
        /// <param name="s">The new source</param>
        /// <param name="ranges">The segment ranges</param>
        public void SetSourceFromView(int row, Segment s, List<SegmentRange> ranges, bool allowDirtyView = false) {
            // Same preconditions as SetTargetAndInfoFromView; locked or non-editable rows are
            // skipped silently.
            if (!allowDirtyView && needsUpdateOnView[row]) {
                throw new CollectionInvariantException("View sets source but view is not up-to-date", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (this[row].Decoration.Locked || !IsTargetEditable(row)) {
                return;
            }

            setSource(row, s, ranges, true); // NOTE: org source is set always, for all modifications

            onRowEditSaveEditingTime(row);
        }



        /// <summary>
        /// Reverts source in place of a given row.
        /// You must not use this if the document maintains undo/redo, unless a full copy is open!
        /// </summary>
        /// <param name="row">The row to modify</param>
        public void RevertSource(int row) {
            // Restores the stored original source, merging the current ranges with the original's,
            // and passes null as the new original so the row no longer counts as source-edited. It
            // throws when no original exists.
            if (needsUpdateOnView[row]) {
                throw new CollectionInvariantException("View sets source but view is not up-to-date", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }
            if (this[row].Decoration.Locked || !IsTargetEditable(row)) {
                return;
            }
            Segment newSource = this[row].Decoration.OriginalSource;
            if (newSource == null) {
                throw new CollectionInvariantException("Reverting to source but no original stored", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            Segment before = this[row].Source;
            List<SegmentRange> sourceRanges = new List<SegmentRange>(this[row].Decoration.SourceSegmentRanges);
            List<SegmentRange> origSourceRanges = new List<SegmentRange>(this[row].Decoration.OrigSourceSegmentRanges);
            List<SegmentRange> newSourceRanges = new List<SegmentRange>(SegmentRange.MergeRanges(sourceRanges, origSourceRanges));
            dataCore.ReplaceSourceAndOrig(rx(row), newSource, null, null);
            (dataCore[rx(row)].Decoration as RowDecorationImpl).SetSourceSegmentRanges(newSourceRanges == null ? null : newSourceRanges.ToArray());

            addUndoItem(new URSetSource(row, rx(row), before, sourceRanges, newSource, newSourceRanges, newSource, newSourceRanges, null, null));

            setUIUpdateNeeded(row);
        }

        /// <summary>
        /// After the last full save, this row's source has been modified.
        /// </summary>
        public bool IsSourceEdited(int row) {
            // True while an original is stored, which setSource sets on the first change and
            // RevertSource clears.
            return this[row].Decoration.OriginalSource != null;
        }

        /// <summary>
        /// Updates the decoration fields of a given row to the data provided.
        /// </summary>
        /// <param name="commentDeletionDisabled">Set this to true if comment deletions from the decoration data specified in <paramref name="decor"/> should be silently ignored here.</param>
        public bool UpdateDecoration(int row, RowDecoration decor, bool commentDeletionDisabled, ILockSegmentChecker lockSegmentChecker = null) {
            // The row is flagged for redraw only when the core reports a change; the result tells
            // the caller whether saving is needed.
            bool needsSaving = dataCore.UpdateDecoration(rx(row), decor, commentDeletionDisabled, HasLQAModel, false, lockSegmentChecker);
            if (needsSaving) {
                setUIUpdateNeeded(row);
            }
            return needsSaving;
        }

        /// <param name="row">GUI index</param>
        /// <param name="decor">An instance of the decoration holding the comments to apply.</param>
        public bool UpdateComments(int row, RowDecoration decor, bool commentDeletionDisabled) {
            bool needsSaving = dataCore.UpdateComments(rx(row), decor, commentDeletionDisabled, HasLQAModel);
            if (needsSaving) {
                setUIUpdateNeeded(row);
            }
            return needsSaving;
        }

        public bool UpdateErrorsAndWarnings(int row, RowDecoration decor) {
            bool needsSaving = dataCore.UpdateErrorsAndWarnings(rx(row), decor);
            if (needsSaving) {
                setUIUpdateNeeded(row);
            }
            return needsSaving;
        }

        /// <summary>
        /// Committed states 3000, 3200 and 5000 require commit info, and other states forbid it.
        /// Re-committing the same committed state with the same propagation flag is a no-op
        /// returning false, while a non-committed state is rewritten and recorded even if
        /// unchanged. Committed rows get a new match rate from MatchRateHelper; other rows lose
        /// their propagated flag.
        /// </summary>
        private bool setTranslationState(int rowIdx, ushort ts, CommitInfo commitInfo) {
            bool segCommitted = ts == 3000 || ts == 5000 || ts == 3200;
            if (segCommitted && commitInfo == null) {
                throw new ArgumentException("Setting state to a confirmed flavor but no commit info provided");
            }
            if (!segCommitted && commitInfo != null) {
                throw new ArgumentException("Commit info must be null when setting state to a non-committed flavor");
            }

            RowDecoration decor = this[rowIdx].Decoration;

            //#8119, #8122, #8520: if the segment is already confirmed, then we don't "reconfirm"
            ushort orgState = decor.TranslationState;
            bool orgPropagated = decor.Propagated;
            // The previous translator commit's match rate and propagation flag are captured before
            // anything is written, since MatchRateHelper needs the old values.
            int orgConfirmationMatchRate = decor.GetTranslatorCommitInfo() == null ? 0 : decor.GetTranslatorCommitInfo().MatchRate;
            bool newPropagated = commitInfo != null && commitInfo.Propagating;

            //be more strict if we should not return, #9076
            bool shouldNotReturn = false;

            if (orgState == ts) {
                if (ts == 3000 && orgPropagated == newPropagated) {
                    shouldNotReturn = true;
                }
                if (ts == 3200 && orgPropagated == newPropagated) {
                    shouldNotReturn = true;
                }
                if (ts == 5000 && orgPropagated == newPropagated) {
                    shouldNotReturn = true;
                }
            }

            if (shouldNotReturn) {
                return false;
            }

            RowDecorationImpl orgDecor = null;
            // Inside a full copy no clone is taken, because addUndoItem would discard the item
            // anyway.
            if (beforeFullCopy == null) {
                orgDecor = (this[rowIdx].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            }

            dataCore.SetTranslationState(rx(rowIdx), ts);
            dataCore.SetPropagated(rx(rowIdx), newPropagated);

            if (commitInfo != null) {
                int matchRate = MatchRateHelper.GetNextMatchRate(this[rowIdx], commitInfo.Propagating, orgPropagated, orgConfirmationMatchRate);
                dataCore.SetTranslatorCommit(rx(rowIdx), commitInfo.Role, new TimeStamp(commitInfo.Timestamp), commitInfo.UserName, matchRate);
            } else {
                dataCore.SetPropagated(rx(rowIdx), false);
            }

            this.segStatisticsFilteredUpToDate = false;

            if (beforeFullCopy == null) {
                addUndoItem(new UREditRow(rowIdx, rx(rowIdx), null, null, orgDecor, this[rowIdx].Decoration as RowDecorationImpl, null));
            }
            return true;
        }

        /// <summary>
        /// Locked rows are skipped. An explicit state must be 3000, 3200 or 5000; otherwise the
        /// project's preferred confirm state for the row is used. With clearDocSyncWarnings, any
        /// change mark is removed, which also counts as a change for the editing time and redraw
        /// flag.
        /// </summary>
        public void SetTranslationStateConfirmed(int row, ushort role, string userName, bool propagating, bool clearDocSyncWarnings, ushort? desiredConfirmedState = null) {
            if (this[row].Decoration.Locked) {
                return;
            }

            if (desiredConfirmedState != null && desiredConfirmedState.Value != 3000 && desiredConfirmedState.Value != 3200 && desiredConfirmedState.Value != 5000) {
                throw new ArgumentOutOfRangeException("desiredConfirmedState");
            }

            Guid docGuid = GetDocumentGuidOfRow(row);
            // For views, the preferred state is asked with the row index inside the member
            // document that owns the row.
            int rowIdxInDoc = DocumentInfo.IsView ? DocumentInfo.ViewInfo.RowSourceInfos[rx(row)].RowIndex : rx(row);
            ushort realDesiredConfirmedState = desiredConfirmedState == null
                ? ProjectContext.PreferredConfirmStatus(docGuid, rowIdxInDoc)
                : desiredConfirmedState.Value;
            //Also maintainence of the legacy proofreader role
            if (role == 4) {
                // Role 4 is rewritten to 127 before it is stored in the commit info.
                role = 127;
            }
            CommitInfo commitInfo = new CommitInfo(role, DateTime.Now.ToUniversalTime(), userName, propagating);
            bool somethingChange = setTranslationState(row, realDesiredConfirmedState, commitInfo);

            if (clearDocSyncWarnings && dataCore[rx(row)].Decoration.ChangeMark != RowDecorationImpl.RowChangeMarks.None) {
                dataCore.SetChangeMark(rx(row), RowDecorationImpl.RowChangeMarks.None);
                somethingChange = true;
            }

            if (somethingChange) {
                onRowEditSaveEditingTime(row);
                setUIUpdateNeeded(row);
            }
        }

        /// <summary>
        /// Sets a non-confirmed translation state on the row. Confirmed states must be set through SetTranslationStateConfirmed().
        /// </summary>
        public void SetTranslationStateNotConfirmed(int row, ushort ts) {
            // Locked rows are skipped, and committed states are refused here.
            if (this[row].Decoration.Locked) {
                return;
            }

            if (ts == 3000 || ts == 5000 || ts == 3200) {
                throw new ArgumentException("SetTranslationStateNotConfirmed must not set translation state to any \"confirmed\" flavor; use SetTranslationStateConfirmed instead");
            }
            bool somethingChanged = setTranslationState(row, ts, null);
            if (somethingChanged) {
                setUIUpdateNeeded(row);
                onRowEditSaveEditingTime(row);
            }
        }

        #endregion

        #region Checker support methods

        public ReadOnlyCollection<SegmentCheckInfo> GetErrors(int row) {
            return this[row].Decoration.Errors;
        }

        public ReadOnlyCollection<SegmentCheckInfo> GetWarnings(int row) {
            return this[row].Decoration.Warnings;
        }

        public void SetErrors(int row, IEnumerable<SegmentCheckInfo> errors) {
            dataCore.SetErrors(rx(row), errors);
            setUIUpdateNeeded(row);
        }

        public void SetWarnings(int row, IEnumerable<SegmentCheckInfo> warnings) {
            dataCore.SetWarnings(rx(row), warnings);
            setUIUpdateNeeded(row);
        }

        public bool SetWarningIgnored(int row, SegmentCheckInfo si, IgnoreInfo ignoreInfo) {
            // The flag is raised before the core call, so the row is redrawn even when the core
            // reports no change.
            setUIUpdateNeeded(row);
            return dataCore.SetWarningIgnored(rx(row), si, ignoreInfo);
        }

        /// <summary>
        /// Ignores a warning on a row as part of an edit from the view. Editing time is saved, no UI update is requested.
        /// </summary>
        /// <param name="row">the row</param>
        /// <param name="si">the segment check info which must be ignored</param>
        /// <param name="ignoreInfo">who ignored the warning and why</param>
        public bool SetWarningIgnoredFromView(int row, SegmentCheckInfo si, IgnoreInfo ignoreInfo) {
            // Unlike SetWarningIgnored, this saves editing time and raises no redraw flag, since
            // the view already shows the change.
            onRowEditSaveEditingTime(row);
            return dataCore.SetWarningIgnored(rx(row), si, ignoreInfo);
        }

        public bool SetWarningNotIgnored(int row, SegmentCheckInfo si) {
            setUIUpdateNeeded(row);
            return dataCore.SetWarningNotIgnored(rx(row), si);
        }

        public bool SetWarningNotIgnoredFromView(int row, SegmentCheckInfo si) {
            onRowEditSaveEditingTime(row);
            return dataCore.SetWarningNotIgnored(rx(row), si);
        }

        #endregion

        #region Marker support methods

        public void AddFilteringMarker(int row, SegmentCheckInfo mark) {
            dataCore.AddFilteringMarker(rx(row), mark);
            setUIUpdateNeeded(row);
        }

        public void ClearFilteringMarkers(int row) {
            ClearFilteringMarkers(row, true);
        }

        public void ClearFilteringMarkersFromView(int row, bool isSourceSideRelated) {
            ClearFilteringMarkers(row, false, isSourceSideRelated);
        }

        private void ClearFilteringMarkers(int row, bool uiUpdateNeeded, bool? isSourceSideRelated = null) {
            // Rows without filtering markers return early, so no redraw flag is raised. The side
            // argument is null for the public overload and passed on as given.
            if (this[row].Decoration.FilteringMarkerCount == 0) {
                return;
            }
            dataCore.ClearFilteringMarkers(rx(row), isSourceSideRelated);
            if (uiUpdateNeeded) {
                setUIUpdateNeeded(row);
            }
        }

        /// <summary>
        /// Add a find/replace mark to a given row.
        /// </summary>
        public void AddFindReplaceMark(int row, SegmentCheckInfo frmark) {
            // The marker goes to the core row at rx(row), and the view row is flagged.
            dataCore.AddFindReplaceMark(rx(row), frmark);
            setUIUpdateNeeded(row);
        }

        /// <summary>
        /// Clears find/mark and highlight in a row.
        /// </summary>
        public void ClearFindReplaceMarks(int row, bool onlyHighlights = false) {
            ClearFindReplaceMarks(row, onlyHighlights, true, null);
        }

        public void ClearFindReplaceHighlightsFromView(int row, bool isSourceSideRelated) {
            ClearFindReplaceMarks(row, true, false, isSourceSideRelated);
        }

        private void ClearFindReplaceMarks(int row, bool onlyHighlights, bool uiUpdateNeeded, bool? isSourceSideRelated) {
            // The early exit looks at all find markers, even when only highlights are to be
            // cleared.
            if (!this[row].Decoration.FindMarkers.Any()) {
                return;
            }
            dataCore.ClearFindReplaceMarks(rx(row), onlyHighlights, isSourceSideRelated);
            if (uiUpdateNeeded) {
                setUIUpdateNeeded(row);
            }
        }



        #endregion

        #region decoration field support functions: local/merged sync

        /// <summary>
        /// For documents with DocumentType 2, a rejected row is also stored for later retrieval by
        /// GetRejectedRowData, keyed by the owning document guid and row id.
        /// </summary>
        public void AddChangeMark(int row, RowDecorationImpl.RowChangeMarks issue, TranslationRow rejectedRow = null) {
            dataCore.SetChangeMark(rx(row), issue);
            if (DocumentInfo.StaticInfo.DocumentType == 2 && rejectedRow != null) {
                localCopyConflictRowContainer.Add(GetDocumentGuidOfRow(row), this[row].RowID, rejectedRow);
            }
            setUIUpdateNeeded(row);
        }

        /// <summary>
        /// Returns false when there is no mark; otherwise clears it, drops any stored rejected row
        /// for DocumentType 2, and flags the row.
        /// </summary>
        public bool ClearChangeMark(int row) {
            if (this[row].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.None) {
                return false;
            }
            dataCore.SetChangeMark(rx(row), RowDecorationImpl.RowChangeMarks.None);
            if (DocumentInfo.StaticInfo.DocumentType == 2) {
                localCopyConflictRowContainer.Remove(GetDocumentGuidOfRow(row), this[row].RowID);
            }
            setUIUpdateNeeded(row);
            return true;
        }

        /// <summary>
        /// Same as ClearChangeMark but saves editing time instead of raising a redraw flag.
        /// </summary>
        public bool ClearChangeMarkFromView(int row) {
            if (this[row].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.None) {
                return false;
            }
            dataCore.SetChangeMark(rx(row), RowDecorationImpl.RowChangeMarks.None);
            onRowEditSaveEditingTime(row);
            if (DocumentInfo.StaticInfo.DocumentType == 2) {
                localCopyConflictRowContainer.Remove(GetDocumentGuidOfRow(row), this[row].RowID);
            }
            return true;
        }

        public TranslationRow GetRejectedRowData(int row) {
            if (DocumentInfo.StaticInfo.DocumentType == 2) {
                return localCopyConflictRowContainer[GetDocumentGuidOfRow(row), this[row].RowID];
            } else {
                return null;
            }
        }

        #endregion

        #region non-undoable segment edits

        /// <param name="requireFullCopy">Set this to true if a full copy is expected to be open; otherwise an undo item is recorded for the lock change.</param>
        public void SetLocked(int row, bool value, bool requireFullCopy = true, ILockSegmentChecker lockSegmentChecker = null) {
            // No-op when the value is unchanged. With requireFullCopy, undo must run inside an
            // open full copy and no item is recorded here. Without it, a UREditRow holding the
            // cloned decoration is recorded unless a full copy happens to be open.
            if (this[row].Decoration.Locked == value) {
                return;
            }

            RowDecorationImpl orgDecor = null;
            if (requireFullCopy) {
                if (maintainUndoRedo && beforeFullCopy == null) {
                    throw new CollectionInvariantException("SetLock must only be called if a full copy exists", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
                }
            } else {
                orgDecor = (this[row].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            }

            this.segStatisticsFilteredUpToDate = false;

            dataCore.SetLocked(rx(row), value, lockSegmentChecker);

            setUIUpdateNeeded(row);
            if (!requireFullCopy && beforeFullCopy == null) {
                addUndoItem(new UREditRow(row, rx(row), null, null, orgDecor, this[row].Decoration as RowDecorationImpl, null));
            }
        }

        public void SetAutoSplitJoinState(int row, byte value) {
            // No undo item is recorded, so with undo on the call must happen inside a full copy.
            if (this[row].Decoration.AutoSplitJoinState == value) {
                return;
            }

            if (maintainUndoRedo && beforeFullCopy == null) {
                throw new CollectionInvariantException("SetAutoSplitJoinState must only be called if a full copy exists", row, undoList, IsFiltered, IsSorted, needsUpdateOnView, getDirtyRows());
            }

            dataCore.SetAutoSplitJoinState(rx(row), value);

            setUIUpdateNeeded(row);
        }

        public void SetPropagated(int row, bool propagated) {
            // Only switches propagation on. Locked and committed rows are excluded, and an already
            // propagated row returns at once, so passing false never clears the flag. Passing
            // false on a non-propagated row rewrites false and clears AutoPropagateDisabled.
            if (this[row].Decoration.Locked) {
                return;
            }
            if (this[row].Decoration.TranslationState == 3000 || this[row].Decoration.TranslationState == 3200 || this[row].Decoration.TranslationState == 5000) {
                throw new ArgumentException("SetPropagated must only be used to make non-confirmed segments propagated; otherwise use SetTranslationStateConfirmed");
            }

            bool wasPropagated = this[row].Decoration.Propagated;
            if (wasPropagated) {
                return;
            }

            RowDecorationImpl orgDecor = null;
            if (beforeFullCopy == null) {
                orgDecor = (this[row].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            }

            dataCore.SetPropagated(rx(row), propagated);
            if (!propagated) {
                dataCore.SetAutoPropagateDisabled(rx(row), false);
            }

            setUIUpdateNeeded(row);
            if (beforeFullCopy == null) {
                addUndoItem(new UREditRow(row, rx(row), null, null, orgDecor, this[row].Decoration as RowDecorationImpl, null));
            }
        }

        public void SetAutoPropagateDisabled(int row, bool value) {
            // No undo item and no redraw flag are produced.
            if (!IsTargetEditable(row)) {
                return;
            }

            dataCore.SetAutoPropagateDisabled(rx(row), value);

            return;
        }

        public void SetInsertedMatch(int row, InsertedMatch val) {
            // Locked rows and an unchanged match are skipped. When the row has no match yet, the
            // value is always written and recorded, even if it is null.
            if (this[row].Decoration.Locked) {
                return;
            }

            if (this[row].Decoration.InsertedMatch != null && this[row].Decoration.InsertedMatch.Equals(val)) {
                return;
            }

            RowDecorationImpl orgDecor = (this[row].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            dataCore.SetInsertedMatch(rx(row), val);
            setUIUpdateNeeded(row);
            addUndoItem(new UREditRow(row, rx(row), null, null, orgDecor, this[row].Decoration as RowDecorationImpl, null));
        }
        #endregion

        #region split/join/noplit/nojoin/readonly support functions

        public void AddNoSplitJoinReason(int row, NoSplitJoinReason r) {
            dataCore.AddNoSplitJoinReason(rx(row), r);
            setUIUpdateNeeded(row);
        }

        public void RemoveNoSplitJoinReason(int row, NoSplitJoinReason r) {
            dataCore.RemoveNoSplitJoinReason(rx(row), r);
            setUIUpdateNeeded(row);
        }

        #endregion

        /// <summary>
        /// Ask the accessor whether row at row index <paramref name="row"/> is a repetition.
        /// </summary>
        public bool IsRepetition(int row) {
            // Asks by owning document guid and row id, so for views the member document is used.
            return ((IKnowRepetitions)ProjectContext).IsRepetition(GetDocumentGuidOfRow(row), this[row].RowID);
        }

        /// <summary>
        /// Ask the accessor whether row at row index <paramref name="row"/> is a repetition. Additionally, it tells whether it is the first occurence, and the number of occurences.
        /// </summary>
        public bool IsRepetition(int row, out bool isFirstOccurence, out int numberOfOccurences) {
            return ((IKnowRepetitions)ProjectContext).IsRepetition(GetDocumentGuidOfRow(row), this[row].RowID, out isFirstOccurence, out numberOfOccurences);
        }

        /// <summary>
        /// For views, the row's source info gives the index into the member document list; plain
        /// documents return their own guid.
        /// </summary>
        public Guid GetDocumentGuidOfRow(int row) {
            if (DocumentInfo.IsView) {
                return dataCore.ViewInfo.MemberDocuments[dataCore.ViewInfo.RowSourceInfos[rx(row)].DocumentIndex];
            } else {
                return dataCore.DocumentGuid;
            }
        }

        public string GetDocumentNameForRow(int row) {
            return getDocumentInfoPropertyForRow<string>(row, d => d.Name);
        }

        public string GetDocumentFullPathForRow(int row) {
            return getDocumentInfoPropertyForRow<string>(row, d => CpPathHelper.GetImportPathWithoutVersion(d.SourceFilePath));
        }

        /// <summary>
        /// For views, the member DocumentInfo is fetched from the project context on every call.
        /// </summary>
        private TReturn getDocumentInfoPropertyForRow<TReturn>(int row, Func<DocumentInfo, TReturn> propertySelector) {
            DocumentInfo d = DocumentInfo.IsView ? ProjectContext.GetDocumentInfo(dataCore.ViewInfo.MemberDocuments[dataCore.ViewInfo.RowSourceInfos[rx(row)].DocumentIndex]) : DocumentInfo;
            return propertySelector(d);
        }

        public IDocumentSliceInfo GetSliceInfoForRow(Guid rowId) {
            return dataCore.GetSliceInfoForRow(rowId);
        }

        /// <summary>
        /// Resolves an error, warning or find/replace marker found in one row of doc-view into an object <i>obtained from</i> that document view
        /// </summary>
        /// <param name="row">Accessor row</param>
        /// <param name="si">The prototype segment check info</param>
        /// <returns>null or the first matching segment check info in this row</returns>
        public SegmentCheckInfo GetCurrentSegmentCheckInfo(int row, SegmentCheckInfo si) {
            // Searches errors, then warnings, then find markers, and returns the first entry equal
            // apart from its hash.
            foreach (SegmentCheckInfo e in this[row].Decoration.Errors) {
                if (e.EqualsDisregardingHash(si)) {
                    return e;
                }
            }
            foreach (SegmentCheckInfo w in this[row].Decoration.Warnings) {
                if (w.EqualsDisregardingHash(si)) {
                    return w;
                }
            }
            foreach (SegmentCheckInfo f in this[row].Decoration.FindMarkers) {
                if (f.EqualsDisregardingHash(si)) {
                    return f;
                }
            }
            return null;
        }

        public void PurgeUnownedRanges(int row) {
            dataCore.PurgeUnownedRanges(rx(row));
        }

        public void AddComment(int row, Comment comment, CharIndex? highlightStart = null, int highlightLength = -1) {
            // Adds a comment without raising a redraw flag.
            dataCore.AddComment(rx(row), comment, highlightStart, highlightLength);
        }

        public void MergeComments(int row, IEnumerable<Comment> updaterComments) {
            dataCore.MergeComments(rx(row), updaterComments, false);
        }

        public void DeleteComments(int rowIdx, IEnumerable<Guid> commentGuids) {
            // Marks comments as deleted through a merge instead of removing them, so the deletion
            // is kept with the row. Unknown or already deleted ids are skipped, and nothing is
            // written or flagged when no comment qualifies.
            if (commentGuids == null || !commentGuids.Any()) {
                return;
            }

            System.Collections.ObjectModel.ReadOnlyCollection<Comment> currentComments = this[rowIdx].Decoration.Comments;
            if (currentComments == null || !currentComments.Any()) {
                return;
            }

            List<Comment> deleteComments = new List<Comment>();
            foreach (var commentGuid in commentGuids) {
                var removeComment = currentComments.FirstOrDefault(c => c.CommentID == commentGuid);
                if (removeComment != null && !removeComment.IsDeleted) {
                    deleteComments.Add(removeComment.AsDeleted());
                }
            }

            if (deleteComments.Any()) {
                this.MergeComments(rowIdx, deleteComments);
                // The flag and rowsInNeedOfUpdate are raised together.
                this.setUIUpdateNeeded(rowIdx);
            }
        }
        #region Embedded segment match functions

        public IEnumerable<EmbeddedSegmentMatch> GetEmbeddedSegmentMatches(int rowIdx) {
            return embeddedSegmentMatchStore.GetMatchesForRow(GetDocumentGuidOfRow(rowIdx), this[rowIdx].RowID);
        }
        #endregion
        #region LQA model related methods

        public void AddLQAError(int rowIdx, LQAErrorInfo error, CharRange highlightRange) {
            AddLQAError(rowIdx, error, highlightRange.Start, highlightRange.Length);
        }

        public void AddLQAError(int rowIdx, LQAErrorInfo error, CharIndex highlightStart, int highlightLength) {
            RowDecorationImpl orgDecor = null;
            // The clone is taken only when an undo item will be recorded, so inside a full copy
            // the change is covered by the snapshot; the same pattern is used by ReplaceLQAError
            // and DeleteLQAError.
            if (maintainUndoRedo && beforeFullCopy == null) {
                orgDecor = (this[rowIdx].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            }

            dataCore.AddLQAError(rx(rowIdx), error, highlightStart, highlightLength);
            setUIUpdateNeeded(rowIdx);
            if (maintainUndoRedo && beforeFullCopy == null) {
                addUndoItem(new UREditRow(rowIdx, rx(rowIdx), null, null, orgDecor, this[rowIdx].Decoration as RowDecorationImpl, null));
            }
        }

        public void ReplaceLQAError(int rowIdx, LQAErrorInfo error) {
            RowDecorationImpl orgDecor = null;
            if (maintainUndoRedo && beforeFullCopy == null) {
                orgDecor = (this[rowIdx].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            }

            dataCore.ReplaceLQAError(rx(rowIdx), error);
            setUIUpdateNeeded(rowIdx);
            if (maintainUndoRedo && beforeFullCopy == null) {
                addUndoItem(new UREditRow(rowIdx, rx(rowIdx), null, null, orgDecor, this[rowIdx].Decoration as RowDecorationImpl, null));
            }
        }

        public void DeleteLQAError(int rowIdx, Guid errorId) {
            RowDecorationImpl orgDecor = null;
            if (maintainUndoRedo && beforeFullCopy == null) {
                orgDecor = (this[rowIdx].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
            }

            dataCore.DeleteLQAError(rx(rowIdx), errorId);
            setUIUpdateNeeded(rowIdx);
            if (maintainUndoRedo && beforeFullCopy == null) {
                addUndoItem(new UREditRow(rowIdx, rx(rowIdx), null, null, orgDecor, this[rowIdx].Decoration as RowDecorationImpl, null));
            }
        }

        #endregion

        #region Editing time logics

        /// <summary>
        /// Closes timing on the previous row, if any, before stamping the start time on the new
        /// one, so a row switch records the time spent on the row being left.
        /// </summary>
        public void EditingTimeMarkStart(int previousRowNumOrMinus1, int actualRowIndex) {
            if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.EditingTimeRecordEnabled) {
                if (previousRowNumOrMinus1 != -1) {
                    onRowEditSaveEditingTime(previousRowNumOrMinus1);
                }
                dataCore.SetEditingTimeStart(rx(actualRowIndex), DateTime.Now.Ticks);
            }
        }

        /// <summary>
        /// Records elapsed time only for dirty rows with a start stamp, and only when it is below
        /// the threshold: with a 10-minute threshold (600000 ms) and a start 90 seconds ago, 90000
        /// ms are added for the user's role. The stamp is reset to 0 in both cases, so a second
        /// call for the same row adds nothing.
        /// </summary>
        private void onRowEditSaveEditingTime(int rowIdx) {
            if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.EditingTimeRecordEnabled) {
                int milliSecondsThreshold = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.EditingTimeDiscardThreshold * 60 * 1000; //work in ms

                TranslationRow trd = this[rowIdx];

                if (trd.Decoration.Dirty && trd.Decoration.EditingTimeStart > 0) { //The check of Editing time start prevents us from double save if two coherent rows are saved with this function
                    long editingTimeFrom = DateTime.Now.Ticks - trd.Decoration.EditingTimeStart;
                    // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds.
                    int milliSecondsFrom = (int)(editingTimeFrom / 10000); //one ms is 10000 ticks of 100 nanoseconds

                    if (milliSecondsFrom < milliSecondsThreshold) {
                        ushort role = UserRoleForEditTime(rowIdx);
                        dataCore.AddEditingTimeForRole(rx(rowIdx), role, milliSecondsFrom);
                    }
                    dataCore.SetEditingTimeStart(rx(rowIdx), 0);
                }
            }
        }
        #endregion

        #region Save and versioning and history functions

        public void SetFullSaveNeeded() {
            dataCore.FullSaveNeeded = true;
        }

        public bool CanDeliverDocument {
            get {
                // Deliverable when confirmed and locked segments together equal all segments: 100
                // segments with 90 confirmed and 10 locked qualify.
                return this.DocumentInfo.SegmentStatistics.SegmentsConfirmed + this.DocumentInfo.SegmentStatistics.SegmentsLocked == this.DocumentInfo.SegmentStatistics.SegmentsAll;
            }
        }

        public bool CanDeliverDocumentWhenUserIsProofreader {
            get {
                return this.DocumentInfo.SegmentStatistics.SegmentsProofread + this.DocumentInfo.SegmentStatistics.SegmentsLocked == this.DocumentInfo.SegmentStatistics.SegmentsAll;
            }
        }

        public bool CanLockSegments {
            get {
                return this.ProjectContext.CanLockRows && this.DocumentInfo.DynamicInfo.SegmentLockingAllowed;
            }
        }

        public ushort UserRoleForDocument {
            get {
                return this.ProjectContext.UserRoleForDocument(this.DocumentGuid, false);
            }
        }

        public ushort UserRoleForConfirmation(int rowIndex) {
            return this.ProjectContext.UserRoleForDocumentOrChosenRole(this.DocumentGuid, rowIndex);
        }

        public ushort UserRoleForConfirmAll(int rowIndex, ushort? defaultStatusForConfirm) {
            return this.ProjectContext.UserRoleForConfirmAll(this.DocumentGuid, rowIndex, defaultStatusForConfirm);
        }

        public ushort UserRoleForEditTime(int rowIndex) {
            // Unlike the other role queries, this one uses the owning member document's guid for
            // view rows.
            return ProjectContext.UserRoleForDocumentOrChosenRole(GetDocumentGuidOfRow(rowIndex), rowIndex);
        }

        public ushort UserRoleForChangeTrackingSettings(int rowIndex) {
            return this.ProjectContext.UserRoleForChangeTrackingSettings(this.DocumentGuid, rowIndex);
        }

        public Roles UserRoleForTM(int rowIndex) {
            bool changeableDummy;
            return this.ProjectContext.UserRoleForTM(this.DocumentGuid, rowIndex, out changeableDummy);
        }

        public Roles UserRoleForTM(int rowIndex, out bool changeable) {
            return this.ProjectContext.UserRoleForTM(this.DocumentGuid, rowIndex, out changeable);
        }

        public IReadOnlyDictionary<ushort, bool> RolesAssigned() {
            return this.ProjectContext.RolesAssigned(this.DocumentGuid);
        }

        public string UserName {
            get {
                return this.ProjectContext.UserName;
            }
        }

        public bool UserIsProofreader(int rowIndex) {
            return this.ProjectContext.IsUserProofreaderForRow(this.DocumentGuid, rowIndex);
        }

        public string DocumentStorageDirectory {
            get {
                return DocumentInfo.GetDocumentStorageDirectoryPath(ProjectContext.ProjectDirectory);
            }
        }
        public string PreviewStorageDirectory {
            get {
                return DocumentInfo.GetPreviewDirectoryPath(ProjectContext.ProjectDirectory);
            }
        }

        public string ProjectDirectory { get { return ProjectContext.ProjectDirectory; } }

        /// <summary>
        /// An old read-only version saves nothing and returns null. Missing preferences or user
        /// names fall back to the project user. Local conflict rows are saved first, then the
        /// document, then its external preview info.
        /// </summary>
        public SaveResult SaveDocument(SavePreferences savePreferences = null) {
            if (dataCore.IsReadOnlyOldVersion) {
                return null;
            }
            #region fail-fast
            if (savePreferences == null) {
                savePreferences = new SavePreferences(this.ProjectContext.UserName);
            } else if (string.IsNullOrEmpty(savePreferences.ModifyingUserName)) {
                savePreferences.ModifyingUserName = this.ProjectContext.UserName;
            }
            #endregion
            localCopyConflictRowContainer.Save();

            SaveResult ret = ProjectContext.StorageService.SaveDocument(dataCore, savePreferences);
            ProjectContext.StorageService.SaveDocumentExternalPreviewInfo(dataCore.DocumentInfo, this.ExternalPreviewInfo.GetSingle());

            return ret;
        }

        /// <summary>
        /// Same preference defaults as SaveDocument, but there is no old-version check and preview
        /// info is not saved.
        /// </summary>
        public SaveResult SaveDocumentAndWorkflowInfo(ICompactSerializable workflowInfo, SavePreferences savePreferences) {
            #region fail-fast
            if (savePreferences == null) {
                savePreferences = new SavePreferences(this.ProjectContext.UserName);
            } else if (string.IsNullOrEmpty(savePreferences.ModifyingUserName)) {
                savePreferences.ModifyingUserName = this.ProjectContext.UserName;
            }
            #endregion
            localCopyConflictRowContainer.Save();
            return ProjectContext.StorageService.SaveDocumentAndWorkflowInfo(dataCore, workflowInfo, savePreferences);
        }

        public SaveResult SaveDocumentRowsAtSplitJoin(int firstrow, int insertionLength, int overwriteLength, SavePreferences savePreferences = null) {
            #region fail-fast
            if (savePreferences == null) {
                savePreferences = new SavePreferences(this.ProjectContext.UserName);
            } else if (string.IsNullOrEmpty(savePreferences.ModifyingUserName)) {
                savePreferences.ModifyingUserName = this.ProjectContext.UserName;
            }
            #endregion
            localCopyConflictRowContainer.Save();
            return ProjectContext.StorageService.SaveDocumentRowsAtSplitJoin(dataCore, firstrow, insertionLength, overwriteLength, savePreferences);
        }

        void IDocumentAccessor.SaveViewDocumentRowsAtSplitJoin(int firstrow, int insertionLength, int overwriteLength, SavePreferences savePreferences) {
            // The save result is discarded, since this interface member returns nothing.
            this.SaveDocumentRowsAtSplitJoin(firstrow, insertionLength, overwriteLength, savePreferences);
        }

        /// <summary>
        /// Get the current version of the document. Null if the document has only one version. Beware that for imported documents, with server projects, this might result in a webservice call and performance might be affected.
        /// </summary>
        public MajorVersionInfo DocVersion {
            // Returns null for major version 0 or below. Local document types load the version
            // lazily into the core; other types ask the project context each time.
            get {
                if (dataCore.DocumentInfo.MajorVersion <= 0) {
                    return null;
                } else if (DocumentTypes.IsLocal(DocumentInfo.TranslationDocumentType)) {
                    if (dataCore.DocVersion == null) {
                        LocalVersionHandler.AssureDocversionIsLoaded(ProjectContext.ProjectDirectory, dataCore);
                    }
                    return dataCore.DocVersion;
                } else {
                    return ProjectContext.GetDocumentCurrentVersion(DocumentGuid);
                }
            }
        }

        /// <summary>
        /// <para>Create a new document minor version of the document</para>
        /// <para>NOTE: This is a major api function! (because of all the side effect)</para>
        /// </summary>
        public void IncreaseMinorVersion(MinorVersionCreateParams createParams) {
            // Local document types are versioned through LocalVersionHandler in the project
            // directory; others go through the project context.
            if (DocumentTypes.IsLocal(DocumentInfo.TranslationDocumentType)) {
                LocalVersionHandler.IncreaseMinorVersion(ProjectContext.ProjectDirectory, dataCore, createParams);
            } else {
                ProjectContext.CreateDocumentMinor(DocumentGuid, createParams);
            }
        }

        /// <summary>
        /// <para>Reverts the document to a the given minor version.</para>
        /// <para>NOTE: This is a major api function! (because of all the side effect)</para>
        /// </summary>
        public void RevertToMinorVersion(int minorVersionToRevertTo) {
            if (DocumentTypes.IsLocal(DocumentInfo.TranslationDocumentType)) {
                LocalVersionHandler.RevertToMinorVersion(
                    this.ProjectContext.ProjectDirectory,
                    this.dataCore, minorVersionToRevertTo,
                    this.UserName,
                    null);
            } else {
                ProjectContext.RevertToMinorVersion(DocumentGuid, minorVersionToRevertTo);
            }
        }

        /// <summary>
        /// <para>Drops minor versioning tracking. That is, this method drops all information about the changes made in the past, and the "root" version of the previous
        /// inceases are set to the document as it is now. This method is usually called before saving a new version of the file from an external source,
        /// and a new series of increases are about to happen.</para>
        /// </summary>
        public void SetMinorVersionTrackingBase(TranslationDocumentCore trackingBase) {
            // Undo history is cleared first, so this throws while a bookmark or full copy is open.
            // A null base reloads the stored document to drop tracking, except for old versions,
            // which return early and keep the previous MinorVersionTrackingIsActive. Tracking
            // counts as active only when the base has at least one row.
            this.ClearUndoRedoLists();
            if (trackingBase == null) {
                if (this.IsReadOnlyOldVersion) {
                    return;
                } else {
                    TranslationDocumentCore diskDocumentCore = this.ProjectContext.StorageService.LoadDocument(this.DocumentInfo, null);
                    dataCore.DropMinorVersionTracking(diskDocumentCore);
                }
            } else {
                dataCore.SetMinorVersionTrackingBase(trackingBase);
            }

            this.MinorVersionTrackingIsActive = trackingBase != null && trackingBase.Rows.Count > 0;
        }

        public bool MinorVersionTrackingIsActive {
            get;
            private set;
        }

        /// <summary>
        /// Get old versions of a row
        /// </summary>
        public List<TranslationRow> GetRowVersionHistory(int rowIdx) {
            // The row's guid is looked up through the view index, so the history follows the row
            // wherever filtering puts it.
            if (DocumentTypes.IsLocal(DocumentInfo.TranslationDocumentType)) {
                return LocalVersionHandler.GetRowVersionHistory(ProjectContext.ProjectDirectory, dataCore, this[rowIdx].RowID);
            } else {
                return ProjectContext.GetRowVersionHistory(DocumentGuid, this[rowIdx].RowID);
            }
        }
        /// <summary>
        /// Get old versions of a row
        /// </summary>
        public List<TranslationRow> GetRowVersionHistory(Guid rowId) {
            if (DocumentTypes.IsLocal(DocumentInfo.TranslationDocumentType)) {
                return LocalVersionHandler.GetRowVersionHistory(ProjectContext.ProjectDirectory, dataCore, rowId);
            } else {
                return ProjectContext.GetRowVersionHistory(DocumentGuid, rowId);
            }
        }

        /// <summary>
        /// Resets the version information of the document.
        /// </summary>
        public void ResetVersionInfo() {
            dataCore.ResetVersionInfo();
        }

        #endregion

        #region Segment proxy helpers

        /// <summary>
        /// Copies the separately translatable attribute values of the inline tags in <paramref name="original"/> into the matching inline tags of <paramref name="segmentToChange"/>, and returns the new segment.
        /// </summary>
        private Segment adjustITagAttrRowReferences(Segment original, Segment segmentToChange) {

            // Collects the separately translatable attributes of the original's inline tags, keyed
            // "TagName:AttrName" with the first occurrence winning. It then rebuilds each tag in
            // segmentToChange that has such an attribute. Its other attributes stay, translatable
            // ones are replaced by the original's value, and those without a counterpart are
            // dropped. For example, with tag "x" in both segments having translatable attribute
            // "t", the target's "t" takes the original's value.
            if (segmentToChange.ITags == null || segmentToChange.ITags.Count() == 0) {
                return segmentToChange;
            }

            //first find the attr values TO BE translated in the original:
            Dictionary<string, AttrValPair> av = new Dictionary<string, AttrValPair>();
            for (CharIndex i = CharIndex.Zero; i.Value < original.Text.Length; i++) {
                if (original.Text[i].IsInlineTag) {
                    InlineTag it = original.GetInlineTagAtPos(i);
                    foreach (AttrValPair avp in it.Attributes) {
                        if (avp.IsSeparateRowTranslatable) {
                            string tag = it.Name + ":" + avp.Name;
                            if (!av.ContainsKey(tag)) {
                                av.Add(tag, avp);
                            }
                        }
                    }
                }
            }

            // Without translatable attributes in the original there is nothing to copy, so the
            // segment comes back unchanged.
            if (av.Count == 0) {
                return segmentToChange;
            }

            //take them one by one, and change the original segment's value
            List<InlineTag> newInlineTags = new List<InlineTag>();
            List<CharIndex> tagPositions = new List<CharIndex>();
            for (CharIndex j = CharIndex.Zero; j.Value < segmentToChange.Length; j++) {
                if (segmentToChange.Text[j].IsInlineTag) {
                    InlineTag it = segmentToChange.GetInlineTagAtPos(j);
                    if (it.Attributes.Any(a => a.IsSeparateRowTranslatable)) {
                        List<AttrValPair> newPairs = new List<AttrValPair>();
                        foreach (AttrValPair avp in it.Attributes) {
                            if (!avp.IsSeparateRowTranslatable) {
                                newPairs.Add(avp);
                            } else {
                                string tag = it.Name + ":" + avp.Name;
                                if (av.ContainsKey(tag)) {
                                    newPairs.Add(av[tag]);
                                }
                            }
                        }
                        newInlineTags.Add(new InlineTag(it.TagType, it.Name, newPairs.ToArray()));
                        tagPositions.Add(j);
                    }
                }
            }

            return SegmentBuilder.ReplaceInlineTags(segmentToChange, tagPositions, newInlineTags);
        }

        /// <summary>
        /// Copies another row's translation into this row: target, comments, ranges, warnings with
        /// their ignore state, then translation state, inserted match and lock. Most setters used
        /// here skip locked rows, so the lock is applied last. For ActiveDocument the target and
        /// ranges come from the final view, and the state follows expectedState; otherwise the
        /// source row's state, commit info and lock are copied.
        /// </summary>
        public void XTranslateRow(int rowIdx, TranslationRow srcRow, IEnumerable<Comment> commentsToAdd, XTranslateScenario xTranslateScenario, ExpectedFinalTranslationState expectedState, bool lockRow) {
            Segment target = srcRow.Target.CopyTranslatableAttributeLocations(this.Rows[rx(rowIdx)].Source);
            RowDecoration sourceVersion = srcRow.Decoration;
            if (xTranslateScenario == XTranslateScenario.ActiveDocument) {
                sourceVersion = srcRow.Decoration.GetFinalView(target);
                target = target.GetFinalSegmentMarkup();
            }

            // SetTarget skips locked rows, so a row already locked keeps its target.
            this.SetTarget(rowIdx, target);
            this.MergeComments(rowIdx, commentsToAdd);

            dataCore.MergeSegmentRanges(rx(rowIdx), true, sourceVersion.SourceSegmentRanges);
            dataCore.MergeSegmentRanges(rx(rowIdx), false, sourceVersion.TargetSegmentRanges);
            dataCore.PurgeUnownedRanges(rx(rowIdx));

            this.SetWarnings(rowIdx, srcRow.Decoration.Warnings);

            IgnoreInfo ii;
            for (int i = 0; i < srcRow.Decoration.WarningCount; i++) {
                if (srcRow.Decoration.IsSegmentCheckIgnored(srcRow.Decoration.Warnings[i], out ii)) {
                    // Warnings are matched by position, which relies on SetWarnings above having
                    // stored them in the source row's order.
                    this.SetWarningIgnored(rowIdx, this.Rows[rx(rowIdx)].Decoration.Warnings[i], new IgnoreInfo(ii.UserName, ii.Note));
                }
            }

            if (xTranslateScenario == XTranslateScenario.ActiveDocument) {
                switch (expectedState) {
                    case ExpectedFinalTranslationState.Committed:
                        // Commits are made with an empty user name, since the translation comes
                        // from another row rather than a user edit.
                        this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 3000);
                        break;
                    case ExpectedFinalTranslationState.Reviewer1Committed:
                        this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 3200);
                        break;
                    case ExpectedFinalTranslationState.Proofreading:
                        this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 5000);
                        break;
                    case ExpectedFinalTranslationState.PreTranslated:
                        this.SetTranslationStateNotConfirmed(rowIdx, 1000);
                        break;
                    case ExpectedFinalTranslationState.AsCurrentlyTranslated:
                        switch (srcRow.Decoration.TranslationState) {
                            case 3000:
                                this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 3000);
                                break;
                            case 3200:
                                this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 3200);
                                break;
                            case 5000:
                                this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 5000);
                                break;
                            default:
                                this.SetTranslationStateNotConfirmed(rowIdx, srcRow.Decoration.TranslationState);
                                break;
                        }

                        // Only this expected state inherits the source row's lock; the others keep
                        // the caller's lockRow.
                        if (srcRow.Decoration.Locked) { //#3144
                            lockRow = true;
                        }
                        break;
                }
                this.SetInsertedMatch(rowIdx, InsertedMatchHelper.CreateXTranslate(srcRow.Source, srcRow.Target));

            } else {
                switch (srcRow.Decoration.TranslationState) {
                    case 3000:
                        this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 3000);
                        break;
                    case 3200:
                        this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 3200);
                        break;
                    case 5000:
                        this.SetTranslationStateConfirmed(rowIdx, this.UserRoleForConfirmation(rowIdx), "", false, false, 5000);
                        break;
                    default:
                        this.SetTranslationStateNotConfirmed(rowIdx, srcRow.Decoration.TranslationState);
                        break;
                }
                // Outside ActiveDocument the caller's lockRow is replaced by the source row's
                // lock.
                lockRow = srcRow.Decoration.Locked;

                foreach (UserConfirmInfo commitInfo in srcRow.Decoration.CommitInfo) {
                    (this.Rows[rx(rowIdx)].Decoration as RowDecorationImpl).SetUserCommitInfo(commitInfo, false); // #8132
                }

                this.SetInsertedMatch(rowIdx, srcRow.Decoration.InsertedMatch);
            }

            if (lockRow) {
                // Uses the default requireFullCopy, so with undo on this needs an open full copy.
                this.SetLocked(rowIdx, lockRow);
            }
        }
        #endregion


        public bool SpellingEnabled { get; set; }

        /// <summary>
        /// SetUIUpdateNeeded for the rows, where the HasTopic(idx) value changed
        /// </summary>
        public void UpdateAllTopics(Dictionary<Guid, List<TopicEntryWithNotes>> topicsWithNotes) {
            // Rows that had a topic before the update are remembered, so rows losing their topics
            // are also flagged. After the update, a row is flagged if it now has an entry or had
            // one before.
            List<int> idxToUpdate = new List<int>();
            for (int i = 0; i < this.RowCount; i++) {
                if (this.HasTopic(i)) {
                    idxToUpdate.Add(i);
                }
            }
            this.rowTopicsWithNotes.UpdateAllTopics(topicsWithNotes);

            for (int i = 0; i < this.RowCount; i++) {
                if (topicsWithNotes.ContainsKey(this.Rows[this.rx(i)].RowID) || idxToUpdate.Contains(i)) {
                    this.setUIUpdateNeeded(i);
                }
            }
        }

        public RentaZo.Translation.Data.ImageDocumentImageWriter GetImageDocImageFileHandler() {
            // Only image documents have an image file handler; any other document throws.
            if (!DocumentInfo.IsImage) {
                throw new InvalidOperationException();
            }
            return new RentaZo.Translation.Data.ImageDocumentImageWriter(ProjectContext.ProjectDirectory, DocumentInfo, null);
        }

        #region DocSync support

        public void SaveTaggedRow(int rowIdx, Segment newSourceSegment, List<SegmentRange> newSourceSegmentRanges, Segment newTargetSegment, List<SegmentRange> newTargetSegmentRanges) {
            // Throws unless a full copy is open. Read-only rows are skipped. Each side is compared
            // by final-view plain text, and only a differing side gets its ranges merged and the
            // new segment written; a changed target also resets the state to 2000.
            if (!this.HasFullUndoCopy) {
                throw new InvalidOperationException("SaveTaggedRow must not be called if there is a full copy open.");
            }

            if (this.IsReadonly(rowIdx)) {
                return;
            }

            string sourceBeforeMerge = this[rowIdx].Source.FinalView.PlainText;
            if (!sourceBeforeMerge.Equals(newSourceSegment.FinalView.PlainText)) {
                dataCore.MergeSegmentRanges(rx(rowIdx), true, newSourceSegmentRanges);
                this.SetSource(rowIdx, newSourceSegment, false);
            }

            string targetBeforeMerge = this[rowIdx].Target.FinalView.PlainText;
            if (!targetBeforeMerge.Equals(newTargetSegment.FinalView.PlainText)) {
                dataCore.MergeSegmentRanges(rx(rowIdx), false, newTargetSegmentRanges);
                this.SetTarget(rowIdx, newTargetSegment);
                this.SetTranslationStateNotConfirmed(rowIdx, 2000);
            }
        }

        /// <summary>
        /// The wrapper captures the current filter map at construction, so it should be created
        /// after filter or sort changes, not kept across them.
        /// </summary>
        public DocAccessorForSynchronization GetDocSyncAccessor(bool allowSplitJoin, bool hasViews) {
            return new DocAccessorForSynchronization(this, allowSplitJoin, hasViews);
        }

        public void SetDesktopDocumentContent(int rowIndex, TranslationRow row) {
            dataCore.SetDesktopDocumentContent(rx(rowIndex), row, null);
            setUIUpdateNeeded(rowIndex);
        }

        #endregion

        /// <summary>
        /// Carries role, time, user name and propagation flag from SetTranslationStateConfirmed
        /// into setTranslationState.
        /// </summary>
        private class CommitInfo {
            public ushort Role;
            public DateTime Timestamp;
            public string UserName;
            public bool Propagating;
            public CommitInfo(ushort role, DateTime timestamp, string userName, bool propagating) {
                Role = role;
                Timestamp = timestamp;
                UserName = userName;
                Propagating = propagating;
            }
        }

        /// <summary>
        /// Gives document synchronization direct access to core rows by core index, bypassing the
        /// filter map. It translates indices only when flagging rows for redraw, through a
        /// core-to-view map built once from fsi at construction.
        /// </summary>
        public class DocAccessorForSynchronization : IDocumentAccessorForDocSynchronization {
            private readonly DocumentAccessor accessor;
            /// <summary>
            /// Core index to view index: fsi = {4,3,1} gives {4→0, 3→1, 1→2}; rows hidden by the
            /// filter have no entry.
            /// </summary>
            readonly Dictionary<int, int> rowIndexMapping = new Dictionary<int, int>();
            public DocAccessorForSynchronization(DocumentAccessor accessor, bool allowSplitJoin, bool hasViews) {
                this.accessor = accessor;

                this.AllowsSplitJoin = allowSplitJoin;
                this.HasViews = hasViews;

                if (accessor.IsFilteredSorted) {
                    for (int i = 0; i < accessor.fsi.Length; i++) {
                        rowIndexMapping[accessor.fsi[i]] = i;
                    }
                }
            }
            /// <summary>
            /// Without a filter or sort, core and view indices coincide; otherwise a hidden row
            /// gets no redraw flag.
            /// </summary>
            private void setUIUpdateNeeded(int rowIndex) {
                if (!this.accessor.IsFilteredSorted) {
                    accessor.setUIUpdateNeeded(rowIndex);
                    return;
                }

                int vRx;
                if (rowIndexMapping.TryGetValue(rowIndex, out vRx)) {
                    accessor.setUIUpdateNeeded(vRx);
                    return;
                }
            }

            public DocumentInfo DocumentInfo {
                get { return this.accessor.DocumentInfo; }
            }

            public bool SegmentLockingAllowed {
                get {
                    return DocumentInfo.DynamicInfo.SegmentLockingAllowed;
                }
            }

            public bool AllowsSplitJoin {
                get;
                private set;
            }

            public bool HasViews {
                get;
                private set;
            }

            /// <summary>
            /// Counts all core rows, unlike the accessor's RowCount, which counts only visible
            /// rows.
            /// </summary>
            public int RowCount {
                get {
                    return this.accessor.Rows.Count;
                }
            }

            public bool IsFilteredSorted {
                get {
                    return accessor.IsFiltered || accessor.IsSorted;
                }
            }

            public List<SplitJoinRegion> FindSplitJoinedRegions(List<Guid> guidsOfOtherSourceSegmentCollection) {
                return this.accessor.Rows.FindSplitJoinedRegions(guidsOfOtherSourceSegmentCollection);
            }

            public TranslationRow GetRow(int rowIndex) {
                return accessor.GetRowNoFilterSort(rowIndex);
            }
            public void RemoveNoSplitJoinReason(int rowIndex, NoSplitJoinReason noSplitJoinReason) {
                // Writes to the core by core index, skipping rx.
                this.accessor.dataCore.RemoveNoSplitJoinReason(rowIndex, noSplitJoinReason);
                this.setUIUpdateNeeded(rowIndex);
            }

            public void AddNoSplitJoinReason(int rowIndex, NoSplitJoinReason noSplitJoinReason) {
                this.accessor.dataCore.AddNoSplitJoinReason(rowIndex, noSplitJoinReason);
                this.setUIUpdateNeeded(rowIndex);
            }

            public void AddChangeMark(int rowIndex, RowDecorationImpl.RowChangeMarks rowChangeMarks, TranslationRow rejectedRow = null) {
                this.accessor.dataCore.SetChangeMark(rowIndex, rowChangeMarks);
                if (DocumentInfo.StaticInfo.DocumentType == 2 && rejectedRow != null) {
                    // The guid is computed from the core index directly, because the accessor's
                    // GetDocumentGuidOfRow expects a view index.
                    Guid g = DocumentInfo.IsView ? this.accessor.dataCore.ViewInfo.MemberDocuments[this.accessor.dataCore.ViewInfo.RowSourceInfos[rowIndex].DocumentIndex] : this.accessor.dataCore.DocumentGuid;
                    this.accessor.localCopyConflictRowContainer.Add(g, this.accessor.GetRowNoFilterSort(rowIndex).RowID, rejectedRow);
                }
                this.setUIUpdateNeeded(rowIndex);
            }

            public void ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows) {
                // The accessor refuses this while filtered or sorted, so callers must call
                // DropFilterSort first.
                this.accessor.ReplaceRowRange(replaceFrom, replaceLength, newRows);
            }

            public void SetFullSaveNeeded() {
                this.accessor.SetFullSaveNeeded();
            }

            public void ResetDocumentSlices(IDocumentSliceInfo[] documentsSlices) {
                this.accessor.ResetDocumentSlices(documentsSlices);
            }

            /// <summary>
            /// Clears filter and sort without recording an undo item. filterTag is left set, so
            /// IsFiltered reports true until DropFilter clears it (the callers' filter reset).
            /// </summary>
            public void DropFilterSort() {
                // The new flag array is sized by this class's RowCount, which counts all core
                // rows, and every entry starts false. No undo item is recorded, and the
                // core-to-view map is emptied since every row is now visible at its core index.
                this.accessor.fsi = null;
                this.accessor.sortTag = null;
                this.accessor.segStatisticsFilteredUpToDate = false;
                this.accessor.needsUpdateOnView = new bool[RowCount];
                this.accessor.rowsInNeedOfUpdate = 0;

                this.rowIndexMapping.Clear();
            }

            public void UpdateRowFromServerSynchInfo(int rowIdx, TranslationRow newContentRow) {
                // Copies the server's content, commit info without the local editing time,
                // comments, ignored warnings, warnings and ranges, purges unowned ranges and takes
                // the read-only reasons. It then adopts the server timestamp and clears all
                // local-copy-changed flags before flagging the row.
                this.accessor.dataCore.SetDesktopDocumentContent(rowIdx, newContentRow, null);
                this.accessor.dataCore.SetDesktopDocumentCommitInfoKeepEditingTime(rowIdx, newContentRow);
                this.accessor.dataCore.SetDesktopDocumentComments(rowIdx, newContentRow);
                this.accessor.dataCore.SetDesktopDocumentIgnoredWarning(rowIdx, newContentRow);
                this.accessor.dataCore.SetDesktopDocumentWarnings(rowIdx, newContentRow);

                this.accessor.dataCore.SetDesktopDocumentSegmentRanges(rowIdx, newContentRow);
                this.accessor.dataCore.PurgeUnownedRanges(rowIdx);

                this.accessor.dataCore.SetReadOnlyReasons(rowIdx, newContentRow);

                ((IRowDecorationStorage)this.accessor.GetRowNoFilterSort(rowIdx).Decoration).ServerTimeStamp = ((IRowDecorationStorage)newContentRow.Decoration).ServerTimeStamp;
                ((IRowDecorationStorage)this.accessor.GetRowNoFilterSort(rowIdx).Decoration).SetAllLocalCopyChangedFlags(false);
                setUIUpdateNeeded(rowIdx);
            }

            /// <summary>
            /// Scans every core row, ignoring any filter.
            /// </summary>
            public List<TranslationRowImpl> GetLocalCopyModifiedRows() {
                List<TranslationRowImpl> resultList = new List<TranslationRowImpl>();

                foreach (TranslationRowImpl trd in this.accessor.dataCore.Rows) {
                    if (trd.IsServerSyncNeed()) {
                        resultList.Add(trd);
                    }
                }

                return resultList;
            }

            public Guid DocumentGuid {
                get {
                    return this.accessor.DocumentGuid;
                }
            }

            public TimeStamp LastSplitJoinServerTimestamp {
                get {
                    return this.accessor.DocumentInfo.DynamicInfo.ServerLastSplitJoinTimeStamp;
                }
            }

            public TimeStamp LastLQAModelChangeServerTimestamp {
                get {
                    return this.accessor.DocumentInfo.DynamicInfo.LQAModelLastChangedTimeStamp;
                }
            }

            public TimeStamp GetLastSyncServerTimeStamp() {
                // The newest server timestamp found on any row.
                return this.accessor.Rows.Max(r => ((IRowDecorationStorage)r.Decoration).ServerTimeStamp);
            }

            public SaveResult SaveDocumentAfterServerResponseProcessed() {
                // Keeps modification time and user and skips the server commit; SaveDocument fills
                // in the project user when ModifyingUserName is empty.
                return this.accessor.SaveDocument(new SavePreferences() { KeepModifTimeAndUser = true, NoCommitToServer = true });
            }
        }
    }
}
