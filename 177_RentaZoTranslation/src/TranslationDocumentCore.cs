/*
 * Holds a translation document's rows in memory and keeps the segment statistics consistent as
 * rows, sources, targets and decorations change. Those statistics exist at three levels: the
 * document itself, the member document a row comes from when the document is a view, and the slice
 * a row belongs to when the document is sliced. Content edits funnel into ReplaceRowRange, which
 * swaps rows, updates counts at each level, rebuilds view row origins when positions shift and
 * drops the cached auto-propagation hash table. Translation state and lock changes also adjust
 * statistics, while most other decoration setters write straight into the row's mutable
 * decoration. Split and join check permission, build new rows, then hand them to ReplaceRowRange;
 * the nested DocumentSlices and ViewsSourceDocuments route each count change to the right slice or
 * member document.
 */
namespace RentaZo.Translation {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Resources;
    using System.Linq;

    using Bridarix.Utils;
    using Bridarix.Utils.Serialization;
    using RentaZo.Common;
    using RentaZo.CoreStructures;
    using RentaZo.CoreStructures.RowDecorations;
    using RentaZo.CoreStructures.Versioning;
    using RentaZo.Translation.Data;
    using RentaZo.Translation.Data.LockSegment;
    using RentaZo.Translation.Data.EditSource;
    using Segment = RentaZo.CoreStructures.Segment;


    /// <summary>
    /// Document contents. Mostly a queryable array of rows.
    /// </summary>
    public class TranslationDocumentCore : TransDocCoreForSaving
    {
        #region Member Variables

        /// <summary>Document ID etc.</summary>
        public readonly DocumentInfo DocumentInfo;
        /// <summary>
        /// ReplaceRowRange sets this to true at its start and back to false at its end, so it stays
        /// true if a replacement throws part way through. The save process reads it through
        /// TransDocCoreForSaving.
        /// </summary>
        internal bool IsDataCorrupt;

        // the last document save operation did a full save in the current save session.
        // this flag says we must do a full save next time as well.
        public bool FullSaveNeeded;

        /// <summary>
        /// Documents from whose content this view is formed.
        /// Independent of views. Only valid for TranslationDocumentType.View.
        /// </summary>
        private readonly ViewsSourceDocuments SourceDocumentsOfView;

        /// <summary>
        /// Null unless SetSlices received a non-empty slice array. IsSliced tests this field, and
        /// each count update in this class checks IsSliced before touching slices.
        /// </summary>
        internal DocumentSlices SlicesOfDocument;

        /// <summary>
        /// Doc version at load. May be null.
        /// </summary>
        public MajorVersionInfo DocVersion;

        // Build the hash table, used instead of linear lookup for searching matching slices
        AutoPropagateHashTable autoPropagateHashTable;

        /// <summary>
        /// Starts from the minimum required content version of the constructor's rows.
        /// ReplaceRowRange passes the minimum of each batch of inserted rows to IncreaseIfNeeded.
        /// </summary>
        public readonly MinRequiredContentVersion MinRequiredContentVersion;

        public bool IsReadOnlyOldVersion;

        /// <summary>
        /// Set by SetMinorVersionTrackingBase and cleared by DropMinorVersionTracking. While it is
        /// set, the save indexer returns rows rebuilt from the final markup of source and target,
        /// instead of the stored rows that carry diff markup.
        /// </summary>
        private bool forceSavingNonTrackedFinalVersion = false;

        #endregion


        #region Properties

        public string TargetLangCode {
            get { return this.DocumentInfo.StaticInfo.TargetLangCode; }
        }

        public Guid DocumentGuid {
            get { return this.DocumentInfo.StaticInfo.DocumentGuid; }
        }

        public string DocumentName {
            get { return this.DocumentInfo.DynamicInfo.DocumentName; }
        }

        public ViewSource ViewInfo {
            get { return DocumentInfo.StaticInfo.ViewInfo; }
        }

        public bool IsView {
            get { return DocumentInfo.StaticInfo.IsView; }
        }

        public bool IsSliced {
            get { return this.SlicesOfDocument != null; }
        }

        public DocumentDynamicInfo DynamicInfo {
            get { return DocumentInfo.DynamicInfo; }
        }

        public SegmentCounts SegmentStatistics {
            get { return DocumentInfo.SegmentStatistics; }
        }

        public bool NoSplitJoin {
            get { return this.DynamicInfo.NoSplitJoin; }
            set { this.DynamicInfo.NoSplitJoin = value; }
        }

        public int CurrentSegmentIndex {
            get { return this.DynamicInfo.CurrentSegmentIndex; }
            set { this.DynamicInfo.CurrentSegmentIndex = value; }
        }

        public bool SynchronizationInProgress {
            get { return this.DynamicInfo.SynchronizationInProgress; }
            set { this.DynamicInfo.SynchronizationInProgress = value; }
        }

        public int MajorVersion {
            get { return this.DynamicInfo.MajorVersion; }
            set { this.DynamicInfo.MajorVersion = value; }
        }

        public int MinorVersion {
            get { return this.DynamicInfo.MinorVersion; }
            set { this.DynamicInfo.MinorVersion = value; }
        }

        public TimeStamp LastChanged {
            get { return this.DynamicInfo.LastSaved; }
        }

        public byte TranslationStatus {
            get { return this.SegmentStatistics.TranslationStatus; }
        }

        public AutoPropagateHashTable AutoPropagateHashTable {
            get {
                // Built lazily on the first read after a change. AddRow, ReplaceRowRange and
                // SetMinorVersionTrackingBase null the field, so the next read rebuilds it from
                // the current rows and row indices.
                if (autoPropagateHashTable == null) {
                    // Build the hash table, used instead of linear lookup for searching matching slices
                    buildSegmentFinalViewHashTable();
                }
                return autoPropagateHashTable;
            }
        }

        /// <summary>
        /// Adds each row's index with a hash of its source segment. The table is filled in a local
        /// and assigned at the end, so the field is not seen half built.
        /// </summary>
        private void buildSegmentFinalViewHashTable() 
        {
            AutoPropagateHashTable hashTable = new AutoPropagateHashTable();

            // Add the segments - by calculating the final view of the segments
            for (int index = 0; index < this.rows.Count; ++index) {
                hashTable.AddSegmentHash(index, rows[index].Source);
            }

            autoPropagateHashTable = hashTable; // set field to hash table
        }

        public ViewMemberDocumentContainer MemberDocumentInfos {
            get {
                // For a view this is the member container passed to the constructor; for a plain
                // document a new container wrapping this document's own info is created on every
                // read.
                if (this.IsView) {
                    return this.SourceDocumentsOfView.DocInfos;
                }
                return new ViewMemberDocumentContainer(DocumentInfo);
            }
        }

        public IDocumentSliceInfo[] SliceInfos {
            get {
                // The slice infos are copied into a new array on every read; an unsliced document
                // yields an empty array rather than null.
                if (IsSliced) {
                    return this.SlicesOfDocument.SliceInfos.ToArray();
                }
                return new IDocumentSliceInfo[0];
            }
        }

        /// <summary>Return rows of this document.</summary>
        public ReadOnlyRowCollection Rows { get { return this.rows.Rows; } }

        #region Row lists

        /// <summary>Container for doc rows.</summary>
        private DoublyIndexedTranslationRowImplList rows = new DoublyIndexedTranslationRowImplList();

        /// <summary>Adds row to list of rows and updates internal document state.</summary>
        /// <param name="row"></param>
        public void AddRow(TranslationRowImpl row) {
            // Word and character counts are computed here only when the row arrives with a zero
            // source character count, so rows loaded with stored counts keep them.
            if (row == null) {
                throw new ArgumentNullException("row");
            }
            // set this now, 
            // because at this time minor versioning hasn't been initialized,
            // and the source segment should not be recalculated.
            if (row.Decoration.SourceCharCount == 0) {
                int wordsInSrcSegment;
                int charsInSrcSegment;
                WordCounter.CountSegmentWordsAndCharsForDocumentSize(
                    row.Source,
                    out wordsInSrcSegment,
                    out charsInSrcSegment);
                row.__Decoration.SourceWordCount = wordsInSrcSegment;
                row.__Decoration.SourceCharCount = charsInSrcSegment;
            }

            // Adding a row changes the index range the hash table covers, so the cache is dropped.
            // Only the document's own statistics are updated here; RestoreForUndoRedo adds view
            // and slice counts itself after calling this.
            this.rows.Add( row);
            autoPropagateHashTable = null;
            this.SegmentStatistics.AddRowInfo( row);
        }

        /// <summary>Returns indexed TranslationRowImpl from row list</summary>
        public TranslationRow this[int idx] { get { return this.rows[idx]; } }

        /// <summary>Returns TranslationRowImpl from row list with the specified GUID.</summary>
        public TranslationRow this[Guid rowId] {
            // FindIndex gives a negative value when no row has the ID, so an unknown ID yields
            // null instead of an exception.
            get { int found = this.rows.FindIndex(rowId); return found < 0 ? null : this.rows[found]; }
        }

        /// <summary>Returns number of rows in doc.</summary>
        public int Length { get { return this.Rows.Count; } }

        #endregion

        #endregion

        /// <summary>Creates a CoreState.</summary>
        public TranslationDocumentCore(DocumentInfo documentInfo, IList<TranslationRowImpl> newRows, ViewMemberDocumentContainer viewsSourceDocumentInfos) {
            // Rows are added through AddRow before the view check; IsView reads the passed
            // DocumentInfo, so it is already valid. A view must get member document infos and a
            // plain document must get null, otherwise ArgumentException is thrown.
            this.DocumentInfo = documentInfo;

            this.rows = new DoublyIndexedTranslationRowImplList();

            foreach (TranslationRowImpl row in newRows) {
                this.AddRow( row);
            }
            if (this.IsView) {
                if (viewsSourceDocumentInfos == null) {
                    throw new ArgumentException("Views should have at least one source document.");
                }
                // The ViewsSourceDocuments constructor checks that the container has an entry for
                // every member document listed in the view info.
                this.SourceDocumentsOfView = new ViewsSourceDocuments(documentInfo.StaticInfo, viewsSourceDocumentInfos);
            } else if(viewsSourceDocumentInfos != null) {
                throw new ArgumentException("Documents are not allowed to have source docuemnts.");
            }
            this.MinRequiredContentVersion = new MinRequiredContentVersion(newRows.GetMinimumRequiredContentVersion());
            // Totals are recomputed from all rows into a fresh SegmentCounts and copied into
            // SegmentStatistics. Slices are not set up yet at this point, so the slice branch does
            // nothing during construction.
            this.RecalculateSegmentStatistics();
        }


        /// <summary>
        /// A null or empty array turns slicing off. Otherwise DocumentSlices computes per-slice
        /// counts and maps every row inside a slice range to that slice. With mayBePartial, rows
        /// outside all slices are tolerated instead of throwing.
        /// </summary>
        public void SetSlices(IDocumentSliceInfo[] documentsSlices, bool mayBePartial) {
            if (documentsSlices != null && documentsSlices.Any()) {
                this.SlicesOfDocument = new DocumentSlices(rows.Rows, documentsSlices, mayBePartial);
            } else {
                this.SlicesOfDocument = null;
            }
        }

        /// <summary>
        /// Passes this instance together with the project-level data to a new ReadOnlyDocumentCore.
        /// </summary>
        public ReadOnlyDocumentCore AsReadOnly(
            string projectDirectory,
            TagDefinition tagDef,
            ExternalPreviewInfo externalPreviewInfo,
            MajorVersionInfo docVersion,
            LQAModel lqaModel)
        {
            return new ReadOnlyDocumentCore(this, projectDirectory, tagDef, externalPreviewInfo, docVersion, lqaModel);
        }
        
        /// <summary>Replaces the current segment between segment separators</summary>
        /// <param name="rowIndex">Index of row</param>
        /// <param name="newSource"></param>
        public void ReplaceSource(int rowIndex, Segment newSource, IEditSourceChecker editSourceChecker = null) {
            // Leaves the row's OriginalSource untouched, because setOriginalSource is false.
            ReplaceSourceAndOriginalSource(rowIndex, newSource, false, null, editSourceChecker);
        }

        /// <summary>
        /// Also writes OriginalSource. The Veri.Fy check in the shared method requires exactly one
        /// of the old and new original sources to be null. It can therefore set one where none
        /// existed or clear an existing one, but not replace one with another.
        /// </summary>
        public void ReplaceSourceAndOrig(int rowIndex, Segment newSource, Segment origSource, IEditSourceChecker editSourceChecker = null)
        {
            ReplaceSourceAndOriginalSource(rowIndex, newSource, true, origSource, editSourceChecker);
        }

        /// <summary>
        /// The order matters. The current row's counts are captured before the shared decoration
        /// object is changed. Word counts, highlights and source-side markers are then reset, and a
        /// new row is built around the same target, meta and decoration objects before the swap.
        /// </summary>
        private void ReplaceSourceAndOriginalSource(int rowIndex, Segment newSource, bool setOriginalSource, Segment newOriginalSource, IEditSourceChecker editSourceChecker = null)
        {
            if (newSource == null) {
                throw new ArgumentNullException("newSource");
            }

            // A refusing checker makes the call return silently, with no exception and no change.
            if (editSourceChecker != null && !editSourceChecker.CanEditSource())
                return;

            // The expected structural tag count is the difference between the row's last and first
            // structural tag labels; for labels 4 and 7 it is 3. A new source whose final view has
            // a different count is adjusted to it, except on translatable attribute rows.
            int newStructuralTagCount = this.rows[rowIndex].Meta.LastStructuralTagLabel -
                                        this.rows[rowIndex].Meta.FirstStructuralTagLabel;
            if ((newSource.FinalView.NumberOfStructuralTags != newStructuralTagCount) &&
                !this.rows[rowIndex].IsTranlatableAttributeRow) {
                newSource = newSource.AdjustNumberOfFinalStructuralTags(newStructuralTagCount);
            }

            Segment prevTargetSeg = this.rows[rowIndex].Target;
            RowMeta prevMeta = this.rows[rowIndex].Meta;
            RowDecorationImpl prevDecor = this.rows[rowIndex].__Decoration;
            if (setOriginalSource) {
                Veri.Fy(
                    (prevDecor.OriginalSource == null && newOriginalSource != null) ||
                    (prevDecor.OriginalSource != null && newOriginalSource == null),
                    "Original source cannot be reset");
                prevDecor.OriginalSource = newOriginalSource;
            }
            // Taken while the decoration still holds the old source counts, because prevDecor is
            // the same object that is modified below.
            RowCountsAndStatusForSegmentCounts prevCountsToDelete =
                TranslationRowSegmentCountsHelper.GetRowCountsForSegmentCountsModify(this.rows[rowIndex]);

            //Reset the source charCount to new segment
            int newSourceWordsInSegment;
            int newSourceCharsInSegment;
            WordCounter.CountSegmentWordsAndCharsForDocumentSize(
                newSource,
                out newSourceWordsInSegment,
                out newSourceCharsInSegment);
            // New word and character counts are written into the existing decoration, which the
            // replacing row reuses.
            prevDecor.SourceCharCount = newSourceCharsInSegment;
            prevDecor.SourceWordCount = newSourceWordsInSegment;

            // These were computed for the old source text, so they are cleared.
            prevDecor.SourceHighlights = null;
            prevDecor.SourceSubSegmentLookupInfos = null;

            // With onlyHighlights true and source side true, find marks of category 1 or 2 and
            // target-side marks survive. Filtering markers on the source side are cleared and
            // target-side ones kept.
            this.ClearFindReplaceMarks(rowIndex, true, true);
            // Check highlights on the modified segment
            this.ClearFilteringMarkers(rowIndex, true);

            prevDecor.Dirty = true;

            //finishes construction of the new row
            TranslationRowImpl replacingRow = new TranslationRowImpl(newSource, prevTargetSeg, prevMeta, prevDecor);

            this.ReplaceRow(rowIndex, replacingRow);
            this.SegmentStatistics.Modify(replacingRow, prevCountsToDelete);
            if (IsView) {
                this.SourceDocumentsOfView.ModifySegmentCounts(rowIndex, replacingRow, prevCountsToDelete);
            }
            if (IsSliced) {
                this.SlicesOfDocument.ModifySegmentCounts(replacingRow, prevCountsToDelete);
            }
        }

        /// <summary>Replaces the current segment between segment separators</summary>
        /// <param name="rowIndex">Index of row</param>
        /// <param name="newTarget"></param>
        public void ReplaceTarget(int rowIndex, Segment newTarget) {
            // Statistics are not touched here directly; ReplaceRow goes through the single-row
            // path of ReplaceRowRange, which updates them.
            if (newTarget == null) {
                throw new ArgumentNullException("newTarget");
            }

            Segment prevSourceSeg = this.rows[rowIndex].Source;
            RowMeta prevMeta = this.rows[rowIndex].Meta;
            RowDecorationImpl prevDecor = this.rows[rowIndex].__Decoration;

            // Check highlights on the modified segment
            this.ClearFindReplaceMarks(rowIndex, true, false);
            this.ClearFilteringMarkers(rowIndex, false);

            prevDecor.Dirty = true;

            TranslationRowImpl replacingRow = new TranslationRowImpl(prevSourceSeg, newTarget, prevMeta, prevDecor);

            this.ReplaceRow(rowIndex, replacingRow);
        }

        /// <summary>Replaces the current segment between segment separators</summary>
        /// <param name="rowIndex">Index of row</param>
        /// <param name="newRow"></param>
        public void ReplaceRow(int rowIndex, TranslationRowImpl newRow) {
            // Wraps the row in a one-element array, so ReplaceRowRange takes its in-place
            // single-row branch.
            if (newRow == null) {
                throw new ArgumentNullException("newRow");
            }

            ReplaceRowRange(rowIndex, 1, new TranslationRowImpl[] { newRow });
        }

        /// <summary>
        /// Set the DocumentState.IsDataCorrupt flag if something is broken.
        /// </summary>
        public void ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows) {
            // Rows count as changed when the number of rows differs, or when any position gets a
            // different row ID. Replacing one row with its two split halves sets this; swapping a
            // row for an edited copy with the same ID does not.
            bool rowsChanged =
                !(replaceLength == newRows.Length); // if lenght is as much as rows, then check if row IDs are the same.
            if (!rowsChanged) {
                for (int i = 0; i < newRows.Length; i++) {
                    if (this.rows[replaceFrom + i].Meta.RowID != newRows[i].Meta.RowID) {
                        rowsChanged = true;
                        break;
                    }
                }
            }
            if (rowsChanged) {
                // Only ever cleared here, never set back to true.
                DocumentInfo.DynamicInfo.IsQuickSynchPossible = false;
            }

            this.IsDataCorrupt = true;
            // With one row replaced by one row, positions stay the same. The row is swapped in
            // place and its counts modified, and view origins and slice indices are left as they
            // are.
            if (replaceLength == 1 && newRows.Length == 1) {
                TranslationRowImpl originalRow = this.rows[replaceFrom];
                RowCountsAndStatusForSegmentCounts prevCountsToDelete =
                    TranslationRowSegmentCountsHelper.GetRowCountsForSegmentCountsModify(originalRow);

                TranslationRowImpl newRow = newRows[0];
                newRow.__Decoration.Dirty = true;
                // Each inserted row is marked dirty, and its minor version store position is reset
                // to -1.
                newRow.__Decoration.MinorVersionStorePos = -1;
                this.rows[replaceFrom] = newRow;
                this.SegmentStatistics.Modify(newRow, prevCountsToDelete);
                if (IsView) {
                    this.SourceDocumentsOfView.ModifySegmentCounts(replaceFrom, newRow, prevCountsToDelete);
                }
                if (IsSliced) {
                    this.SlicesOfDocument.ModifySegmentCounts(newRow, prevCountsToDelete);
                }
            } else {
                // The rows about to be removed are taken before removal and passed to
                // AfterReplaceRow, which needs them to subtract slice counts and forget their IDs.
                ReadOnlyRowCollection prevSlicedRows = null;
                if (IsSliced) {
                    prevSlicedRows = rows.GetReadonlyRange(replaceFrom, replaceLength);
                }
                // Each RemoveAt shifts the next row down into replaceFrom, so the same index is
                // removed replaceLength times.
                for (int i = 0; i != replaceLength; ++i) {
                    TranslationRowImpl row = this.rows[replaceFrom];
                    this.SegmentStatistics.RemoveRowInfo(row);
                    if (IsView) {
                        this.SourceDocumentsOfView.RemoveRowInfo(replaceFrom, row);
                    }
                    this.rows.RemoveAt(replaceFrom);
                }
                // New rows are inserted at the same index in reverse, so they end up in their
                // original order. For new rows A and B at index 5, B is inserted first and then A,
                // leaving A at 5 and B at 6.
                for (int i = newRows.Length - 1; i >= 0; --i) {
                    TranslationRowImpl newRow = newRows[i];
                    newRow.__Decoration.Dirty = true;
                    newRow.__Decoration.MinorVersionStorePos = -1;
                    this.rows.Insert(replaceFrom, newRow);
                    this.SegmentStatistics.AddRowInfo(newRow);
                    if (IsView) {
                        this.SourceDocumentsOfView.AddRowInfo(replaceFrom, newRow);
                    }
                }
                if (IsSliced) {
                    this.SlicesOfDocument.AfterReplaceRow(replaceFrom, prevSlicedRows, newRows, rows.Rows);
                }
                // Origins before the block are kept. The new rows are all attributed to the source
                // document of the first replaced row, with consecutive row indices from its row
                // index. Later rows of that document shift by the new count minus the replaced
                // count; rows of other documents are unchanged.
                if (IsView) { // update the ViewInfo
                    var rowsources = new List<RowOrigin>(this.rows.Count);
                    // Read before SetViewInfo below, so this is the origin in the old view info.
                    // Example: three rows joined into one at a position whose origin is document
                    // 2, row 40. The joined row gets document 2, row 40, and later rows of
                    // document 2 move back by 2.
                    short sourceDocumentIndex = ViewInfo.RowSourceInfos[replaceFrom].DocumentIndex;
                    int shift = newRows.Length - replaceLength;

                    rowsources.AddRange(this.ViewInfo.RowSourceInfos.Take(replaceFrom));

                    for (int i = 0; i < newRows.Length; ++i) {
                        rowsources.Add(new RowOrigin(sourceDocumentIndex, ViewInfo.RowSourceInfos[replaceFrom].RowIndex + i));
                    }
                    foreach (var rowInfo in this.ViewInfo.RowSourceInfos.Skip(replaceFrom).Skip(replaceLength)) {
                        if (rowInfo.DocumentIndex != sourceDocumentIndex) {
                            rowsources.Add(rowInfo);
                        } else {
                            rowsources.Add(new RowOrigin(sourceDocumentIndex, rowInfo.RowIndex + shift));
                        }
                    }
                    ViewSource newViewInfo = new ViewSource(ViewInfo.MemberDocuments, rowsources.ToArray(), ViewInfo.ContainsAllRowsOfMemberDocuments);

                    DocumentInfo.StaticInfo.SetViewInfo(newViewInfo);
                }
            }
            this.MinRequiredContentVersion.IncreaseIfNeeded(newRows.GetMinimumRequiredContentVersion());
            // Any replacement changes row contents or indices, so the auto-propagation table is
            // rebuilt on next use.
            this.autoPropagateHashTable = null;
            this.IsDataCorrupt = false;
        }

        /// <summary>
        /// For a plain document this returns its own info whatever the index. For a view it returns
        /// the member document the row's view origin points to.
        /// </summary>
        public DocumentInfo GetDocumentInfoForRow(int rowIdx) {
            if (!this.IsView) {
                return this.DocumentInfo;
            }
            return this.SourceDocumentsOfView.GetInfoForRow(rowIdx);
        }

        public DocumentInfo GetDocumentInfoForRow(Guid rowId) {
            if (!this.IsView) {
                return this.DocumentInfo;
            }
            // The row ID is turned into a position with FindIndex before the view origin lookup.
            return this.SourceDocumentsOfView.GetInfoForRow(this.rows.FindIndex(rowId));
        }

        /// <summary>
        /// Returns null when the document is not sliced. When sliced, DocumentSlices throws for a
        /// row that is in no slice unless the slices were set as possibly partial.
        /// </summary>
        public IDocumentSliceInfo GetSliceInfoForRow(Guid rowId) {
            if (this.IsSliced) {
                return this.SlicesOfDocument.GetInfoForRow(rowId);
            }
            return null;
        }


        /// <summary>
        /// Changes the decoration of the row at <code>rowIndex</code>. Returns true if the decoration actually changed.</summary>
        public bool UpdateDecoration(
            int rowIndex, RowDecoration updaterDecor, bool commentDeletionDisabled,
            bool updateLQAErrors = true, bool onlyCommentsCanChange = false, ILockSegmentChecker lockSegmentChecker = null)
        {
            // Each field of the updater is compared with the current decoration and copied only
            // when it differs; the return value reports whether anything changed. Translation
            // state and lock go through their setters, so statistics stay in step.
            // onlyCommentsCanChange skips this first group and leaves LQA errors, comments and
            // segment ranges.
            if (updaterDecor == null) {
                throw new ArgumentNullException("newDecor");
            }

            bool decoChanged = false;

            RowDecorationImpl originalDecor = this.rows[rowIndex].__Decoration;

            // decoration member contents may have changed.
            if (!onlyCommentsCanChange) {
                if (originalDecor.TranslationState != updaterDecor.TranslationState) {
                    decoChanged = true;
                    this.SetTranslationState(rowIndex, updaterDecor.TranslationState);
                }
                if (originalDecor.Locked != updaterDecor.Locked) {
                    decoChanged = true;
                    this.SetLocked(rowIndex, updaterDecor.Locked, lockSegmentChecker);
                }

                if (originalDecor.MaxLengthChars != updaterDecor.MaxLengthChars) {
                    decoChanged = true;
                    originalDecor.MaxLengthChars = updaterDecor.MaxLengthChars;
                }
                if (originalDecor.LastModifiedRole != updaterDecor.LastModifiedRole) {
                    decoChanged = true;
                    originalDecor.LastModifiedRole = updaterDecor.LastModifiedRole;
                }

                // A null InsertedMatch in the updater counts as no change, so this path cannot
                // clear an existing match.
                if (updaterDecor.InsertedMatch != null) {
                    if (originalDecor.InsertedMatch == null || !originalDecor.InsertedMatch.Equals(updaterDecor.InsertedMatch)) {
                        decoChanged = true;
                        originalDecor.InsertedMatch = updaterDecor.InsertedMatch;
                    }
                }

                if (originalDecor.Propagated != updaterDecor.Propagated) {
                    decoChanged = true;
                    originalDecor.Propagated = updaterDecor.Propagated;
                }

                if (originalDecor.AutoPropagateDisabled != updaterDecor.AutoPropagateDisabled) {
                    decoChanged = true;
                    originalDecor.AutoPropagateDisabled = updaterDecor.AutoPropagateDisabled;
                }

                #region UserConfirmInfo

                // Commit infos are matched per role. SingleOrDefault throws if the current
                // decoration holds two infos for one role. Roles present only in the current
                // decoration are not visited by this loop.
                foreach (UserConfirmInfo ci in updaterDecor.CommitInfo) {
                    UserConfirmInfo commitInfo = originalDecor.CommitInfo.Where(c => c.Role == ci.Role).SingleOrDefault();
                    if (commitInfo == null || !commitInfo.Equals(ci)) {
                        originalDecor.SetUserCommitInfo(ci, true);
                        decoChanged = true;
                    }
                }

                #endregion //UserConfirmInfo

                decoChanged |= setReadOnlyReasons(originalDecor, updaterDecor);
            }

            bool commentsChanged = false;
            bool reasonToPurgeRanges = false;
            bool lqaErrorsChanged = false;
            // Skipped entirely when updateLQAErrors is false, even if the errors differ.
            if (updateLQAErrors && !originalDecor.LQAErrors.Equals(updaterDecor.LQAErrors)) {
                decoChanged = lqaErrorsChanged = true;
                originalDecor.SetLQAErrors(updaterDecor.LQAErrors);
            }

            if (DocumentExtensions.CommentsHaveChanged(originalDecor, updaterDecor, false)) {
                decoChanged = commentsChanged = true;
                // MergeComments also purges unowned ranges of the row on its own.
                this.MergeComments(rowIndex, updaterDecor.Comments, commentDeletionDisabled);
            }
            if (!RowDecorationImpl.SegmentRangesEqual(RowDecorationImpl.WhichRanges.Source, originalDecor, updaterDecor as RowDecorationImpl)) {
                decoChanged = reasonToPurgeRanges = true;
                this.MergeSegmentRanges(rowIndex, true, updaterDecor.SourceSegmentRanges);
            }
            if (!RowDecorationImpl.SegmentRangesEqual(RowDecorationImpl.WhichRanges.Target, originalDecor, updaterDecor as RowDecorationImpl)) {
                decoChanged = reasonToPurgeRanges = true;
                this.MergeSegmentRanges(rowIndex, false, updaterDecor.TargetSegmentRanges);
            }
            // Ranges carry the ID of the comment or LQA error that owns them, as AddComment and
            // AddLQAError show. A purge follows whenever comments, LQA errors or ranges changed.
            if (commentsChanged || lqaErrorsChanged || reasonToPurgeRanges) {
                originalDecor.PurgeUnownedRanges();
            }
            return decoChanged;
        }

        /// <summary>
        /// Changes the comments of the row at <code>rowIndex</code>. Returns true if the comments actually changed.</summary>
        public bool UpdateComments(int rowIndex, RowDecoration updaterDecor, bool commentDeletionDisabled,
            bool updateLQAErrors = true)
        {
            // Same as UpdateDecoration with only the comment, LQA error and segment range part
            // active; no lock checker is involved.
            return UpdateDecoration(rowIndex, updaterDecor, commentDeletionDisabled, updateLQAErrors : updateLQAErrors, onlyCommentsCanChange: true, lockSegmentChecker: null);
        }


        /// <summary>
        /// Changes the errors and warnings of a row. Returns true if an error or warning changed.</summary>
        public bool UpdateErrorsAndWarnings(int rowIndex, RowDecoration updaterDecor) {
            if (updaterDecor == null) {
                throw new ArgumentNullException("newDecor");
            }

            bool errorWarningChanged = false;

            RowDecorationImpl originalDecor = this.rows[rowIndex].__Decoration;

            // The |= operator does not short-circuit, so all three setters run even when an
            // earlier one already reported a change.
            errorWarningChanged |= originalDecor.SetErrors(updaterDecor.Errors);
            errorWarningChanged |= originalDecor.SetWarnings(updaterDecor.Warnings);
            errorWarningChanged |= originalDecor.SetIgnoredWarnings(updaterDecor.IgnoredWarnings);

            return errorWarningChanged;
        }

        private bool setReadOnlyReasons(RowDecorationImpl myDecor, RowDecoration updaterDecor)
        {
            bool isChanged = myDecor.SetReadOnlyReasons(updaterDecor.ReadOnlyReasons, true);
            return isChanged;
        }

        public void SetReadOnlyReasons(int rowIdx, TranslationRow newContentRow)
        {
            // The changed flag from the decoration is discarded here.
            setReadOnlyReasons(rows[rowIdx].__Decoration, newContentRow.Decoration);
        }

        /// <summary>
        /// Changes the segment ranges on one side.</summary>
        public void MergeSegmentRanges(int rowIdx, bool isSourceSide, IEnumerable<SegmentRange> updaterRanges) {
            // Merges the given ranges into one side of the row: source when isSourceSide is true,
            // target otherwise.
            this.rows[rowIdx].__Decoration.MergeSegmentRangesWithList(isSourceSide, updaterRanges);
        }

        public void PurgeUnownedRanges(int rowIdx) {
            this.rows[rowIdx].__Decoration.PurgeUnownedRanges();
        }

        /// <summary>Sets translation state of the row of the specified index.</summary>
        public void SetTranslationState(int rowIndex, ushort newTranslationState) {
            // Returns early when the state is unchanged. Otherwise the old counts are captured
            // before the write, then the document, member document and slice counts are modified
            // from them.
            ushort oldTranslationState = this[rowIndex].Decoration.TranslationState;
            if (newTranslationState == oldTranslationState) {
                return;
            }

            RowDecorationImpl decor = this.rows[rowIndex].__Decoration;
            RowCountsAndStatusForSegmentCounts oldStatus = TranslationRowSegmentCountsHelper.GetRowCountsForSegmentCountsModify(this[rowIndex]);
            decor.TranslationState = newTranslationState;
            this.SegmentStatistics.Modify(this[rowIndex], oldStatus);
            if (IsView) {
                this.SourceDocumentsOfView.ModifySegmentCounts(rowIndex, this.rows[rowIndex], oldStatus);
            }
            if (IsSliced) {
                this.SlicesOfDocument.ModifySegmentCounts(this.rows[rowIndex], oldStatus);
            }
        }


        /// <summary>Sets locked status of the row of the specified index.</summary>
        public void SetLocked(int rowIndex, bool value, ILockSegmentChecker lockSegmentChecker = null) {
            // A refusing checker logs a warning with the 1-based row number (index 4 is logged as
            // Row 5) and returns without change. The checker is consulted before the equality
            // test, so a refusal logs even when the value would not change.
            if (lockSegmentChecker != null && !lockSegmentChecker.CanLockSegment()) {
                string warningMessage = string.Format(
                    "Row {0} in document {1} could not be edited, because it was locked and the unlock/lock option ",
                    rowIndex + 1,
                    DocumentInfo.Name) + "was disabled for the project/document.";
                Log.WriteWarning(warningMessage);
                return;
            }
            if (this[rowIndex].Decoration.Locked == value) {
                return;
            }
            // Counts are captured before the lock flag is written, because the statistics depend
            // on the locked status.
            RowCountsAndStatusForSegmentCounts oldStatus = TranslationRowSegmentCountsHelper.GetRowCountsForSegmentCountsModify(this[rowIndex]);
            this.rows[rowIndex].__Decoration.Locked = value;
            this.SegmentStatistics.Modify(this[rowIndex], oldStatus);
            if (IsView) {
                this.SourceDocumentsOfView.ModifySegmentCounts(rowIndex, this.rows[rowIndex], oldStatus);
            }
            if (IsSliced) {
                this.SlicesOfDocument.ModifySegmentCounts(this.rows[rowIndex], oldStatus);
            }
        }

        /// <summary>
        /// Sets auto split/join state of the row of the specified index.</summary>
        public void SetAutoSplitJoinState(int rowIndex, byte value) {
            // Unlike translation state and lock, this flag does not feed segment statistics, so
            // only the decoration is written.
            if (this[rowIndex].Decoration.AutoSplitJoinState == value) {
                return;
            }

            this.rows[rowIndex].__Decoration.AutoSplitJoinState = value;
        }
        /// <summary>
        /// Sets the auto-propagation disabled flag of the row of the specified index.</summary>
        public void SetAutoPropagateDisabled(int rowIndex, bool value) {
            if (this[rowIndex].Decoration.AutoPropagateDisabled == value) {
                return;
            }

            this.rows[rowIndex].__Decoration.AutoPropagateDisabled = value;
        }

        /// <summary>Sets the warning ignored property</summary>
        public bool SetWarningIgnored(int rowIndex, SegmentCheckInfo si, IgnoreInfo ignoreInfo) {
            return this.rows[rowIndex].__Decoration.SetWarningIgnored(si, ignoreInfo);
        }

        /// <summary>Unsets the warning ignored flag</summary>
        public bool SetWarningNotIgnored(int rowIndex, SegmentCheckInfo si) {
            return this.rows[rowIndex].__Decoration.SetWarningNotIgnored(si);
        }

        /// <summary>Sets source highlights of the row.</summary>
        public void SetSourceHighlights(int rowIndex, Highlight[] highLight) {
            this.rows[rowIndex].__Decoration.SourceHighlights = highLight;
        }

        /// <summary>Sets target highlights of the row.</summary>
        public void SetTargetHighlights(int rowIndex, Highlight[] highLight) {
            this.rows[rowIndex].__Decoration.TargetHighlights = highLight;
        }

        /// <summary>Sets spelling errors of the target row.</summary>
        public void SetSpellingErrors(int rowIndex, CachedSpellingError[] err) {
            this.rows[rowIndex].__Decoration.SpellingErrors = err;
        }

        /// <summary>Sets grammar errors of the target row.</summary>
        public void SetGrammarErrors(int rowIndex, GrammarErrorWithIgnoreOnce[] err) {
            this.rows[rowIndex].__Decoration.GrammarErrors = err;
        }

        /// <summary> Sets the ignoreOnce flag of the row. If set, the grammar checker will ignore existing errors once.</summary>
        public void SetGrammarIgnoreOnce(int rowIndex, bool value) {
            this.rows[rowIndex].__Decoration.GrammarIgnoreOnce = value;
        }

        /// <summary>Replace the error of this row</summary>
        public void SetErrors(int rowIndex, IEnumerable<SegmentCheckInfo> errors) {
            this.rows[rowIndex].__Decoration.SetErrors(errors);
        }

        /// <summary>Replace the warning of this row</summary>
        public void SetWarnings(int rowIndex, IEnumerable<SegmentCheckInfo> warnings) {
            this.rows[rowIndex].__Decoration.SetWarnings(warnings);
        }

        /// <summary>
        /// Sets the propagated flag of the row contents
        /// </summary>
        public void SetPropagated(int rowIndex, bool value) {
            this.rows[rowIndex].__Decoration.Propagated = value;
        }

        /// <summary>
        /// Sets when the translator commited the segment.
        /// </summary>
        public void SetTranslatorCommit(int rowIndex, ushort role, TimeStamp timeStamp, string userName, int matchRate) {
            this.rows[rowIndex].__Decoration.SetUserCommitInfo(new UserConfirmInfo(role, userName, timeStamp, matchRate, 0), false);
        }

        /// <summary>
        /// Adds a reason to the NoSplitJoin list.
        /// </summary>
        public void AddNoSplitJoinReason(int row, NoSplitJoinReason r) {
            this.rows[row].__Decoration.AddNoSplitJoinReason(r);
        }
        /// <summary>
        /// Removes a reason from the NoSplitJoin list.
        /// </summary>
        public void RemoveNoSplitJoinReason(int row, NoSplitJoinReason r) {
            this.rows[row].__Decoration.RemoveNoSplitJoinReason(r);
        }

        /// <summary>
        /// Sets the information about the last TM update (by insert or by autopropagate).
        /// </summary>
        public void SetInsertedMatch(int row, InsertedMatch val) {
            this.rows[row].__Decoration.InsertedMatch = val;
        }
        /// <summary>
        /// Sets the change marks of a row.
        /// </summary>
        public void SetChangeMark(int row, RowDecorationImpl.RowChangeMarks val) {
            this.rows[row].__Decoration.ChangeMark = val;
        }
        /// <summary>
        /// Adds a Find & Replace Mark to a row.
        /// </summary>
        public void AddFindReplaceMark(int row, SegmentCheckInfo frmark) {
            this.rows[row].__Decoration.AddFindReplaceMark(frmark);
        }

        /// <summary>
        /// Clears all Find & Replace Marks.
        /// </summary>
        public void ClearFindReplaceMarks(int row, bool onlyHighlights = false, bool? isSourceSideRelated = null) {
            // By default every find and replace mark is cleared. With onlyHighlights, marks of
            // category 1 or 2 are kept, and when a side is given, marks of the other side are kept
            // as well. For side true, a source-side mark of category 3 is removed while a
            // target-side one stays.
            if (!onlyHighlights) {
                this.rows[row].__Decoration.ClearFindReplaceMarks();
                return;
            }
            var nonHighlightMarkers =
                from m in this[row].Decoration.FindMarkers
                where m.CategoryId == 1 || m.CategoryId == 2 ||
                isSourceSideRelated != null && m.IsSourceSideRelated != isSourceSideRelated
                select m;
            // The query reads the row's own marker list, which is cleared next, so it is
            // materialized first.
            nonHighlightMarkers = nonHighlightMarkers.ToList();
            this.rows[row].__Decoration.ClearFindReplaceMarks();
            foreach (SegmentCheckInfo dr in nonHighlightMarkers) {
                this.rows[row].__Decoration.AddFindReplaceMark(dr);
            }
        }


        /// <summary>
        /// Adds a Filtering Marker to a row.
        /// </summary>
        public void AddFilteringMarker(int row, SegmentCheckInfo marker) {
            this.rows[row].__Decoration.AddFilteringMarker(marker);
        }

        /// <summary>
        /// Clears all Filtering Markers.
        /// </summary>
        public void ClearFilteringMarkers(int row, bool? isSourceSideRelated = null) {
            // With a side given, markers of the other side are saved, all are cleared, and the
            // saved ones re-added. Null clears every filtering marker.
            if (isSourceSideRelated != null) {
                List<SegmentCheckInfo> otherMarkers = this[row].Decoration.FilteringMarkers.Where(m => m.IsSourceSideRelated != isSourceSideRelated).ToList();

                this.rows[row].__Decoration.ClearFilteringMarkers();

                foreach (SegmentCheckInfo dr in otherMarkers) {
                    this.rows[row].__Decoration.AddFilteringMarker(dr);
                }
            } else {
                this.rows[row].__Decoration.ClearFilteringMarkers();
            }
        }

        public void SetMTLookupResult(int row, MTLookupResultCollection mtCache) {
            this.rows[row].__Decoration.MTLookupResults = mtCache;
        }

        public void SetEditingTimeStart(int rowIndex, long value) {
            this.rows[rowIndex].__Decoration.EditingTimeStart = value;
        }

        public void AddEditingTimeForRole(int rowIndex, ushort role, int editTimeToAdd)
        {
            // A negative amount throws ArgumentOutOfRangeException.
            if (editTimeToAdd < 0) {
                throw new ArgumentOutOfRangeException("editTimeToAdd");
            }
            // A role with no commit info gets a new entry with no user or timestamp. An existing
            // entry keeps role, user, timestamp and match rate. Either way editTimeToAdd is passed
            // as the editing time to SetUserCommitInfo with false.
            UserConfirmInfo origInfo = this.rows[rowIndex].Decoration.GetCommitInfo(role);
            if (origInfo == null) {
                origInfo = new UserConfirmInfo(role, null, null, 0, editTimeToAdd);
            } else {
                origInfo = new UserConfirmInfo(origInfo.Role, origInfo.UserName, origInfo.Timestamp, origInfo.MatchRate, editTimeToAdd);
            }
            this.rows[rowIndex].__Decoration.SetUserCommitInfo(origInfo, false);
        }

        #region Decoration - comment marks

        /// <summary>
        /// After merging, ranges whose owning comment is gone are purged.
        /// </summary>
        public void MergeComments(int rowIdx, IEnumerable<Comment> updaterComments, bool commentDeletionDisabled) {
            var prevDecor = this.rows[rowIdx].__Decoration;
            prevDecor.MergeCommentsWithList(updaterComments, commentDeletionDisabled);
            prevDecor.PurgeUnownedRanges();
        }

        /// <summary>
        /// A highlight range is added only when both start and length are non-negative, so the
        /// defaults add none. The range goes on the source or target according to AppliesTo, and
        /// the comment ID is its owner.
        /// </summary>
        public void AddComment(int rowIdx, Comment comment, CharIndex? highlightStart = null, int highlightLength = -1) {
            if (highlightStart == null) {
                highlightStart = CharIndex.Invalid;
            }
            this.rows[rowIdx].__Decoration.AddComment(comment);
            if (highlightStart.Value.Value > -1 && highlightLength > -1) { // If there is a highlight range adds it to the row decoration
                SegmentRange segRange = new SegmentRange(
                        comment.CommentID,
                        highlightStart.Value,
                        highlightLength,
                        comment.AppliesTo == CommentAppliesTo.SourceSegment ? this.rows[rowIdx].Source : this.rows[rowIdx].Target);
                var ranges = new List<SegmentRange>();
                ranges.Add(segRange);
                this.rows[rowIdx].__Decoration.AddOrReplaceSegmentRangeOfOneOwner((comment.AppliesTo == CommentAppliesTo.SourceSegment), ranges);
            }
        }

        public void DeleteLQAError(int rowIdx, Guid errorId) 
        {
            // Only removes the error and marks the row dirty; the error's segment range is not
            // touched here.
            rows[rowIdx].__Decoration.LQAErrorsRaw.DeleteError(errorId);
            rows[rowIdx].__Decoration.Dirty = true;
        }

        public void AddLQAError(int rowIdx, LQAErrorInfo error, CharIndex highlightStart, int highlightLength)
        {
            // The range must lie within the target. Start 3 with length 5 on a target of length 7
            // throws, because 3 + 5 = 8 exceeds 7.
            if (highlightStart.Value < 0 || highlightStart.Value + highlightLength > rows[rowIdx].Target.Length) {
                throw new ArgumentException("Range not within target segment.");
            }
            rows[rowIdx].__Decoration.LQAErrorsRaw.AddError(error);
            SegmentRange segRange = new SegmentRange(
                error.ErrorID,
                highlightStart,
                highlightLength,
                rows[rowIdx].Target);
            var ranges = new List<SegmentRange>();
            ranges.Add(segRange);
            // LQA error ranges go on the target side only, with the error ID as owner.
            rows[rowIdx].__Decoration.AddOrReplaceSegmentRangeOfOneOwner(false, ranges);
            rows[rowIdx].__Decoration.Dirty = true;
        }

        public void ReplaceLQAError(int rowIdx, LQAErrorInfo error) 
        {
            rows[rowIdx].__Decoration.LQAErrorsRaw.ReplaceError(error);
            rows[rowIdx].__Decoration.Dirty = true;
        }

        #endregion

        #region Split & Join

        /// <summary>
        /// Documents with NoSplitJoin set never split. With a checker that allows locking, only a
        /// LockedRow entry in the row's NoSplitJoin reasons blocks a split; otherwise the
        /// decoration's SplitAllowed decides.
        /// </summary>
        public bool CanSplitSegment(int row, ILockSegmentChecker lockSegmentChecker = null) {
            if(NoSplitJoin) {
                return false; // No split in these docs, ever.
            }
            bool canSplitSegment = lockSegmentChecker != null && lockSegmentChecker.CanLockSegment()
                ? !this[row].Decoration.NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.LockedRow)
                : this[row].Decoration.SplitAllowed;

            if (!canSplitSegment) {
                return false; // No split because of external cirumstances, eg file format.
            }
            return true;
        }

        /// <summary>
        /// Every row but the last must allow joining with the next row. Every row but the first
        /// must allow joining with the previous one, share the first row's ContextId and, in a
        /// view, come from the same source document. For start 5 and length 3, rows 5 and 6 get the
        /// next check and rows 6 and 7 the previous check; length 1 always passes.
        /// </summary>
        public bool CanJoinSegments(int start, int len, ILockSegmentChecker lockSegmentChecker = null) {
            if (NoSplitJoin) {
                return false; // No join in these docs, ever.
            }
            string contextId = this[start].Meta.ContextId;
            Guid originDocGuid = Guid.Empty;

            if (IsView) { // While not in a strict sense asplit/joimn, the xliff requires the view rows to be split if the segments come from different subdocs.
                originDocGuid = this.ViewInfo.GetSrcDocumentGuidForRow(start);
            }

            for (int i = start; i < start + len; ++i) {
                bool canJoinNext = lockSegmentChecker != null && lockSegmentChecker.CanLockSegment()
                    ? !this[i].Decoration.NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.LockedRow || nsj.Type == NoSplitJoinReason.Kind.NextRow)
                    : this[i].Decoration.JoinWithNextAllowed;
                if (i < start + len - 1 && !canJoinNext) {
                    return false; // No join because of external cirumstances, eg file format.
                }
                if (i > start) {
                    bool canJoinPrev = lockSegmentChecker != null && lockSegmentChecker.CanLockSegment()
                        ? !this[i].Decoration.NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.LockedRow || nsj.Type == NoSplitJoinReason.Kind.PrevRow)
                        : this[i].Decoration.JoinWithPreviousAllowed;
                    if (!canJoinPrev) {
                        return false; // No join because of external cirumstances, eg file format.
                    }
                    if (this[i].Meta.ContextId != contextId) {
                        return false; // no join across contexts
                    }
                    if (IsView && originDocGuid != this.ViewInfo.GetSrcDocumentGuidForRow(i)) {
                        return false; // no join across source documents
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// No lock checker is passed to CanSplitSegment, so the decoration's SplitAllowed decides
        /// here.
        /// </summary>
        public TranslationRowImpl[] GetSplitRows(int row, CharIndex splitPos)
        {
            if (row >= Rows.Count || row < 0) {
                throw new ArgumentException("Invalid split index: row=" + row);
            }
            if (!CanSplitSegment(row)) {
                throw new InvalidOperationException("Splitting segment is not allowed.");
            }

            var oldTargetSegChTrackText = rows[row].Target.ChangeTrackedText.Length;
            // The length of the target's change-tracked text is passed as the target split
            // position.
            TranslationRowImpl[] newRows = rows[row].GetSplitRows(splitPos, (CharIndex)oldTargetSegChTrackText, false);
            return newRows;
        }
        /// <summary>
        /// One row is replaced by the split rows, so ReplaceRowRange takes its multi-row branch and
        /// clears IsQuickSynchPossible.
        /// </summary>
        public TranslationRowImpl[] SplitSegment(int rowIdx, CharIndex splitPos) {
            TranslationRowImpl[] newRows = GetSplitRows(rowIdx, splitPos);

            ReplaceRowRange(rowIdx, 1, newRows);
            return newRows;
        }

        /// <summary>
        /// The checks run in order: start index range, join permission without a lock checker,
        /// enough rows in the document, and structural tag order. The first row's last structural
        /// tag label must not exceed that of the last joined row.
        /// </summary>
        public TranslationRowImpl GetJoinedRows(int start, int len)
        {
            if (start >= Rows.Count || start < 0) {
                throw new ArgumentException("Invalid joi index: row=" + start);
            }
            if (!CanJoinSegments(start, len)) {
                throw new InvalidOperationException("Splitting segment is not allowed.");
            }
            if (start + len > rows.Count) {
                throw new ArgumentOutOfRangeException("Too many rows to join, not enough in the document.");
            }
            if (rows[start].Meta.LastStructuralTagLabel > rows[start + len - 1].Meta.LastStructuralTagLabel) {
                throw new ArgumentOutOfRangeException("Huge problem. The structural tags got mixed up in the document.");
            }

            TranslationRowImpl newRow = Rows.GetJoinedRows(start, len);
            return newRow;
        }

        /// <summary>
        /// Replaces len rows with the single joined row; a len of 1 goes through the in-place
        /// single-row branch of ReplaceRowRange.
        /// </summary>
        public TranslationRowImpl JoinSegments(int start, int len) {
            TranslationRowImpl newRow = this.GetJoinedRows(start, len);

            this.ReplaceRowRange(start, len, new TranslationRowImpl[] { newRow });
            return newRow;
        }
        #endregion

        #region Versioning

        /// <summary>
        /// Both version numbers become -1, the load version is dropped and every row's minor
        /// version tracking is reset.
        /// </summary>
        public void ResetVersionInfo() {
            DocumentInfo.DynamicInfo.MajorVersion = -1;
            DocumentInfo.DynamicInfo.MinorVersion = -1;
            this.DocVersion = null;
            for (int i = 0; i != Rows.Count; ++i) {
                ((IRowDecorationVersionEdit)rows[i].Decoration).ResetMinorVersionTracking();
            }
        }

        #endregion

        #region Segment statistics

        /// <summary>
        /// Counts are rebuilt from every row, and then slice ranges and slice counts are rebuilt
        /// when the document is sliced.
        /// </summary>
        public void RecalculateSegmentStatistics()
        {
            SegmentCounts newCount = new SegmentCounts();
            for (int i = 0; i != Rows.Count; ++i) {
                newCount.AddRowInfo(this.rows[i]);
            }
            SegmentStatistics.SetFrom(newCount);
            if (IsSliced) {
                SlicesOfDocument.Rebuild(Rows);
            }
        }

        #endregion

        /// <summary>
        /// Each counter counts rows, not items, so a row with three unignored warnings adds one to
        /// warnings. An empty target counts as empty unless both source and target are full
        /// deletions. A row is unconfirmed when its translation state is none of 3000, 3200 or
        /// 5000.
        /// </summary>
        public void GetDocumentErrorWarningCount(out int errors, out int warnings, out int unconfirmed, out int empty)
        {
            errors = warnings = unconfirmed = empty = 0;

            for (int i = 0; i < this.Rows.Count; i++) {
                if (this[i].HasErrorForExport()) 
                {
                    errors++;
                }

                if(this[i].Decoration.CountWarningsNotIgnored() > 0)
                {
                    warnings++;
                }

                if (this[i].Target.FinalView.IsEmpty) 
                {
                    bool sourceAlsoEmpty = SegmentBuilder.IsFullDeletion(this[i].Source);
                    bool targetDeleted = SegmentBuilder.IsFullDeletion(this[i].Target);
                    if (!sourceAlsoEmpty || !targetDeleted) 
                    {
                        empty++;
                    }
                }

                if(this[i].Decoration.TranslationState != 3000
                    && this[i].Decoration.TranslationState != 3200
                    && this[i].Decoration.TranslationState != 5000) 
                {
                    unconfirmed++;
                }
            }
        }
        /// <summary>
        /// All rows are replaced by the rows of the document saved to the database. ReplaceRowRange
        /// marks every row dirty, so the dirty flags are cleared afterwards, and the save indexer
        /// stops rewriting rows.
        /// </summary>
        public void DropMinorVersionTracking(TranslationDocumentCore originalDocumentSavedToDB) {
            this.ReplaceRowRange(0, Rows.Count, originalDocumentSavedToDB.Rows.ToArray());
            foreach (TranslationRowImpl row in this.Rows) {
                ((IRowDecorationStorage)row.Decoration).ClearDirty();
            }
            forceSavingNonTrackedFinalVersion = false;
        }

        /// <summary>
        /// For each row the base row with the same ID is looked up. If the base source or target
        /// differs from the current final markup, both are replaced by diffs from base to current.
        /// A row missing from the base uses the current source and an empty target as base. Rows
        /// are written straight into the list without any statistics update.
        /// </summary>
        public void SetMinorVersionTrackingBase(TranslationDocumentCore minVersionTrackingBase) {
            forceSavingNonTrackedFinalVersion = true;
            // Carries the search position from one row to the next, so base rows in the same order
            // are found in one step each.
            int prevMinVersionTrackingBaseIdx = 0;
            for (int index = 0; index < this.rows.Count; index++) {
                TranslationRow minVersionTrackingRow = this.getMatchingRow(minVersionTrackingBase, this.rows[index].RowID, ref prevMinVersionTrackingBaseIdx);

                Segment sourceWithoutChanges = this.rows[index].Source.GetFinalSegmentMarkup();
                Segment targetWithoutChanges = this.rows[index].Target.GetFinalSegmentMarkup();
                Segment currentSour = sourceWithoutChanges;
                Segment currentTarg = Segment.Empty;
                if (minVersionTrackingRow != null) {
                    currentSour = minVersionTrackingRow.Source;
                    currentTarg = minVersionTrackingRow.Target;
                }
                if (!currentSour.Equals(sourceWithoutChanges) ||
                    !currentTarg.Equals(targetWithoutChanges)) {
                    sourceWithoutChanges = SegmentComparer.GenerateDiff((SegmentFinalView)currentSour, (SegmentFinalView)sourceWithoutChanges, null);
                    targetWithoutChanges = SegmentComparer.GenerateDiff((SegmentFinalView)currentTarg, (SegmentFinalView)targetWithoutChanges, null);
                }

                TranslationRowImpl rowWithMinVerTrackBase = new TranslationRowImpl(
                    sourceWithoutChanges,
                    targetWithoutChanges,
                    this.rows[index].Meta,
                    this.rows[index].__Decoration);
                this.rows[index] = rowWithMinVerTrackBase;
            }
            this.autoPropagateHashTable = null;
        }

        /// <summary>
        /// Scans the base circularly from lastIdx, wrapping at the end and stopping after one full
        /// lap. lastIdx is left at the match. With 4 base rows, lastIdx 2 and the ID at 0, it
        /// checks 2, 3, 0. An empty base returns null.
        /// </summary>
        private TranslationRow getMatchingRow(TranslationDocumentCore minVersionTrackingBase, Guid rowID, ref int lastIdx) {
            if (minVersionTrackingBase.Rows.Count == 0) {
                return null;
            }
            int first = lastIdx;
            while (minVersionTrackingBase[lastIdx].RowID != rowID) {
                lastIdx++;
                if (lastIdx == minVersionTrackingBase.Length) {
                    lastIdx = 0;
                }
                if (lastIdx == first) {
                    break;
                }
            }
            TranslationRow matchingRow = minVersionTrackingBase[lastIdx];
            if (matchingRow.RowID != rowID) {
                return null;
            }
            return matchingRow;
        }

        /// <summary> 
        /// Desktop related method (called in a plugin), but is part of TranslationDocumentCore
        /// to be used in the Desktop, but not affect the server (usages are limited to pretranslation)
        /// 
        /// Replaces the row contents of the specified index with the specified target.
        /// </summary>
        public void SetDesktopDocumentContent(int rowIndex, TranslationRow r, IDocumentChangeChecker documentChangeChecker = null) {
            // The source is replaced only when its hash code differs from the current one; the
            // target is always replaced. State and lock go through their setters so counts update,
            // and the remaining decoration fields are copied directly.
            if (r == null) {
                throw new ArgumentNullException("r");
            }
            if (r.Source.GetHashCode() != this[rowIndex].Source.GetHashCode() ) {
                this.ReplaceSource(rowIndex, r.Source, documentChangeChecker);
            }
            this.ReplaceTarget(rowIndex, r.Target);

            RowDecorationImpl decor = this.rows[rowIndex].__Decoration;
            if (decor.TranslationState != r.Decoration.TranslationState) {
                this.SetTranslationState(rowIndex, r.Decoration.TranslationState);
            }
            if (decor.Locked != r.Decoration.Locked) {
                this.SetLocked(rowIndex, r.Decoration.Locked, documentChangeChecker);
            }

            ((IRowDecorationStorage)decor).SetLastModified(r.Decoration.LastModified, r.Decoration.LastModifyingUser);
            decor.LastModifiedRole = r.Decoration.LastModifiedRole;
            decor.InsertedMatch = r.Decoration.InsertedMatch;
            decor.MaxLengthChars = r.Decoration.MaxLengthChars;
            decor.Propagated = r.Decoration.Propagated;
            decor.AutoPropagateDisabled = r.Decoration.AutoPropagateDisabled;
            decor.OriginalSource = r.Decoration.OriginalSource;
            decor.SetErrors(r.Decoration.Errors);
            decor.SetLQAErrors(r.Decoration.LQAErrors);
        }

        /// <summary>
        /// Every commit info of the given row is written into this row's decoration with
        /// SetUserCommitInfo(..., true).
        /// </summary>
        public void SetDesktopDocumentCommitInfo(int rowIndex, TranslationRow r) {
            RowDecorationImpl decor = this.rows[rowIndex].__Decoration;
            
            foreach (UserConfirmInfo ci in r.Decoration.CommitInfo) {
                decor.SetUserCommitInfo(ci, true);
            }
        }
        /// <summary>
        /// Like SetDesktopDocumentCommitInfo, but a role that already has commit info here keeps
        /// its local editing time.
        /// </summary>
        public void SetDesktopDocumentCommitInfoKeepEditingTime(int rowIndex, TranslationRow r) {
            RowDecorationImpl decor = this.rows[rowIndex].__Decoration;

            foreach (UserConfirmInfo ci in r.Decoration.CommitInfo) {
                UserConfirmInfo ci2 = ci;
                UserConfirmInfo origCi = decor.GetCommitInfo(ci.Role);
                if (origCi != null) {
                    ci2 = ci.CloneWithNewEditingTime(origCi.EditingTime);
                }
                decor.SetUserCommitInfo(ci2, true);
            }
        }
        /// <summary>
        /// For each warning of the given row, its ignore status is applied to this row, then last
        /// modified time and user are copied. The warning list itself is not replaced.
        /// </summary>
        public void SetDesktopDocumentIgnoredWarning(int rowIndex, TranslationRow r) {
            foreach (SegmentCheckInfo si in r.Decoration.Warnings) {
                IgnoreInfo ii;
                bool isIgnored = r.Decoration.IsSegmentCheckIgnored(si, out ii);
                if (isIgnored) {
                    SetWarningIgnored(rowIndex, si, ii);
                } else {
                    SetWarningNotIgnored(rowIndex, si);
                }
            }
            RowDecorationImpl decor = this.rows[rowIndex].__Decoration;
            ((IRowDecorationStorage)decor).SetLastModified(r.Decoration.LastModified, r.Decoration.LastModifyingUser);
        }

        /// <summary>
        /// Same as SetDesktopDocumentIgnoredWarning, but the warning list is replaced first so the
        /// ignore updates apply to the new warnings.
        /// </summary>
        public void SetDesktopDocumentWarnings(int rowIndex, TranslationRow r) {
            SetWarnings(rowIndex, r.Decoration.Warnings);

            foreach (SegmentCheckInfo si in r.Decoration.Warnings) {
                IgnoreInfo ii;
                bool isIgnored = r.Decoration.IsSegmentCheckIgnored(si, out ii);
                if (isIgnored) {
                    SetWarningIgnored(rowIndex, si, ii);
                } else {
                    SetWarningNotIgnored(rowIndex, si);
                }
            }
            RowDecorationImpl decor = this.rows[rowIndex].__Decoration;
            ((IRowDecorationStorage)decor).SetLastModified(r.Decoration.LastModified, r.Decoration.LastModifyingUser);
        }

        public void SetDesktopDocumentComments(int rowIndex, TranslationRow r) {
            // Comment deletion is allowed here, because false is passed for
            // commentDeletionDisabled.
            MergeComments(rowIndex, r.Decoration.Comments, false);
        }

        public void SetDesktopDocumentSegmentRanges(int rowIndex, TranslationRow r) {
            // Source ranges are merged first, then target ranges, each from the given row's
            // decoration.
            MergeSegmentRanges(rowIndex, true, r.Decoration.SourceSegmentRanges);
            MergeSegmentRanges(rowIndex, false, r.Decoration.TargetSegmentRanges);
        }

        #region Save and restore

        /// <summary>
        /// The buffer holds the rows, followed by the view info only for views that allow split and
        /// join. RestoreForUndoRedo reads the same layout under the same condition, so NoSplitJoin
        /// must not change between save and restore.
        /// </summary>
        public void SaveForUndoRedo(ByteBuffer buf) {
            buf.CompactSaveArray(this.rows.Rows as IList<TranslationRowImpl>, false);
            if (IsView && !DocumentInfo.DynamicInfo.NoSplitJoin) {
                DocumentInfo.StaticInfo.ViewInfo.CompactSave(buf);
            }
        }

        /// <summary>
        /// Existing view and slice counts are subtracted and document counts zeroed. Server
        /// timestamps are kept by row ID, then the rows are reloaded, with AddRow re-adding
        /// document counts. View info and view counts follow, and slices are rebuilt when split and
        /// join are possible, since boundaries may have moved; otherwise counts are added row by
        /// row.
        /// </summary>
        public void RestoreForUndoRedo(ByteBuffer buf) {
            SegmentStatistics.ResetToZero();
            if (this.IsView) {
                for (int i = 0; i < this.rows.Count; i++) {
                    this.SourceDocumentsOfView.RemoveRowInfo(i, this.rows[i]);
                }
            }
            if (this.IsSliced) {
                for (int i = 0; i < this.rows.Count; i++) {
                    this.SlicesOfDocument.RemoveRowInfo(this.rows[i]);
                }
            }

            Dictionary<Guid, uint> serverTimeStamps = new Dictionary<Guid, uint>();

            // Only server documents keep row server timestamps across undo and redo; they are put
            // back on restored rows with the same ID.
            if (DocumentTypes.IsServer(DocumentInfo.StaticInfo.DocumentType)) {
                for (int i = 0; i < this.rows.Count; i++) {
                    TimeStamp serverTime = ((IRowDecorationStorage)this.rows[i].Decoration).ServerTimeStamp;
                    if (serverTime != null) {
                        serverTimeStamps[this.rows[i].RowID] = serverTime.Time;
                    }
                }
            }

            this.rows.Clear();

            TranslationRowImpl[] restoredRows = buf.CreateAndCompactLoadArray<TranslationRowImpl>(false, b => new TranslationRowImpl(b));

            foreach (TranslationRowImpl r in restoredRows) {
                // Every restored row is marked dirty, so it is saved again.
                r.__Decoration.Dirty = true;
                uint serverTime;
                if (serverTimeStamps.TryGetValue(r.RowID, out serverTime)) {
                    ((IRowDecorationStorage)r.Decoration).ServerTimeStamp = new TimeStamp(serverTime);
                }
                AddRow(r);
            }

            if (IsView) {
                if (!DocumentInfo.DynamicInfo.NoSplitJoin) {
                    ViewSource restoredView = new ViewSource(buf);
                    DocumentInfo.StaticInfo.SetViewInfo(restoredView);
                }
                for (int i = 0; i < this.rows.Count; i++) {
                    this.SourceDocumentsOfView.AddRowInfo(i, this.rows[i]);
                }
            }

            if (IsSliced) {
                if (!DocumentInfo.DynamicInfo.NoSplitJoin) {
                    this.SlicesOfDocument.Rebuild(rows.Rows);
                } else {
                    for (int i = 0; i < this.rows.Count; i++) {
                        this.SlicesOfDocument.AddRowInfo(this.rows[i]);
                    }
                }
            }
        }
        #endregion //IO

        #region TransDocCoreForSaving - stuff for the save process

        bool TransDocCoreForSaving.IsDataCorrupt {
            get { return IsDataCorrupt; }
        }

        DocumentInfo TransDocCoreForSaving.DocumentInfo {
            get { return DocumentInfo; }
        }

        MinRequiredContentVersion TransDocCoreForSaving.MinRequiredContentVersion { 
            get { return MinRequiredContentVersion; }
        }

        TranslationDocumentCore.ViewsSourceDocuments TransDocCoreForSaving.SourceDocumentsOfView { 
            get { return SourceDocumentsOfView; }
        }

        TranslationRow TransDocCoreForSaving.this[int idx] { 
            get { 
                TranslationRowImpl origRow = this.rows[idx];
                // Without minor version tracking the stored row object itself is returned.
                if (!forceSavingNonTrackedFinalVersion) return origRow;

                return new TranslationRowImpl(
                    origRow.Source.GetFinalSegmentMarkup(), 
                    origRow.Target.GetFinalSegmentMarkup(), 
                    origRow.Meta, 
                    origRow.__Decoration);
            } 
        }
        
        /// <summary>
        /// Builds a new document from the range reordered by the view's natural sort, with row
        /// origins in the same order. It keeps the GUID, language, group, dynamic info and
        /// comments, and starts with fresh SegmentCounts that the constructor fills from the sorted
        /// rows.
        /// </summary>
        TranslationDocumentCore TransDocCoreForSaving.GetNaturalSortedRange(int start, int len) {
            ViewSource viewInfo = DocumentInfo.StaticInfo.ViewInfo;
            int[] indices = viewInfo.GetIndicesForNaturalSort(start, len);

            List<TranslationRowImpl> sortedRows = new List<TranslationRowImpl>(len);
            List<RowOrigin> sortedRowInfos = new List<RowOrigin>(len);
            for (int i = 0; i < indices.Length; ++i) {
                sortedRowInfos.Add(viewInfo.RowSourceInfos[indices[i]]);
                sortedRows.Add(rows[indices[i]]);
            }
            ViewSource newViewInfo = new ViewSource(DocumentInfo.StaticInfo.ViewInfo.MemberDocuments, sortedRowInfos, viewInfo.ContainsAllRowsOfMemberDocuments);
            DocumentStaticInfo newStaticInfo = new DocumentStaticInfo(DocumentGuid, TargetLangCode, 
                newViewInfo, DocumentInfo.StaticInfo.LangIndependentGroupId);

            TranslationDocumentCore sortedSubDoc = new TranslationDocumentCore(
                new DocumentInfo(newStaticInfo, DocumentInfo.DynamicInfo, new SegmentCounts(), DocumentInfo.DocumentComments, DocumentInfo.ImageInfo, DocumentInfo.AnalyzedSize),
                sortedRows,
                this.SourceDocumentsOfView != null ? this.SourceDocumentsOfView.DocInfos : null);
            // Storage-related constants are copied from this document's info to the sub-document's
            // new info.
            sortedSubDoc.DocumentInfo.InheritStorageRelatedConstants(DocumentInfo);
            return sortedSubDoc;
        }

        /// <summary>
        /// Returns the highest server timestamp among rows that have one, or 0 when none do.
        /// </summary>
        uint TransDocCoreForSaving.GetServerTimeStampOfLastChangedRow() {
            var changs = this.Rows.Where(row => ((IRowDecorationStorage)row.Decoration).ServerTimeStamp != null);
            uint lastChanged = changs.Any() ? changs.Max(row => ((IRowDecorationStorage)row.Decoration).ServerTimeStamp.Time) : 0;

            return lastChanged;
        }
        #endregion

        #region Internal deps

        /// <summary>
        /// Tracks which slice each row belongs to and keeps per-slice statistics in step with the
        /// document. Slice boundaries are held as first and last row GUIDs, while row indices are
        /// derived from them by Rebuild and shifted by AfterReplaceRow.
        /// </summary>
        internal class DocumentSlices {
            public readonly IDocumentSliceInfo[] SliceInfos;
            private readonly Dictionary<Guid, IDocumentSliceInfo> rowsToSlice = new Dictionary<Guid, IDocumentSliceInfo>();
            private readonly bool MayBePartial;

            /// <summary>
            /// True when any slice reports itself dirty.
            /// </summary>
            public bool Dirty {
                get { return this.SliceInfos.Any(si => si.Dirty); }
            }

            public DocumentSlices(ReadOnlyRowCollection rows, IDocumentSliceInfo[] slices, bool mayBePartial) {
                if (slices == null) {
                    throw new ArgumentNullException("slices");
                }
                this.SliceInfos = slices;
                MayBePartial = mayBePartial;
                Rebuild(rows);
            }

            /// <summary>
            /// Maps row IDs to positions, then resolves each slice's first and last row GUIDs to
            /// indices. A missing boundary row throws. Counts are taken over the inclusive range,
            /// so a slice from row 10 to 14 counts 5 rows, and each of those rows is mapped to the
            /// slice.
            /// </summary>
            public void Rebuild(ReadOnlyRowCollection rows) {
                Dictionary<Guid, int> rowToIndexDictionary = new Dictionary<Guid, int>();
                for (int i = 0; i < rows.Count; ++i) {
                    rowToIndexDictionary[rows[i].RowID] = i;
                }
                foreach (IDocumentSliceInfo si in SliceInfos) {
                    if (!rowToIndexDictionary.ContainsKey(si.FirstRowGuid) || !rowToIndexDictionary.ContainsKey(si.LastRowGuid)) {
                        throw new Exception("Document division boundary row disappeared.");
                    }
                    si.FirstRowIndex = rowToIndexDictionary[si.FirstRowGuid];
                    si.LastRowIndex = rowToIndexDictionary[si.LastRowGuid];

                    SegmentCounts count = new SegmentCounts();
                    for (int i = si.FirstRowIndex; i <= si.LastRowIndex; ++i) {
                        count.AddRowInfo(rows[i]);
                    }
                    si.SegmentStatistics.SetFrom(count);
                    for (int i = si.FirstRowIndex; i <= si.LastRowIndex; ++i) {
                        rowsToSlice[rows[i].RowID] = si;
                    }
                }
            }

            /// <summary>
            /// A row in no slice throws ApplicationException, unless the slices may be partial, in
            /// which case null is returned.
            /// </summary>
            internal IDocumentSliceInfo GetInfoForRow(Guid rowId) {
                IDocumentSliceInfo retval;
                if (rowsToSlice.TryGetValue(rowId, out retval)) {
                    return retval;
                }
                if (!MayBePartial) {
                    throw new ApplicationException("Slice information missing.");
                }
                return null;
            }

            /// <summary>
            /// Subtracts the row from its slice's counts. An unknown row throws unless the slices
            /// may be partial, in which case it is ignored.
            /// </summary>
            internal void RemoveRowInfo(TranslationRow row) {
                IDocumentSliceInfo retval;
                if (rowsToSlice.TryGetValue(row.RowID, out retval)) {
                    retval.SegmentStatistics.RemoveRowInfo(row);
                    return;
                }
                if (!MayBePartial) {
                    throw new ApplicationException("Slice information missing.");
                }
            }

            /// <summary>
            /// Adds the row to its slice's counts, with the same handling of unknown rows as
            /// RemoveRowInfo.
            /// </summary>
            internal void AddRowInfo(TranslationRow row) {
                IDocumentSliceInfo retval;
                if (rowsToSlice.TryGetValue(row.RowID, out retval)) {
                    retval.SegmentStatistics.AddRowInfo(row);
                    return;
                }
                if (!MayBePartial) {
                    throw new ApplicationException("Slice information missing.");
                }
            }

            /// <summary>
            /// Replaces the row's old counts with its new ones in its slice, with the same handling
            /// of unknown rows as RemoveRowInfo.
            /// </summary>
            internal void ModifySegmentCounts(TranslationRow newRow, RowCountsAndStatusForSegmentCounts prevCounts) {
                IDocumentSliceInfo retval;
                if (rowsToSlice.TryGetValue(newRow.RowID, out retval)) {
                    retval.SegmentStatistics.Modify(newRow, prevCounts);
                    return;
                }
                if (!MayBePartial) {
                    throw new ApplicationException("Slice information missing.");
                }
            }

            internal void AfterReplaceRow(int removeFrom, IList<TranslationRowImpl> removedRows, IList<TranslationRow> newRows, ReadOnlyRowCollection allRows)
            {
                // Finds the one slice holding the replaced block, including a block that ends on
                // the slice's last row.
                IDocumentSliceInfo sliceOfOrigRowBlock = SliceInfos.SingleOrDefault(x => removeFrom >= x.FirstRowIndex && (removeFrom + removedRows.Count - 1 <= x.LastRowIndex));
                // A block in no single slice, including one that spans two slices, is ignored when
                // the slices may be partial, and throws otherwise.
                if (sliceOfOrigRowBlock == null && MayBePartial) {
                    return;
                }
                if (sliceOfOrigRowBlock == null && !MayBePartial) {
                    throw new ApplicationException("Slice information missing.");
                }
                foreach (TranslationRow row in removedRows) {
                    sliceOfOrigRowBlock.SegmentStatistics.RemoveRowInfo(row);
                    rowsToSlice.Remove(row.RowID);
                }
                // Indices at or after removeFrom are first shifted back by the removed count, then
                // forward by the new count, so the net change is new minus removed. The slice
                // holding the block keeps its first index.
                if (removedRows.Count != newRows.Count) { // adjust indices
                    // Example with slices 0–9, 10–19 and 20–29, where rows 12 and 13 are replaced
                    // by three rows. The middle slice's last index goes 19 to 17 and then to 20.
                    // The third slice goes 20–29 to 18–27 and then to 21–30, a net shift of one.
                    foreach (IDocumentSliceInfo si in SliceInfos) {
                        if (si != sliceOfOrigRowBlock && si.FirstRowIndex >= removeFrom) {
                            si.FirstRowIndex -= removedRows.Count;
                        }
                        if (si.LastRowIndex >= removeFrom) {
                            si.LastRowIndex -= removedRows.Count;
                        }
                    }
                }
                foreach (TranslationRow row in newRows) {
                    // New rows are mapped to the slice of the replaced block, so later lookups by
                    // row ID find it.
                    rowsToSlice[row.RowID] = sliceOfOrigRowBlock;
                    sliceOfOrigRowBlock.SegmentStatistics.AddRowInfo(row);
                }
                if (removedRows.Count != newRows.Count) { // adjust indices
                    foreach (IDocumentSliceInfo si in SliceInfos) {
                        if (si != sliceOfOrigRowBlock && si.FirstRowIndex >= removeFrom) {
                            si.FirstRowIndex += newRows.Count;
                        }
                        if (si == sliceOfOrigRowBlock || si.LastRowIndex >= removeFrom) {
                            si.LastRowIndex += newRows.Count;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes each view row's statistics to its member document. The row's view origin gives
        /// the document index into DocInfos. The view info is re-read from the static info on every
        /// call, so lookups follow SetViewInfo.
        /// </summary>
        public class ViewsSourceDocuments {
            private readonly DocumentStaticInfo staticDocInfo;
            public readonly ViewMemberDocumentContainer DocInfos;

            public ViewsSourceDocuments(DocumentStaticInfo staticInfo, ViewMemberDocumentContainer viewsSourceDocuments) {
                this.staticDocInfo = staticInfo;
                ViewSource viewSource = this.staticDocInfo.ViewInfo;

                if (viewSource == null) {
                    throw new ArgumentNullException("viewSource");
                }
                if (viewsSourceDocuments == null) {
                    throw new ArgumentNullException("viewsSourceDocuments");
                }
                // Every member document listed in the view info must be known to the container,
                // otherwise ArgumentException.
                if (viewSource.MemberDocuments.Any(mdg => !viewsSourceDocuments.IsViewMember(mdg))) {
                    throw new ArgumentException("Parameter viewsSourceDocuments does not contain the DocumentInfo for all view member documents.");
                }

                this.DocInfos = viewsSourceDocuments;
            }

            internal void RemoveRowInfo(int rowIndex, TranslationRow row) {
                // Subtracts the row from the member document that the view origin at rowIndex
                // points to.
                this.DocInfos[staticDocInfo.ViewInfo.RowSourceInfos[rowIndex].DocumentIndex].SegmentStatistics.RemoveRowInfo(row);
            }

            internal void AddRowInfo(int rowIndex, TranslationRow row) {
                this.DocInfos[staticDocInfo.ViewInfo.RowSourceInfos[rowIndex].DocumentIndex].SegmentStatistics.AddRowInfo(row);
            }

            internal void ModifySegmentCounts(int rowIndex, TranslationRow newRow, RowCountsAndStatusForSegmentCounts prevCounts) {
                this.DocInfos[staticDocInfo.ViewInfo.RowSourceInfos[rowIndex].DocumentIndex].SegmentStatistics.Modify(newRow, prevCounts);
            }

            internal DocumentInfo GetInfoForRow(int rowIndex) {
                return this.DocInfos[staticDocInfo.ViewInfo.RowSourceInfos[rowIndex].DocumentIndex];
            }
        }
        #endregion
    }
}
