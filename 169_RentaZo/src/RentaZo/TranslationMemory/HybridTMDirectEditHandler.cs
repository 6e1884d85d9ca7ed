/*
 * Puts an old-engine edit handler and an NGTM edit handler behind one ITMDirectEditHandler.
 * Counts, paging, queries, search, flags and session switching are served by the old handler
 * alone. Edit operations are queued on both handlers. On commit, the old handler commits first,
 * and the first new entry ID from its build session is then handed to the NGTM commit, so the two
 * stores agree on the IDs of new entries. Disposal disposes only the old handler.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using NGTM.Model.Extensions;
using System;
using RentaZo.TranslationMemory.GUI.OldEngine; // LocalTMDirectEditHandler (136, where this file is built)

namespace RentaZo.TranslationMemory
{
    public partial class HybridTMDirectEditHandler : ITMDirectEditHandler, IDisposable
    {
        /// <summary>
        /// Serves every read in this class. Dispose casts it to IDisposable, so the object passed
        /// in must implement that interface.
        /// </summary>
        private ITMDirectEditHandler oldTMEditHandler;
        /// <summary>
        /// Only receives AddOperation and CommitOperations; nothing is ever read back from it.
        /// </summary>
        private INGTMEditHandler ngtmEditHandler;
        /// <summary>
        /// Set by the first Dispose call, so later calls do nothing.
        /// </summary>
        private bool disposed;

        #region PUBLIC PROPERTIES

        public int AllCount
        {
            get { return this.oldTMEditHandler.AllCount; }
        }

        public int WindowSize
        {
            get { return this.oldTMEditHandler.WindowSize; }
        }

        public int QueryWindowBeginIndex
        {
            get { return this.oldTMEditHandler.QueryWindowBeginIndex; }
            // Moves the old handler's query window only; the NGTM side has no window.
            set { this.oldTMEditHandler.QueryWindowBeginIndex = value; }
        }

        public Roles RoleToUse
        {
            get { return this.oldTMEditHandler.RoleToUse; }
        }

        public ulong MaskRolesToDisplay
        {
            get { return this.oldTMEditHandler.MaskRolesToDisplay; }
        }

        public string UserName
        {
            get { return this.oldTMEditHandler.UserName; }
        }

        public ITMDirectEditHandler OldTMEditHandler
        {
            get { return this.oldTMEditHandler; }
        }

        #endregion

        public HybridTMDirectEditHandler(ITMDirectEditHandler oldTMEditHandler, INGTMEditHandler ngtmEditHandler)
        {
            this.oldTMEditHandler = oldTMEditHandler;
            this.ngtmEditHandler = ngtmEditHandler;
        }

        /// <summary>
        /// Sends the same operation to both handlers, old first. A rejected operation throws before
        /// either handler has queued it.
        /// </summary>
        public void AddOperation(TMOperation operation)
        {
            if (operation.opType == TMOperation.OpTypes.Replace)
            {
                // NGTM has no whole-word replace, so such a Replace is refused outright rather
                // than applied to only one store.
                if (operation.SearchSettings.Value.OnlyWholeWords)
                    throw new NotImplementedException("NoOnlyWholeWordsInNGTM");
            }

            // For Delete and SetFlags, MapPosIXsToKey runs on the operation before either handler
            // receives it. It runs only when the old handler is a LocalTMDirectEditHandler; with
            // any other type this step is skipped.
            if (operation.opType == TMOperation.OpTypes.Delete ||
                operation.opType == TMOperation.OpTypes.SetFlags)
            {
                var editHandler = this.oldTMEditHandler as LocalTMDirectEditHandler;

                if (editHandler != null)
                    editHandler.MapPosIXsToKey(operation);
            }

            this.oldTMEditHandler.AddOperation(operation);
            this.ngtmEditHandler.AddOperation(operation);
        }

        /// <summary>
        /// The order is required: the first new entry ID is read from the old build session after
        /// its commit, then passed to NGTM. The caller gets the old handler's count; the NGTM
        /// result is dropped.
        /// </summary>
        public uint CommitOperations(TMOperation.CommitDupeMode commitMode)
        {
            uint result = this.oldTMEditHandler.CommitOperations(commitMode);
            var firstNewEntryID = this.oldTMEditHandler.GetFirstNewEntryIDFromBuildSession();
            this.ngtmEditHandler.CommitOperations(firstNewEntryID);
            return result;
        }

        public void CreateQuerySession()
        {
            // The role mask comes from the old handler's own MaskRolesToDisplay, so the handler is
            // queried with its own setting.
            this.oldTMEditHandler.CreateQuerySession(this.MaskRolesToDisplay);
        }

        public void CreateQueryWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter, uint duplicateRemovalOptions)
        {
            this.oldTMEditHandler.CreateQueryWindow(windowSize, sortDimension, sortOrder, queryFilter, duplicateRemovalOptions);
        }

        public void FilterFlags(bool on)
        {
            this.oldTMEditHandler.FilterFlags(on);
        }

        public int GetAllCountStoredOnClient()
        {
            return this.oldTMEditHandler.GetAllCountStoredOnClient();
        }

        public IQueryWindowItem GetCurrentQueryWindowItem(int pos)
        {
            return this.oldTMEditHandler.GetCurrentQueryWindowItem(pos);
        }

        public uint GetFirstNewEntryIDFromQueryWindow()
        {
            return this.oldTMEditHandler.GetFirstNewEntryIDFromQueryWindow();
        }

        public uint GetFirstNewEntryIDFromBuildSession()
        {
            return this.oldTMEditHandler.GetFirstNewEntryIDFromBuildSession();
        }

        public void LoadFlags(string user)
        {
            this.oldTMEditHandler.LoadFlags(user);
        }

        public SearchResult Search(SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos)
        {
            return this.oldTMEditHandler.Search(searchSettings, whatToSearch, lastSegmentPos);
        }

        public void SetFlags(TMOperation operation)
        {
            this.oldTMEditHandler.SetFlags(operation);
        }

        public void SwitchToBuildSession()
        {
            this.oldTMEditHandler.SwitchToBuildSession();
        }

        public void SwitchToQuerySession()
        {
            // Uses the same role mask as CreateQuerySession.
            this.oldTMEditHandler.SwitchToQuerySession(this.MaskRolesToDisplay);
        }

        public void TouchWindow()
        {
            // The interface's TouchWindow maps onto the old handler's Touch.
            this.oldTMEditHandler.Touch();
        }

        #region IDisposable

        /// <summary>
        /// With disposing false, only the flag is set. The NGTM handler is never disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    ((IDisposable)this.oldTMEditHandler).Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // No finalizer work is left once managed disposal has run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
