/*
 * Declares the decoration data attached to a translation row and the narrower views onto it.
 * RowDecoration is the read side: state, match data, counts, segment checks with ignored warnings,
 * segment ranges, markers, lookups, highlights, neighbouring segments, comments and LQA errors.
 * IRowDecorationStorage carries dirty tracking for serializing, the last-modified stamp for
 * undo-redo and per-area changed flags for merging. IRowDecorationUndoRedo exposes the commit info
 * to undo-redo. IRowDecorationVersionEdit tracks minor-version store file positions.
 * SegmentFinalView gives read-only access to a segment's text, with conversion between formatted
 * and plain positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bridarix.Utils;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Statistics;

namespace RentaZo.CoreStructures
{
    public interface IRowDecorationStorage
    {
		#region For serializing a document.
		/// <summary>
		/// Clears the dirty flag for all fields.
		/// Called when a document has been serialized.
		/// </summary>
		void ClearDirty();
        #endregion

		#region For the undo-redo
		void SetLastModified(TimeStamp time, string username);
        #endregion

        #region For document merging.

		/// <summary>
		/// Each LocalCopyChanged flag can be set on its own or all at once through
		/// SetAllLocalCopyChangedFlags; LocalCopyAnyChanged has only a getter.
		/// </summary>
		bool LocalCopyChangedContent {get; set;}
		bool LocalCopyChangedIgnoredWarning { get; set; }
        bool LocalCopyChangedComment { get; set; }
		bool LocalCopyChangedWarnings { get; set; }
		bool LocalCopyChangedSegmentRanges { get; set; }
        bool LocalCopyAnyChanged { get; }
		void SetAllLocalCopyChangedFlags(bool newValue);
        #endregion

		TimeStamp ServerTimeStamp { get; set; }
    }

    public interface IRowDecorationUndoRedo
    {
        /// <summary>
        /// Marked UndoRedoMember and settable here as an array, while RowDecoration exposes the
        /// same data only as a ReadOnlyCollection.
        /// </summary>
        [UndoRedoMember]   UserConfirmInfo[] CommitInfo { get; set; }
    }

    public interface IRowDecorationVersionEdit
    {
        /// <summary>
        /// The current store file positions have setters, while the Previous positions have only
        /// getters here.
        /// </summary>
        int SrcMetaMinorVersionStoreFilePos { get; set; }
        int TrgDecorMinorVersionStoreFilePos { get; set; }
        int PreviousSrcMetaMinorVersionStoreFilePos { get; }
        int PreviousTrgDecorMinorVersionStoreFilePos { get; }

        /// <summary>
        /// Not metadata, but going with the version transition settings.
        /// </summary>
        int LastSavedMinorVersionNumber { get; set; }
        /// <summary>
        /// IsSrcMetaChanged has only a getter; MarkSrcMetaAsChanged is the member of this interface
        /// that names that change.
        /// </summary>
        bool IsSrcMetaChanged { get; }

        void MarkSrcMetaAsChanged();

        /// <summary>
        /// Takes the concrete RowDecorationImpl, not the RowDecoration interface, as the source to
        /// copy from.
        /// </summary>
        void CopyVersionInfoFromPreviousRowDecoration(RowDecorationImpl decor);
        void ResetMinorVersionTracking();
    }

    /// <summary>
    /// Exposes getters plus methods that take arguments and return values; none of its members is a
    /// setter.
    /// </summary>
    public interface RowDecoration
    {
        bool Dirty { get; }
        TimeStamp LastModified { get; }
        string LastModifyingUser { get; }
        ushort TranslationState { get; }
        byte AutoSplitJoinState { get; }
        int MatchRate { get; }
        InsertedMatch InsertedMatch { get; }
        bool MultipleExactMatches { get; }
        bool HitForOriginalSegementVersion { get; }
        bool Propagated { get; }
        bool AutoPropagateDisabled { get; }
        bool Locked { get; }
        int MaxLengthChars { get; }
        int MinorVersionStorePos { get; }
        Segment OriginalSource { get; }
        /// <summary>
        /// RowChangeMarks is nested in RowDecorationImpl, so this interface depends on the concrete
        /// class.
        /// </summary>
        RowDecorationImpl.RowChangeMarks ChangeMark { get; }
        IEnumerable<NoSplitJoinReason> NoSplitJoinReasons { get; }
        bool SplitAllowed { get; }
        bool JoinWithNextAllowed { get; }
        bool JoinWithPreviousAllowed { get; }
        /// <summary>
        /// A set of byte codes, so a reason is held at most once; the byte constants in
        /// ReadOnlyReasons are values of this kind.
        /// </summary>
        ISet<byte> ReadOnlyReasons { get; }
        ReadOnlyCollection<UserConfirmInfo> CommitInfo { get; }
        ushort LastModifiedRole { get; }
        int SourceWordCount { get; }
        int SourceCharCount { get; }
        int CalculateSegmentWordCount(Segment segment);
        /// <summary>
        /// Only the character count takes a flag for including whitespace; the word count takes no
        /// such option.
        /// </summary>
        int CalculateSegmentCharCount(Segment segment, bool includeWhitespacesInCharCount);

        ReadOnlyCollection<SegmentCheckInfo> Errors { get; }
        int ErrorCount { get; }
        ReadOnlyCollection<SegmentCheckInfo> Warnings { get; }
        int WarningCount { get; }
        /// <summary>
        /// Keyed by int, the same type as the entries of IgnoredWarningFingerprints;
        /// IsSegmentCheckIgnored returns the matching IgnoreInfo through its out parameter.
        /// </summary>
        IReadOnlyDictionary<int, IgnoreInfo> IgnoredWarnings { get; }
        bool IsSegmentCheckIgnored(SegmentCheckInfo segmentCheckInfo, out IgnoreInfo ignoreInfo);
        int[] IgnoredWarningFingerprints { get; }
        int CountWarningsNotIgnored();

        /// <summary>
        /// Ranges are kept for source, target and the original source; GetSegmentRangesForObject
        /// picks ranges by side and Guid and returns them as a List.
        /// </summary>
        IEnumerable<SegmentRange> SourceSegmentRanges { get; }
        IEnumerable<SegmentRange> TargetSegmentRanges { get; }
        IEnumerable<SegmentRange> OrigSourceSegmentRanges { get; }

        /// <summary>
        /// Find and filtering markers reuse SegmentCheckInfo, the type of errors and warnings, each
        /// with its own count property.
        /// </summary>
        IEnumerable<SegmentCheckInfo> FindMarkers { get; }
        int FindMarkerCount { get; }
        IEnumerable<SegmentCheckInfo> FilteringMarkers { get; }
        int FilteringMarkerCount { get; }

        MTLookupResultCollection MTLookupResults { get; }

        /// <summary>
        /// Highlights and sub-segment lookup infos are kept separately for source and target.
        /// </summary>
        CachedSpellingError[] SpellingErrors { get; }
        GrammarErrorWithIgnoreOnce[] GrammarErrors { get; }
        bool GrammarIgnoreOnce { get; }
        Highlight[] SourceHighlights { get; }
        Highlight[] TargetHighlights { get; }
        SubSegmentLookupInfo[] TargetSubSegmentLookupInfos { get; }
        SubSegmentLookupInfo[] SourceSubSegmentLookupInfos { get; }

        Segment PreviousSegment { get; }
        Segment NextSegment { get; }

        /// <summary>
        /// A long, not a TimeStamp like LastModified.
        /// </summary>
        long EditingTimeStart { get; }
        int CompareMatchrateTo(RowDecoration other);
        ReadOnlyCollection<Comment> Comments { get; }
        /// <summary>
        /// An IEnumerable rather than a ReadOnlyCollection like Comments, so it has no count of its
        /// own.
        /// </summary>
        IEnumerable<Comment> NotInlineComments { get; }

        ReadOnlyLQAErrorContainer LQAErrors { get; }

        List<SegmentRange> GetSegmentRangesForObject(bool fromSource, Guid guid);
    }

    /// <summary>
    /// Read-only access to the data stored in a segment. Expand as necessary.
    /// </summary>
    public interface SegmentFinalView
    {
        /// <summary>
        /// Text is the formatted form and PlainText the tag-free form; PlainTextPosFromFormatted
        /// and FormattedTextPosFromPlain convert positions between the two.
        /// </summary>
        FormattedString Text { get; }

        InlineTag[] ITags { get; }
        string PlainText { get; }
        bool IsEmptyText { get; }
        bool IsEmpty { get; }
        int Length { get; }
        int NumberOfStructuralTags { get; }
        int NumberOfInlineTags { get; }
        int NumberOfTags { get; }

        int PlainTextPosFromFormatted(int formattedTextPos);
        /// <summary>
        /// addTagsAtTheEnd is optional and is true when the caller omits it.
        /// </summary>
        int FormattedTextPosFromPlain(int plainTextPos, bool addTagsAtTheEnd = true);
        InlineTag GetInlineTagAtPos(int pos);
        /// <summary>
        /// An ordinary method returning an IEnumerable; the interface does not implement
        /// IEnumerable itself, so a foreach must go over the result of GetEnumerator(), not over
        /// the view.
        /// </summary>
        IEnumerable<FormattedCharWithIndex<int>> GetEnumerator();

        /// <summary>
        /// This must be read-only access to the text in the segment.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        FormattedChar this[int pos] { get; }
    }
}
