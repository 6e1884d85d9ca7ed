/*
 * Implements the direct-edit operations by forwarding each one to the server edit manager with the
 * session id, then invalidating the client caches that the change can affect. Most methods call
 * the server inside a try, pass failures to WrapAndProcess, and invalidate in a finally block, so
 * cached data is dropped even when the server call fails. The sort setters change their local
 * field only after the server accepts the value. Import switches sessions: BeginImport ends the
 * edit session, and EndImport (or a failed BeginImport) opens a new one with fresh sort settings.
 * Find calls record the cursor position that ReplaceCurrent invalidates.
 */
using System;

using RentaZo.Termbase.Common;
using RentaZo.Controls;
using RentaZo.Common.Remoting;

namespace RentaZo.Termbase
{
    public partial class RemoteTBDirectEditHandler
    {
        #region ITBDirectEditHandler Members

        public TBSortDimension SortDimension
        {
            get
            {
                return sortDimension;
            }
            set
            {
                // If the server rejects the value, the field keeps its old value, but all caches
                // are still invalidated.
                try
                {
                    serverTBEditManager.DESetSortDimension(sessionIdOnServer, value);
                    sortDimension = value;
                }
                catch (Exception e)
                {
                    WrapAndProcess(e);
                }
                finally
                {
                    invalidateAllCaches();
                }
            }
        }

        public TBSortOrder SortOrder
        {
            get
            {
                return sortOrder;
            }
            set
            {
                try
                {
                    serverTBEditManager.DESetSortOrder(sessionIdOnServer, value);
                    sortOrder = value;
                }
                catch (Exception e)
                {
                    WrapAndProcess(e);
                }
                finally
                {
                    invalidateAllCaches();
                }
            }
        }

        public string SourceLanguage
        {
            get
            {
                return sourceLangCode;
            }
            set
            {
                // Unlike the sort setters, this has no try block: a server exception propagates to
                // the caller, and the field and caches are left unchanged.
                serverTBEditManager.DESetSourceLanguage(sessionIdOnServer, value);
                sourceLangCode = value;
                invalidateAllCaches();
            }
        }

        public string TargetLanguage
        {
            get
            {
                return targetLangCode;
            }
            set
            {
                serverTBEditManager.DESetTargetLanguage(sessionIdOnServer, value);
                targetLangCode = value;
                invalidateAllCaches();
            }
        }

        /// <summary>
        /// The parameters shadow the fields of the same names, so the local sortDimension and
        /// sortOrder fields are not changed here.
        /// </summary>
        public override void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            try
            {
                base.ChangeFilterSort(sortDimension, sortOrder, filter);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateAllCaches();
            }
        }

        /// <summary>
        /// Tidying can move any row, so all caches are dropped.
        /// </summary>
        public void TidyUpView()
        {
            try
            {
                serverTBEditManager.DETidyUpView(sessionIdOnServer);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateAllCaches();
            }
        }

        /// <summary>
        /// Only the item count is invalidated; the cached lines are kept.
        /// </summary>
        public void AddItem(TBEntry entry)
        {
            try
            {
                serverTBEditManager.DEAddItem(sessionIdOnServer, entry);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateItemCount();
            }
        }

        public void UpdateItem(int itemPos, TBEntry entry, bool updateModifUser)
        {
            try
            {
                // The image is unloaded only if it is loaded and has a non-empty ID, so an image
                // with Guid.Empty is sent with its data. A null entry throws here, inside the try,
                // and goes to WrapAndProcess.
                if (entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
                    entry.Image.UnloadResource();
                serverTBEditManager.DEUpdateItem(sessionIdOnServer, itemPos, entry);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Only itemPos is invalidated; the rows after it keep their positions.
        /// </summary>
        public void DeleteItem(int itemPos, String user) // Parameter user is ignored
        {
            try
            {
                serverTBEditManager.DEDeleteItem(sessionIdOnServer, itemPos);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public int IssueNewSearch(string text, int startPos, TBFindOptions options)
        {
            try
            {
                // If WrapAndProcess returns instead of throwing, the result is 0.
                return serverTBEditManager.DEIssueNewSearch(sessionIdOnServer, text, startPos, options);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return 0;
            }
        }

        public void EndSearch()
        {
            try
            {
                serverTBEditManager.DEEndSearch(sessionIdOnServer);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
        }

        public TBSearchResult FindNext()
        {
            try
            {
                TBSearchResult res = serverTBEditManager.DEFindNext(sessionIdOnServer);
                // Reset to -1 when the server finds nothing, so a later ReplaceCurrent does not
                // target a stale row.
                this.searchCursorPositon = res == null ? -1 : res.ItemPosition;
                return res;
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return null;
            }
        }

        public TBSearchResult FindPrevious()
        {
            try
            {
                TBSearchResult res = serverTBEditManager.DEFindPrevious(sessionIdOnServer);
                this.searchCursorPositon = res == null ? -1 : res.ItemPosition;
                return res;
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return null;
            }
        }

        public TBSearchResult FindCurrent()
        {
            try
            {
                TBSearchResult res = serverTBEditManager.DEFindCurrent(sessionIdOnServer);
                this.searchCursorPositon = res == null ? -1 : res.ItemPosition;
                return res;
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return null;
            }
        }

        public int ReplaceCurrent(String text)
        {
            try
            {
                return serverTBEditManager.DEReplaceCurrent(sessionIdOnServer, text);

            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return 0;
            }
            finally
            {
                // Searchpos is unknonw at this point since we might be at the end
                //   of the list, and DEFindNext (called inside DEReplaceCurrent) might've reset it to unset
                invalidateCacheLine(searchCursorPositon);
            }
        }

        /// <summary>
        /// Replacements can touch any row, so all caches are invalidated instead of single lines.
        /// </summary>
        public int ReplaceAll(String text, bool approvePending)
        {
            try
            {
                return serverTBEditManager.DEReplaceAll(sessionIdOnServer, text, approvePending);

            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return 0;
            }
            finally
            {
                invalidateAllCaches();
            }
        }

        /// <summary>
        /// Each ApproveItem overload calls its own server method (DEApproveItem, 1, 2 or 3) and
        /// invalidates only the line at itemPos.
        /// </summary>
        public void ApproveItem(int itemPos)
        {
            try
            {
                serverTBEditManager.DEApproveItem(sessionIdOnServer, itemPos);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                serverTBEditManager.DEApproveItem1(sessionIdOnServer, itemPos, approveEntryLevel, approveLanguages);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Unlike UpdateItem, a null entry is allowed here; the image step is then skipped and null
        /// is passed on to the server.
        /// </summary>
        public void ApproveItem(int itemPos, TBEntry entry)
        {
            try
            {
                if (entry != null && entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
                    entry.Image.UnloadResource();
                serverTBEditManager.DEApproveItem2(sessionIdOnServer, itemPos, entry);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public void ApproveItem(int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                if (entry != null && entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
                    entry.Image.UnloadResource();
                serverTBEditManager.DEApproveItem3(sessionIdOnServer, itemPos, entry, approveEntryLevel, approveLanguages);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Only the reverted line is invalidated.
        /// </summary>
        public void RevertItem(int itemPos)
        {
            try
            {
                serverTBEditManager.DERevertItem(sessionIdOnServer, itemPos);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public int GetEntryPosition(int entryID)
        {
            try
            {
                // If WrapAndProcess returns instead of throwing, the result is -1.
                return serverTBEditManager.DEGetEntryPosition(sessionIdOnServer, entryID);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return -1;
            }
        }

        public bool BeginImport(out ITBImportHandler handler)
        {
            handler = null;
            // The direct edit session is ended before the import manager is created; if creation
            // fails, a new edit session is opened again here.
            EndSessionOnServer();
            try
            {
                // The manager is requested with DoNotHandle, so a failure reaches the catch below,
                // which reopens the edit session before reporting.
                IServerTermbaseImportManager tbImportMgr =
                    RemotingObjectFactory.GetServerTermbaseImportManager(serverUrl, RemotingGuiBehavior.DoNotHandle);
                handler = new RemoteTBImportHandler(serverUrl, tbGuid, tbImportMgr);
                return true;
            }
            catch (Exception e)
            {
                try
                {
                    reopenEditSession();
                }
                catch (Exception)
                {
                    // The failure to create the import manager is the one reported.
                }
                WrapAndProcess(e);
                return false;
            }
        }

        public bool EndImport(ref ITBImportHandler handler)
        {
            // A null handler counts as nothing to end: true is returned and no edit session is
            // reopened.
            if (handler == null)
                return true;
            // The cast is outside the try, so a handler of another type throws
            // InvalidCastException to the caller.
            RemoteTBImportHandler h = (RemoteTBImportHandler)handler;
            try
            {
                h.Dispose();
                // The caller's handler is cleared before reopening, so it is null even if
                // reopenEditSession throws and false is returned.
                handler = null;
                reopenEditSession();
                return true;
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return false;
            }
        }

        /// <summary>
        /// Opens a new direct-edit session, takes its id and the server's initial sort settings,
        /// then drops all cached items and global info that belonged to the old session.
        /// </summary>
        private void reopenEditSession()
        {
            BeginDirectEditResult sessionData = serverTBEditManager.BeginDirectEdit(tbGuid);
            InitSession(sessionData.EditSessionId);
            this.sortDimension = sessionData.InitialSortDimension;
            this.sortOrder = sessionData.InitialSortOrder;

            invalidateAllCaches();
            invalidateGlobalInfo();
        }

        public bool ReacquireViewSession()
        {
            // Always throws, whatever the state.
            throw new NotSupportedException("This operation is not supposed to be called on this object.");
        }

        public bool AsyncResources
        {
            get
            {
                return asyncResources;
            }
            set
            {
                // The loader is started or stopped on every set, even when the value does not
                // change.
                asyncResources = value;
                if (asyncResources)
                    asyncLoader.Start();
                else
                    asyncLoader.Stop();
            }
        }

        public bool IsReviewable
        {
            get
            {
                return isReviewable;
            }
        }

        public override string UserName
        {
            get
            {
                // The login name is read once in the constructor and does not change when the
                // session is reopened.
                return this.userName;
            }
        }

        public bool SupportsCustomPrefix => true;

        #endregion ITBDirectEditHandler Members
    }
}
