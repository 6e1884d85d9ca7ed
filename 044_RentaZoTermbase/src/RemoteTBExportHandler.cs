using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using Bridarix.Utils;
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
using System;
using System.Collections.Generic;

using System.Text;

using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using RentaZo.Common.Application;
using RentaZo.Common;

using RentaZo.Common.ResFx;
using RentaZo.Security;

using RentaZo.Termbase.Common;
using RentaZo.Activator.Common;

namespace RentaZo.Termbase.Legacy
{
    /// <summary>
    /// A RemoteTBExportHandler is an export handler, using a server
    /// to handle the actual entry access. This implementation of ITBExportHandler
    /// caches some entries and guesses client patterns to minimize the
    /// number of remote calls.
    /// </summary>
    public class RemoteTBExportHandler : ITBExportHandler, IDisposable
    {
        private const int DEFAULT_PREDICT_SIZE = 1000;

        /// <summary>
        /// The real handler we use to get data from.
        /// </summary>
        private ITBExportHandler serverHandler;

        /// <summary>
        /// True if TBExportExceptions have to
        /// be handled by this handler or if should they
        /// be passed to the caller.
        /// </summary>
        protected bool handleExceptions;

        /// <summary>
        /// True if items returned from this handler should include
        /// the images as well.
        /// </summary>
        protected bool returnImages;

        /// <summary>
        /// The name of the user that opened this connection.
        /// </summary>
        protected string userName;

        protected bool disposed;

        /// <summary>
        /// Entry cache.
        /// </summary>
        protected LRUCache<int, ItemDescriptor> entryCache;

        protected TBGlobalInfo globalInfoCached;

        private int itemCountCached = -1;

        /// <summary>
        /// Specifies how much items should we fetch at one.
        /// </summary>
        private int predictSize;

        /// <summary>
        /// URL of the remote host.
        /// </summary>
        protected string remoteUrl;

        protected bool supportsCPM;
        public RemoteTBExportHandler(string remoteUrl, ITBExportHandler serverHandler)
        {
            this.remoteUrl = remoteUrl;
            supportsCPM = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 5, 1), remoteUrl);
            predictSize = DEFAULT_PREDICT_SIZE;
            this.serverHandler = serverHandler;
            handleExceptions = false;
            returnImages = false;
            userName = serverHandler.UserName;

            // Cache at most three times the number of items we retrieve at once.
            int cacheSize = predictSize * 3;
            entryCache = new LRUCache<int, ItemDescriptor>( cacheSize );

            invalidateAllCaches();
            invalidateGlobalInfo();

            LocalDirectEditHandlerBase.RegisterAtSponsor( (LocalDirectEditHandlerBase)serverHandler );
        }

        protected RemoteTBExportHandler(string remoteUrl, ITBExportHandler serverHandler,
            bool handleExceptions, int predictSize, int maxCacheSize)
        {
            this.remoteUrl = remoteUrl;
            supportsCPM = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 5, 1), remoteUrl);
            this.serverHandler = serverHandler;
            this.predictSize = predictSize;
            this.handleExceptions = handleExceptions;
            userName = serverHandler.UserName;
            entryCache = new LRUCache<int, ItemDescriptor>(maxCacheSize);

            invalidateAllCaches();
            invalidateGlobalInfo();
        }

        /// <summary>
        /// Clear all cached data.
        /// </summary>
        protected void invalidateAllCaches()
        {
            entryCache.Clear();
            itemCountCached = -1;
        }

        /// <summary>
        /// Clear only global info cache.
        /// </summary>
        protected void invalidateGlobalInfo()
        {
            globalInfoCached = null;
        }

        /// <summary>
        /// Clear a cache line of the entry cache.
        /// </summary>
        /// <param name="itemPos"></param>
        protected void invalidateCacheLine(int itemPos)
        {
            entryCache.Remove(itemPos);
        }

        /// <summary>
        /// Clear the item count cache.
        /// </summary>
        protected void invalidateItemCount()
        {
            itemCountCached = -1;
        }

        /// <summary>
        /// Reads a pageful of items around the one requested.
        /// </summary>
        /// <param name="itemPos"></param>
        protected void retrieveItemVicinity(int itemPos)
        {
            if (entryCache.ContainsKey(itemPos))
                // We're done already.
                return;

            if (entryCache.ContainsKey(itemPos - 1) &&
                entryCache.ContainsKey(itemPos + 1))
            {
                // Client is iterating over entries.
                // Just get it on the next index, and don't
                // retrieve the whole vicinity. This will improve
                // performance dramatically on IMPORT.
                entryCache[itemPos] = serverHandler.GetItem(itemPos);
                return;
            }

            int minpos = itemPos - predictSize;
            int maxpos = itemPos + predictSize;
            if (minpos < 0)
                minpos = 0;
            if (maxpos > ItemCount)
                maxpos = ItemCount;

            // Update LRU cache order.
            List<int> missing = new List<int>();
            for (int i = minpos; i < maxpos; ++i)
            {
                if (!entryCache.ContainsKey(i))
                    missing.Add(i);
                else
                    entryCache.Promote(i);
            }

            // Compress min and max of missing list.
            if (missing.Count > 0 && missing[0] > minpos)
                minpos = missing[0];
            if (missing.Count > 0 && missing[missing.Count - 1] < maxpos - 1)
                maxpos = missing[missing.Count - 1] + 1;

            if (10 * missing.Count > 9 * (maxpos - minpos))
                // more than 90% missing, get the whole range
                getItemRange(minpos, maxpos - minpos);
            else
                // Only some necessary ones
                getItems(missing.ToArray());
        }

        /// <summary>
        /// Retrieve one item and satellites, if needed.
        /// </summary>
        /// <param name="itemPos"></param>
        protected virtual void retrieveItem(int itemPos)
        {
            // First retrieve item if not present.
            retrieveItemVicinity(itemPos);

            // Now get satellite if necessary.
            TBEntryEx entry = entryCache[itemPos].Entry;
            if (returnImages && entry.Image != null &&
                    !entry.Image.IsLoaded && !entry.Image.IsMissing)
            {
                entry.Image.LoadResource(
                    (TBImage)serverHandler.GetSatelliteResource(entry.Image.ID)
                    );
            }
        }

        private KeyValuePair<int, ItemDescriptor>[] UnzipEntryList(byte[] zipFile)
        {
            using (MemoryStream ms = new MemoryStream(zipFile))
            {
                ICSharpCode.SharpZipLib.Zip.ZipInputStream zip =
                    new ICSharpCode.SharpZipLib.Zip.ZipInputStream(ms);
                zip.GetNextEntry();
                BinaryFormatter formatter = new BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };
                return (KeyValuePair<int, ItemDescriptor>[])formatter.Deserialize(zip);
            }
        }

        private void addEntriesToCache(KeyValuePair<int, ItemDescriptor>[] entries)
        {
            foreach (KeyValuePair<int, ItemDescriptor> pair in entries)
            {
                entryCache[pair.Key] = pair.Value;
            }
        }

        private KeyValuePair<int, ItemDescriptor>[] getItemRange(int startItemPos, int count)
        {
            KeyValuePair<int, ItemDescriptor>[] entries =
                UnzipEntryList(
                serverHandler.GetItemRangeZipped(startItemPos, count)
                );
            addEntriesToCache(entries);
            return entries;
        }

        private KeyValuePair<int, ItemDescriptor>[] getItems(int[] itemPos)
        {
            KeyValuePair<int, ItemDescriptor>[] entries =
                UnzipEntryList(
                serverHandler.GetItemsZipped(itemPos)
                );
            addEntriesToCache(entries);
            return entries;
        }

        /// <summary>
        /// Dispatches the exception on as appropriate.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void WrapAndProcess(Exception e)
        {
            if (!handleExceptions)
                throw e;

            TBCompositException gsee = new TBCompositException(Info.Url, Info.Name, e.Message, e);
            string headerMsg = RentaZoResourceManager.Instance.GetString("Common.OperationFailed");
            ExceptionHandler.Instance.WrapAndProcess(gsee, headerMsg, true);
        }
        #region ITBExportHandler Members

        public int ItemCount
        {
            get
            {
                if (itemCountCached == -1)
                    return (itemCountCached = serverHandler.ItemCount);
                return itemCountCached;
            }
        }

        public int GetEntryPosition(int entryID)
        {
            try
            {
                return serverHandler.GetEntryPosition(entryID);
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return -1;
            }
        }

        public ItemDescriptor GetItem(int itemPos)
        {
            try
            {
                retrieveItem(itemPos);
                return entryCache[ itemPos ];
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return new ItemDescriptor();
            }
        }

        public TBEntryEx GetItemEntry(int itemPos)
        {
            return GetItem(itemPos).Entry;
        }

        public bool GetItemNeedsModeration(int itemPos)
        {
            return GetItem(itemPos).NeedsModeration;
        }

        public TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos)
        {
            return GetItem(itemPos).ChangeLog;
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

        public System.Collections.Generic.Dictionary<string, int> MaximumTermCounts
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

        public TBGlobalInfo Info
        {
            get 
            {
                if (globalInfoCached == null)
                    return (globalInfoCached = serverHandler.Info);
                return globalInfoCached;
            }
        }

        public string UserName
        {
            get { return userName; }
        }

        public KeyValuePair<int, ItemDescriptor>[] GetItemRange(
            int startItemPos, int count)
        {
            try
            {
                return UnzipEntryList(serverHandler.GetItemRangeZipped(startItemPos, count));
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
                return UnzipEntryList(serverHandler.GetItemsZipped(itemPos));
            }
            catch (Exception exc)
            {
                WrapAndProcess(exc);
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }

        public byte[] GetItemRangeZipped(int startItemPos, int count)
        {
            return serverHandler.GetItemRangeZipped(startItemPos, count);
        }

        public byte[] GetItemsZipped(int[] itemPos)
        {
            return serverHandler.GetItemsZipped(itemPos);
        }

        public bool ReturnImages
        {
            get { return returnImages; }
            set { returnImages = value; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.dispose(true);
        }

        protected virtual void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing RemoteTBExportHandler.");

            if (disposed)
                return;

            if (disposing)
            {
                ((IDisposable)this.serverHandler).Dispose(); // Safe, because it's refcounting.
                LocalDirectEditHandlerBase.UnregisterAtSponsor((LocalDirectEditHandlerBase)this.serverHandler); // Maybe not needed because we are disposing, but safe.

                System.GC.SuppressFinalize(this);
            }

            disposed = true;
        }

        ~RemoteTBExportHandler()
        {
            dispose(false);
            Log.WriteVerbose("RemoteTBExportHandler finalized.");
        }

        #endregion


        public int PredictSize
        {
            get
            {
                return predictSize;
            }
            set
            {
                predictSize = value;
                if (this.entryCache.MaximumSize * 2 < predictSize * 5)
                    this.entryCache.MaximumSize = predictSize * 5 / 2;
            }
        }

        public int CacheMaximumSize
        {
            get { return this.entryCache.MaximumSize; }
            set { this.entryCache.MaximumSize = value; }
        }

        /// <summary>
        /// Getter for the ServerHandler property.
        /// </summary>
        public ITBExportHandler ServerHandler
        {
            get { return serverHandler; }
        }

        /// <summary>
        /// Getter for the RemoteURL property.
        /// </summary>
        public string RemoteURL
        {
            get { return remoteUrl; }
        }

        #region ITBExportHandler Members


        public bool SupportsCustomPrefix
        {
            get { return supportsCPM; }
        }

        #endregion Members


        public bool IsItemCached(int itemPos)
        {
            return entryCache.ContainsKey( itemPos );
        }

        public void CacheItems(int[] itemPos)
        {
            List<int> missing = new List<int>();
            foreach(int item in itemPos)
                if (!entryCache.ContainsKey(item))
                    missing.Add(item);
                else
                    entryCache.Promote(item);
            getItems(missing.ToArray());
        }
    }
}
