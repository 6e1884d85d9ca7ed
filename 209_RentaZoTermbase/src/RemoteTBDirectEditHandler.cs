/*
 * Client-side handler for editing a termbase stored on a server through a direct-edit session. The
 * constructor opens the session, stores its id and the server's initial sort settings, and keeps
 * the session sponsored until dispose ends the sponsorship. Entries are held in a position-keyed
 * LRU cache. Reference images are either loaded inline while an entry is retrieved or requested
 * from an async loader, whose callback fills in the image and raises ItemUpdated for that
 * position. When the cache evicts an entry, its image request is withdrawn.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Termbase.Common;
using Bridarix.Utils;
using RentaZo.Security;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Termbase direct edit handle that is used from a remote TB.
    /// </summary>
    public partial class RemoteTBDirectEditHandler : RemoteTBExportHandler, ITBDirectEditHandler
    {
        // Settings for buffering
        private const int DEFAULT_PREDICT_SIZE = 100;
        /// <summary>
        /// Both buffering sizes are passed unchanged to the base constructor.
        /// </summary>
        private const int DEFAULT_CACHE_SIZE = 500;

        /// <summary>
        /// Off by default, so retrieveItem loads images synchronously until AsyncResources is set.
        /// The loader callback also checks this flag, so images that arrive after async loading is
        /// switched off are dropped.
        /// </summary>
        private bool asyncResources = false; //indicator of async ref img loading (generic setting)
        private bool isReviewable;
        /// <summary>
        /// async helper class for ref images 
        /// </summary>
        private AsyncResourceLoader asyncLoader;
        /// <summary>
        /// The same object is passed to the base constructor; it is kept here under the direct-edit
        /// interface for the DE* calls.
        /// </summary>
        private IServerTermbaseDirectEditManager serverTBEditManager;

        private TBSortDimension sortDimension;
        private TBSortOrder sortOrder;

        private string sourceLangCode;
        private string targetLangCode;
        /// <summary>
        /// Item position of the last Find* result, or -1 when the last search returned nothing;
        /// ReplaceCurrent invalidates this line.
        /// </summary>
        private int searchCursorPositon = -1;
        private readonly string userName;

        #region Constructor

        /// <summary>
        /// Opens termbase for direct edit.
        /// </summary>
        /// <param name="urlOfServer">URL of termbase server.</param>
        /// <param name="tbGuid">termbase GUID on server.</param>
        /// <param name="serverTBEditManager">Server termbase edit manager.</param>
        /// <param name="handleExceptions">Whether to handle exceptions thrown by server object.</param>
        public RemoteTBDirectEditHandler(string urlOfServer, Guid tbGuid,
            IServerTermbaseDirectEditManager serverTBEditManager, bool handleExceptions) : base(urlOfServer, tbGuid, serverTBEditManager, handleExceptions, DEFAULT_PREDICT_SIZE, DEFAULT_CACHE_SIZE)
        {
            this.serverTBEditManager = serverTBEditManager;

            // The session id comes from this call, so it must run before InitSession and before
            // sponsoring starts.
            BeginDirectEditResult sessionData = serverTBEditManager.BeginDirectEdit(tbGuid);
            InitSession(sessionData.EditSessionId);
            this.isReviewable = sessionData.IsReviewable;
            this.userName = ClientSessionManager.Instance.GetActiveLoginName(urlOfServer);

            this.sortDimension = sessionData.InitialSortDimension;
            this.sortOrder = sessionData.InitialSortOrder;

            asyncLoader = new AsyncResourceLoader(this);

            // Wired only after asyncLoader exists, because eviction calls into the loader.
            entryCache.ElementRemoved += new LRUCache<int, ItemDescriptor>.ElementRemovedHandler(entryCache_ElementRemoved);
            asyncLoader.ResourceLoaded += new AsyncResourceLoader.ResourceLoadedHandler(asyncLoader_ResourceLoaded);

            // Sponsorship is keyed by the new session id and ends in the finally block of dispose.
            HrManagedResourceSponsor.Instance.BeginSponsorResource(urlOfServer, sessionData.EditSessionId);
        }

        #endregion Constructor

        #region Disposing

        protected override void dispose(bool disposing)
        {
            Log.WriteVerbose("Disposing Remote TB direct edit handler.");
            // A repeated dispose returns here after logging, so the finally block below runs only
            // once.
            if (disposed)
                return;
            try
            {
                // The loader is disposed only on an explicit Dispose, not on the finalizer path.
                if (disposing)
                {
                    asyncLoader.Dispose();
                    GC.SuppressFinalize(this);
                }
                Log.WriteVerbose("Disposed Remote TB direct edit handler.");
            }
            finally
            {
                // Make sure the sponsor attachment to the server TB will be stopped, so it can "unload" the termbase.
                HrManagedResourceSponsor.Instance.EndSponsorResource(sessionIdOnServer);
                // Runs even if disposing the loader throws, so the base always gets to release its
                // state.
                base.dispose(disposing);
            }
        }

        /// <summary>
        /// BeginImport also calls this directly to end the edit session before it switches to
        /// import.
        /// </summary>
        protected override void EndSessionOnServer()
        {
            serverTBEditManager.EndDirectEdit(sessionIdOnServer);
        }

        #endregion Disposing

        /// <summary>
        /// The vicinity is fetched first so that entryCache[itemPos] is present. The image check
        /// and the load happen while the loader's SynchRoot is held.
        /// </summary>
        protected override void retrieveItem(int itemPos)
        {
            retrieveItemVicinity(itemPos);
            lock (asyncLoader.SynchRoot)
            {
                TBEntry entry = entryCache[itemPos].Entry;

                if (returnImages && entry.Image != null
                    && !entry.Image.IsLoaded && !entry.Image.IsMissing)
                {
                    // An async request is tagged with itemPos so the callback can find the cache
                    // line. Otherwise the image is fetched and loaded before this method returns.
                    if (asyncResources)
                        asyncLoader.RequestResource(entry.Image.ID, itemPos);
                    else
                        entry.Image.LoadResource(getSatelliteResource(entry.Image.ID));
                }
            }
        }

        /// <summary>
        /// Hides the base event; only asyncLoader_ResourceLoaded raises it.
        /// </summary>
        new public event ItemUpdatedHandler ItemUpdated;

        #region Asynchronous reference image loading

        /// <summary>
        /// Loaded data is applied only if the position is still cached and still holds an image
        /// with the same Guid. For example, if position 5 was evicted, or was refilled with another
        /// entry while loading, the data is ignored.
        /// </summary>
        private void asyncLoader_ResourceLoaded(AsyncResourceLoader.ResourceLoadedEventArgs args)
        {
            if (!asyncResources)
                return;
            ItemDescriptor descr;
            int itmPos = (int)args.Tag;
            if (
                entryCache.TryGetValue(itmPos, out descr)
                && descr.Entry != null
                && descr.Entry.Image != null
                && descr.Entry.Image.ID == args.Guid
                )
            {
                descr.Entry.Image.LoadResource(args.Data);
                // Copying the handler to a local keeps an unsubscribe between the null check and
                // the call from causing a null call.
                ItemUpdatedHandler handler = ItemUpdated;
                if (handler != null)
                    handler(new ItemUpdatedEventArgs(itmPos, descr));
            }
        }

        /// <summary>
        /// The image request of an evicted entry is withdrawn, so the loader does not fetch for a
        /// row that is no longer cached.
        /// </summary>
        private void entryCache_ElementRemoved(KeyValuePair<int, ItemDescriptor> element)
        {
            if (element.Value.Entry != null && element.Value.Entry.Image != null)
            {
                asyncLoader.UnrequestResource(element.Value.Entry.Image.ID);
            }
        }

        #endregion Asynchronous reference image loading
    }
}
