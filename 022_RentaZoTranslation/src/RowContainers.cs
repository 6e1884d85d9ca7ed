/*
 * Holds the discussion topics of each row and the undo and redo entries for changes to a single
 * row. RowTopicsContainer keeps topic lists keyed by row Guid behind one lock. Each undo item
 * records the before and after values of one kind of change, whether it can be merged with the
 * entry before it, and a display text looked up by key in the resource manager. Only text edits
 * merge: a chain of RowEditUndoRedoItem objects collapses into the first one. Every other item
 * returns false from CanMergeWithPrevious and throws from MergeIntoMe.
 */
using RentaZo.Common;
using RentaZo.Controls.EditBox;
using RentaZo.Networking.Common.Discussion;
using System;
using System.Collections.Generic;

using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;

namespace RentaZo.Translation
{
    /// <summary>
    /// Map from row Guid to that row's topics with notes; every member takes syncRoot before it
    /// touches the dictionary.
    /// </summary>
    public class RowTopicsContainer
    {
        /// <summary>
        /// Returns the stored list itself rather than a copy. For a row with no entry it returns a
        /// new empty list that is not stored, so adding to that list changes nothing in the
        /// container.
        /// </summary>
        public List<TopicEntryWithNotes> this[Guid rowGuid]
        {
            get
            {
                lock (syncRoot)
                {
                    if (this.rowTopicsWithNotes.ContainsKey(rowGuid))
                    {
                        return this.rowTopicsWithNotes[rowGuid];
                    }

                    return new List<TopicEntryWithNotes>();
                }
            }
        }

        public bool HasTopic(Guid rowGuid)
        {
            lock (syncRoot)
            {
                // True only when the row has an entry and that list is not empty; an entry holding
                // an empty list counts as no topic.
                return this.rowTopicsWithNotes.ContainsKey(rowGuid) && this.rowTopicsWithNotes[rowGuid].Count > 0;
            }
        }

        /// <summary>
        /// Replaces the whole map with the caller's dictionary and uses it directly, so later
        /// UpdateTopics calls write into that same dictionary.
        /// </summary>
        public void UpdateAllTopics(Dictionary<Guid, List<TopicEntryWithNotes>> topicsWithNotes)
        {
            lock (syncRoot)
            {
                this.rowTopicsWithNotes = topicsWithNotes;
            }
        }

        /// <summary>
        /// Adds the list for one row, or overwrites the list already there.
        /// </summary>
        public void UpdateTopics(Guid rowGuid, List<TopicEntryWithNotes> rowTopicsWithNotes)
        {
            lock (syncRoot)
            {
                this.rowTopicsWithNotes[rowGuid] = rowTopicsWithNotes;
            }
        }

        private Dictionary<Guid, List<TopicEntryWithNotes>> rowTopicsWithNotes
            = new Dictionary<Guid, List<TopicEntryWithNotes>>();

        private readonly object syncRoot = new object();
    }

    /// <summary>
    /// Undo entry for a text edit in the row's edit box; it holds one or more copies of edit-box
    /// undo objects.
    /// </summary>
    public class RowEditUndoRedoItem : IRowUndoRedoItem
    {
        //if the two edits can be merged, we will have only one IUndoRedo object,
        //two or more otherwise
        List<IUndoRedo> ebUndoRedoList = new List<IUndoRedo>();

        /// <summary>
        /// Stores a clone, so later changes to the edit box's own object do not alter this entry.
        /// </summary>
        public RowEditUndoRedoItem(IUndoRedo ebUndoRedo)
        {
            this.ebUndoRedoList.Add((IUndoRedo)ebUndoRedo.Clone());
        }

        #region IRowUndoRedoItem Members
        /// <summary>
        /// Meant to be called on a new, unmerged item; it throws once the item holds more than one
        /// entry. A merge also needs the previous item to be a text edit, and this item's own entry
        /// must not carry a mark.
        /// </summary>
        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            if (this.ebUndoRedoList.Count != 1) throw new InvalidOperationException("This is already a merged list");
            if (!(previous is RowEditUndoRedoItem)) return false;
            //we merge only if both are not marked; if any was marked, adding the next resets the mark
            return !this.ebUndoRedoList[0].Mark;
        }

        /// <summary>
        /// Checks that the next item may merge onto this one, then appends its single entry. The
        /// next item keeps a reference to that same object.
        /// </summary>
        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            RowEditUndoRedoItem nextItem = next as RowEditUndoRedoItem;
            if (nextItem == null) throw new InvalidOperationException("Can only merge another RowEditUndoRedoItem into me");
            if (!nextItem.CanMergeWithPrevious(this)) throw new InvalidOperationException("This item cannot be merged into anything");
            this.ebUndoRedoList.Add(nextItem.ebUndoRedoList[0]);
        }
        #endregion

        #region IRowUndoRedoItem Members
        /// <summary>
        /// Returns false here, while the other row undo items in this file return true.
        /// </summary>
        public bool RowStatus
        {
            get { return false; }
        }
        #endregion
        /// <summary>
        /// Hands out a fresh list of clones on each read, so callers cannot change the stored
        /// entries.
        /// </summary>
        public List<IUndoRedo> EbUndoRedoList
        {
            get
            {
                List<IUndoRedo> result = new List<IUndoRedo>();
                foreach (IUndoRedo item in this.ebUndoRedoList) result.Add((IUndoRedo)item.Clone());
                return result;
            }
        }

        #region IUndoRedoItem Members
        public string DisplayText
        {
            // Uses the text of the most recently merged entry.
            get { return this.ebUndoRedoList[this.ebUndoRedoList.Count - 1].DisplayText; }
        }
        #endregion
    }


    /// <summary>
    /// Undo entry for inserting a match into the row; it keeps the match before and after the
    /// insert.
    /// </summary>
    public class RowMatchRateUndoRedoItem : IRowUndoRedoItem
    {
        public InsertedMatch MatchBefore;
        public InsertedMatch MatchAfter;

        public RowMatchRateUndoRedoItem(InsertedMatch matchBefore, InsertedMatch matchAfter)
        {
            this.MatchAfter = matchAfter;
            this.MatchBefore = matchBefore;
        }

        #region IRowUndoRedoItem Members

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IRowUndoRedoItem Members
        public bool RowStatus
        {
            get { return true; }
        }
        #endregion

        #region IUndoRedoItem Members
        public string DisplayText
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.MatchInserted"); }
        }
        #endregion
    }


    public class RowStateUndoRedoItem : IRowUndoRedoItem
    {
        /// <summary>
        /// Row state values before and after the change.
        /// </summary>
        public ushort StateBefore;
        public ushort StateAfter;

        public RowStateUndoRedoItem(ushort stateBefore, ushort stateAfter)
        {
            this.StateBefore = stateBefore;
            this.StateAfter = stateAfter;
        }

        #region IRowUndoRedoItem Members

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IRowUndoRedoItem Members
        public bool RowStatus
        {
            get { return true; }
        }
        #endregion

        #region IUndoRedoItem Members
        public string DisplayText
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.StatusChanged"); }
        }
        #endregion
    }

    public class RowLockedUndoRedoItem : IRowUndoRedoItem
    {
        public bool Before;

        /// <summary>
        /// Derived from Before, so the entry always describes a flip of the lock flag.
        /// </summary>
        public bool After { get { return !Before; } }

        public RowLockedUndoRedoItem(bool before)
        {
            this.Before = before;
        }

        #region IRowUndoRedoItem Members

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IRowUndoRedoItem Members

        public bool RowStatus
        {
            get { return true; }
        }

        #endregion

        #region IUndoRedoItem Members

        public string DisplayText
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.LockChanged"); }
        }

        #endregion
    }

    public class RowAutoPropagateEnableItem : IRowUndoRedoItem
    {
        public bool Before;

        /// <summary>
        /// Derived from Before, so the entry always describes a flip of the auto-propagate flag.
        /// </summary>
        public bool After { get { return !Before; } }

        public RowAutoPropagateEnableItem(bool before)
        {
            this.Before = before;
        }

        #region IRowUndoRedoItem Members

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IRowUndoRedoItem Members

        public bool RowStatus
        {
            get { return true; }
        }

        #endregion

        #region IUndoRedoItem Members

        public string DisplayText
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ToggleAutoPropagateEnable"); }
        }

        #endregion
    }

    /// <summary>
    /// Just a comment - nothing more.
    /// </summary>
    public class RowCommentUndoRedoItem : IRowUndoRedoItem
    {
        /// <summary>
        /// Comments and highlight objects of one side of the row, before and after the edit;
        /// IsSourceOrTarget says which side.
        /// </summary>
        public Comment[] CommentBefore;
        public Comment[] CommentAfter;

        public HLObject[] HLBefore;
        public HLObject[] HLAfter;

        public SourceOrTarget IsSourceOrTarget;
        /// <summary>
        /// Resource key for DisplayText; callers can pass another key to the constructor to get a
        /// different message.
        /// </summary>
        string displayStringID = "UndoMessage.CommentEdited"; // normal edit

        public RowCommentUndoRedoItem(Comment[] commentBefore
                , Comment[] commentAfter
                , HLObject[] HLBefore
                , HLObject[] HLAfter
                , SourceOrTarget sourceOrTarget
                , string displayStringID = "UndoMessage.CommentEdited")
        {
            this.CommentBefore = commentBefore;
            this.CommentAfter = commentAfter;

            this.HLBefore = HLBefore;
            this.HLAfter = HLAfter;

            this.IsSourceOrTarget = sourceOrTarget;
            this.displayStringID = displayStringID;
        }

        #region IRowUndoRedoItem Members

        public bool CanMergeWithPrevious(IRowUndoRedoItem previous)
        {
            return false;
        }

        public void MergeIntoMe(IRowUndoRedoItem next)
        {
            throw new InvalidOperationException("Nothing can be merged into me");
        }

        #endregion

        #region IRowUndoRedoItem Members
        public bool RowStatus
        {
            get { return true; }
        }
        #endregion

        #region IUndoRedoItem Members
        public string DisplayText
        {
            // Looks the key up on each read rather than storing the text.
            get { return RentaZoResourceManager.Instance.GetTrickyString(this.displayStringID); }
        }
        #endregion
    }
}
