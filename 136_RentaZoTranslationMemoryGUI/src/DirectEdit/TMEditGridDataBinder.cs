/*
 * Binds a grid of edited translation-memory entries to a direct-edit document whose rows sit in a
 * query window opened through the document's remoting handler. The constructor opens that window
 * and loads flags under a long remoting timeout. It then records how many rows the client stores,
 * and the row count adds locally appended entries to that figure. The indexer reads rows from the
 * document's cache and adds duplicate-merge data when the grid is in duplicate mode. Its writes
 * either append new entries or modify stored ones, and a timer touches the handler every 90
 * seconds until Dispose stops it.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using RentaZo.Common.Remoting;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using System.Timers;
using RentaZo.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    internal class TMEditGridDataBinder : IGridDataBinder<EditedTMEntry>, IDisposable
    {
        TMDirectEditDocument doc;
        /// <summary>
        /// Client-stored row count, captured at construction and on each refresh.
        /// </summary>
        int insertIndex;
        TMEditGrid parentGrid;
        /// <summary>
        /// Fires on a thread-pool thread, since no synchronizing object is set, so the handler runs
        /// off the UI thread.
        /// </summary>
        System.Timers.Timer timer;
        private static int minPreferredWindowSize = 10;
        /// <summary>
        /// Clamped to a minimum of 10, so setting 4 stores 10; the default is 50. It is read only
        /// when a binder is constructed, so changes affect only binders created afterwards.
        /// </summary>
        public static int PreferredWindowSize
        {
            get
            {
                return thePreferredWindowSize;
            }
            set
            {
                if (value < minPreferredWindowSize)
                {
                    thePreferredWindowSize = minPreferredWindowSize;
                }
                else
                {
                    thePreferredWindowSize = value;
                }
            }
        }
        private static int thePreferredWindowSize = 50;
        private bool disposed = false;

        #region IGridDataBinder<EditedTMEntry> Members

        public TMEngineType TMEngineType
        {
            get { return doc.TMGLobalInfo.TMEngineType; }
        }
        
        /// <summary>
        /// Does no bounds check; only the indexer and the merge-data methods validate the index
        /// first.
        /// </summary>
        private EditedTMEntry cachedQuery(int index)
        {
            return doc.GetCachedEntry(index);
        }

        public void ForceSaveRowData(TMEditRow row)
        {
        }

        public void ForceSaveData()
        {
            throw new NotImplementedException();
        }

        public int NumberOfNewEntries { get; set; }

        public TMEditGridDataBinder(TMDirectEditDocument doc, TMEditGrid parentGrid)
        {
            this.doc = doc;
            this.parentGrid = parentGrid;
            // The interval is 90000 ms, which is 90 seconds.
            timer = new System.Timers.Timer(90000);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Enabled = true;
            this.NumberOfNewEntries = 0;
            // Both calls share the long timeout; the flags load only after the window exists.
            using (RemotingInvocationContext cx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
            {
                doc.TMDirectEditHandler.CreateQueryWindow(PreferredWindowSize, doc.SortDimension, doc.SortOrder, doc.QueryFilter, doc.DuplicateRemovalOptions);
                doc.TMDirectEditHandler.LoadFlags(ProjectTMManager.Instance.EntryInfo.UserName);
            }
            // Taken after the window is created so the count reflects it.
            insertIndex = doc.TMDirectEditHandler.GetAllCountStoredOnClient();
        }

        /// <summary>
        /// Clears cached entries and recaptures the stored count; NumberOfNewEntries is left
        /// unchanged.
        /// </summary>
        public void RefreshDataFromWindow()
        {
            doc.ResetCache();
            insertIndex = doc.TMDirectEditHandler.GetAllCountStoredOnClient();
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            doc.TMDirectEditHandler.Touch();
        }

        public event IGridDataBinderDataUpdatedHandler DataUpdated;

        /// <summary>
        /// Stored rows plus locally added ones, e.g. 120 stored and 2 new give 122.
        /// </summary>
        public int RowCount
        {
            get { return doc.TMDirectEditHandler.GetAllCountStoredOnClient() + NumberOfNewEntries; }
        }

        public int MaxRowNumber
        {
            get { return 10000000; }
        }

        /// <summary>
        /// Returns the entry's key and skips the bounds check.
        /// </summary>
        public int GetOriginalRowNumber(int row)
        {
            return this.cachedQuery(row).Entry.Key;
        }

        private void neverCallMe()
        {
            this.DataUpdated(false);
        }

        /// <summary>
        /// Valid indexes run from 0 to RowCount minus 1; with zero rows every index throws.
        /// </summary>
        private void checkIndexBounds(int idx)
        {
            if (idx < 0 || idx >= RowCount)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        public EditedTMEntry this[int row]
        {
            get
            {
                checkIndexBounds(row);
                var result = cachedQuery(row);
                // The cache may yield null, which is returned without merge data.
                if (result != null)
                {
                    if (parentGrid.DuplicateMode)
                    {
                        EditedTMEntry.MergeStatuses mergeStatus;
                        var dupClusterHead = this.doc.GetRowMergeData(result.Entry.Key, out mergeStatus);
                        result.MergeStatus = mergeStatus;
                        // A user-confirmed merge keeps the cluster-head flag already on the cached
                        // entry instead of the document's value.
                        if (mergeStatus != EditedTMEntry.MergeStatuses.UserConfirmed)
                        {
                            result.DupClusterHead = dupClusterHead;
                        }
                    }
                }
                return result;
            }
            set
            {
                // Any row at or beyond the stored count is a new entry; with 120 stored, row 121
                // goes to AddNewEntryToCache.
                if (doc.TMDirectEditHandler.GetAllCountStoredOnClient() <= row )
                {
                    doc.AddNewEntryToCache(row, value);
                }
                else
                {
                    // Outside duplicate mode, a modification is reported as changing the sort.
                    bool sortIsChanged = !parentGrid.DuplicateMode;
                    doc.ModifyEntry(value, row, sortIsChanged);
                }
                // Merge data is written after the entry itself is stored.
                if (parentGrid.DuplicateMode)
                {
                    this.doc.ChangeRowMergeData(value.Entry.Key, value.MergeStatus, value.DupClusterHead);
                }
            }
        }

        public bool IsRowUpdated(int row)
        {
            return false;
        }

        public void ClearUpdateFlag(int row)
        {
        }

        public void DataUpdateReadyOnView()
        {
        }

        /// <summary>
        /// Searches forward from the row after currentRow, then wraps from 0 up to just before it,
        /// and never tests currentRow itself. With current 5, 8 rows and only row 2 flagged, it
        /// checks 6 and 7, then 0 to 4, and returns 2. If nothing is flagged, it returns
        /// currentRow.
        /// </summary>
        public int GetNextFlaggedRow(int currentRow)
        {
            EditedTMEntry result;
            for (int i = currentRow + 1; i < RowCount; i++)
            {
                result = this[i];
                if (result.IsFlagged) return i;
            }
            for (int i = 0; i < currentRow; i++)
            {
                result = this[i];
                if (result.IsFlagged) return i;
            }
            return currentRow;
        }

        /// <summary>
        /// Changes the status and keeps the entry's cluster-head flag.
        /// </summary>
        public void ChangeEntryMergeData(int index, EditedTMEntry.MergeStatuses newStatus)
        {
            this.checkIndexBounds(index);
            EditedTMEntry entry = this.cachedQuery(index);
            entry.MergeStatus = newStatus;
            this.doc.ChangeRowMergeData(entry.Entry.Key, newStatus, entry.DupClusterHead);
        }

        /// <summary>
        /// Changes the cluster-head flag and keeps the entry's status.
        /// </summary>
        public void ChangeEntryMergeData(int index, bool clusterHead)
        {
            this.checkIndexBounds(index);
            EditedTMEntry entry = this.cachedQuery(index);
            entry.DupClusterHead = clusterHead;
            this.doc.ChangeRowMergeData(entry.Entry.Key, entry.MergeStatus, clusterHead);
        }

        /// <summary>
        /// The cluster-head flag goes only to the document; the cached entry keeps its old flag.
        /// </summary>
        public void ChangeEntryMergeData(int index, EditedTMEntry.MergeStatuses newStatus, bool dupClusterHead)
        {
            this.checkIndexBounds(index);
            EditedTMEntry entry = this.cachedQuery(index);
            entry.MergeStatus = newStatus;
            this.doc.ChangeRowMergeData(entry.Entry.Key, newStatus, dupClusterHead);
        }

        /// <summary>
        /// Collects distinct tag names in first-seen order, source before target. hasTags comes
        /// from the final views' tag counts, not from the collected list.
        /// </summary>
        public string[] GetTagsFromRow(int index, out bool hasTags)
        {
            List<string> tags = new List<string>();
            EditedTMEntry query = this.cachedQuery(index);
            foreach (InlineTag it in query.Entry.SourceSegment.FinalITags)
            {
                if (!tags.Contains(it.Name))
                {
                    tags.Add(it.Name);
                }
            }
            foreach (InlineTag it in query.Entry.TargetSegment.FinalITags)
            {
                if (!tags.Contains(it.Name))
                {
                    tags.Add(it.Name);
                }
            }
            if (query.Entry.SourceSegment.FinalView.NumberOfTags + query.Entry.TargetSegment.FinalView.NumberOfTags > 0)
            {
                hasTags = true;
            }
            else
            {
                hasTags = false;
            }
            return tags.ToArray();
        }

        public int CommitNumber
        {
            get { return doc.CommitNumber; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Repeated calls are harmless; the handler is detached before the timer is disposed.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                timer.Dispose();
                timer = null;
            }
            disposed = true;
        }

        #endregion
    }
}
