using System;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Represents a translation memory entry that is being edited.
    /// </summary>
    public class EditedTMEntry
    {
        #region additional optimistic concurrency runtime status 
        /// <summary>
        /// Outcome assigned to an entry while merging concurrent edits; None is the default outside
        /// that process.
        /// </summary>
        public enum MergeStatuses
        {
            Master,
            Merge,
            Delete,
            Skip,
            None,
            // Names the duplicate finder (136) uses; an exact duplicate is later marked for deletion or merging.
            MergeCandidate = Merge, DuplicateToDelete = Delete, ExactDuplicate,
            // The status the direct-edit grid's binder (136) leaves a row's cluster-head flag alone for.
            UserConfirmed
        }
        
        /// <summary>
        /// needed only during optimistic concurrency
        /// </summary>
        private MergeStatuses mergeStatus = MergeStatuses.None; 

        /// <summary>
        ///  needed only during optimistic concurrency
        /// </summary>
        private int newOrEdited = -1;
        
        /// <summary>
        /// Defaults of -1 and None mark an entry that is not taking part in optimistic concurrency.
        /// </summary>
        public EditedTMEntry(TMEntry entry, bool isFlagged, 
            int newOrEdited = -1, 
            MergeStatuses mergeStatus=MergeStatuses.None, bool dupClusterHead=false)
        {
            DupClusterHead = dupClusterHead;
            // The entry is held by reference and cannot be replaced later, since Entry has no
            // setter.
            this.entry = entry;
            this.mergeStatus = mergeStatus;
            this.isFlagged = isFlagged;
            this.newOrEdited = newOrEdited;
        }

        /// <summary>
        /// show as deleted result of MergeMaster
        /// </summary>
        public bool IsDeletedByAnotherUser => entry.Key == -1 && entry.CreationDate == DateTime.MinValue;

        /// <summary>
        /// true if the TM entry is the master of a duplicate cluster
        /// </summary>
        public bool DupClusterHead { get; set; }

        /// <summary>
        /// show as changed or deleted result of MergeMaster
        /// </summary>
        public MergeStatuses MergeStatus
        {
            get { return mergeStatus; } 
            set { mergeStatus = value; }
        }

        /// <summary>
        /// 'Exported' flagged entry
        /// </summary>
        public bool IsFlagged
        {
            get { return isFlagged; }
            set { isFlagged = value; }
        }

        /// <summary>
        /// Add Open Processing entried added/updated since the last refresh
        /// </summary>
        public int NewOrEdited { get { return newOrEdited; } }

        #endregion additional optimistic concurrency runtime status 

        

        #region original properties
        private bool needsCommit;
        private bool sourceChanged;
        /// <summary>
        /// Dereferenced by IsDeletedByAnotherUser, so a null entry makes that property throw.
        /// </summary>
        private TMEntry entry;
        private bool isFlagged;

        /// <summary>
        /// Set by callers; nothing in this class changes it.
        /// </summary>
        public bool NeedsCommit
        {
            get { return needsCommit; }
            set { needsCommit = value; }
        }

        public bool SourceChanged
        {
            get { return sourceChanged; }
            set { sourceChanged = value; }
        }

        public TMEntry Entry
        {
            get { return entry; }
        }

        #endregion
    }
}
