/*
 * Wraps one in-memory translation document with its source language, tag definition, optional LQA
 * model and two working directories, and exposes it through the document-info and
 * document-accessor interfaces so editing and checking code can work on it without a view.
 * Accessor calls go straight to the core document; many setters return silently on locked rows and
 * skip writes that would change nothing. Sorting, filtering, delivery, version history and
 * cross-translation are reported absent or throw. Before export, PostProcess can copy source into
 * empty or unfinished targets and balance structural tags; Dispose deletes the working
 * directories, and the list type disposes every document it holds.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Translation;
using RentaZo.Translation.Data.EditSource;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.Translation.Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ClientService.Implementation
{
    /// <summary>
    /// Interface members are implemented explicitly, so they are reached through a cast or the
    /// Accessor property; disposing deletes the skeleton and preview directories but does not touch
    /// Document.
    /// </summary>
    internal class TranslationDocument : IDisposable, IDocumentInfo, IDocumentAccessor
    {
        public readonly string SourceLangCode;
        public readonly TranslationDocumentCore Document;
        public readonly TagDefinition TagDefinition;
        public readonly LQAModel LQAModel;
        public readonly string SkeletonStorageDir;
        public readonly string PreviewStorageDir;
        public readonly string SourceXliff;
        /// <summary>
        /// The only writable field; nothing in this class reads or sets it.
        /// </summary>
        public string ExportPath;

        /// <summary>
        /// Read through the core document each time, so it follows changes made there.
        /// </summary>
        public DocumentInfo DocumentInfo { get { return Document.DocumentInfo; } }
        /// <summary>
        /// Returns this as the accessor, which lets the class call its own explicit accessor
        /// members, as IsRepetition does.
        /// </summary>
        public IDocumentAccessor Accessor { get { return this; } }

        /// <summary>
        /// Language code, both directories, document and tag definition are required; lqaModel and
        /// sourceXliffFile may be null, and a null LQA model turns off the LQA flag passed when
        /// decorations and comments are updated.
        /// </summary>
        public TranslationDocument(string sourceLangCode, TranslationDocumentCore document, TagDefinition tagDefinition, LQAModel lqaModel,
            string skeletonStorageDir, string previewStorageDir, string sourceXliffFile = null)
        {
            if (string.IsNullOrEmpty(sourceLangCode))
                throw new ArgumentNullException("sourceLangCode");
            if (string.IsNullOrEmpty(skeletonStorageDir))
                throw new ArgumentNullException("skeletonStorageDir");
            if (string.IsNullOrEmpty(previewStorageDir))
                throw new ArgumentNullException("previewStorageDir");
            if (null == document)
                throw new ArgumentNullException("document");
            if (null == tagDefinition)
                throw new ArgumentNullException("tagDefinition");
            SourceLangCode = sourceLangCode;
            Document = document;
            TagDefinition = tagDefinition;
            LQAModel = lqaModel;
            SkeletonStorageDir = skeletonStorageDir;
            PreviewStorageDir = previewStorageDir;
            SourceXliff = sourceXliffFile;
        }

        /// <summary>
        /// Only the tag definition and LQA model are supplied to the read-only copy; the other
        /// arguments are null.
        /// </summary>
        public ReadOnlyDocumentCore AsReadonly()
        {
            return Document.AsReadOnly(null, TagDefinition, null, null, LQAModel);
        }

        /// <summary>
        /// Each directory is checked before deletion, so a second Dispose, or a directory that was
        /// never created, simply finds nothing to delete.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(SkeletonStorageDir))
                Bridarix.Utils.IOHelper.DeleteDirectoryRetry(SkeletonStorageDir, true);
            if (Directory.Exists(PreviewStorageDir))
                Bridarix.Utils.IOHelper.DeleteDirectoryRetry(PreviewStorageDir, true);
        }

        /// <summary>
        /// Runs once over every row, in order; each row's copy step happens before its tag fix, so
        /// the fix works on the copied target.
        /// </summary>
        internal void PostProcess(bool copyEmptyRows, bool copyUnfinishedRows, bool fixTagErrors)
        {
            for (int rowIdx = 0; rowIdx < Document.Rows.Count; rowIdx++)
            {
                // Empty rows are those in state 0, or in state 2000 with an empty target; they get
                // the source as target and state 2000. Rows that fail this test fall through to
                // the unfinished check.
                if (copyEmptyRows && (Document[rowIdx].Decoration.TranslationState == 0
                    || (Document[rowIdx].Decoration.TranslationState == 2000 && Document[rowIdx].Target.IsEmpty)))
                {
                    Document.ReplaceTarget(rowIdx, Document[rowIdx].Source);
                    Document.SetTranslationState(rowIdx, 2000);
                }
                else if (copyUnfinishedRows && Document[rowIdx].Decoration.TranslationState != 3000
                    && Document[rowIdx].Decoration.TranslationState != 3200
                    && Document[rowIdx].Decoration.TranslationState != 5000)
                {
                    // Any row not in state 3000, 3200 or 5000, which the accessor below treats as
                    // confirmed, counts as unfinished; it too gets its source as target and state
                    // 2000.
                    Document.ReplaceTarget(rowIdx, Document[rowIdx].Source);
                    Document.SetTranslationState(rowIdx, 2000);
                }
                // Tag balancing compares structural tag counts. Source 3, target 1: two tags are
                // appended at the end. Source 2, target 4: nothing is appended and the last two
                // structural tags are removed, scanning from the back.
                if (fixTagErrors && Document[rowIdx].Target.NumberOfStructuralTags != Document[rowIdx].Source.NumberOfStructuralTags)
                {
                    SegmentBuilder tb = new SegmentBuilder();
                    tb.AppendSegment(Document[rowIdx].Target);
                    // The loop bound is negative when the target has more tags, so nothing is
                    // appended then.
                    for (int i = 0; i < (Document[rowIdx].Source.NumberOfStructuralTags - Document[rowIdx].Target.NumberOfStructuralTags); i++)
                        tb.AppendStructuralTag();
                    //then remove the extra tags starting from the back
                    int extraTags = Math.Max((Document[rowIdx].Target.NumberOfStructuralTags - Document[rowIdx].Source.NumberOfStructuralTags), 0);
                    // The scan stops before index 0, so a structural tag at the very start of the
                    // target is never removed; if it is needed to reach the count, extraTags stays
                    // above zero.
                    for (int pos = tb.Length - 1; pos > 0 && extraTags > 0; pos--)
                    {
                        if (tb.GetElementAt(pos).IsStructuralTag)
                        {
                            tb.RemoveAt(pos);
                            extraTags--;
                        }
                    }
                    // Reached only when too few removable structural tags were found; the
                    // builder's result is then not written back.
                    if (extraTags != 0)
                        throw new Exception("Extra tags.");
                    Document.ReplaceTarget(rowIdx, tb.ToSegment());
                }
            }
        }

        #region IDocumentInfo members

        string IDocumentInfo.DisplayName { get { return DocumentInfo.Name; } }
        string IDocumentInfo.TargetLangCode { get { return DocumentInfo.TargetLangCode; } }
        Guid IDocumentInfo.DocumentGuid { get { return DocumentInfo.DocumentGuid; } }
        /// <summary>
        /// The identifying id equals the document id.
        /// </summary>
        Guid IDocumentInfo.IdentifyingGuid { get { return DocumentInfo.DocumentGuid; } }
        SegmentCounts IDocumentInfo.ProgressInfo { get { return DocumentInfo.SegmentStatistics; } }
        /// <summary>
        /// No translator or reviewer names are known here, so all three are null.
        /// </summary>
        string IDocumentInfo.TranslatorName { get { return null; } }
        string IDocumentInfo.Reviewer1Name { get { return null; } }
        string IDocumentInfo.Reviewer2Name { get { return null; } }
        string IDocumentInfo.SourceFilePath { get { return DocumentInfo.StaticInfo.OriginalFile; } }
        int IDocumentInfo.MajorVersion { get { return DocumentInfo.MajorVersion; } }
        /// <summary>
        /// The minor version comes from the live document, not from DocumentInfo, unlike the major
        /// version.
        /// </summary>
        int IDocumentInfo.MinorVersion { get { return Document.MinorVersion; } }
        /// <summary>
        /// Derived from the segment count: 10 segments give rows 0 to 9, and an empty document
        /// gives -1.
        /// </summary>
        int IDocumentInfo.LastRowIndex { get { return DocumentInfo.AllSegmentCount - 1; } }
        int IDocumentInfo.FirstRowIndex { get { return 0; } }
        Guid IDocumentInfo.LangIndependentGroupId { get { return DocumentInfo.StaticInfo.LangIndependentGroupId; } }
        /// <summary>
        /// The whole document is wrapped, never a division of it.
        /// </summary>
        bool IDocumentInfo.IsThisDivision() { return false; }

        #endregion
        #region IDocumentAccessor members
        DocumentInfo IDocumentAccessor.DocumentInfo { get { return DocumentInfo; } }
        Guid IDocumentAccessor.DocumentGuid { get { return DocumentInfo.DocumentGuid; } }
        TranslationRow IDocumentAccessor.this[int rowIndex] { get { return Document[rowIndex]; } }
        /// <summary>
        /// No sorting or filtering exists, so original and current row indexes are the same and the
        /// two mappings below return the row unchanged.
        /// </summary>
        bool IDocumentAccessor.IsSorted { get { return false; } }
        bool IDocumentAccessor.IsFiltered { get { return false; } }
        bool IDocumentAccessor.IsFilteredSorted { get { return false; } }
        /// <summary>
        /// RowCount and AllRowCount are equal, as nothing is ever filtered out.
        /// </summary>
        int IDocumentAccessor.RowCount { get { return Document.Rows.Count; } }
        ReadOnlyRowCollection IDocumentAccessor.Rows { get { return Document.Rows; } }
        int IDocumentAccessor.AllRowCount { get { return Document.Rows.Count; } }
        AutoPropagateHashTable IDocumentAccessor.RepetitionTable { get { return Document.AutoPropagateHashTable; } }
        int IDocumentAccessor.GetOriginalIndex(int row) { return row; }
        int IDocumentAccessor.GetCurrentIndex(int row) { return row; }
        /// <summary>
        /// Split and join go straight to the core document; allowDirtyViewOrData is not used.
        /// </summary>
        bool IDocumentAccessor.CanSplitSegment(int row, ILockSegmentChecker lockSegmentChecker) { return Document.CanSplitSegment(row, lockSegmentChecker); }
        TranslationRowImpl[] IDocumentAccessor.GetSplittedRows(int rowIdx, CharIndex positionInSegment, bool allowDirtyViewOrData) { return Document.GetSplitRows(rowIdx, positionInSegment); }
        void IDocumentAccessor.SplitSegment(int row, CharIndex positionInSegment, bool allowDirtyViewOrData) { Document.SplitSegment(row, positionInSegment); }

        bool IDocumentAccessor.CanJoinSegments(int start, int len, ILockSegmentChecker lockSegmentChecker) { return Document.CanJoinSegments(start, len, lockSegmentChecker); }
        TranslationRowImpl IDocumentAccessor.GetJoinedRows(int start, int len) { return Document.GetJoinedRows(start, len); }
        void IDocumentAccessor.JoinSegments(int start, int len, bool allowDirtyViewOrData) { Document.JoinSegments(start, len); }

        /// <summary>
        /// Only the row's own Locked flag counts; the state and lock values passed from the view
        /// are not used. A lock checker that reports it can lock segments lifts the lock.
        /// </summary>
        bool IDocumentAccessor.IsReadonly(int rowIndex, ushort? stateFromView, bool? lockedFromView, ILockSegmentChecker lockSegmentChecker) { return Document[rowIndex].Decoration.Locked && lockSegmentChecker?.CanLockSegment() != true; }
        /// <summary>
        /// includeVersionHistory is ignored; the copy is always built by AsReadonly.
        /// </summary>
        ReadOnlyDocumentCore IDocumentAccessor.AsReadOnly(bool includeVersionHistory) { return AsReadonly(); }
        MinRequiredVersion IDocumentAccessor.GetMinimumRequiredContentVersion() { return Document.MinRequiredContentVersion.Version; }
        /// <summary>
        /// Reports every row editable without regard to locks; IsReadonly is the lock-aware check.
        /// </summary>
        bool IDocumentAccessor.IsReadonlyWithoutLocking(int rowIndex, ushort? stateFromView) { return false; }
        /// <summary>
        /// The first row has no preceding row and the last no following one, so both give null;
        /// otherwise the current row's metadata builds the context from the neighbour.
        /// </summary>
        Segment IDocumentAccessor.GetPrecedingSource(int row)
        {
            if (row == 0)
                return null;
            return iceSpiceContext(row, -1);
        }
        Segment IDocumentAccessor.GetFollowingSource(int row)
        {
            if (row == Document.Rows.Count - 1)
                return null;
            return iceSpiceContext(row, +1);
        }

        /// <summary>
        /// offset is -1 or +1 from the callers above; the neighbour row is read first and handed to
        /// the current row's metadata.
        /// </summary>
        private Segment iceSpiceContext(int row, int offset)
        {
            TranslationRow r2 = Document[row + offset];
            return Document[row].Meta.GetIceSpiceContext(r2);
        }

        void IDocumentAccessor.ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows)
        {
            Document.ReplaceRowRange(replaceFrom, replaceLength, newRows);
        }

        /// <summary>
        /// SetTarget honours the row lock; SetTargetEvenIfLocked does not, but skips a target equal
        /// to the current one so no replace happens.
        /// </summary>
        void IDocumentAccessor.SetTarget(int row, Segment s)
        {
            if (Document[row].Decoration.Locked)
                return;
            ((IDocumentAccessor)this).SetTargetEvenIfLocked(row, s);
        }
        void IDocumentAccessor.SetTargetEvenIfLocked(int row, Segment s)
        {
            if (Document[row].Target.Equals(s))
                return;
            Document.ReplaceTarget(row, s);
        }
        /// <summary>
        /// With storeOriginalSource, the first source edit keeps the source it replaces as the
        /// row's original source; later edits leave that original as it is.
        /// </summary>
        void IDocumentAccessor.SetSource(int row, Segment s, bool storeOriginalSource, IEditSourceChecker editSourceChecker)
        {
            // Locked rows and unchanged sources are left alone before any replace is made.
            if (Document[row].Decoration.Locked)
                return;
            if (Document[row].Source.Equals(s))
                return;
            if (storeOriginalSource && Document[row].Decoration.OriginalSource == null)
                Document.ReplaceSourceAndOrig(row, s, Document[row].Source, editSourceChecker);
            else
                Document.ReplaceSource(row, s, editSourceChecker);
        }

        /// <summary>
        /// The LQA flag is derived from whether an LQA model was supplied.
        /// </summary>
        bool IDocumentAccessor.UpdateDecoration(int row, RowDecoration decor, bool commentDeletionDisabled, ILockSegmentChecker lockSegmentChecker) { return Document.UpdateDecoration(row, decor, commentDeletionDisabled, LQAModel != null, false, lockSegmentChecker); }
        bool IDocumentAccessor.UpdateComments(int row, RowDecoration decor, bool commentDeletionDisabled) { return Document.UpdateComments(row, decor, commentDeletionDisabled, LQAModel != null); }
        bool IDocumentAccessor.UpdateErrorsAndWarnings(int row, RowDecoration decor) { return Document.UpdateErrorsAndWarnings(row, decor); }
        /// <summary>
        /// Role, user name, propagation and sync-warning flags are not used. Without a desired
        /// state the row is set to 3000; a row already in that state is left untouched.
        /// </summary>
        void IDocumentAccessor.SetTranslationStateConfirmed(int row, ushort role, string userName, bool propagating, bool clearDocSyncWarnings, ushort? desiredConfirmedState)
        {
            if (Document[row].Decoration.Locked)
                return;
            ushort desiredState = desiredConfirmedState != null ? (ushort)desiredConfirmedState : (ushort)3000;
            if (Document[row].Decoration.TranslationState == desiredState)
                return;
            Document.SetTranslationState(row, desiredState);
        }
        void IDocumentAccessor.SetTranslationStateNotConfirmed(int row, ushort ts)
        {
            if (Document[row].Decoration.Locked)
                return;
            // The lock check runs first, so a locked row given a confirmed state returns quietly
            // instead of throwing.
            if (ts == 3000 || ts == 3200 || ts == 5000)
                throw new ArgumentException("SetTranslationStateNotConfirmed must not set translation state to any \"confirmed\" flavor; use SetTranslationStateConfirmed instead");
            if (Document[row].Decoration.TranslationState == ts)
                return;
            Document.SetTranslationState(row, ts);
        }

        /// <summary>
        /// No undo is kept here, so requireFullCopy has no effect.
        /// </summary>
        void IDocumentAccessor.SetLocked(int row, bool value, bool requireFullCopy, ILockSegmentChecker lockSegmentChecker) { Document.SetLocked(row, value, lockSegmentChecker); }

        /// <summary>
        /// Locked rows are skipped. Once a row is propagated this never clears the flag again.
        /// </summary>
        void IDocumentAccessor.SetPropagated(int row, bool propagated)
        {
            if (Document[row].Decoration.Locked)
                return;
            ushort ts = Document[row].Decoration.TranslationState;
            // Confirmed rows (3000, 3200, 5000) are rejected, after the lock check.
            if (ts == 3000 || ts == 3200 || ts == 5000)
                throw new ArgumentException("SetPropagated must only be used to make non-confirmed segments propagated; otherwise use SetTranslationStateConfirmed");
            if (Document[row].Decoration.Propagated)
                return;
            Document.SetPropagated(row, propagated);
            // Reached only for a row not yet propagated. Called with false, the flag is written as
            // false and auto-propagation is re-enabled by clearing its disabled flag.
            if (!propagated)
                Document.SetAutoPropagateDisabled(row, false);
        }

        void IDocumentAccessor.SetAutoPropagateDisabled(int rowIndex, bool value)
        {
            if (Document[rowIndex].Decoration.Locked)
                return;
            Document.SetAutoPropagateDisabled(rowIndex, value);
        }
        void IDocumentAccessor.SetAutoSplitJoinState(int row, byte value)
        {
            if (Document[row].Decoration.Locked)
                return;
            Document.SetAutoSplitJoinState(row, value);
        }

        void IDocumentAccessor.SetInsertedMatch(int row, InsertedMatch val)
        {
            if (Document[row].Decoration.Locked)
                return;
            Document.SetInsertedMatch(row, val);
        }

        /// <summary>
        /// Split and join reasons are changed even on locked rows.
        /// </summary>
        void IDocumentAccessor.AddNoSplitJoinReason(int row, NoSplitJoinReason r) { Document.AddNoSplitJoinReason(row, r); }
        void IDocumentAccessor.RemoveNoSplitJoinReason(int row, NoSplitJoinReason r) { Document.RemoveNoSplitJoinReason(row, r); }

        bool IDocumentAccessor.IsRepetition(int row)
        {
            bool isFirstOccurrence;
            int numberOfOccurrences;
            return Accessor.IsRepetition(row, out isFirstOccurrence, out numberOfOccurrences);
        }
        /// <summary>
        /// A row repeats when more than one row shares its source hash. For row 9 with indexes [4,
        /// 9, 12]: not the first occurrence, 3 occurrences, so a repetition.
        /// </summary>
        bool IDocumentAccessor.IsRepetition(int row, out bool isFirstOccurrence, out int numberOfOccurrences)
        {
            var otherOccurrences = Document.AutoPropagateHashTable.GetSegmentIndexesWithSameHash(Document[row].Source);
            isFirstOccurrence = otherOccurrences[0] == row;
            numberOfOccurrences = otherOccurrences.Count;
            return otherOccurrences.Count > 1;
        }

        /// <summary>
        /// Every row belongs to this single document.
        /// </summary>
        Guid IDocumentAccessor.GetDocumentGuidOfRow(int row)
        {
            return DocumentInfo.DocumentGuid;
        }

        void IDocumentAccessor.SetFullSaveNeeded()
        {

        }

        /// <summary>
        /// The rows live in memory until the document is exported, so there is nothing to save at
        /// a split or join.
        /// </summary>
        void IDocumentAccessor.SaveViewDocumentRowsAtSplitJoin(int firstrow, int insertionLength, int overwriteLength, SavePreferences savePreferences)
        {

        }

        /// <summary>
        /// Delivery is never offered; every row reports role 127 for confirmation and
        /// change-tracking settings.
        /// </summary>
        bool IDocumentAccessor.CanDeliverDocument { get { return false; } }
        bool IDocumentAccessor.CanDeliverDocumentWhenUserIsProofreader { get { return false; } }
        ushort IDocumentAccessor.UserRoleForConfirmation(int rowIndex) { return 127; }
        ushort IDocumentAccessor.UserRoleForChangeTrackingSettings(int rowIndex) { return 127; }

        /// <summary>
        /// The document storage directory is the skeleton directory.
        /// </summary>
        string IDocumentAccessor.DocumentStorageDirectory { get { return SkeletonStorageDir; } }
        string IDocumentAccessor.PreviewStorageDirectory { get { return PreviewStorageDir; } }
        string IDocumentAccessor.ProjectDirectory { get { throw new NotSupportedException(); } }
        /// <summary>
        /// A new container is built on each read.
        /// </summary>
        TagDefinitionContainer IDocumentAccessor.TagDefinition { get { return new TagDefinitionContainer(TagDefinition); } }
        /// <summary>
        /// Documents here carry no external preview, so the container holds none.
        /// </summary>
        ExternalPreviewInfoContainer IDocumentAccessor.ExternalPreviewInfo { get { return new ExternalPreviewInfoContainer((ExternalPreviewInfo)null); } }
        LQAModel IDocumentAccessor.DocumentLQAModel { get { return LQAModel; } }
        TranslationRow IDocumentAccessor.GetRowNoFilterSort(int rowIndex) { return Document[rowIndex]; }
        /// <summary>
        /// Cross-translation, version info and row history are not supported and throw.
        /// </summary>
        void IDocumentAccessor.XTranslateRow(int rowIdx, TranslationRow srcRow, IEnumerable<Comment> commentsToAdd, RentaZo.Common.XTranslateScenario xTranslateScenario, RentaZo.Common.ExpectedFinalTranslationState expectedState, bool lockRow) { throw new NotSupportedException(); }
        MajorVersionInfo IDocumentAccessor.DocVersion { get { throw new NotSupportedException(); } }
        List<TranslationRow> IDocumentAccessor.GetRowVersionHistory(Guid rowId) { throw new NotSupportedException(); }
        /// <summary>
        /// Change marks are not kept: clearing reports no change, adding is ignored, and every row
        /// treats the user as proofreader.
        /// </summary>
        bool IDocumentAccessor.ClearChangeMark(int row) { return false; }
        void IDocumentAccessor.AddChangeMark(int row, RowDecorationImpl.RowChangeMarks issue, TranslationRow rejectedRow) { }
        bool IDocumentAccessor.UserIsProofreader(int row) { return true; }
        void IDocumentAccessor.AddComment(int row, Comment val, CharIndex? highlightStart, int highlightLength) { Document.AddComment(row, val, highlightStart, highlightLength); }
        void IDocumentAccessor.MergeComments(int rowIdx, IEnumerable<Comment> updaterComents) { Document.MergeComments(rowIdx, updaterComents, false); }
        /// <summary>
        /// Comments are not removed but merged back marked as deleted; unknown or already deleted
        /// ones are skipped.
        /// </summary>
        void IDocumentAccessor.DeleteComments(int rowIdx, IEnumerable<Guid> commentGuids)
        {
            // A null id list or a row without comments leaves the row as it is.
            if (commentGuids == null)
                return;
            var currentComments = Document[rowIdx].Decoration.Comments;
            if (currentComments == null)
                return;
            var deleteComments = new List<Comment>();
            // Each requested id marks at most one comment, the first not-yet-deleted one with that
            // id.
            foreach (var commentGuid in commentGuids)
            {
                foreach (var comment in currentComments)
                {
                    if (comment.CommentID == commentGuid && !comment.IsDeleted)
                    {
                        deleteComments.Add(comment.AsDeleted());
                        break;
                    }
                }
            }
            // Merging is skipped when no id matched.
            if (deleteComments.Count > 0)
                Document.MergeComments(rowIdx, deleteComments, false);
        }
        void IDocumentAccessor.SetErrors(int row, IEnumerable<SegmentCheckInfo> errors) { Document.SetErrors(row, errors); }
        void IDocumentAccessor.SetWarnings(int row, IEnumerable<SegmentCheckInfo> warnings) { Document.SetWarnings(row, warnings); }
        bool IDocumentAccessor.SetWarningIgnored(int row, SegmentCheckInfo si, IgnoreInfo ignoreInfo) { return Document.SetWarningIgnored(row, si, ignoreInfo); }
        bool IDocumentAccessor.SetWarningNotIgnored(int row, SegmentCheckInfo si) { return Document.SetWarningNotIgnored(row, si); }
        /// <summary>
        /// No embedded segment matches are kept, so an empty array is returned.
        /// </summary>
        IEnumerable<EmbeddedSegmentMatch> IDocumentAccessor.GetEmbeddedSegmentMatches(int rowIdx) { return new EmbeddedSegmentMatch[0]; }
        #endregion
    }

    /// <summary>
    /// Owns the documents added to it: Dispose disposes each in insertion order but keeps them in
    /// the list.
    /// </summary>
    internal class TranslationDocumentList : IDisposable, IEnumerable<TranslationDocument>
    {
        private List<TranslationDocument> documents = new List<TranslationDocument>();

        /// <summary>
        /// Each read wraps the live list in a new read-only view rather than copying it, so later
        /// Adds show through.
        /// </summary>
        public ReadOnlyCollection<TranslationDocument> Documents { get { return new ReadOnlyCollection<TranslationDocument>(documents); } }

        public void Add(TranslationDocument doc) { documents.Add(doc); }

        public void Dispose()
        {
            foreach (var doc in documents)
                doc.Dispose();
        }

        public IEnumerator<TranslationDocument> GetEnumerator() { return documents.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return documents.GetEnumerator(); }
    }
}
