/*
 * Gives the translation grid one row's data. The constructor takes a snapshot of the row's source,
 * meta, decoration, ID and tag definition and wraps the row in a new EditableRowData, while the
 * other properties query the accessor live by the stored row index. The data binder creates one of
 * these on every row read and hands its EditableData back to the accessor when the grid writes the
 * row. The methods forward view actions for that row, such as clearing marks or ignoring warnings,
 * to the accessor.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Networking.Common.Discussion;
using System;
using System.Collections.Generic;

namespace RentaZo.Translation // namespace-lint: ok, mar 2 21; declares API to TranslationGrid, which is in a different namespace.

{
    public class TranslationGridData
    {
        // This is just data: we have few methods here.
        private DocumentAccessor accessor;
        /// <summary>
        /// Row index at construction. Accessor-backed members use it at call time, while the
        /// readonly fields keep what was captured.
        /// </summary>
        private int rowIX;
        public readonly Guid DocumentGuid;
        public readonly TagDefinition TagDefinition;
        public readonly Segment Source;
        public readonly RowMeta Meta;
        public readonly RowDecoration Decoration;
        public readonly EditableRowData EditableData;
        public readonly Guid ID;
        public readonly UsersOrderByEditTime UserIndices;

        public TranslationGridData(TranslationDocument doc, int rowIndex)
        {
            // Assigned first because the tag definition and row lookups below go through it.
            this.accessor = doc.Accessor;
            this.UserIndices = doc.UserIndiciesByEditTime;
            this.rowIX = rowIndex;
            this.DocumentGuid = doc.DocumentGuid;
            this.TagDefinition = this.accessor.GetTagDefinitionForRow(rowIndex);
            TranslationRow r = this.accessor[rowIX];
            this.Source = r.Source;
            this.Meta = r.Meta;
            this.Decoration = r.Decoration;
            // The editable copy the grid changes. ReadOnly and ReadonlyWithoutLocking read its
            // state and lock rather than the stored row's.
            this.EditableData = new EditableRowData(r);
            this.ID = r.RowID;
        }

        internal Boolean SpellingEnabled
        {
            get { return this.accessor.SpellingEnabled; }
        }

        public Boolean ReadOnly
        {
            // Passes the editable data's translation state and lock flag, so a change to
            // EditableData changes the result without a new row read.
            get { return this.accessor.IsReadonly(this.rowIX, EditableData.TranslationState, EditableData.Locked, null); }
        }

        //  This shouldn't be useful anywhere else but scoring part
        public Boolean ReadonlyNotAssignedRegion
        {
            get { return this.accessor.IsReadonlyNotAssignedRegion(this.rowIX); }
        }

        //This shouldn't be useful anywhere else but scoring part
        public Boolean ReadonlyWithoutLocking
        {
            // Same kind of check, without the lock flag.
            get { return this.accessor.IsReadonlyWithoutLocking(this.rowIX, EditableData.TranslationState); }
        }

        public Boolean CanLockSegments
        {
            get { return this.accessor.CanLockSegments; }
        }

        public Boolean Repetition
        {
            get { return this.accessor.IsRepetition(rowIX); }
        }

        internal Boolean IsUserProofreader
        {
            get { return accessor.UserIsProofreader(rowIX); }
        }

        internal string UserName // namespace-lint:ok username from project context.
        {
            get { return accessor.UserName; }
        }

        internal Boolean HasTopic
        {
            get { return accessor.HasTopic(rowIX); }
        }

        internal List<TopicEntryWithNotes> TopicsWithNotes
        {
            get { return accessor.GetTopics(rowIX); }
        }

        internal LQAModel LQAModel
        {
            get { return this.accessor.DocumentLQAModel; }
        }

        /// <summary>
        /// Forwards with the stored row index, like the other view actions below.
        /// </summary>
        internal void ClearSpellingErrors()
        {
            this.accessor.ClearSpellingErrors(this.rowIX);
        }
        
        internal void SetWarningIgnored(SegmentCheckInfo si, IgnoreInfo ignoreInfo)
        {
            this.accessor.SetWarningIgnoredFromView(this.rowIX, si, ignoreInfo);
        }

        internal void SetWarningNotIgnored(SegmentCheckInfo si)
        {
            this.accessor.SetWarningNotIgnoredFromView(this.rowIX, si);
        }

        internal void ClearSyncMarks()
        {
            this.accessor.ClearChangeMarkFromView(this.rowIX);
        }
               
        public void UpdateTopics(List<TopicEntryWithNotes> topicsWithNotes)
        {
            // Keyed by the row ID from Meta rather than by the row index.
            this.accessor.UpdateTopicsFromView(this.Meta.RowID, topicsWithNotes);
        }

        public Guid DocumentGuidOfRow
        {
            // Asked of the accessor per row, whereas DocumentGuid was copied from the document.
            get { return this.accessor.GetDocumentGuidOfRow(rowIX); }
        }

        internal bool HasDanglingSourceRanges
        {
            get
            {
                // Only the first non-deleted source-range comment decides. With comments C1 (has a
                // range) then C2 (no range), the loop returns false at C1 and never checks C2. If
                // there is no such comment, the result is false.
                foreach (Comment comment in EditableData.Comments)
                {
                    if (comment.AppliesTo == CommentAppliesTo.SourceSegmentRange
                        && !comment.IsDeleted)
                    {
                        foreach (SegmentRange sr in EditableData.SourceRanges)
                        {
                            // A range belongs to a comment when its OwnerGuid equals the comment
                            // ID.
                            if (sr.OwnerGuid == comment.CommentID)
                            {
                                // the comment has a corresponding text range
                                return false;
                            }
                        }

                        // found a range comment without a corresponding text range
                        return true;
                    }
                }

                // no range comments
                return false;
            }
        }

        internal bool HasDanglingTargetRanges
        {
            get
            {
                // Mirrors the source check on target ranges: the first non-deleted target-range
                // comment decides, and false is returned when none exists.
                foreach (Comment comment in EditableData.Comments)
                {
                    if (comment.AppliesTo == CommentAppliesTo.TargetSegmentRange
                        && !comment.IsDeleted)
                    {
                        foreach (SegmentRange sr in EditableData.TargetRanges)
                        {
                            if (sr.OwnerGuid == comment.CommentID)
                            {
                                // the comment has a corresponding text range
                                return false;
                            }
                        }

                        // found a range comment without a corresponding text range
                        return true;
                    }
                }

                // no range comments
                return false;
            }
        }

        internal void ClearFilteringHighlights(bool isSourceSideRelated) // namespace-lint: ok-unused
        {
            this.accessor.ClearFilteringMarkersFromView(this.rowIX, isSourceSideRelated);
        }

        internal void ClearFindReplaceHighlights(bool isSourceSideRelated)
        {
            this.accessor.ClearFindReplaceHighlightsFromView(this.rowIX, isSourceSideRelated);
        }
    }
}
