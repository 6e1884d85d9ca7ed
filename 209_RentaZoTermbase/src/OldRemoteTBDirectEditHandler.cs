/*
 * Extends the cached remote export handler with editing, searching, approval and import on a
 * remote termbase handler, forwarding each call to the server handler given to the constructor.
 * After each call that changes data or the view, it drops cached data in a finally block: one line
 * for edits to a single item, only the item count for additions, and everything for sort, filter,
 * bulk-replace and session changes. Item images are fetched either synchronously or by a
 * background loader, and images loaded in the background are put into cached entries and announced
 * through ItemUpdated. Failures go through WrapAndProcess, so the fallback return values are only
 * seen when exception handling is enabled.
 */
using System;
using System.Collections.Generic;

using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Threading;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Termbase editor accessor via Remoting.
    /// </summary>
    public class OldRemoteTBDirectEditHandler : OldRemoteTBExportHandler, ITBDirectEditHandler
    {
        #region Remoting connection control

        /// <summary>
        /// These replace the base defaults: up to 100 positions on each side of a request are
        /// considered for loading, and the cache holds 500 items.
        /// </summary>
        private const int DEFAULT_PREDICT_SIZE = 100;
        private const int DEFAULT_CACHE_SIZE = 500;

        /// <summary>
        /// The same object the base class keeps as its export handler, held here with the editing
        /// interface type.
        /// </summary>
        private ITBDirectEditHandler serverHandler;

        public OldRemoteTBDirectEditHandler(string remoteUrl, ITBDirectEditHandler serverHandler, bool handleExceptions)
            : base(remoteUrl, serverHandler, handleExceptions, DEFAULT_PREDICT_SIZE, DEFAULT_CACHE_SIZE)
        {
            this.serverHandler = serverHandler;
            // Reviewability and the user name are read from the server once, here; IsReviewable
            // and UserName return these stored values afterwards.
            this.isReviewable = serverHandler.IsReviewable;
            this.userName = serverHandler.UserName;

            // Created before the event hookups below, since entryCache_ElementRemoved uses the
            // loader.
            this.asyncLoader = new AsyncResourceLoader(this);

            // Whenever the cache raises ElementRemoved for an entry, that entry's pending image
            // request is withdrawn from the loader.
            this.entryCache.ElementRemoved += entryCache_ElementRemoved;
            this.asyncLoader.ResourceLoaded += asyncLoader_ResourceLoaded;

            // The protected base constructor used here does not register the server object with
            // the sponsor, so this constructor does; base.dispose unregisters it.
            LocalDirectEditHandlerBase.RegisterAtSponsor((MarshalByRefObject)serverHandler);
        }

        #endregion
        #region Remote cache control stuff

        /// <summary>
        /// Fills the cache around itemPos first, then, under the loader's lock, either queues the
        /// entry's image for the background loader, tagged with the item position, or fetches and
        /// loads it at once. Nothing is loaded unless ReturnImages is set and the image exists, is
        /// not loaded yet and is not marked missing.
        /// </summary>
        protected override void retrieveItem(int itemPos)
        {
            retrieveItemVicinity(itemPos);
            lock (asyncLoader.SynchRoot)
            {
                var entry = entryCache[itemPos].Entry;
                if (this.returnImages && entry.Image != null && !entry.Image.IsLoaded && !entry.Image.IsMissing)
                {
                    if (this.asyncResources)
                    {
                        asyncLoader.RequestResource(entry.Image.ID, itemPos);
                    }
                    else
                    {
                        entry.Image.LoadResource(serverHandler.GetSatelliteResource(entry.Image.ID));
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the background loader delivers an image. The result is dropped when
        /// asynchronous mode is off, when no entry is cached at the tagged position any more, or
        /// when the cached entry there now has a different image ID, for example after a sort
        /// change put another entry at that position. Otherwise the image goes into the cached
        /// entry and ItemUpdated is raised for that position.
        /// </summary>
        private void asyncLoader_ResourceLoaded(AsyncResourceLoader.ResourceLoadedEventArgs args)
        {
            if (!this.asyncResources)
                return;

            int entryPos = (int)args.Tag;
            ItemDescriptor descr;
            if (this.entryCache.TryGetValue(entryPos, out descr) && descr.Entry != null
                && descr.Entry.Image != null && descr.Entry.Image.ID == args.Guid)
            {
                descr.Entry.Image.LoadResource(args.Data);
                if (this.ItemUpdated != null)
                {
                    this.ItemUpdated(new ItemUpdatedEventArgs(entryPos, descr));
                }
            }
        }

        void entryCache_ElementRemoved(KeyValuePair<int, ItemDescriptor> element)
        {
            if (element.Value.Entry != null && element.Value.Entry.Image != null)
            {
                asyncLoader.UnrequestResource(element.Value.Entry.Image.ID);
            }
        }

        #endregion
        #region Stuff for subclasses

        /// <summary>
        /// Changing the sort reorders positions, so all cached entries and the count are dropped in
        /// finally, even when the server call failed; SortOrder works the same way.
        /// </summary>
        public TBSortDimension SortDimension
        {
            get
            {
                return serverHandler.SortDimension;
            }
            set
            {
                try
                {
                    serverHandler.SortDimension = value;
                }
                catch (Exception e)
                {
                    WrapAndProcess(e);
                }
                finally
                {
                    this.invalidateAllCaches();
                }
            }
        }

        public TBSortOrder SortOrder
        {
            get
            {
                return serverHandler.SortOrder;
            }
            set
            {
                try
                {
                    serverHandler.SortOrder = value;
                }
                catch (Exception e)
                {
                    WrapAndProcess(e);
                }
                finally
                {
                    this.invalidateAllCaches();
                }
            }
        }
        
        /// <summary>
        /// Unlike the sort setters, a failing server call here propagates directly and leaves the
        /// caches untouched; TargetLanguage behaves the same.
        /// </summary>
        public string SourceLanguage
        {
            get
            {
                return serverHandler.SourceLanguage;
            }
            set
            {
                serverHandler.SourceLanguage = value;
                this.invalidateAllCaches();
            }
        }

        public string TargetLanguage
        {
            get
            {
                return serverHandler.TargetLanguage;
            }
            set
            {
                serverHandler.TargetLanguage = value;
                this.invalidateAllCaches();
            }
        }

        /// <summary>
        /// Overrides the base version so that failures go through WrapAndProcess and the caches are
        /// cleared even after a failure.
        /// </summary>
        public override void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            try
            {
                serverHandler.ChangeFilterSort(sortDimension, sortOrder, filter);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateAllCaches();
            }
        }

        /// <summary>
        /// Clears every cache afterwards, because the server view may have changed.
        /// </summary>
        public void TidyUpView()
        {
            try
            {
                serverHandler.TidyUpView();
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateAllCaches();
            }
        }

        /// <summary>
        /// Only the cached count is reset; entries already cached stay as they are.
        /// </summary>
        public void AddItem(TBEntry entry)
        {
            try
            {
                serverHandler.AddItem(entry);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateItemCount();
            }
        }

        /// <summary>
        /// A loaded image with a non-empty ID is unloaded from the passed entry before it goes to
        /// the server, while an image without an ID keeps its data. The line at itemPos is dropped
        /// afterwards, so the next GetItem fetches the stored version.
        /// </summary>
        public void UpdateItem(int itemPos, TBEntry entry, bool updateModifUser = true)
        {
            try
            {
                if (entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
                {
                    entry.Image.UnloadResource();
                }
                serverHandler.UpdateItem(itemPos, entry, updateModifUser);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Only the line at itemPos is dropped from the cache; the cached count is kept.
        /// </summary>
        public void DeleteItem(int itemPos, string user)
        {
            try
            {
                serverHandler.DeleteItem(itemPos, user);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Returns what the server returns; 0 appears only when WrapAndProcess handles a failure
        /// instead of rethrowing.
        /// </summary>
        public int IssueNewSearch(string text, int startPos, TBFindOptions options)
        {
            try
            {
                return serverHandler.IssueNewSearch(text, startPos, options);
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
                serverHandler.EndSearch();
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
        }

        /// <summary>
        /// Stores the found item position, or -1 when there is no result, in searchCursorPositon so
        /// ReplaceCurrent knows which cache line to drop; FindPrevious and FindCurrent follow the
        /// same pattern.
        /// </summary>
        public TBSearchResult FindNext()
        {
            try
            {
                TBSearchResult result = serverHandler.FindNext();
                searchCursorPositon = (result != null ? result.ItemPosition : -1);
                return result;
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
                TBSearchResult result = serverHandler.FindPrevious();
                searchCursorPositon = (result != null ? result.ItemPosition : -1);
                return result;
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
                TBSearchResult result = serverHandler.FindCurrent();
                searchCursorPositon = (result != null ? result.ItemPosition : -1);
                return result;
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return null;
            }
        }

        /// <summary>
        /// Drops the cache line at the position stored by the last Find call, which is -1 when that
        /// call found nothing, whether or not the replace succeeded.
        /// </summary>
        public int ReplaceCurrent(string text)
        {
            try
            {
                return serverHandler.ReplaceCurrent(text);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return 0;
            }
            finally
            {
                invalidateCacheLine(searchCursorPositon);
            }
        }

        /// <summary>
        /// A bulk replace can touch any entry, so all caches are cleared.
        /// </summary>
        public int ReplaceAll(string text, bool approvePending)
        {
            try
            {
                return serverHandler.ReplaceAll(text, approvePending);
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
        /// Each ApproveItem overload forwards to the server and then drops only the cache line at
        /// itemPos.
        /// </summary>
        public void ApproveItem(int itemPos)
        {
            try
            {
                serverHandler.ApproveItem(itemPos);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }

        public void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                serverHandler.ApproveItem(itemPos, approveEntryLevel, approveLanguages);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// As in UpdateItem, a loaded image with an ID is unloaded before sending; a null entry
        /// skips that step and is passed on unchanged.
        /// </summary>
        public void ApproveItem(int itemPos, TBEntry entry)
        {
            try
            {
                if (entry != null && entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
                {
                    entry.Image.UnloadResource();
                }
                serverHandler.ApproveItem(itemPos, entry);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }
        
        public void ApproveItem(int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                if (entry != null && entry.Image != null && entry.Image.IsLoaded && entry.Image.ID != Guid.Empty)
                {
                    entry.Image.UnloadResource();
                }
                serverHandler.ApproveItem(itemPos, entry, approveEntryLevel, approveLanguages);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }

        public void RevertItem(int itemPos)
        {
            try
            {
                serverHandler.RevertItem(itemPos);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
            }
            finally
            {
                this.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// -1 is returned only when exception handling is on and the server call failed.
        /// </summary>
        public int GetEntryPosition(int entryID)
        {
            try
            {
                return serverHandler.GetEntryPosition(entryID);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return -1;
            }
        }

        /// <summary>
        /// Opens an import session on the server and wraps the returned server import handler in a
        /// client-side batching OldRemoteTBImportHandler. On failure, whichever of the wrapper or
        /// the raw server handler was obtained is disposed, handler is left null and false is
        /// returned. Exclusion failures, direct or wrapped in TBIdentifiedException, show a
        /// session-switch message when exception handling is on; other failures go to
        /// WrapAndProcess, which rethrows when it is off.
        /// </summary>
        public bool BeginImport(out ITBImportHandler handler)
        {
            ITBImportHandler serverImportHandler = null;
            handler = null;
            try
            {
                serverHandler.BeginImport(out serverImportHandler);
                handler = new OldRemoteTBImportHandler(remoteUrl, serverImportHandler);
            }
            catch (Exception e)
            {
                // make sure we are not leaking a listener object
                if (handler != null)
                {
                    handler.Dispose();
                    handler = null;
                }
                else if (serverImportHandler != null)
                {
                    serverImportHandler.Dispose();
                    serverImportHandler = null;
                }
                if (this.handleExceptions && (e is ExclusionException || e is TBExclusionException ||
                    (e is TBIdentifiedException && e.InnerException is TBExclusionException)))
                {
                    MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("TermBase.TBDirectEdit.SessionSwitchFailed.Text"),
                                   AppDefines.AppName, System.Windows.Forms.MessageBoxButtons.OK,
                                   System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    WrapAndProcess(e);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Disposes the import handler and then reacquires the view session; disposal does not
        /// commit, so Commit must be called on the handler first for buffered entries to reach the
        /// server. If disposal fails, false is returned without reacquiring.
        /// </summary>
        public bool EndImport(ref ITBImportHandler handler)
        {
            try
            {
                if (handler != null)
                {
                    handler.Dispose();
                    handler = null;
                }
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return false;
            }

            return ReacquireViewSession();
        }

        /// <summary>
        /// After the server reacquires the session, both the entry caches and the cached TBInfo are
        /// dropped, because the termbase may have changed meanwhile. Exclusion failures are
        /// reported as in BeginImport, and any failure handled here ends in false.
        /// </summary>
        public bool ReacquireViewSession()
        {
            try
            {
                serverHandler.ReacquireViewSession();
                invalidateAllCaches();
                invalidateGlobalInfo();
                return true;
            }
            catch (Exception e)
            {
                if (this.handleExceptions && (e is ExclusionException || e is TBExclusionException ||
                    (e is TBIdentifiedException && e.InnerException is TBExclusionException)))
                {
                    MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("TermBase.TBDirectEdit.SessionSwitchFailed.Text"),
                                   AppDefines.AppName, System.Windows.Forms.MessageBoxButtons.OK,
                                   System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
                else
                {
                    WrapAndProcess(e);
                }
            }
            return false;
        }

        /// <summary>
        /// When true, images come from the background loader; when false, retrieveItem fetches them
        /// synchronously and loader results are ignored.
        /// </summary>
        private bool asyncResources;

        private bool isReviewable;

        private AsyncResourceLoader asyncLoader;

        /// <summary>
        /// Setting the flag starts or stops the background loader; the flag is false until set, so
        /// the constructor does not start the loader.
        /// </summary>
        public bool AsyncResources
        {
            get
            {
                return asyncResources;
            }
            set
            {
                asyncResources = value;
                if (asyncResources)
                {
                    this.asyncLoader.Start();
                }
                else
                {
                    this.asyncLoader.Stop();
                }
            }
        }

        public bool IsReviewable { get { return isReviewable; } }

        #endregion
        #region TBDirectEditHandler Members

        /// <summary>
        /// Raised only after an image delivered by the background loader has been put into a cached
        /// entry.
        /// </summary>
        public event ItemUpdatedHandler ItemUpdated;

        protected string userName;
        public override string UserName { get { return userName; } }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// The disposed check comes first, so a second call returns before touching the loader or
        /// the base; the base call in finally runs even if disposing the loader throws. On the
        /// finalizer path only the base runs, which just marks the object disposed.
        /// </summary>
        protected override void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing Remote TB direct edit handler.");
            if (disposed)
                return;

            try
            {
                if (disposing)
                {
                    asyncLoader.Dispose();
                    GC.SuppressFinalize(this);    // we discard ourselves
                }

                Log.WriteVerbose("Disposed Remote TB direct edit handler.");
            }
            finally  // always call our parent
            {
                base.dispose(disposing);
            }
        }

        /// <summary>
        /// Position of the last Find result; -1 until a search finds something and after a search
        /// that found nothing.
        /// </summary>
        private int searchCursorPositon = -1;

        #endregion
    }
}
