/*
 * Exposes a local termbase for direct browsing and editing through a view session. Reads go
 * through an LRU cache of item descriptors keyed by list position. Updates, deletes, approvals,
 * replacements and re-sorts clear the affected cache line or the whole cache in a finally block.
 * Entry images are either loaded inline or queued on a background loader, whose completion raises
 * ItemUpdated. Errors go to WrapAndProcess, which rethrows or reports depending on
 * handleExceptions. An import must run BeginImport, which drops the view session, and then
 * EndImport, which disposes the import handler and acquires a fresh view session.
 */
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using RentaZo.Common.ResFx.Heavy;
using Bridarix.Utils.Threading;
using TBExclusionException = RentaZo.TBEngineWrapper.TBExclusionException;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Application;

using RentaZo.Termbase.Common;

using ICSharpCode.SharpZipLib.Zip;
using RentaZo.TBEngineWrapper;
using RentaZo.Common.ResFx;
using RentaZo.Security.Server;
using System.Windows.Forms;
using RentaZo.Security;

namespace RentaZo.Termbase.Legacy
{
    public class LocalTBDirectEditHandler : LocalDirectEditHandlerBase, ITBDirectEditHandler
    {
        /// <summary>
        /// Source of view sessions and global info; kept so a new view session can be obtained
        /// after an import.
        /// </summary>
        private LocalTB termBase;

        /// <summary>
        /// Current active view session. It may have to be recreated
        /// after an import.
        /// </summary>
        private IViewSession viewSession;

        /// <summary>
        /// When false, WrapAndProcess rethrows and callers never reach their fallback return
        /// values. When true, failures are reported and exclusion errors during a session switch
        /// show a message box.
        /// </summary>
        private bool handleExceptions;
        /// <summary>
        /// Chooses between queuing image loads on the background loader and loading them
        /// synchronously in retrieveItem; starts as false.
        /// </summary>
        private bool asyncResources;
        /// <summary>
        /// When false, retrieveItem loads no images, whatever asyncResources says.
        /// </summary>
        protected bool returnImages;
        private string userName;
        /// <summary>
        /// True only when the termbase is moderated and the user is a moderator; passed to every
        /// GetViewSession call.
        /// </summary>
        private bool isReviewable;
        
        /// <summary>
        /// Position of the last Find* result, or -1 when it found nothing; ReplaceCurrent clears
        /// this cache line.
        /// </summary>
        private int searchCursorPositon = -1;

        /// <summary>
        /// Set to null by invalidateGlobalInfo and filled again lazily by the Info getter.
        /// </summary>
        protected TBGlobalInfo globalInfoCached;

        /// <summary>
        /// Entries loaded so far.
        /// </summary>
        private LRUCache<int, ItemDescriptor> entryCache;

        /// <summary>
        /// retrieveItem holds its SynchRoot while checking and requesting images; it raises
        /// ResourceLoaded on its own background thread.
        /// </summary>
        private AsyncResourceLoader asyncLoader;

        /// <summary>
        /// Version of the client. It may affect formatting.
        /// </summary>
        private RentaZoVersion clientVersion;

        /// <summary>
        /// The ignoreReadOnly flag is honoured only for the session opened here;
        /// ReacquireViewSession opens its replacement without it.
        /// </summary>
        public LocalTBDirectEditHandler(LocalTB tb, 
            Guid guid, bool handleExceptions,
            string userName, bool userIsModerator, bool ignoreReadOnly)
            : base(guid)
        {
            termBase = tb;
            this.globalInfoCached = tb.InternalTB.Info;
            this.handleExceptions = handleExceptions;

            this.isReviewable = globalInfoCached.IsModerated && userIsModerator;
            // Falls back to the Windows logon name when no user name is given.
            this.userName     = userName ?? SystemInformation.UserName;
            this.viewSession = tb.GetViewSession(this.userName, isReviewable, ignoreReadOnly, LifecycleManagedResourceTag.Unspecified);

            this.returnImages = false;
            this.asyncResources = false;

            // The cache holds 100 descriptors until CacheMaximumSize changes it.
            this.entryCache = new LRUCache<int, ItemDescriptor>(100);

            // Evicted entries withdraw their pending image requests through
            // entryCache_ElementRemoved.
            this.entryCache.ElementRemoved += entryCache_ElementRemoved;

            this.asyncLoader = new AsyncResourceLoader(new OlderExportHandlerView(this));
            this.asyncLoader.ResourceLoaded += asyncLoader_ResourceLoaded;

            // Null when there is no current session; it is still passed to ConvertToVersion for
            // each fetched item.
            this.clientVersion = Session.Current != null ? Session.Current.ClientVersion : null;

            if (this.asyncResources)
            {
                this.asyncLoader.Start();
            }
        }

        /// <summary>
        /// The next GetItem for this position fetches it from the view session again.
        /// </summary>
        protected void invalidateCacheLine(int itemPos)
        {
            entryCache.Remove(itemPos);
        }

        protected void invalidateGlobalInfo()
        {
            this.globalInfoCached = null;
        }

        /// <summary>
        /// Needed whenever positions may map to different entries, for example after a sort, filter
        /// or import.
        /// </summary>
        protected void invalidateCache()
        {
            entryCache.Clear();
        }

        /// <summary>
        /// Fills entryCache for itemPos and returns nothing, so callers read entryCache afterwards.
        /// On a miss the item is fetched and converted to the client version before it is cached.
        /// An image that is neither loaded nor known to be missing is then either queued or loaded
        /// at once.
        /// </summary>
        private void retrieveItem(int itemPos)
        {
            if (!entryCache.ContainsKey(itemPos))
            {
                ItemDescriptor item = viewSession.GetItem(itemPos);
                entryCache[itemPos] = item.ConvertToVersion(clientVersion);
            }
            
            TBEntryEx entry;

            lock (asyncLoader.SynchRoot)
            {
                entry = entryCache[itemPos].Entry;

                if (this.returnImages && entry != null && entry.Image != null && !entry.Image.IsLoaded && !entry.Image.IsMissing)
                {
                    if (this.asyncResources)
                    {
                        // The position is the request tag; asyncLoader_ResourceLoaded casts it
                        // back to int to find the cache entry.
                        this.asyncLoader.RequestResource(entry.Image.ID, itemPos);
                    }
                    else
                    {
                        entry.Image.LoadResource(this.viewSession.GetSatelliteResource(entry.Image.ID));
                    }
                }
            }
        }

        //Runs in asyncLoader background thread.
        void asyncLoader_ResourceLoaded(AsyncResourceLoader.ResourceLoadedEventArgs args)
        {
            if (!this.asyncResources) return; //In rare cases async mode may have been switched off before loading had begun.
            ItemDescriptor i;
            // The cast is valid because retrieveItem is the only caller of RequestResource and it
            // always passes an int position.
            int itemPos = (int)args.Tag;
            // The data is applied only if the position is still cached and still holds the image
            // with this ID. A result that arrives after eviction, or after a re-sort put another
            // entry at that position, is dropped.
            if (entryCache.TryGetValue(itemPos, out i) && i.Entry.Image != null && i.Entry.Image.ID == args.Guid)
            {
                i.Entry.Image.LoadResource(args.Data);

                // Copying the delegate to a local means an unsubscribe on another thread cannot
                // null it between the check and the call.
                ItemUpdatedHandler handler = itemUpdated;
                if (handler!=null)
                {
                    handler(new ItemUpdatedEventArgs(itemPos, i));
                }   
            }
        }

        /// <summary>
        /// Called on eviction so the loader does not fetch images for entries that are no longer
        /// cached.
        /// </summary>
        void entryCache_ElementRemoved(KeyValuePair<int, ItemDescriptor> element)
        {
            if(element.Value.Entry!=null && element.Value.Entry.Image!=null)
            {
                this.asyncLoader.UnrequestResource(element.Value.Entry.Image.ID);
            }
        }

        #region ITBDirectEditHandler Members

        public TBSortDimension SortDimension
        {
            get
            {
                return this.viewSession.SortDimension;
            }
            // The cache is cleared in finally, even when the change fails, because the view may
            // already be reordered.
            set
            {
                try
                {
                    this.viewSession.SortDimension = value;
                }
                catch (Exception e)
                {
                    this.WrapAndProcess(e);
                }
                finally
                {
                    this.invalidateCache();
                }
            }
        }

        public TBSortOrder SortOrder
        {
            get
            {
                return viewSession.SortOrder;
            }
            set
            {
                try
                {
                    this.viewSession.SortOrder = value;
                }
                catch (Exception e)
                {
                    this.WrapAndProcess(e);
                }
                finally
                {
                    this.invalidateCache();
                }
            }
        }

        /// <summary>
        /// Not wrapped, so any exception from the view session reaches the caller directly.
        /// </summary>
        public int ItemCount
        {
            get { return this.viewSession.ItemCount; }
        }


        /// <summary>
        /// Changing the languages does not clear the entry cache.
        /// </summary>
        public string SourceLanguage
        {
            get { return viewSession.SourceLanguage; }
            set {viewSession.SourceLanguage=value; }
        }

        public string TargetLanguage
        {
            get { return viewSession.TargetLanguage; }
            set { viewSession.TargetLanguage=value; }
        }

        /// <summary>
        /// Sort and filter are applied in one view-session call; the whole cache is then cleared
        /// because positions can shift.
        /// </summary>
        public void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            try
            {
                viewSession.ChangeFilterSort(sortDimension, sortOrder, filter);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
            }
            finally
            {
                this.invalidateCache();
            }
        }

        public void TidyUpView()
        {
            try
            {
                viewSession.TidyUpView();
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
            }
            finally
            {
                this.invalidateCache();
            }
        }

        /// <summary>
        /// Returns -1 when the failure is reported rather than rethrown.
        /// </summary>
        public int GetEntryPosition(int entryID)
        {
            try
            {
                return viewSession.GetEntryPosition(entryID);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return -1;
            }
        }

        /// <summary>
        /// retrieveItem ensures the cache line exists before the indexer reads it. A new, empty
        /// descriptor is returned when the failure is reported.
        /// </summary>
        public ItemDescriptor GetItem(int itemPos)
        {
            try
            {
                this.retrieveItem(itemPos);
                return this.entryCache[itemPos];
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return new ItemDescriptor();
            }
        }
        /// <summary>
        /// These helpers inherit GetItem's fallback, so a reported failure yields the members of an
        /// empty descriptor.
        /// </summary>
        public TBEntryEx GetItemEntry(int itemPos)
        {
            return GetItem(itemPos).Entry;
        }
        public bool GetItemNeedsModeration(int itemPos)
        {
            return this.GetItem(itemPos).NeedsModeration;
        }
        public TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos)
        {
            return this.GetItem(itemPos).ChangeLog;
        }

        public void AddItem(TBEntryEx entry)
        {
            try
            {
                entry.Created = DateTime.MinValue; //--> UTCNow
                entry.LastModified = DateTime.MinValue; //--> UTCNow
                viewSession.AddItem(entry);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
            }
        }

        /// <summary>
        /// The cache line is cleared in finally, so later reads refetch even when the update failed
        /// part-way.
        /// </summary>
        public void UpdateItem(int itemPos, TBEntryEx entry)
        {
            try
            {
                entry.LastModified = DateTime.MinValue; //--> UTCNow
                viewSession.UpdateItem(itemPos, entry, true);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public void DeleteItem(int itemPos, string user)
        {
            try
            {
                viewSession.DeleteItem(itemPos, user);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// Returns 0 when the failure is reported.
        /// </summary>
        public int IssueNewSearch(string text, int startPos, TBFindOptions options)
        {
            try
            {
                return viewSession.IssueNewSearch(text, startPos, options);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return 0;
            }
        }

        public void EndSearch()
        {
            try
            {
                viewSession.EndSearch();
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
            }
        }

        /// <summary>
        /// Records the hit position for ReplaceCurrent; a null result resets it to -1.
        /// </summary>
        public TBSearchResult FindNext()
        {
            try
            {
                TBSearchResult retval = viewSession.FindNext();
                searchCursorPositon = retval != null ? retval.ItemPosition : -1;
                return retval;
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return null;
            }
        }

        public TBSearchResult FindPrevious()
        {
            try
            {
                TBSearchResult retval = viewSession.FindPrevious();
                searchCursorPositon = retval != null ? retval.ItemPosition : -1;
                return retval;
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return null;
            }
        }

        public TBSearchResult FindCurrent()
        {
            try
            {
                TBSearchResult retval = viewSession.FindCurrent();
                searchCursorPositon = retval != null ? retval.ItemPosition : -1;
                return retval;
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return null;
            }
        }

        /// <summary>
        /// Clears the cache line recorded by the last Find* call, so FindNext, FindPrevious or
        /// FindCurrent should come first.
        /// </summary>
        public int ReplaceCurrent(string text)
        {
            try
            {
                return viewSession.ReplaceCurrent(text);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return 0;
            }
            finally
            {
                invalidateCacheLine(searchCursorPositon);
            }
        }

        /// <summary>
        /// Clears the whole cache because a replace-all can change any number of entries.
        /// </summary>
        public int ReplaceAll(string text, bool approvePending)
        {
            try
            {
                return viewSession.ReplaceAll(text, approvePending);
            }
            catch (Exception ex)
            {
                WrapAndProcess(ex);
                return 0;
            }
            finally
            {
                invalidateCache();
            }
        }

        /// <summary>
        /// Each ApproveItem overload clears that position's cache line in finally, whether or not
        /// the approval succeeded.
        /// </summary>
        public void ApproveItem(int itemPos)
        {
            try
            {
                this.viewSession.ApproveItem(itemPos);
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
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
                this.viewSession.ApproveItem(itemPos, approveEntryLevel, approveLanguages);
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        /// <summary>
        /// The entry is optional; its timestamp is stamped only when one is given.
        /// </summary>
        public void ApproveItem(int itemPos, TBEntryEx entry)
        {
            try
            {
                if (entry != null) entry.LastModified = DateTime.MinValue; //--> UTCNow
                this.viewSession.ApproveItem(itemPos, entry);
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public void ApproveItem(int itemPos, TBEntryEx entry, bool approveEntryLevel, string[] approveLanguages)
        {
            try
            {
                if (entry != null) entry.LastModified = DateTime.MinValue; //--> UTCNow
                this.viewSession.ApproveItem(itemPos, entry, approveEntryLevel, approveLanguages);
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public void RevertItem(int itemPos)
        {
            try
            {
                this.viewSession.RevertItem(itemPos);
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
            }
            finally
            {
                invalidateCacheLine(itemPos);
            }
        }

        public ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            //PERF: Synching this is not needed. It only calls the view session. No cache query.
            try
            {
                return this.viewSession.GetSatelliteResource(guid);
            }
            catch (Exception e)
            {
                WrapAndProcess(e);
                return null;
            }
        }

        /// <summary>
        /// Returns an empty dictionary when the failure is reported.
        /// </summary>
        public Dictionary<string, int> MaximumTermCounts
        {
            get
            {
                try
                {
                    return this.viewSession.MaximumTermCounts;
                }
                catch (Exception e)
                {
                    WrapAndProcess(e);
                    return new Dictionary<string, int>();
                }
            }
        }

        /// <summary>
        /// Builds position/descriptor pairs; start 10 and count 3 gives pairs for 10, 11 and 12. A
        /// count of zero or less throws, and that exception goes through WrapAndProcess, so an
        /// empty array comes back when it is handled. Each item goes through GetItem, so with
        /// handling on, a failing item becomes an empty descriptor in its slot instead of aborting
        /// the range.
        /// </summary>
        public KeyValuePair<int, ItemDescriptor>[] GetItemRange(int startItemPos, int count)
        {
            try
            {
                if (count <= 0)
                {
                    throw new ArgumentException("Value cannot be negative.", "count");
                }

                KeyValuePair<int, ItemDescriptor>[] entries = new KeyValuePair<int, ItemDescriptor>[count];
                for (int pos = 0; pos < count; pos++)
                {
                    int itemPos = startItemPos + pos;
                    entries[pos] = new KeyValuePair<int, ItemDescriptor>(itemPos, this.GetItem(itemPos));
                }

                return entries;
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }

        /// <summary>
        /// Positions are fetched in the order given; a repeated position is served from the cache
        /// after its first fetch. A null array fails in the try block and goes through
        /// WrapAndProcess.
        /// </summary>
        public KeyValuePair<int, ItemDescriptor>[] GetItems(int[] itemPos)
        {
            try
            {
                KeyValuePair<int, ItemDescriptor>[] entries = new KeyValuePair<int, ItemDescriptor>[itemPos.Length];
                for (int pos = 0; pos < itemPos.Length; pos++)
                    entries[pos] = new KeyValuePair<int, ItemDescriptor>(itemPos[pos], this.GetItem(itemPos[pos]));
                return entries;
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }
        /// <summary>
        /// Binary-serializes the pair array into one zip entry in memory. Finish writes the archive
        /// trailer before the buffer is copied out, and the zip stream itself is never disposed
        /// here.
        /// </summary>
        private byte[] ZipEntryList(string name, KeyValuePair<int, ItemDescriptor>[] entries)
        {

            using (MemoryStream ms = new MemoryStream())
            {
                ZipOutputStream zos = new ZipOutputStream(ms);

                zos.PutNextEntry(new ZipEntry(name));


                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                serializer.Serialize(zos, entries);

                zos.Finish();
                zos.Flush();

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns null when the failure is reported; the entry name inside the zip is EntryRange
        /// here and EntrySet in GetItemsZipped.
        /// </summary>
        public byte[] GetItemRangeZipped(int startItemPos, int count)
        {
            try
            {
                return ZipEntryList("EntryRange", GetItemRange(startItemPos, count));
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
                return null;
            }
        }

        public byte[] GetItemsZipped(int[] itemPos)
        {            
            //The whole thing is doing GetItems --> no syncro.
            try
            {
                return this.ZipEntryList("EntrySet", this.GetItems(itemPos));
            }
            catch (Exception e)
            {
                this.WrapAndProcess(e);
                return null;
            }
        }

        /// <summary>
        /// The loader is stopped and the view session disposed and set to null before the import
        /// handler is created. Until EndImport or ReacquireViewSession runs, members that use
        /// viewSession fail. On failure handler is null and false is returned. With handling on,
        /// exclusion errors show a message box and skip WrapAndProcess.
        /// </summary>
        public bool BeginImport(out ITBImportHandler handler)
        {
            //Memory management: do not make any locks.
            try
            {
                asyncLoader.Stop();

                //Insead of ReacquireViewSession() processing,
                //We do the work of BeginImport: switching from view session to bulkimport session,
                //And pass the import session to the import handler.

                viewSession.TryDispose();                
                viewSession = null;
                handler = new LocalTBImportHandler(this.termBase, userName);
                return true;
            }
            catch (Exception e)
            {
                handler = null;
                if (handleExceptions && (e is ExclusionException || e is TBExclusionException ||
                    e is TBCompositException && e.InnerException is TBExclusionException))
                {
                    MessageBoxEx.ShowInvokeMainForm(
                        RentaZoResourceManager.Instance.GetString("TermBase.TBDirectEdit.SessionSwitchFailed.Text"),
                        AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    WrapAndProcess(e);
                }
                return false;
            }
        }

        /// <summary>
        /// A null handler skips disposal and goes straight to reacquiring the view session. A
        /// failed disposal returns false without reacquiring.
        /// </summary>
        public bool EndImport(ref ITBImportHandler handler)
        {
            try
            {
                if (handler != null)
                {
                    //It closes its own session.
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
        /// Opens a new view session for the same user and review mode, then clears the entry cache
        /// and the cached global info because the import may have changed both. The loader restarts
        /// only in async mode. Exclusion errors are handled as in BeginImport, with an exclamation
        /// icon instead of a hand.
        /// </summary>
        public bool ReacquireViewSession()
        {
            try
            {
                this.viewSession = termBase.GetViewSession(this.userName, this.isReviewable, LifecycleManagedResourceTag.Unspecified);
                this.invalidateCache();
                this.invalidateGlobalInfo();
                if (this.asyncResources) this.asyncLoader.Start();
                return true;
            }
            catch (Exception ex)
            {
                if (handleExceptions && (ex is ExclusionException || ex is TBExclusionException ||
                    ex is TBCompositException && ex.InnerException is TBExclusionException))
                {
                    MessageBoxEx.ShowInvokeMainForm(
                        RentaZoResourceManager.Instance.GetString("TermBase.TBDirectEdit.SessionSwitchFailed.Text"),
                        AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    WrapAndProcess(ex);
                }
                return false;
            }
        }

        public bool AsyncResources
        {
            get
            {
                return this.asyncResources;
            }
            // The loader is started or stopped on every assignment, even when the value does not
            // change.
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

        public bool ReturnImages
        {
            get
            {
                return this.returnImages;
            }
            set
            {
                this.returnImages = value;
            }
        }

        public bool IsReviewable
        {
            get { return this.isReviewable; }
        }

        public string UserName
        {
            get { return this.userName; }
        }

        /// <summary>
        /// Lazily reloads the global info after invalidateGlobalInfo has cleared it.
        /// </summary>
        public TBGlobalInfo Info
        {
            //Used a lot --> do not copy all elements.
            get { return globalInfoCached ?? (globalInfoCached=termBase.InternalTB.Info); }
        }

        public bool SupportsCustomPrefix
        {
            get { return true; }//Local!
        }

        #region ITBExportHandler Members

        /// <summary>
        /// The synchronized accessors lock the handler instance, so subscribing on one thread
        /// cannot race with subscribing on another.
        /// </summary>
        public event ItemUpdatedHandler ItemUpdated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.itemUpdated += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.itemUpdated -= value; }
        }

        /// <summary>
        /// Read without a lock by asyncLoader_ResourceLoaded on the loader thread.
        /// </summary>
        private ItemUpdatedHandler itemUpdated;

        #endregion

        #endregion

        /// <summary>
        /// The loader and view session are released only when disposing is true, and a second call
        /// returns early. base.dispose runs in finally even if the cleanup throws.
        /// </summary>
        protected override void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing LocalTBDirectEditHandler.");
            if (disposed)
                return;

            try
            {
                if (disposing)
                {
                    this.asyncLoader.Dispose();
                    if (viewSession != null)
                    {
                        viewSession.TryDispose();
                        viewSession = null;
                    }
                }
                Log.WriteVerbose("Disposed LocalTBDirectEditHandler.");
            }
            finally
            {
                base.dispose(disposing);
            }
        }

        ~LocalTBDirectEditHandler()
        {
            Log.WriteVerbose("LocalTBDirectEditHandler finalized.");
        }

        #region IExceptionWrapper Members

        /// <summary>
        /// When handling is on, the exception is wrapped with the termbase URL and name from Info,
        /// which may reload the global info. It is then passed to the shared exception handler with
        /// a generic operation-failed message.
        /// </summary>
        public void WrapAndProcess(Exception e)
        {
            if (!handleExceptions)
                throw e;

            TBCompositException exc = new TBCompositException(this.Info.Url, this.Info.Name, e.Message, e);
            String defaultMessage = RentaZoResourceManager.Instance.GetString("Common.OperationFailed");

            ExceptionHandler.Instance.WrapAndProcess(exc, defaultMessage, true);
        }

        #endregion

        #region ITBDirectEditHandler Members

        /// <summary>
        /// Reads and writes the size limit of the entry cache, which the constructor sets to 100.
        /// </summary>
        public int CacheMaximumSize
        {
            get
            {
                return this.entryCache.MaximumSize;
            }
            set
            {
                this.entryCache.MaximumSize = value;
            }
        }

        #endregion
    }
}
