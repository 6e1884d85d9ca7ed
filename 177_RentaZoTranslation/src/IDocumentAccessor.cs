/*
 * Describes the editing surface of one translation document: row access through a view that may be
 * filtered or sorted, splitting and joining segments, writes of source, target, status, lock,
 * decoration, comments and checks, and version history and storage paths. Split and join each have
 * three members: a bool check, a method that returns the resulting rows, and the void operation.
 * Lock and source-edit checkers are optional and default to null. RepetitionTable is of the same
 * hash table type that the auto-propagation controller searches.
 */
using Bridarix.Utils;

using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common;
using RentaZo.Security.Model;
using RentaZo.Translation.Data.EditSource;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.Translation.Storage;

using System;
using System.Collections.Generic;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
    public interface IDocumentAccessor
    {
        DocumentInfo DocumentInfo { get; }

        Guid DocumentGuid { get; }

        TranslationRow this[int rowIndex] { get; }

        bool IsSorted { get; }

        bool IsFiltered { get; }

        bool IsFilteredSorted { get; }

        int RowCount { get; } // the logical (MOST LIKELY visible) row count

        ReadOnlyRowCollection Rows { get; }

        int AllRowCount { get; } // the non-logical (MAY BE invisible) row count

        AutoPropagateHashTable RepetitionTable { get; }

        int GetOriginalIndex(int row);

        int GetCurrentIndex(int row);

        bool CanSplitSegment(int row, ILockSegmentChecker lockSegmentChecker = null);

        /// <summary>
        /// Takes the same row and position as SplitSegment and returns TranslationRowImpl rows, the
        /// type that ReplaceRowRange accepts.
        /// </summary>
        TranslationRowImpl[] GetSplittedRows(int rowIdx, CharIndex positionInSegment, bool allowDirtyViewOrData);

        void SplitSegment(int row, CharIndex positionInSegment, bool allowDirtyViewOrData);

        bool CanJoinSegments(int start, int len, ILockSegmentChecker lockSegmentChecker = null);

        /// <summary>
        /// Join members take a start row and a count len; the joined result is a single
        /// TranslationRowImpl rather than an array.
        /// </summary>
        TranslationRowImpl GetJoinedRows(int start, int len);

        void JoinSegments(int start, int len, bool allowDirtyViewOrData);

        /// <summary>
        /// stateFromView and lockedFromView are nullable, so callers can pass values they already
        /// hold; null leaves them unset.
        /// </summary>
        bool IsReadonly(int rowIndex, ushort? stateFromView = null, bool? lockedFromView = null, ILockSegmentChecker lockSegmentChecker = null);

        bool IsReadonlyWithoutLocking(int rowIndex, ushort? stateFromView = null);

        /// <summary>
        /// Version history is included unless false is passed.
        /// </summary>
        ReadOnlyDocumentCore AsReadOnly(bool includeVersionHistory=true);

        MinRequiredVersion GetMinimumRequiredContentVersion();

        /// <summary>
        /// Returns the segment in the source document that preceeds the segment with the given row index, keep in mind that this is only used by backtraslation.
        /// </summary>
        /// <seealso cref="GetFollowingSource(int)"/>
        Segment GetPrecedingSource(int row);

        /// <summary>
        /// Returns the segment in the source document AFTER the row with index row and before all
        /// source rows that are in the same division as row.
        /// The original source document is required. This is null when no such source row exists, for instance when row is an
        /// index to a source row in the last division.
        /// </summary>
        /// <seealso cref="GetPrecedingSource(int)"/>
        Segment GetFollowingSource(int row);

        /// <summary>
        /// newRows is a params array of any length, so its count may differ from replaceLength and
        /// change the row count; the synchronization interface declares the same member.
        /// </summary>
        void ReplaceRowRange(int replaceFrom, int replaceLength, params TranslationRowImpl[] newRows);

        void SetTarget(int row, Segment s);

        void SetTargetEvenIfLocked(int row, Segment s);

        void SetSource(int row, Segment s, bool storeOriginalSource, IEditSourceChecker editSourceChecker = null);

        bool UpdateDecoration(int row, RowDecoration decor, bool commentDeletionDisabled, ILockSegmentChecker lockSegmentChecker = null);
        bool UpdateComments(int row, RowDecoration decor, bool commentDeletionDisabled);
        bool UpdateErrorsAndWarnings(int row, RowDecoration decor);

        /// <summary>
        /// desiredConfirmedState is optional and defaults to null, so a caller may leave the
        /// confirmed state value unspecified.
        /// </summary>
        void SetTranslationStateConfirmed(int row, ushort role, string userName, bool propagating, bool clearDocSyncWarnings, ushort? desiredConfirmedState = null);

        void SetTranslationStateNotConfirmed(int row, ushort ts);

        /// <summary>
        /// requireFullCopy defaults to true and the lock checker defaults to null.
        /// </summary>
        void SetLocked(int row, bool value, bool requireFullCopy = true, ILockSegmentChecker lockSegmentChecker = null);

        void SetAutoSplitJoinState(int row, byte value);

        void SetInsertedMatch(int row, InsertedMatch val);

        void SetPropagated(int row, bool propagated);

        void SetAutoPropagateDisabled(int rowIndex, bool value);

        void AddNoSplitJoinReason(int row, NoSplitJoinReason r);

        void RemoveNoSplitJoinReason(int row, NoSplitJoinReason r);

        bool IsRepetition(int row);

        /// <summary>
        /// This overload also reports, through out parameters, whether the row is the first
        /// occurrence and how many occurrences exist.
        /// </summary>
        bool IsRepetition(int row, out bool isFirstOccurence, out int numberOfOccurences);
        
        Guid GetDocumentGuidOfRow(int row);

        void SetFullSaveNeeded();

        /// <summary>
        /// Has the same range shape as ISqlCeStorageService.SaveDocumentRowsAtSplitJoin: a first
        /// row, a length, an overwrite length and optional save preferences.
        /// </summary>
        void SaveViewDocumentRowsAtSplitJoin(int firstrow, int insertionLength, int overwriteLength, SavePreferences savePreferences = null);
        
        bool CanDeliverDocument { get; }
        bool CanDeliverDocumentWhenUserIsProofreader { get; }

        string DocumentStorageDirectory { get; }

        string PreviewStorageDirectory { get; }

        string ProjectDirectory { get; }

        TagDefinitionContainer TagDefinition { get; }

        ExternalPreviewInfoContainer ExternalPreviewInfo { get; }       

        LQAModel DocumentLQAModel { get; }

        TranslationRow GetRowNoFilterSort(int rowIndex);

        void XTranslateRow(int rowIdx, TranslationRow srcRow, IEnumerable<Comment> commentsToAdd, XTranslateScenario xTranslateScenario, ExpectedFinalTranslationState expectedState, bool lockRow);

        MajorVersionInfo DocVersion { get; }

        /// <summary>
        /// Looks up history by row Guid rather than by row index; the diff exporter data provider
        /// declares the same member.
        /// </summary>
        List<TranslationRow> GetRowVersionHistory(Guid rowId);

        bool ClearChangeMark(int row);
        void AddChangeMark(int row, RowDecorationImpl.RowChangeMarks issue, TranslationRow rejectedRow = null);

        bool UserIsProofreader(int row);

        ushort UserRoleForConfirmation(int rowIndex);

        ushort UserRoleForChangeTrackingSettings(int rowIndex);

        /// <summary>
        /// highlightStart and highlightLength are optional and default to null and -1.
        /// </summary>
        void AddComment(int rowIdx, Comment comment, CharIndex? highlightStart = null, int highlightLength = -1);
        void MergeComments(int rowIdx, IEnumerable<Comment> updaterComments);
        void DeleteComments(int rowIdx, IEnumerable<Guid> commentGuids);

        IEnumerable<EmbeddedSegmentMatch> GetEmbeddedSegmentMatches(int rowIdx);

        void SetErrors(int row, IEnumerable<SegmentCheckInfo> errors);

        void SetWarnings(int row, IEnumerable<SegmentCheckInfo> warnings);

        /// <summary>
        /// Ignoring and un-ignoring a warning report their result as a bool, while SetErrors and
        /// SetWarnings take sequences and return nothing.
        /// </summary>
        bool SetWarningIgnored(int row, SegmentCheckInfo si, IgnoreInfo ignoreInfo);

        bool SetWarningNotIgnored(int row, SegmentCheckInfo si);
    }
}
