/*
 * Wraps edit-box undo records for one row as a single undo/redo entry, storing a clone of each
 * record it is given. A new entry starts with one record. Two consecutive entries are folded
 * together when MergeIntoMe is called on the older one with the newer one: it checks the newer
 * item's CanMergeWithPrevious and then appends the newer item's record.
 */
using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using Bridarix.EditBox;

namespace RentaZo.Translation
{
    public class RowEditUndoRedoItem : IRowUndoRedoItem
    {
        public RowEditUndoRedoItem(IUndoRedo ebUndoRedo)
        {
            // The cast throws if the record doesn't implement ICloneable.
            ebUndoRedoList.Add((IUndoRedo)((ICloneable)ebUndoRedo).Clone());
        }

        List<IUndoRedo> ebUndoRedoList = new List<IUndoRedo>();

        #region IMergableUndoRedo Members

        public bool RowStatus
        {
            get { return false; }
        }

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            // Only unmerged items with exactly one record may be asked; a merged list throws.
            if (ebUndoRedoList.Count != 1)
                throw new InvalidOperationException("This is already a merged list"); // sanity check
            if (!(previous is RowEditUndoRedoItem))
                return false;
            // A set Mark flag refuses the merge, so that edit starts a new undo step.
            return !ebUndoRedoList[0].Mark; // do not merge with previous if EditBox received a mark text, i.e. undone/cut/deleted from right click
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            RowEditUndoRedoItem other = next as RowEditUndoRedoItem;
            if (other == null)
                throw new InvalidOperationException("Can only merge another RowEditUndoRedoItem into me");
            if (!other.CanMergeWithPrevious(this))
                throw new InvalidOperationException("This item cannot be merged into anything");
            ebUndoRedoList.Add(other.ebUndoRedoList[0]);
        }

        #endregion

        #region IUndoRedoItem Members

        public List<IUndoRedo> EbUndoRedoList
        {
            get
            {
                // Callers get a new list of clones rather than the stored list.
                List<IUndoRedo> copy = new List<IUndoRedo>();
                foreach (IUndoRedo ur in ebUndoRedoList)
                {
                    copy.Add((IUndoRedo)((ICloneable)ur).Clone());
                }
                return copy;
            }
        }

        public string DisplayText
        {
            // The list always has at least one record, so the latest merged record's text is
            // shown.
            get { return ebUndoRedoList[ebUndoRedoList.Count - 1].DisplayText; }
        }

        #endregion

    }   // class RowEditUndoRedoItem
}
