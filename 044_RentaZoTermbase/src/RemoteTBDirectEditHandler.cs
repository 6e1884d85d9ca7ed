/*
 * Client-side wrapper that forwards termbase edit, approve, search, replace, import and sort calls
 * to a server-side direct-edit handler, then keeps the inherited export caches in step with the
 * server. Each mutating call runs against serverHandler inside try/catch and passes failures to
 * the base WrapAndProcess. A finally block then drops the affected cache line, the item count or
 * all caches, so the next read fetches fresh data. Entry images are loaded in retrieveItem, either
 * at once or through an AsyncResourceLoader. Loaded data is applied in asyncLoader_ResourceLoaded
 * and announced through ItemUpdated, and evictions from the entry cache withdraw pending image
 * requests. The position of the last search hit is kept so ReplaceCurrent can drop just that line.
 */
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using Bridarix.Utils.Threading;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;
using Bridarix.Utils;
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
namespace RentaZo.Termbase.Legacy
{
    using RentaZo.Common;
    using RentaZo.Common.Application;
    using RentaZo.Common.ResFx;
    using RentaZo.TBEngineWrapper;
    using RentaZo.Termbase.Common;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    public class RemoteTBDirectEditHandler : RemoteTBExportHandler, ITBDirectEditHandler, ITBExportHandler, IDisposable
    {
        /// <summary>
        /// Built in the constructor over an OlderExportHandlerView of this handler. It is started
        /// or stopped by AsyncResources, its SynchRoot is locked in retrieveItem, and it is
        /// disposed in dispose.
        /// </summary>
        private AsyncResourceLoader asyncLoader;
        /// <summary>
        /// When false, retrieveItem loads images synchronously and asyncLoader_ResourceLoaded
        /// ignores any result that still arrives.
        /// </summary>
        private bool asyncResources;
        /// <summary>
        /// Same values as the literal 100 and 500 that the constructor passes to the base class.
        /// </summary>
        private const int DEFAULT_PREDICT_SIZE = 100;
        private const int DEFAULT_CACHE_SIZE = 500;
        /// <summary>
        /// Read once from the server handler at construction; IsReviewable returns this copy rather
        /// than asking the server again.
        /// </summary>
        private bool isReviewable;
        private ItemUpdatedHandler cp;
        /// <summary>
        /// Item position of the result last returned by FindCurrent, FindNext or FindPrevious. It
        /// is -1 before any search and after a Find that returned null, and ReplaceCurrent
        /// invalidates the cache line at this position.
        /// </summary>
        private int searchCursorPositon = -1;
        /// <summary>
        /// Every call is forwarded to this handler; the same object is given to the base
        /// constructor as its export source.
        /// </summary>
        private ITBDirectEditHandler serverHandler;

        public RemoteTBDirectEditHandler(string remoteUrl, ITBDirectEditHandler serverHandler, bool handleExceptions)
            : base(remoteUrl, serverHandler, handleExceptions, 100, 500)
        {
            this.serverHandler = serverHandler;
            this.isReviewable = serverHandler.IsReviewable;
            this.asyncLoader = new AsyncResourceLoader(new OlderExportHandlerView(this));
            // When the inherited entry cache evicts an entry, its outstanding image request is
            // withdrawn, so pending requests follow the cache contents.
            base.entryCache.ElementRemoved += new LRUCache<int, ItemDescriptor>.ElementRemovedHandler(this.entryCache_ElementRemoved);
            this.asyncLoader.ResourceLoaded += new AsyncResourceLoader.ResourceLoadedHandler(this.asyncLoader_ResourceLoaded);
            // The cast throws InvalidCastException unless serverHandler derives from
            // LocalDirectEditHandlerBase, so that is a precondition of this constructor.
            LocalDirectEditHandlerBase.RegisterAtSponsor((LocalDirectEditHandlerBase) serverHandler);
        }

        /// <summary>
        /// Applies a completed asynchronous image load to the cached entry; args.Tag is the item
        /// position that retrieveItem passed to RequestResource. The data is used only while async
        /// loading is on, the position is still cached and the cached image has the same ID as the
        /// load. Otherwise the result is dropped, for example when the line was invalidated and
        /// refetched with a different image after the request was queued.
        /// </summary>
        private void asyncLoader_ResourceLoaded(AsyncResourceLoader.ResourceLoadedEventArgs args)
        {
            if (this.asyncResources)
            {
                ItemDescriptor descriptor;
                int itemPos = (int) args.Tag;
                if (base.entryCache.TryGetValue(itemPos, out descriptor) && (descriptor.Entry != null) && ((descriptor.Entry.Image != null) && (descriptor.Entry.Image.ID == args.Guid)))
                {
                    descriptor.Entry.Image.LoadResource(args.Data);
                    // The delegate is copied to a local, so an unsubscribe between the null check
                    // and the call cannot leave a null delegate to invoke.
                    ItemUpdatedHandler handler = this.cp;
                    if (handler != null)
                    {
                        handler(new ItemUpdatedEventArgs(itemPos, descriptor));
                    }
                }
            }
        }

        /// <summary>
        /// Raised from asyncLoader_ResourceLoaded when an item's image has finished loading; both
        /// accessors are synchronized on this instance.
        /// </summary>
        public event ItemUpdatedHandler ItemUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.cp += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.cp -= value;
            }
        }

        /// <summary>
        /// Asks the server for a new view session and, only if that succeeds, drops all caches and
        /// the global info. An exclusion failure shows the session-switch message when
        /// handleExceptions is set; that covers an ExclusionException, a TBExclusionException, or a
        /// TBCompositException wrapping one. Any other failure, and every failure when
        /// handleExceptions is off, goes to WrapAndProcess, and false is returned once it comes
        /// back.
        /// </summary>
        public bool ReacquireViewSession()
        {
            try
            {
                this.serverHandler.ReacquireViewSession();
                base.invalidateAllCaches();
                base.invalidateGlobalInfo();
                return true;
            }
            catch (Exception exception)
            {
                if (base.handleExceptions && (((exception is ExclusionException) || (exception is RentaZo.TBEngineWrapper.TBExclusionException)) || (((exception is TBCompositException) && (exception.InnerException != null)) && (exception.InnerException is RentaZo.TBEngineWrapper.TBExclusionException))))
                {
                    MessageBoxEx.ShowInvokeMainForm(RentaZoResourceManager.Instance.GetString("TermBase.TBDirectEdit.SessionSwitchFailed.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    base.WrapAndProcess(exception);
                }
                return false;
            }
        }

        /// <summary>
        /// True starts the loader, so retrieveItem queues image requests; false stops it, so images
        /// are fetched synchronously. Start or Stop is called on every set, even when the value
        /// does not change.
        /// </summary>
        public bool AsyncResources
        {
            get
            {
                return this.asyncResources;
            }
            set
            {
                this.asyncResources = value;
                if (this.asyncResources)
                {
                    this.asyncLoader.Start();
                }
                else
                {
                    this.asyncLoader.Stop();
                }
            }
        }

        /// <summary>
        /// A new entry changes the number of items, so only the item count is invalidated, and this
        /// happens even when the server call fails.
        /// </summary>
        public void AddItem(TBEntryEx entry)
        {
            try
            {
                this.serverHandler.AddItem(entry);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateItemCount();
            }
        }

        /// <summary>
        /// The approved position's cache line is invalidated in finally, so it is refetched whether
        /// or not the server accepted the approval.
        /// </summary>
        public void ApproveItem(int itemPos)
        {
            try
            {
                this.serverHandler.ApproveItem(itemPos);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Same cache handling as the single-argument overload; approveEntryLevel and
        /// approveLanguages are passed through unchanged.
        /// </summary>
        public void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                this.serverHandler.ApproveItem(itemPos, approveEntryLevel, approveLanguages);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// A null entry or a null image is allowed here. A loaded image whose ID is not Guid.Empty
        /// is unloaded before the entry is passed to the server, while an image with an empty ID
        /// stays as it is.
        /// </summary>
        public void ApproveItem(int itemPos, TBEntryEx entry)
        {
            try
            {
                if (((entry != null) && (entry.Image != null)) && (entry.Image.IsLoaded && (entry.Image.ID != Guid.Empty)))
                {
                    entry.Image.UnloadResource();
                }
                this.serverHandler.ApproveItem(itemPos, entry);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Combines the image unloading of the two-argument overload with the entry-level and
        /// language flags.
        /// </summary>
        public void ApproveItem(int itemPos, TBEntryEx entry, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                if (((entry != null) && (entry.Image != null)) && (entry.Image.IsLoaded && (entry.Image.ID != Guid.Empty)))
                {
                    entry.Image.UnloadResource();
                }
                this.serverHandler.ApproveItem(itemPos, entry, approveEntryLevel, approveLanguages);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Starts an import on the server and wraps the server's import handler in a
        /// RemoteTBImportHandler for the caller. On failure the out parameter is null and false is
        /// returned. If the server handed back a handler that could not be wrapped, that handler is
        /// disposed here.
        /// </summary>
        public bool BeginImport(out ITBImportHandler handler)
        {
            ITBImportHandler handler2 = null;
            handler = null;
            try
            {
                this.serverHandler.BeginImport(out handler2);
                handler = new RemoteTBImportHandler(base.remoteUrl, handler2);
            }
            catch (Exception exception)
            {
                if (handler != null)
                {
                    handler.Dispose();
                    handler = null;
                }
                else if (handler2 != null)
                {
                    handler2.Dispose();
                    handler2 = null;
                }
                // Negated form of the exclusion test in ReacquireViewSession: a failure goes to
                // WrapAndProcess unless handleExceptions is on and it is an exclusion failure,
                // which shows the message instead.
                if (!base.handleExceptions || !(((exception is ExclusionException) || (exception is RentaZo.TBEngineWrapper.TBExclusionException)) || (((exception is TBCompositException) && (exception.InnerException != null)) && (exception.InnerException is RentaZo.TBEngineWrapper.TBExclusionException))))
                {
                    base.WrapAndProcess(exception);
                }
                else
                {
                    MessageBoxEx.ShowInvokeMainForm(RentaZoResourceManager.Instance.GetString("TermBase.TBDirectEdit.SessionSwitchFailed.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Filtering and sorting change which item sits at each position, so every cache is
        /// dropped, even when the server call fails.
        /// </summary>
        public void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            try
            {
                this.serverHandler.ChangeFilterSort(sortDimension, sortOrder, filter);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateAllCaches();
            }
        }

        /// <summary>
        /// The loader is disposed and finalization suppressed only on an explicit dispose. The base
        /// dispose runs in finally, so it still runs if disposing the loader throws. When
        /// base.disposed is already true, only the first log line is written.
        /// </summary>
        protected override void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing Remote TB direct edit handler.");
            if (!base.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        this.asyncLoader.Dispose();
                        GC.SuppressFinalize(this);
                    }
                    Log.WriteVerbose("Disposed Remote TB direct edit handler.");
                }
                finally
                {
                    base.dispose(disposing);
                }
            }
        }

        /// <summary>
        /// The deleted position's cache line is invalidated whether or not the delete succeeds.
        /// </summary>
        public void DeleteItem(int itemPos, string user)
        {
            try
            {
                this.serverHandler.DeleteItem(itemPos, user);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        public void EndSearch()
        {
            try
            {
                this.serverHandler.EndSearch();
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
        }

        /// <summary>
        /// Disposes the import handler and clears the caller's reference, then returns the result
        /// of ReacquireViewSession; a null handler goes straight to reacquiring. If disposal
        /// throws, false is returned and the session is not reacquired.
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
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return false;
            }
            return this.ReacquireViewSession();
        }

        /// <summary>
        /// Entries without an Entry or an Image are skipped; otherwise the pending request for the
        /// image ID is withdrawn from the loader.
        /// </summary>
        private void entryCache_ElementRemoved(KeyValuePair<int, ItemDescriptor> element)
        {
            if ((element.Value.Entry != null) && (element.Value.Entry.Image != null))
            {
                this.asyncLoader.UnrequestResource(element.Value.Entry.Image.ID);
            }
        }

        /// <summary>
        /// The hit's position becomes the target for ReplaceCurrent, and a null result resets it to
        /// -1. If the call throws, the cursor keeps its previous value and null is returned once
        /// WrapAndProcess comes back.
        /// </summary>
        public TBSearchResult FindCurrent()
        {
            try
            {
                TBSearchResult res = this.serverHandler.FindCurrent();
                this.searchCursorPositon = (res != null) ? res.ItemPosition : -1;
                return res;
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return null;
            }
        }

        /// <summary>
        /// Same cursor update as FindCurrent.
        /// </summary>
        public TBSearchResult FindNext()
        {
            try
            {
                TBSearchResult res = this.serverHandler.FindNext();
                this.searchCursorPositon = (res != null) ? res.ItemPosition : -1;
                return res;
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return null;
            }
        }

        /// <summary>
        /// Same cursor update as FindCurrent.
        /// </summary>
        public TBSearchResult FindPrevious()
        {
            try
            {
                TBSearchResult res = this.serverHandler.FindPrevious();
                this.searchCursorPositon = (res != null) ? res.ItemPosition : -1;
                return res;
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return null;
            }
        }

        /// <summary>
        /// Does not move searchCursorPositon, since only the Find methods set it. Returns the
        /// server's value, or 0 after a failure.
        /// </summary>
        public int IssueNewSearch(string text, int startPos, TBFindOptions options)
        {
            try
            {
                return this.serverHandler.IssueNewSearch(text, startPos, options);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return 0;
            }
        }

        /// <summary>
        /// The reverted position's line is invalidated even if the revert fails.
        /// </summary>
        public void RevertItem(int itemPos)
        {
            try
            {
                this.serverHandler.RevertItem(itemPos);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Replacement can touch any item, so all caches are dropped; 0 is returned after a
        /// failure.
        /// </summary>
        public int ReplaceAll(string text, bool approvePending)
        {
            try
            {
                return this.serverHandler.ReplaceAll(text, approvePending);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return 0;
            }
            finally
            {
                base.invalidateAllCaches();
            }
        }

        public int ReplaceCurrent(string text)
        {
            try
            {
                return this.serverHandler.ReplaceCurrent(text);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
                return 0;
            }
            finally
            {
                base.invalidateCacheLine(this.searchCursorPositon);
            }
        }

        /// <summary>
        /// Caches the requested position and its neighbours through the base, then reads the entry
        /// at itemPos, which retrieveItemVicinity is expected to have cached. With returnImages on,
        /// an image that is neither loaded nor marked missing is handled in one of two ways: it is
        /// queued on the loader with the position as tag, or it is fetched from the server and
        /// loaded at once. The check and the request both run under the loader's SynchRoot.
        /// </summary>
        protected override void retrieveItem(int itemPos)
        {
            base.retrieveItemVicinity(itemPos);
            TBEntryEx entry;
            object syncRoot = this.asyncLoader.SynchRoot;
            Monitor.Enter(syncRoot);
            try
            {
                entry = base.entryCache[itemPos].Entry;
                if (((base.returnImages && (entry.Image != null)) && !entry.Image.IsLoaded) && !entry.Image.IsMissing)
                {
                    if (this.asyncResources)
                    {
                        this.asyncLoader.RequestResource(entry.Image.ID, itemPos);
                    }
                    else
                    {
                        entry.Image.LoadResource(this.serverHandler.GetSatelliteResource(entry.Image.ID));
                    }
                }
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }
        
        /// <summary>
        /// All caches are dropped afterwards, even when the server call fails.
        /// </summary>
        public void TidyUpView()
        {
            try
            {
                this.serverHandler.TidyUpView();
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateAllCaches();
            }
        }

        /// <summary>
        /// Unlike ApproveItem, entry is dereferenced without a null check, so a null entry raises
        /// NullReferenceException, which goes to WrapAndProcess like a server failure. Loaded
        /// images with a non-empty ID are unloaded first, and the line is invalidated in finally.
        /// </summary>
        public void UpdateItem(int itemPos, TBEntryEx entry)
        {
            try
            {
                if (((entry.Image != null) && entry.Image.IsLoaded) && (entry.Image.ID != Guid.Empty))
                {
                    entry.Image.UnloadResource();
                }
                this.serverHandler.UpdateItem(itemPos, entry);
            }
            catch (Exception exception)
            {
                base.WrapAndProcess(exception);
            }
            finally
            {
                base.invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Reads go straight to the server. A set drops all caches even when the server rejects the
        /// value.
        /// </summary>
        public TBSortDimension SortDimension
        {
            get
            {
                return this.serverHandler.SortDimension;
            }
            set
            {
                try
                {
                    this.serverHandler.SortDimension = value;
                }
                catch (Exception exception)
                {
                    base.WrapAndProcess(exception);
                }
                finally
                {
                    base.invalidateAllCaches();
                }
            }
        }

        /// <summary>
        /// Same pattern as SortDimension: the setter invalidates all caches in finally.
        /// </summary>
        public TBSortOrder SortOrder
        {
            get
            {
                return this.serverHandler.SortOrder;
            }
            set
            {
                try
                {
                    this.serverHandler.SortOrder = value;
                }
                catch (Exception exception)
                {
                    base.WrapAndProcess(exception);
                }
                finally
                {
                    base.invalidateAllCaches();
                }
            }
        }

        /// <summary>
        /// Unlike the sort setters, these language setters have no try/catch, so a server exception
        /// propagates and the caches are not invalidated.
        /// </summary>
        public string SourceLanguage
        {
            get
            {
                return this.serverHandler.SourceLanguage;
            }
            set
            {
                this.serverHandler.SourceLanguage = value;
                base.invalidateAllCaches();
            }
        }

        public string TargetLanguage
        {
            get
            {
                return this.serverHandler.TargetLanguage;
            }
            set
            {
                this.serverHandler.TargetLanguage = value;
                base.invalidateAllCaches();
            }
        }
        
        public bool IsReviewable
        {
            get
            {
                return this.isReviewable;
            }
        }
    }
}
