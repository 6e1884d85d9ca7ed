/*
 * Records one edit of a single target row so that it can be undone and redone. The constructor
 * takes before and after snapshots of the target segment, the decoration properties marked for
 * undo/redo, the comment changes, the source and target segment ranges, and the LQA errors. Undo
 * and Redo write the matching snapshot back into the row at OrigRowIX. They then rebuild the
 * comments and the ranges tied to them, and flag the displayed row RowIX for a view refresh. The
 * property list is gathered once by reflection and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.ApplicationFramework;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.Translation.Data.EditSource;

namespace RentaZo.Translation
{
    /// <summary>
    /// Stores the is a editing on one target row
    /// </summary>
    internal class UREditRow: OneRowItem
    {
        /// <summary>
        /// The attribute members of the decorations that we store for redo and undo
        /// </summary>
        static List<PropertyInfo> undoRedoProperties;

        /// <summary>
        /// Runs once and collects every public property of RowDecorationImpl and of
        /// IRowDecorationUndoRedo that carries UndoRedoMemberAttribute directly, since the inherit
        /// flag is false. The constructor, Undo and Redo read and write exactly these properties.
        /// </summary>
        static UREditRow()
        {
            undoRedoProperties = new List<PropertyInfo>();
            foreach (PropertyInfo pi in typeof(RowDecorationImpl).GetProperties())
            {
                object[] os = pi.GetCustomAttributes(typeof(UndoRedoMemberAttribute), false);
                // The inner loop only tests whether any attribute was found; the break makes sure
                // each property is added once, even when the attribute appears several times.
                foreach (object o in os)
                {
                    undoRedoProperties.Add(pi);
                    break;
                }
            }
            foreach (PropertyInfo pi in typeof(IRowDecorationUndoRedo).GetProperties())
            {
                object[] os = pi.GetCustomAttributes(typeof(UndoRedoMemberAttribute), false);
                foreach (object o in os)
                {
                    undoRedoProperties.Add(pi);
                    break;
                }
            }
        }

        /// <summary>
        /// Target segments before and after the edit; both null means the target text was not part
        /// of this edit.
        /// </summary>
        RentaZo.CoreStructures.Segment segBefore;
        RentaZo.CoreStructures.Segment segAfter;
        
        /// <summary>
        /// Filled in the constructor as fresh lists. Later changes to the decoration's own range
        /// lists don't alter these snapshots.
        /// </summary>
        List<SegmentRange> srcRangesBefore;
        List<SegmentRange> srcRangesAfter;
        List<SegmentRange> trgRangesBefore;
        List<SegmentRange> trgRangesAfter;

        /// <summary>
        /// Value of each property in undoRedoProperties, keyed by its PropertyInfo. These are null
        /// when no decorations were given, and Undo and Redo then skip the whole decoration step.
        /// </summary>
        Dictionary<PropertyInfo, object> decorsBefore;
        Dictionary<PropertyInfo, object> decorsAfter;
        LQAErrorContainer lqaBefore;
        LQAErrorContainer lqaAfter;

        List<Comment> commentsAdded = new List<Comment>();
        List<Comment> commentsDeleted = new List<Comment>();

        /// <summary>
        /// The row edits linked to this edit of the row.
        /// </summary>
        List<URRowEditItem> rowEdits = new List<URRowEditItem>();
        readonly string undoMessage;
        internal UREditRow(int rowIX, int origRowIX, 
            RentaZo.CoreStructures.Segment segBefore, RentaZo.CoreStructures.Segment segAfter, 
            RowDecorationImpl decorBefore, RowDecorationImpl decorAfter,
            string undoMessage = null)
            : base(rowIX, origRowIX)
        {
            // Before and after values come in pairs, both null or both set. Later code tests only
            // decorAfter, so this check guarantees that decorBefore is set whenever decorAfter is.
            if ((segBefore == null && segAfter != null) || (segBefore != null && segAfter == null))
                throw new System.InvalidOperationException("segBefore and segAfter must either be both null, or none of them must be null");
            if ((decorBefore == null && decorAfter != null) || (decorBefore != null && decorAfter == null))
                throw new System.InvalidOperationException("decorBefore and decorAfter must either be both null, or none of them must be null");

            this.undoMessage = undoMessage;
            this.segBefore = segBefore;
            this.segAfter = segAfter;
            if (decorAfter != null)
            {
                decorsBefore = new Dictionary<PropertyInfo, object>();
                decorsAfter = new Dictionary<PropertyInfo, object>();
                foreach (PropertyInfo pi in undoRedoProperties)
                {
                    decorsBefore[pi] = pi.GetValue(decorBefore, null);
                    decorsAfter[pi] = pi.GetValue(decorAfter, null);
                }

                // Comments are compared by CommentID, and Dictionary.Add throws if the before
                // decoration holds two comments with the same ID. Example: before {A, B}, after
                // {A, B marked deleted, C}. C goes to commentsAdded, B goes to commentsDeleted,
                // and A goes to neither list.
                Dictionary<Guid, Comment> beforeCmt = new Dictionary<Guid, Comment>();
                foreach (Comment cmt in decorBefore.Comments)
                    beforeCmt.Add(cmt.CommentID, cmt);
                foreach (Comment cmt in decorAfter.Comments)
                {
                    if (!beforeCmt.ContainsKey(cmt.CommentID))
                        commentsAdded.Add(cmt);
                    else if (cmt.IsDeleted && !beforeCmt[cmt.CommentID].IsDeleted)
                        commentsDeleted.Add(cmt);
                }

                srcRangesBefore = new List<SegmentRange>(decorBefore.SourceSegmentRanges);
                srcRangesAfter = new List<SegmentRange>(decorAfter.SourceSegmentRanges);
                trgRangesBefore = new List<SegmentRange>(decorBefore.TargetSegmentRanges);
                trgRangesAfter = new List<SegmentRange>(decorAfter.TargetSegmentRanges);

                lqaBefore = new LQAErrorContainer(decorBefore.LQAErrors);
                lqaAfter = new LQAErrorContainer(decorAfter.LQAErrors);
            }
        }

        /// <summary>
        /// Adds a link between this and another <see cref="URRowEditItem"/> to form the current chain 
        /// of edits of the row.
        /// </summary>
        public void AddRowEdit(URRowEditItem rei)
        {
            // A row edit may only be linked to the same displayed row. RowIX is compared with the
            // item's RowNum, and a mismatch throws.
            if (this.RowIX != rei.RowNum)
                throw new InvalidOperationException("Adding URRowEdit to UREditRow but row number is different");
            rowEdits.Add(rei);
        }


        /// <summary>
        /// See <see cref="UndoRedoItem.DisplayText"/>
        /// </summary>
        public override string DisplayText
        {
            get
            {
                string msgRowN = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowN");
                // The row number shown is one-based, so RowIX 4 appears as row 5. A null
                // undoMessage falls back to the generic row-edited text.
                msgRowN = string.Format(msgRowN, this.RowIX + 1);
                string msg = undoMessage ?? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowEdited");
                msgRowN = msgRowN + " " + msg;
                return msgRowN;
            }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.ProvidersToRun"/>
        /// </summary>
        public override InfoProvisionType ProvidersToRun
        {
            get
            {
                return InfoProvisionType.FastAndSlow;
            }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.Undo"/>
        /// </summary>
        internal override int Undo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            // object.Equals is true when both segments are null, so an edit without target
            // segments skips ReplaceTarget. Otherwise the before segment goes back into the row at
            // its original position, OrigRowIX.
            if (! object.Equals(segBefore, segAfter))
                docData.ReplaceTarget(OrigRowIX, segBefore);
            if (decorsAfter != null)
            {
                // Work starts from a clone of the row's current decoration, so fields outside
                // undoRedoProperties keep their present values. Only the recorded properties and
                // the LQA errors are overwritten with the before values.
                RowDecorationImpl rdi = (docData[OrigRowIX].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
                foreach (PropertyInfo pi in undoRedoProperties)
                    pi.SetValue(rdi, decorsBefore[pi], null);
                rdi.SetLQAErrors(lqaBefore.AsReadOnly());

                // The loop runs over a copy of the comment list because DeleteComment and
                // AddComment change rdi.Comments while it runs.
                List<Comment> appliedComments = new List<Comment>(rdi.Comments);
                Dictionary<Guid, Guid> cmtOldToNew = new Dictionary<Guid, Guid>();
                
                foreach (Comment cmt in appliedComments)
                {
                    // A comment that the edit added is removed again. A comment that the edit
                    // deleted comes back as a copy under a new ID, and cmtOldToNew maps the old ID
                    // to the new one for the range step below.
                    if (commentsAdded.FindIndex(delegate(Comment x) { return x.CommentID == cmt.CommentID; }) != -1)
                        rdi.DeleteComment(cmt.CommentID);
                    else if (commentsDeleted.FindIndex(delegate(Comment x) { return x.CommentID == cmt.CommentID; }) != -1)
                    {
                        Comment cmt2 = cmt.WithNewId();
                        rdi.AddComment(cmt2);
                        cmtOldToNew[cmt.CommentID] = cmt2.CommentID;
                    }
                }

                // Each recorded range is kept, and a range owned by a restored comment also gets a
                // twin owned by the new ID. Example: a range owned by B, with B restored as B2,
                // yields two entries, one for B and one for B2.
                List<SegmentRange> newSrcRanges = new List<SegmentRange>();
                foreach (SegmentRange sr in srcRangesBefore)
                {
                    newSrcRanges.Add(sr);
                    if (cmtOldToNew.ContainsKey(sr.OwnerGuid))
                        newSrcRanges.Add(sr.WithNewOwner(cmtOldToNew[sr.OwnerGuid]));
                }
                List<SegmentRange> newTrgRanges = new List<SegmentRange>();
                foreach (SegmentRange sr in trgRangesBefore)
                {
                    newTrgRanges.Add(sr);
                    if (cmtOldToNew.ContainsKey(sr.OwnerGuid))
                        newTrgRanges.Add(sr.WithNewOwner(cmtOldToNew[sr.OwnerGuid]));
                }
                rdi.SetSourceSegmentRanges(newSrcRanges.ToArray());
                rdi.SetTargetSegmentRanges(newTrgRanges.ToArray());

                docData.UpdateDecoration(OrigRowIX, rdi, false, true, false, null);
            }
            // rowsInNeedOfUpdate counts distinct rows: if a merged undo touches a row twice, the
            // second pass finds the flag already set. The flag array is indexed by the displayed
            // RowIX, not by OrigRowIX.
            if (!needsUpdateOnView[this.RowIX])
            {
                ++rowsInNeedOfUpdate;
                needsUpdateOnView[this.RowIX] = true;
            }
            // The displayed row is returned so that the caller can place the cursor there.
            return this.RowIX;
        }


        /// <summary>
        /// See <see cref="UndoRedoItem.Redo"/>
        /// </summary>
        internal override int Redo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            if (!object.Equals(segBefore, segAfter))
                docData.ReplaceTarget(OrigRowIX, segAfter);
            if (decorsAfter != null)
            {
                // Same steps as Undo, but with the after snapshot applied to a clone of the
                // current decoration.
                RowDecorationImpl rdi = (docData[OrigRowIX].Decoration as RowDecorationImpl).CloneThroughByteBuffer();
                foreach (PropertyInfo pi in undoRedoProperties)
                    pi.SetValue(rdi, decorsAfter[pi], null);
                rdi.SetLQAErrors(lqaAfter.AsReadOnly());


                List<Comment> docComments = new List<Comment>(rdi.Comments);
                Dictionary<Guid, Guid> cmtOldToNew = new Dictionary<Guid, Guid>();
                foreach (Comment cmt in docComments)
                {
                    // Comments that the edit added are put back as copies under new IDs, the
                    // mirror of how Undo restores deleted ones. cmtOldToNew again drives the
                    // duplicated ranges below.
                    if (commentsAdded.FindIndex(delegate(Comment x) { return x.CommentID == cmt.CommentID; }) != -1)
                    {
                        Comment cmt2 = cmt.WithNewId();
                        rdi.AddComment(cmt2);
                        cmtOldToNew[cmt.CommentID] = cmt2.CommentID;
                    }
                    else if (commentsDeleted.FindIndex(delegate(Comment x) { return x.CommentID == cmt.CommentID; }) != -1)
                    {
                        // Undo brought deleted comments back under fresh IDs, so the comment to
                        // delete again is found by its content and not by cmt.CommentID.
                        Comment cmt2 = null;
                        
                        foreach (Comment cm in rdi.Comments)
                        {
                            // The first not yet deleted comment equal on creation time, creator,
                            // text, category and AppliesTo is deleted; if none matches, nothing is deleted.
                            if (!cm.IsDeleted
                                && cm.CreationTime == cmt.CreationTime
                                && cm.CreatorUser == cmt.CreatorUser
                                && cm.Text == cmt.Text
                                && cm.Category == cmt.Category
                                && cm.AppliesTo == cmt.AppliesTo)
                            {
                                cmt2 = cm;
                                break;
                            }
                        }
                        if (cmt2 != null)
                            rdi.DeleteComment(cmt2.CommentID);
                    }
                }

                List<SegmentRange> newSrcRanges = new List<SegmentRange>();
                foreach (SegmentRange sr in srcRangesAfter)
                {
                    newSrcRanges.Add(sr);
                    if (cmtOldToNew.ContainsKey(sr.OwnerGuid))
                        newSrcRanges.Add(sr.WithNewOwner(cmtOldToNew[sr.OwnerGuid]));
                }
                List<SegmentRange> newTrgRanges = new List<SegmentRange>();
                foreach (SegmentRange sr in trgRangesAfter)
                {
                    newTrgRanges.Add(sr);
                    if (cmtOldToNew.ContainsKey(sr.OwnerGuid))
                        newTrgRanges.Add(sr.WithNewOwner(cmtOldToNew[sr.OwnerGuid]));
                }
                rdi.SetSourceSegmentRanges(newSrcRanges.ToArray());
                rdi.SetTargetSegmentRanges(newTrgRanges.ToArray());

                docData.UpdateDecoration(OrigRowIX, rdi, false, true, false, null);
            }
            if (!needsUpdateOnView[this.RowIX])
            {
                ++rowsInNeedOfUpdate;
                needsUpdateOnView[this.RowIX] = true;
            }
            return this.RowIX;
        }
    }
}
