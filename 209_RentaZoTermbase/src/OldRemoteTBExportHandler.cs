/*
 * Wraps a server-side termbase export handler with a client-side LRU cache of item descriptors
 * keyed by position, plus a cached item count and TBInfo. GetItem goes through retrieveItem and
 * retrieveItemVicinity, which load the requested position together with nearby missing positions
 * in one zipped batch call, and then reads the result from the cache. Subclasses reset cached data
 * through the invalidate methods after calls that change server state. Errors go to
 * WrapAndProcess, which rethrows or reports them depending on handleExceptions, and the object
 * owns and disposes the server handler.
 */
using System;
using System.Collections.Generic;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

using RentaZo.Security;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Termbase export handler via Remoting.
    /// </summary>
    public class OldRemoteTBExportHandler : ITBExportHandler
    {
        #region Remoting connection control

        /// <summary>
        /// Used by the public constructor: 1000 positions on each side of a request are considered,
        /// and the cache is sized to three times that, 3000 items.
        /// </summary>
        private const int DEFAULT_PREDICT_SIZE = 1000;

        private ITBExportHandler serverHandler;

        /// <summary>
        /// When false, WrapAndProcess rethrows; when true, errors are reported and callers return
        /// fallback values.
        /// </summary>
        protected bool handleExceptions;

        /// <summary>
        /// Initializes a RemoteTBExportHandler. Note: We take serverHandler and we take care of its disposal.
        /// </summary>
        public OldRemoteTBExportHandler(string remoteUrl, ITBExportHandler serverHandler)
        {
            this.remoteUrl = remoteUrl;
            // Custom prefix support is reported only when the server at remoteUrl has at least the
            // version given here.
            this.supportsCPM = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 5, 1), remoteUrl);

            this.predictSize = DEFAULT_PREDICT_SIZE;
            this.serverHandler = serverHandler;
            this.handleExceptions = false;
            this.returnImages = false;

            int cacheSize = (this.predictSize * 3);
            this.entryCache = new LRUCache<int, ItemDescriptor>(cacheSize);
            // Starts with empty caches; the count and TBInfo are loaded from the server on first
            // use.
            this.invalidateAllCaches();
            this.invalidateGlobalInfo();

            // Registers the server object with the sponsor; dispose unregisters it.
            LocalDirectEditHandlerBase.RegisterAtSponsor((MarshalByRefObject)serverHandler);
        }

        /// <summary>
        /// Creates a RemoteTBExportHandler with nonstandard predictSize and maximumCacheSize.
        /// Used (among others) by the OldRemoteTBDirectEditHandler derived class.
        /// Note that we take the responsibility of disposing the serverHandler.
        /// </summary>
        protected OldRemoteTBExportHandler(string remoteUrl, ITBExportHandler serverHandler, bool handleExceptions,
                int predictSize, int maxCacheSize)
        {
            // Unlike the public constructor, this one does not register the server object with the
            // sponsor, leaves returnImages at its default and uses the given cache size directly
            // instead of a multiple of predictSize.
            this.remoteUrl = remoteUrl;
            this.supportsCPM = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 5, 1), remoteUrl);

            this.serverHandler = serverHandler;
            this.predictSize = predictSize;
            this.handleExceptions = handleExceptions;

            this.entryCache = new LRUCache<int, ItemDescriptor>(maxCacheSize);

            this.invalidateAllCaches();
            this.invalidateGlobalInfo();
        }

        #endregion

        #region Remote cache control stuff

        /// <summary>
        /// -1 means the count is not cached, so ItemCount asks the server.
        /// </summary>
        private int itemCountCached = -1;

        protected void invalidateAllCaches()
        {
            this.entryCache.Clear();
            this.itemCountCached = -1;
        }

        protected void invalidateGlobalInfo()
        {
            this.globalInfoCached = null;
        }

        /// <summary>
        /// Drops one position only; the cached count and all other lines are kept.
        /// </summary>
        protected void invalidateCacheLine(int itemPos)
        {
            this.entryCache.Remove(itemPos);
        }

        protected void invalidateItemCount()
        {
            this.itemCountCached = -1;
        }

        /// <summary>
        /// Pulls some items into the cache so that item itemPos has a chance
        /// to stay in the cache for a while.
        /// </summary>
        /// <param name="itemPos"></param>
        /// <remarks>That is, we pull cache vicinity dependently, based on the concrete position of item itemPos.</remarks>
        protected void retrieveItemVicinity(int itemPos)
        {
            if (entryCache.ContainsKey(itemPos))
                return;

            // Special case for the most common request: forward strolling or backward strolling.
            if (entryCache.ContainsKey(itemPos - 1) && entryCache.ContainsKey(itemPos + 1))
            {
                entryCache[itemPos] = serverHandler.GetItem(itemPos);
                return;
            }

            // The window covers predictSize positions before the request and predictSize-1 after
            // it, clipped to [0, ItemCount). With predictSize 100 and itemPos 500 in a 10000-item
            // termbase, positions 400 to 599 are examined.
            int from = itemPos - predictSize;
            int to = itemPos + predictSize;

            if (from < 0)
                from = 0;
            if (to > this.ItemCount)
                to = this.ItemCount;

            // Cached positions in the window are promoted so the batch load below does not evict
            // them first; uncached ones are collected in ascending order.
            List<int> missing = new List<int>();
            for (int i = from; i < to; i++)
            {
                if (!entryCache.ContainsKey(i))
                    missing.Add(i);
                else
                    entryCache.Promote(i);
            }

            // The window is narrowed to run from the first to the last missing position, so a
            // range request does not reload cached items at its edges.
            if (missing.Count > 0 && missing[0] > from)
                from = missing[0];
            if (missing.Count > 0 && missing[missing.Count - 1] < to - 1)
                to = missing[missing.Count - 1] + 1;

            // A contiguous range is requested when more than 90% of the narrowed span is missing,
            // otherwise only the missing positions. Example: missing 450 to 599 gives a span of
            // 150 and 1500 > 1350, so a range is loaded; 100 missing spread over a span of 200
            // gives 1000 > 1800, which is false, so a list is sent.
            if ((missing.Count * 10) > (to - from) * 9)
                getItemRange(from, to - from);
            else
                getItems(missing.ToArray());
        }

        /// <summary>
        /// Loads the vicinity first so the entry at itemPos can be read from the cache; its image
        /// is then loaded synchronously when ReturnImages is set and the image is neither loaded
        /// nor marked missing.
        /// </summary>
        protected virtual void retrieveItem(int itemPos)
        {
            retrieveItemVicinity(itemPos);
            TBEntry entry = entryCache[itemPos].Entry;
            if (this.returnImages && entry.Image != null && !entry.Image.IsLoaded && !entry.Image.IsMissing)
            {
                entry.Image.LoadResource((TBImage)(serverHandler.GetSatelliteResource(entry.Image.ID)));
            }
        }

        /// <summary>
        /// A pair whose position is already cached replaces the cached descriptor.
        /// </summary>
        private void addEntriesToCache(KeyValuePair<int, ItemDescriptor>[] entries)
        {
            foreach (var pair in entries)
            {
                this.entryCache[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Both private loaders unzip the server response and store every returned pair in the
        /// cache, unlike the public GetItemRange and GetItems, which only return the result.
        /// </summary>
        private KeyValuePair<int, ItemDescriptor>[] getItemRange(int startItemPos, int count)
        {
            var result = TBAccessor.UnzipEntryList(serverHandler.GetItemRangeZipped(startItemPos, count));
            this.addEntriesToCache(result);
            return result;
        }

        private KeyValuePair<int, ItemDescriptor>[] getItems(int[] itemPos)
        {
            var result = TBAccessor.UnzipEntryList(serverHandler.GetItemsZipped(itemPos));
            this.addEntriesToCache(result);
            return result;
        }

        #endregion

        #region Stuff for subclasses

        /// <summary>
        /// With handleExceptions off, the exception is rethrown and the caller's fallback return is
        /// never reached. With it on, the exception is wrapped with the URL and termbase name and
        /// passed to the application exception handler with a generic message; reading Info here
        /// asks the server when TBInfo is not cached.
        /// </summary>
        protected virtual void WrapAndProcess(Exception e)
        {
            if (!handleExceptions)
            {
                throw e;
            }
            else
            {
                var ee = new TBIdentifiedException(this.remoteUrl, this.Info.Name, e.Message, e);
                string opFailedGenericMessage = RentaZoResourceManager.Instance.GetString("Common.OperationFailed");
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ee, opFailedGenericMessage, true);
            }
        }
        #endregion
        #region TBExportHandler Members

        /// <summary>
        /// The server is asked only while the cached value is -1.
        /// </summary>
        public int ItemCount
        {
            get
            {
                if (itemCountCached == -1)
                    return itemCountCached = serverHandler.ItemCount;
                else
                    return itemCountCached;
            }
        }

        /// <summary>
        /// Returns the cached descriptor after retrieveItem; on a handled failure it returns a new
        /// empty ItemDescriptor, whose default values the GetItemEntry, GetItemNeedsModeration and
        /// GetItemChangeLog shortcuts then return.
        /// </summary>
        public ItemDescriptor GetItem(int itemPos)
        {
            try
            {
                this.retrieveItem(itemPos);
                return entryCache[itemPos];
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return new ItemDescriptor();
            }
        }

        public TBEntry GetItemEntry(int itemPos)
        {
            return this.GetItem(itemPos).Entry;
        }

        public bool GetItemNeedsModeration(int itemPos)
        {
            return this.GetItem(itemPos).NeedsModeration;
        }

        public TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos)
        {
            return this.GetItem(itemPos).ChangeLog;
        }

        public ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            try
            {
                return serverHandler.GetSatelliteResource(guid);
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return null;
            }
        }

        public Dictionary<string, int> MaximumTermCounts
        {
            get
            {
                try
                {
                    return serverHandler.MaximumTermCounts;
                }
                catch (Exception exc)
                {
                    WrapAndProcess(exc);
                    return new Dictionary<string, int>();
                }
            }
        }

        /// <summary>
        /// Cached until invalidateGlobalInfo; a null result from the server is fetched again on the
        /// next read.
        /// </summary>
        public TBInfo Info
        {
            get
            {
                if (globalInfoCached == null)
                    return globalInfoCached = serverHandler.Info;
                else
                    return globalInfoCached;
            }
        }

        // the batch stuff (unzipping on client side)
        public KeyValuePair<int, ItemDescriptor>[] GetItemRange(int startItemPos, int count)
        {
            // Bypasses the cache: results are not stored, and on a handled failure an empty array
            // is returned; GetItems works the same way.
            try
            {
                return TBAccessor.UnzipEntryList(serverHandler.GetItemRangeZipped(startItemPos, count));
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }

        public KeyValuePair<int, ItemDescriptor>[] GetItems(int[] itemPos)
        {
            try
            {
                return TBAccessor.UnzipEntryList(serverHandler.GetItemsZipped(itemPos));
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }

        // the batch stuff (that returns zipped result for performance)
        public byte[] GetItemRangeZipped(int startItemPos, int count)
        {
            // No error handling here: exceptions from the server propagate to the caller, and the
            // zipped bytes are not unpacked or cached.
            return serverHandler.GetItemRangeZipped(startItemPos, count);
        }

        public byte[] GetItemsZipped(int[] itemPos)
        {
            return serverHandler.GetItemsZipped(itemPos);
        }

        protected bool returnImages;
        public bool ReturnImages
        {
            get { return returnImages; }
            set { returnImages = value; }
        }

        protected bool supportsCPM;
        public bool SupportsCustomPrefix { get { return supportsCPM; } }

        /// <summary>
        /// The caches are cleared only when the server call succeeds.
        /// </summary>
        public virtual void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            serverHandler.ChangeFilterSort(sortDimension, sortOrder, filter);
            this.invalidateAllCaches();
        }

        #endregion

        #region TBConnector Members

        /// <summary>
        /// Throws unless a subclass overrides it, as OldRemoteTBDirectEditHandler does.
        /// </summary>
        public virtual string UserName { get { throw new NotSupportedException(); } }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.dispose(true);
        }

        protected bool disposed = false;

        /// <summary>
        /// The URL of the remote termbase handler.
        /// </summary>
        protected string remoteUrl;

        /// <summary>
        /// The server handler is disposed and unregistered only on the explicit Dispose path; the
        /// finalizer path just marks the object disposed, and a second call returns early.
        /// </summary>
        protected virtual void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing RemoteTBExportHandler.");
            if (this.disposed)
                return;

            if (disposing)
            {
                // dispose managed
                serverHandler.Dispose();
                LocalDirectEditHandlerBase.UnregisterAtSponsor((MarshalByRefObject)serverHandler);

                // tell the GC we are done
                GC.SuppressFinalize(this);
            }
            this.disposed = true;
        }

        ~OldRemoteTBExportHandler() { this.dispose(false); Log.WriteVerbose("RemoteTBExportHandler finalized."); }

        #endregion

        #region All about caching

        /// <summary>
        /// 'Predict' is the intelligent pre-loading of data into the cache.
        /// </summary>
        private int predictSize;
        public int PredictSize
        {
            get { return predictSize; }
            // Keeps the cache maximum at least 2.5 times the predict size, so the window of about
            // twice predictSize fits. Example: with a maximum of 500, setting 400 gives 1000 <
            // 2000 and the maximum becomes 1000; setting 150 gives 1000 < 750, which is false, so
            // the maximum stays.
            set
            {
                predictSize = value;
                if (this.entryCache.MaximumSize * 2 < (this.predictSize * 5))
                    this.entryCache.MaximumSize = this.predictSize * 5 / 2;
            }
        }

        public int CacheMaximumSize
        {
            get { return this.entryCache.MaximumSize; }
            set { this.entryCache.MaximumSize = value; }
        }

        /// <summary>
        /// Returns the referenced server handler.
        /// </summary>
        public RentaZo.Termbase.Common.ITBExportHandler ServerHandler
        {
            get { return serverHandler; }
        }

        /// <summary>
        /// Returns the URL for the remote manager (on the server)
        /// </summary>
        public string RemoteURL
        {
            get { return this.remoteUrl; }
        }

        /// <summary>
        /// This is the cache. This is the core datastructure of a remote handler.
        /// </summary>
        protected LRUCache<int, ItemDescriptor> entryCache;

        protected TBInfo globalInfoCached;

        public bool IsItemCached(int itemPos)
        {
            return entryCache.ContainsKey(itemPos);
        }

        /// <summary>
        /// Promotes the positions already cached and loads the rest with one list call, which is
        /// made even when nothing is missing.
        /// </summary>
        public void CacheItems(int[] itemPos)
        {
            List<int> missing = new List<int>();
            foreach (int ipos in itemPos)
            {
                if (!entryCache.ContainsKey(ipos))
                    missing.Add(ipos);
                else
                    entryCache.Promote(ipos);
            }
            this.getItems(missing.ToArray());
        }

        #endregion
    }
}
