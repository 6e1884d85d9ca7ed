/*
 * Wraps one or more cloned editor undo steps as a single row-level undo item, so that consecutive
 * edits can collapse into one entry. The constructor stores a clone of the given step.
 * CanMergeWithPrevious and MergeIntoMe let a later single-step item append its step to an earlier
 * item, and EbUndoRedoList hands out fresh clones.
 */
using System;
using System.Collections.Generic;
using Bridarix.EditBox;
using RentaZo.ApplicationFramework;

namespace RentaZo.Alignment
{
    public class RowEditUndoRedoItem : IRowUndoRedoItem
    {
        private List<IUndoRedo> ebUndoRedoList = new List<IUndoRedo>();

        public RowEditUndoRedoItem(IUndoRedo ebUndoRedo)
        {
            // Storing a clone keeps later changes to the caller's object out of the recorded step.
            this.ebUndoRedoList.Add((IUndoRedo)((ICloneable)ebUndoRedo).Clone());
        }

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            if (ebUndoRedoList.Count != 1) throw new InvalidOperationException("This is already a merged list");
            if (!(previous is RowEditUndoRedoItem)) return false;
            // When the single step's Mark is set, this item is not merged into the previous one.
            return !this.ebUndoRedoList[0].Mark;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            RowEditUndoRedoItem reur = next as RowEditUndoRedoItem;
            if (reur == null) throw new InvalidOperationException("Can only merge another RowEditUndoRedoItem into me");
            if (!reur.CanMergeWithPrevious(this)) throw new InvalidOperationException("This item cannot be merged into anything");
            // The step object is appended as-is, not cloned; the CanMergeWithPrevious call has
            // already thrown unless next holds exactly one step.
            this.ebUndoRedoList.Add(reur.ebUndoRedoList[0]);
        }

        public bool RowStatus
        {
            get
            {
                return false;
            }
        }

        public List<IUndoRedo> EbUndoRedoList
        {
            get
            {
                // Clones are returned so that callers cannot alter the stored steps.
                List<IUndoRedo> result = new List<IUndoRedo>();
                foreach (IUndoRedo u in this.ebUndoRedoList)
                {
                    result.Add((IUndoRedo)((ICloneable)u).Clone());
                }
                return result;
            }
        }

        public string DisplayText
        {
            get
            {
                // The text comes from the most recently merged step.
                return this.ebUndoRedoList[this.ebUndoRedoList.Count - 1].DisplayText;
            }
        }
    }
}
