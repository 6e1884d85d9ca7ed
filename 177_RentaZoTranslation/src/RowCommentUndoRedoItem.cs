/*
 * Records an edit to a row's comment as one undo/redo entry that holds the comment text before and
 * after the change. It never merges with other entries, and its display text is a localized
 * message looked up by key.
 */
using System;
using RentaZo.ApplicationFramework;
using RentaZo.Common;

namespace RentaZo.Translation.Legacy
{
    public class RowCommentUndoRedoItem : IRowUndoRedoItem
    {
        public RowCommentUndoRedoItem(string before, string after)
        {
            Before = before;
            After = after;
        }

        public string Before;
        public string After;

        #region IMergableUndoRedo Members

        public bool RowStatus
        {
            get { return true; }
        }



        /// <summary>
        /// Always false, so each comment edit stays its own undo step; MergeIntoMe throws for the
        /// same reason.
        /// </summary>
        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IUndoRedoItem Members

        public string DisplayText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CommentEdited");
            }
        }

        #endregion

    }   // class RowCommentUndoRedoItem
}
