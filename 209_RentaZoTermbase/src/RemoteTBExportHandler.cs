using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Pages termbase entries from a server export session, fetching batches around the requested
    /// position and holding them in an LRU cache keyed by position.
    /// </summary>
    public class RemoteTBExportHandler : ITBExportHandler
    {
#region Constants
        private const int DEFAULT_PREDICT_SIZE = 1000;
#endregion

#region Instance data
        #region Items assigned by the constructor
        protected readonly bool handleExceptions;
        // The amount of data that is fetched for possible later use with each fetch command
        private readonly int predictSize;

        // The termbase GUID. There can be more than 1 termbases on the server to
        // which we can connect.
        protected readonly Guid tbGuid;

        // Proxy object to communicate with the server
        protected readonly IServerTermbaseExportManager serverTBExportManager;

        // URL of the server, mainly for error reporting purposes
        protected readonly string serverUrl;
        #endregion

        protected bool returnImages;

        // Cache for io intensive operations. The cache can contain preloaded
        // data in addition to the requested one.
        // ''Preloaded data'' means data that is sent from the server and the
        // client gets it, but it doesn't really needed, only later.
        protected readonly LRUCache<int, ItemDescriptor>
            entryCache;

        // The ID of the termbase on the server
        protected Guid sessionIdOnServer;

        // Value indicating whether this object has been already disposed.
        protected bool disposed;

        // Cached number of termbase entries
        private int itemCountCached = -1;
        protected TBInfo globalInfoCached;

#endregion

#region Constructors
        public RemoteTBExportHandler( string remoteUrl
            , Guid tbGuid
            , IServerTermbaseExportManager serverTBExportManager )
        {
            this.serverUrl = remoteUrl;
            this.tbGuid = tbGuid;
            this.serverTBExportManager = serverTBExportManager;
            this.predictSize = DEFAULT_PREDICT_SIZE;
            handleExceptions = false;
            returnImages = false;

            // With the default predict size of 1000 the cache holds 3000 entries, room for about
            // one full 2001-entry window plus neighbours.
            const int QUERY_COUNT = DEFAULT_PREDICT_SIZE * 3;    // HARDCODED
            const int MAX_CACHESIZE = QUERY_COUNT;               // HARDCODED
            entryCache = new LRUCache<int, ItemDescriptor>( MAX_CACHESIZE );
            // A new handler starts with an empty cache, an unknown item count and no info loaded.
            invalidateAllCaches();
            invalidateGlobalInfo();

            // The public constructor opens the server session itself; the protected one leaves it
            // to the subclass, which must call InitSession before any fetch.
            sessionIdOnServer = serverTBExportManager.BeginExport( tbGuid );
        }

        /// <summary>
        /// This constructor should be used only by the two descendant classes
        /// </summary>
        /// <param name="remoteUrl"></param>
        /// <param name="tbGuid"></param>
        /// <param name="serverTBExportManager"></param>
        /// <param name="handleExceptions"></param>
        /// <param name="predictSize"></param>
        /// <param name="maxCacheSize"></param>
        protected RemoteTBExportHandler( string remoteUrl, Guid tbGuid
                , IServerTermbaseExportManager serverTBExportManager
                , bool handleExceptions, int predictSize, int maxCacheSize )
        {
            this.serverUrl = remoteUrl;
            this.tbGuid = tbGuid;
            this.serverTBExportManager = serverTBExportManager;
            this.predictSize = predictSize;
            this.handleExceptions = handleExceptions;
            this.entryCache = new LRUCache<int, ItemDescriptor>( maxCacheSize );
            invalidateAllCaches();
            invalidateGlobalInfo();
        }
#endregion

#region Dispose
        public void Dispose()
        {
            dispose( true );
        }

        protected virtual void dispose( bool disposing )
        {
            Log.WriteVerbose( "Disposing RemoteTBExportHandler." );

            // Repeated Dispose calls return here, so EndExport is sent at most once per handler.
            if ( disposed )
                return;

            // mark the object as disposed, so we don't attempt repetitive dispose
            disposed = true;

            if ( disposing )
            {
                // free the session held on the server
                EndSessionOnServer();

                // call the System.GC.SuppressFinalize method to prevent finalization
                // code for this instance from being executed
                System.GC.SuppressFinalize( this );
            }
        }

        protected virtual void EndSessionOnServer()
        {
            serverTBExportManager.EndExport( sessionIdOnServer );
        }
#endregion

#region Initialization
        /// <summary>
        /// Subclasses that use the protected constructor supply the session id here, since that
        /// constructor never calls BeginExport.
        /// </summary>
        protected void InitSession( Guid sessionIdOnServer )
        {
            this.sessionIdOnServer = sessionIdOnServer;
        }
#endregion

#region Private methods for cache and preloaded data handling
        protected void invalidateAllCaches()
        {
            entryCache.Clear();
            // -1 means "unknown"; the next ItemCount read asks the server again.
            itemCountCached = -1;
        }

        protected void invalidateGlobalInfo()
        {
            globalInfoCached = null;
        }

        protected void invalidateCacheLine( int itemPos )
        {
            entryCache.Remove( itemPos );
        }

        protected void invalidateItemCount()
        {
            itemCountCached = -1;
        }

        /// <summary>
        /// Fills the cache so that itemPos is present, preferring one large range request over many
        /// small ones.
        /// </summary>
        protected void retrieveItemVicinity( int itemPos )
        {
            // If we already have the wanted item no need to do anything.
            if ( entryCache.ContainsKey( itemPos ) )
                return;

            // We potentially have neighbours, try to retrieve it from the cache.
            if ( entryCache.ContainsKey( itemPos - 1 ) && entryCache.ContainsKey( itemPos + 1 ) )
            {
                entryCache[itemPos] = serverTBExportManager.ExportGetItem( sessionIdOnServer, itemPos );
                return;
            }

            // If we'd like to retrieve a range of data.

            // Extend the given range in a way that we'd like to retrieve 
            int startExtendedItemPos = itemPos - predictSize;
            // Example: itemPos 50 with predictSize 1000 gives the window 0..1050 after clamping
            // the start, and then the end is clamped to ItemCount.
            int endExtendedItemPos = itemPos + predictSize;

            // If the first wanted item is earlier than the beginning we probably get no as many data than it was planned
            // and we've used all of our resources, so we'll set a new end of range to the given extension
            if ( startExtendedItemPos < 0 )
                startExtendedItemPos = 0;

            // The same: if we extended too much, truncate it
            if ( endExtendedItemPos > ItemCount )
                endExtendedItemPos = ItemCount;

            // Throw out all the positions from the extended range that we already have in our caches.
            List<int> missingPositions = new List<int>();
            // The end bound is exclusive, so the window covers positions start through end-1.
            for ( int i = startExtendedItemPos; i < endExtendedItemPos; ++i )
            {
                if ( !entryCache.ContainsKey( i ) )
                    missingPositions.Add( i );
                else
                {
                    // because apparently we are using it
                    entryCache.Promote( i );
                }
            }

            // Set the beggining of the range so the first given element will be at the beggining, even after
            // we throwed out some other elements. (If we throwed any at all)
            if ( missingPositions.Count > 0 && missingPositions[0] > startExtendedItemPos )
                startExtendedItemPos = missingPositions[0];

            // The same for the end, except we have to truncate the data from the end ( and not from the beggining)
            if ( missingPositions.Count > 0 && missingPositions[missingPositions.Count - 1] < endExtendedItemPos - 1 )
                endExtendedItemPos = missingPositions[missingPositions.Count - 1] + 1;

            // If 90% of the missing elements are in the given extension range we will retrieve it all, because it means
            // one maximized continuous request, else will will retrieve the missing elements and if we need a few more
            // elements the next time, we invalidate the server cache will send a new request
            if ( 10 * missingPositions.Count > 9 * (endExtendedItemPos - startExtendedItemPos) )
                getItemRange( startExtendedItemPos, endExtendedItemPos - startExtendedItemPos );
            else
                getItems( missingPositions.ToArray() );
        }

        /// <summary>
        /// Makes sure the specified item is in the cache, retrieving it and
        /// its vicinity from the server if needed.
        /// </summary>
        /// <param name="itemPos"></param>
        protected virtual void retrieveItem( int itemPos )
        {
            retrieveItemVicinity( itemPos );
            // Throws if the requested position is still not cached after the fetch, for instance
            // when it lies outside 0..ItemCount-1.
            var item = entryCache[itemPos].Entry;
            // Images are loaded lazily and only when ReturnImages is set; items already loaded or
            // marked missing are skipped.
            if ( returnImages && entryCache[itemPos].Entry.Image != null
                && !entryCache[itemPos].Entry.Image.IsLoaded
                && !entryCache[itemPos].Entry.Image.IsMissing )
            {
                // Goes through the public wrapper, so a failure is handled by WrapAndProcess and
                // not thrown from here.
                entryCache[itemPos].Entry.Image.LoadResource(
                    GetSatelliteResource( item.Image.ID ) );
            }
        }

        protected ITBSatelliteResource getSatelliteResource( Guid guid )
        {
            return serverTBExportManager.ExportGetSatelliteResource( sessionIdOnServer, guid );
        }

        private void addEntriesToCache( KeyValuePair<int, ItemDescriptor>[] entries )
        {
            foreach ( KeyValuePair<int, ItemDescriptor> pair in entries )
            {
                // Positions returned by the server overwrite any cached value at the same key.
                entryCache[pair.Key] = pair.Value;
            }
        }

        private KeyValuePair<int, ItemDescriptor>[] getItemRange( int startItemPos, int count )
        {
            // The server version decides which serialization format UnzipEntryList expects for the
            // zipped reply.
            bool oldClientConnected = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.EliminateBinaryFormatterPart11_4, serverUrl );
            var list = TBAccessor.UnzipEntryList( serverTBExportManager.ExportGetItemRangeZipped( sessionIdOnServer, startItemPos, count ), oldClientConnected );
            addEntriesToCache( list );
            return list;
        }

        private KeyValuePair<int, ItemDescriptor>[] getItems( int[] itemPos )
        {
            bool oldClientConnected = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.EliminateBinaryFormatterPart11_4, serverUrl );
            var list = TBAccessor.UnzipEntryList( serverTBExportManager.ExportGetItemsZipped( sessionIdOnServer, itemPos ), oldClientConnected );
            addEntriesToCache( list );
            return list;
        }
#endregion

#region Error handling
        /// <summary>
        /// Without handleExceptions the exception is rethrown; otherwise it is wrapped with the
        /// server URL and termbase name and reported, and the caller returns an empty fallback
        /// value.
        /// </summary>
        protected virtual void WrapAndProcess( Exception e )
        {
            if ( !handleExceptions )
                throw e;

            // Reading Info here may itself make a server call while an error is being reported.
            Exception exception = new TBIdentifiedException( serverUrl, Info.Name, e.Message, e );
            string operation = RentaZoResourceManager.Instance.GetString( "Common.OperationFailed" );
            ExceptionHandler.Instance.ProcessException( exception, operation, true );
        }
#endregion

#region Public properties
        public int ItemCount
        {
            get
            {
                // Counting is requested from the server only once until invalidateAllCaches or
                // invalidateItemCount resets the value.
                if ( itemCountCached == -1 )
                    return itemCountCached = serverTBExportManager.ExportGetItemCount( sessionIdOnServer );

                return itemCountCached;
            }
        }
#endregion

#region ITBrowser Members
        public ItemDescriptor GetItem( int itemPos )
        {
            try
            {
                retrieveItem( itemPos );
                return entryCache[itemPos];
            }
            catch ( Exception e )
            {
                WrapAndProcess( e );
                // On a reported error the caller receives an empty descriptor instead of an
                // exception, so Entry may be null.
                return new ItemDescriptor();
            }
        }

        public TBEntry GetItemEntry( int itemPos )
        {
            return GetItem( itemPos ).Entry;
        }

        public bool GetItemNeedsModeration( int itemPos )
        {
            return GetItem( itemPos ).NeedsModeration;
        }

        public TBEntryAtomicModificationEx[] GetItemChangeLog( int itemPos )
        {
            return GetItem( itemPos ).ChangeLog;
        }

        public ITBSatelliteResource GetSatelliteResource( Guid guid )
        {
            try
            {
                return getSatelliteResource( guid );
            }
            catch ( Exception e )
            {
                WrapAndProcess( e );
                return null;
            }
        }

        public Dictionary<string, int> MaximumTermCounts
        {
            get
            {
                try
                {
                    return serverTBExportManager.ExportGetMaximumTermCounts( sessionIdOnServer );
                }
                catch ( Exception e )
                {
                    WrapAndProcess( e );
                    return new Dictionary<string, int>();
                }
            }
        }

        public TBInfo Info
        {
            get
            {
                // The info is parsed from the server's byte buffer once and cached until
                // invalidateGlobalInfo is called.
                if ( globalInfoCached == null )
                {
                    ByteBuffer buffer = new ByteBuffer( serverTBExportManager.ExportGetInfo( sessionIdOnServer ) );
                    return globalInfoCached = new TBInfo( new TBGlobalInfo( buffer ) );
                }

                return globalInfoCached;
            }
        }

        /// <summary>
        /// Unlike the private getItemRange, this public form does not fill the cache.
        /// </summary>
        public KeyValuePair<int, ItemDescriptor>[] GetItemRange( int startItemPos, int count )
        {
            try
            {
                bool oldClientConnected = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.EliminateBinaryFormatterPart11_4, serverUrl );
                return TBAccessor.UnzipEntryList( serverTBExportManager.ExportGetItemRangeZipped( sessionIdOnServer, startItemPos, count ), oldClientConnected );
            }
            catch ( Exception e )
            {
                WrapAndProcess( e );
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }

        public KeyValuePair<int, ItemDescriptor>[] GetItems( int[] itemPos )
        {
            try
            {
                bool oldClientConnected = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.EliminateBinaryFormatterPart11_4, serverUrl );
                return TBAccessor.UnzipEntryList( serverTBExportManager.ExportGetItemsZipped( sessionIdOnServer, itemPos ), oldClientConnected );
            }
            catch ( Exception e )
            {
                WrapAndProcess( e );
                return new KeyValuePair<int, ItemDescriptor>[0];
            }
        }

        /// <summary>
        /// Returns the raw zipped reply with no error handling and no caching.
        /// </summary>
        public byte[] GetItemRangeZipped( int startItemPos, int count )
        {
            return serverTBExportManager.ExportGetItemRangeZipped( sessionIdOnServer, startItemPos, count );
        }

        public byte[] GetItemsZipped( int[] itemPos )
        {
            return serverTBExportManager.ExportGetItemsZipped( sessionIdOnServer, itemPos );
        }

        public bool ReturnImages
        {
            get { return returnImages; }
            set { returnImages = value; }
        }

        /// <summary>
        /// Server-side sort and filter changes shift positions, so cached entries and the count are
        /// dropped.
        /// </summary>
        public virtual void ChangeFilterSort( TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter )
        {
            serverTBExportManager.ExportChangeFilterSort( sessionIdOnServer, sortDimension, sortOrder, filter );
            invalidateAllCaches();
        }

        public virtual string UserName
        {
            // This handler has no user name to report; reading the property always throws.
            get { throw new NotSupportedException(); }
        }
#endregion
    }
}
