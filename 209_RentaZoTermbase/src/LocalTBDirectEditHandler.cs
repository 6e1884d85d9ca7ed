using System;
using System.Collections.Generic;
using System.Text;
using Bridarix.Utils.Application;
using Bridarix.Utils;
//using Bridarix.Utils.Exceptions; (namespace in no part)
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
//using RentaZo.CommonControls.ControlResources; (namespace in no part)
using RentaZo.Common.ResFx.Heavy;
//using RentaZo.CoreStructures.Resfx; (namespace in no part)
using RentaZo.CoreStructures;
//using RentaZo.CoreStructures.Model; (namespace in no part)
using RentaZo.Security.Server;
using RentaZo.Activator.Common;


namespace RentaZo.Termbase
{

	//===========================================================
	// LocalTBDirectEditHandler
	//===========================================================

	public class LocalTBDirectEditHandler: LocalHeavyResourceHandlerBase, ITBDirectEditHandler, ITBExportHandler
	{
		#region	Initialization / Finalization

		/// <summary>
		/// Wraps a view session on a local termbase and keeps an LRU cache of items by view
		/// position. Every operation that can change positions or content clears the whole cache or
		/// the affected line.
		/// </summary>
		public LocalTBDirectEditHandler(ITermBase tb, Guid guid, bool handleExceptions, string userName, bool userIsModerator, bool ignoreReadOnly)
			: base( guid )
		{
			termBase = tb;
			globalInfoCached = new TBInfo( tb.Info );
			this.handleExceptions = handleExceptions;
			// A review-capable session is opened only when the termbase is moderated and the user
			// is a moderator. Either flag alone gives a plain session.
			this.isReviewable = globalInfoCached.IsModerated && userIsModerator;
			this.userName = userName;
			this.ignoreReadOnly = ignoreReadOnly;

			try
			{
				// If anything after this call throws, the catch block disposes the session and
				// loader before rethrowing, so a failed constructor never leaves a session open.
				viewSession = tb.GetViewSession( this.userName, isReviewable, LifecycleManagedResourceTag.None, ignoreReadOnly );
				returnImages = false;
				asyncResources = false;
		
				// Capacity of 100 positions; CacheMaximumSize can change it later. Evicted entries
				// withdraw their pending image requests through ElementRemoved.
				entryCache = new LRUCache<int,ItemDescriptor>( 100 );
				entryCache.ElementRemoved += new LRUCache<int,ItemDescriptor>.ElementRemovedHandler( entryCache_ElementRemoved );

				asyncLoader = new AsyncResourceLoader( this );
				asyncLoader.ResourceLoaded += new AsyncResourceLoader.ResourceLoadedHandler( asyncLoader_ResourceLoaded );

				// Items are converted to this version before caching. It stays null when there is
				// no current security session.
				clientVersion = RentaZo.Security.Server.Session.Current != null ? RentaZo.Security.Server.Session.Current.ClientVersion : null;
				if ( asyncResources )
				{
					asyncLoader.Start();
				}
			}
			catch ( Exception )
			{
				if ( viewSession != null )
				{
					viewSession.TryDispose();
				}
				if ( asyncLoader != null )
				{
					asyncLoader.Dispose();
				}
				throw;
			}
		}

		/// <summary>
		/// Calling this a second time returns at once. The loader is disposed before the session,
		/// so no image request runs against a session that is being closed.
		/// </summary>
		protected override void dispose( bool disposing )
		{
			Log.WriteVerbose( "Disposing LocalTBDirectEditHandler." );
			if ( disposed )
			{
				return;
			}
			try
			{
				if ( disposing )
				{
					asyncLoader.Dispose();
					if ( viewSession != null )
					{
						viewSession.TryDispose();
						viewSession = null;
					}
				}
				Log.WriteVerbose( "Disposed LocalTBDirectEditHandler." );
			}
			finally
			{
				base.dispose( disposing );
			}
		}

		~LocalTBDirectEditHandler()
		{
			Log.WriteVerbose( "LocalTBDirectEditHandler finalized." );
		}

		#endregion

		#region	Private methods

		/// <summary>
		/// Invalidates a cached item at the specified position.
		/// </summary>
		/// <param name="itemPos">Position of the item to invalidate.</param>
		protected void invalidateCacheLine( int itemPos )
		{
			entryCache.Remove( itemPos );
		}

		/// <summary>
		/// Invalidates the whole global context of the TB.
		/// </summary>
		protected void invalidateGlobalInfo()
		{
			globalInfoCached = null;
		}

		/// <summary>
		/// Invalidates all the entries of the cache.
		/// </summary>
		protected void invalidateCache()
		{
			entryCache.Clear();
		}

		/// <summary>
		/// Fills the cache line on a miss and then, when images are wanted, loads the entry's
		/// image, either synchronously or by queueing a request.
		/// </summary>
		private void retrieveItem( int itemPos )
		{
			if ( !entryCache.ContainsKey( itemPos ) )
			{
				entryCache[itemPos] = viewSession.GetItem ( itemPos ).ConvertToVersion( clientVersion );
			}
			// Taken on the loader's lock so that checking IsLoaded and then queueing or loading
			// cannot interleave with a loaded result arriving on the loader thread.
			lock ( asyncLoader.SynchRoot )
			{
				TBEntry e = entryCache[itemPos].Entry;
				// Images already loaded, or known to be missing, are never requested again.
				if ( returnImages && e != null && e.Image != null && !e.Image.IsLoaded && ! e.Image.IsMissing )
				{
					if ( asyncResources )
					{
						// The position is passed as the tag so the result can find the cache line
						// again. The result is applied only if that line still holds the same
						// image ID.
						asyncLoader.RequestResource( e.Image.ID, itemPos );
					}
					else
					{
						e.Image.LoadResource( viewSession.GetSatelliteResource( e.Image.ID ) );
					}
				}
			}
		}

		/// <summary>
		/// Invalidates a cached item with the same entry as the one in the <see cref="AsyncResourceLoader.ResourceLoaded"/> event.
		/// </summary>
		/// <param name="args">Resource load request arguments.</param>
		private void asyncLoader_ResourceLoaded( AsyncResourceLoader.ResourceLoadedEventArgs args )
		{
			// A result that arrives after async mode was switched off is dropped.
			if ( ! asyncResources )
			{
				return;
			}

			ItemDescriptor item;
			int itemPos = (int)(args.Tag);
			// The line may have been evicted or replaced by another entry since the request.
			// Matching the image ID avoids attaching an image to the wrong entry.
			if ( entryCache.TryGetValue( itemPos, out item ) && item.Entry.Image != null && item.Entry.Image.ID == args.Guid )
			{
				item.Entry.Image.LoadResource( args.Data );
				ItemUpdatedHandler handler = ItemUpdated;
				if ( handler != null )
				{
					handler(new ItemUpdatedEventArgs(itemPos, item));
				}
			}
		}

		/// <summary>
		/// Signals the <see cref="AsyncResourceLoader"/> that a resource is no longer needed.
		/// </summary>
		/// <param name="element">Element that was removed from the cache.</param>
		private void entryCache_ElementRemoved(KeyValuePair<int,ItemDescriptor> element)
		{
			if ( element.Value.Entry != null && element.Value.Entry.Image != null )
			{
				asyncLoader.UnrequestResource( element.Value.Entry.Image.ID );
			}
		}

		#endregion

		#region	ITBDirectEditHandler implementation
		/// <summary>
		/// Gets or sets the sorting dimension of the view.
		/// </summary>
		public TBSortDimension SortDimension
		{
			get
			{
				return viewSession.SortDimension;
			}
			set
			{
				// The cache is cleared in finally because a failed change may already have
				// reordered the view. Cached positions cannot be trusted either way.
				try
				{
					viewSession.SortDimension = value;
				}
				catch (Exception e)
				{
					WrapAndProcess(e);
				}
				finally
				{
					invalidateCache();
				}
			}
		}

		/// <summary>
		/// Gets or sets the sort order of the view.
		/// </summary>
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
					viewSession.SortOrder = value;
				}
				catch (Exception e)
				{
					WrapAndProcess(e);
				}
				finally
				{
					invalidateCache();
				}
			}
		}

		/// <summary>
		/// Gets the number of items in the view.
		/// </summary>
		public int ItemCount
		{
			get
			{
				return viewSession.ItemCount;
			}
		}

		public string SourceLanguage 
		{ 
			get 
			{ 
				return viewSession.SourceLanguage; 
			}
			set
			{
				viewSession.SourceLanguage = value; 
			}
		}

		public string TargetLanguage 
		{ 
			get 
			{ 
				return viewSession.TargetLanguage; 
			}
			set
			{
				viewSession.TargetLanguage = value; 
			}
		}
		/// <summary>
		/// Instructs the TB to change the sorting, filtering options in one atom.
		/// </summary>
		/// <param name="sortDimension">New sorting dimension.</param>
		/// <param name="sortOrder">New sort order.</param>
		/// <param name="filter">Filtering options.</param>
		public void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder,TBFilter filter)
		{
			try
			{
				// Sorting and filtering change together in one call, so the view is never briefly
				// filtered with the old sort order.
				viewSession.ChangeFilterSort( sortDimension, sortOrder, filter );
			}
			catch (Exception e)
			{
				WrapAndProcess(e);
			}
			finally
			{
				invalidateCache();
			}
		}

		/// <summary>
		/// Clears the satellite store from the unused satellites.
		/// </summary>
		public void TidyUpView()
		{
			try
			{
				viewSession.TidyUpView();
			}
			catch (Exception e)
			{
				WrapAndProcess(e);
			}
			finally
			{
				invalidateCache();
			}
		}

		/// <summary>
		/// Returns view session position for the specified entry ID.
		/// </summary>
		/// <param name="entryID">ID of the entry to look up.</param>
		/// <returns>View position of the terminology entry, or -1 if the entry is filtered out, or we could not find.</returns>
		public int GetEntryPosition(int entryID)
		{
			try
			{
				// Returns -1 when the error is handled instead of rethrown, the same value as an
				// entry that is filtered out.
				return viewSession.GetEntryPosition( entryID );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
				return -1;
			}
		}

		/// <summary>
		/// Gets the specified item.
		/// </summary>
		/// <param name="itemPos">Position of the item to retrieve.</param>
		/// <returns>Item descriptor.</returns>
		public ItemDescriptor GetItem( int itemPos )
		{
			try
			{
				// Reads the cache right after filling it. A capacity of zero or less would make
				// that lookup fail, and the error is handled like any other.
				retrieveItem( itemPos );
				return entryCache[itemPos];
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
				// On a handled error the caller gets an empty descriptor, not null. GetItemEntry
				// and related methods can therefore dereference the result without a check.
				return new ItemDescriptor();
			}
		}

		public TBEntry GetItemEntry( int itemPos )
		{
			return GetItem( itemPos ).Entry;
		}

		public bool GetItemNeedsModeration( int itemPos )
		{
			// Negative positions, such as "no selection", are answered without going to the
			// session.
			if ( itemPos < 0 )
			{
				return false;
			}

			return GetItem( itemPos ).NeedsModeration;
		}

		public TBEntryAtomicModificationEx[] GetItemChangeLog( int itemPos )
		{
			return GetItem( itemPos ).ChangeLog;
		}

		/// <summary>
		/// Adds a new item to the terminology base.
		/// </summary>
		/// <param name="entry">Entry to be added.</param>
		public void AddItem( TBEntry entry )
		{
			try
			{
				//	Clear these for safety.
				entry.Created = DateTime.MinValue;
				entry.LastModified = DateTime.MinValue;
				viewSession.AddItem( entry );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
			}
		}

		/// <summary>
		/// Update an item in the terminology.
		/// </summary>
		/// <param name="itemPos">Position of the item to update.</param>
		/// <param name="entry">Item data to write.</param>
		/// <param name="updateModifUser">If true, updates the "Last modified by" and "Last modified on" values automatically.</param>
		public void UpdateItem( int itemPos, TBEntry entry, bool updateModifUser )
		{
			try
			{
				if ( updateModifUser )
				{
					// The modification time is cleared only when the user stamp is updated too, so
					// the two "last modified" values change together.
					entry.LastModified = DateTime.MinValue;
				}
				viewSession.UpdateItem( itemPos, entry, updateModifUser );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
			}
			finally
			{
				// Only this position is invalidated. Its contents changed, but no other position
				// moved.
				invalidateCacheLine( itemPos );
			}
		}


		/// <summary>
		/// Deletes an item by index.
		/// </summary>
		/// <param name="itemPos">Index of item to delete.</param>
		/// <param name="user">User who does the delete.</param>
		public void DeleteItem( int itemPos, string user )
		{
			try
			{
				viewSession.DeleteItem( itemPos, user );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
			}
			finally
			{
				// Only the deleted position is dropped from the cache. Cached lines after it keep
				// their old positions.
				invalidateCacheLine( itemPos );
			}
		}

		/// <summary>
		/// Issues a new search in the TB.
		/// </summary>
		/// <param name="text">Search text.</param>
		/// <param name="startPos">Item position to start the search from (Item positions refer to ones in the latest view.)</param>
		/// <param name="options">Search options.</param>
		/// <returns>Returns the number of items that were found.</returns>
		public int IssueNewSearch( string text, int startPos, TBFindOptions options )
		{
			try
			{
				return viewSession.IssueNewSearch( text, startPos, options );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
				return 0;
			}
		}			

		/// <summary>
		/// Ends the current search.
		/// </summary>
		public void EndSearch()
		{
			try
			{
				viewSession.EndSearch();
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
			}
		}

		/// <summary>
		/// Finds the next occurence and moves the search cursor to it.
		/// </summary>
		/// <returns>Search result data or null if nothing was found.</returns>
		public TBSearchResult FindNext()
		{
			try
			{
				TBSearchResult result = viewSession.FindNext();
				// The cursor is remembered so ReplaceCurrent can drop the cache line it changed.
				// -1 means nothing was found.
				searchCursorPositon = result != null ? result.ItemPosition : -1;
				return result;
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return null;
			}
		}

		/// <summary>
		/// Finds the previous occurence and moves the search cursor to it.
		/// </summary>
		/// <returns>Search result data or null if nothing was found.</returns>
		public TBSearchResult FindPrevious()
		{
			try
			{
				TBSearchResult result = viewSession.FindPrevious();
				searchCursorPositon = result != null ? result.ItemPosition : -1;
				return result;
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return null;
			}
		}

		public TBSearchResult FindCurrent()
		{
			try
			{
				TBSearchResult result = viewSession.FindCurrent();
				searchCursorPositon = result != null ? result.ItemPosition : -1;
				return result;
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return null;
			}
		}

		private int searchCursorPositon = -1;

		/// <summary>
		/// Replaces the text in the current search position.
		/// </summary>
		/// <param name="text">Replacement text.</param>
		/// <returns>Number of cells replaced.</returns>
		public int ReplaceCurrent( string text )
		{
			try
			{
				return viewSession.ReplaceCurrent( text );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
				return 0;
			}
			finally
			{
				// When no result is current the cursor is -1, and removing that key only touches a
				// line that was never cached.
				invalidateCacheLine( searchCursorPositon );
			}
		}

		/// <summary>
		/// Replace all occurrences in the the view.
		/// </summary>
		/// <param name="text">Replacement text.</param>
		/// <param name="approvePending">If true, the changes are approved immediately. Affected entries will be invalidated to reflect changes.</param>
		/// <returns>Number of cells replaced.</returns>
		public int ReplaceAll( string text, bool approvePending )
		{
			try
			{
				return viewSession.ReplaceAll( text, approvePending );
			}
			catch (Exception e)
			{
				WrapAndProcess( e );
				return 0;
			}
			finally 
			{
				// ReplaceAll can touch any number of entries, so the whole cache is cleared.
				invalidateCache();
			}
		}

		public void ApproveItem( int itemPos )
		{
			try
			{
				viewSession.ApproveItem( itemPos );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
			}
			finally
			{
				invalidateCacheLine( itemPos );
			}
		}

		public void ApproveItem( int itemPos, bool approveEntryLevel, String[] approveLanguages )
		{
			try
			{
				viewSession.ApproveItem( itemPos, approveEntryLevel, approveLanguages );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
			}
			finally
			{
				invalidateCacheLine( itemPos );
			}
		}

		public void ApproveItem( int itemPos, TBEntry entry )
		{
			try
			{
				if ( entry != null )
				{
					// A null entry means approve as stored. Otherwise the modification time is
					// cleared so the session sets it on the approved copy.
					entry.LastModified = DateTime.MinValue;
				}
				viewSession.ApproveItem( itemPos, entry );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
			}
			finally
			{
				invalidateCacheLine( itemPos );
			}
		}

		public void ApproveItem( int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages )
		{
			try
			{
				if ( entry != null )
				{
					entry.LastModified = DateTime.MinValue;
				}
				viewSession.ApproveItem( itemPos, entry, approveEntryLevel, approveLanguages );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
			}
			finally
			{
				invalidateCacheLine( itemPos );
			}
		}

		public void RevertItem( int itemPos )
		{
			try
			{
				viewSession.RevertItem( itemPos );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
			}
			finally
			{
				invalidateCacheLine( itemPos );
			}
		}

		public ITBSatelliteResource GetSatelliteResource( Guid guid )
		{
			try
			{
				return viewSession.GetSatelliteResource( guid );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return null;
			}
		}

		/// <summary>
		/// Maximum numbers of terms for each sorted language by POS tag.
		/// </summary>
		public Dictionary<string, int> MaximumTermCounts
		{
			get
			{
				try
				{
					return viewSession.MaximumTermCounts;
				}
				catch ( Exception e )
				{
					WrapAndProcess( e );
					return new Dictionary<string,int>();
				}
			}
		}

		/// <summary>
		/// Gets a range of items. Items are not beiing cached.
		/// </summary>
		/// <param name="startItemPos">First item that is returned.</param>
		/// <param name="count">Number of items to retrieve.</param>
		/// <returns>Array of item descriptors.</returns>
		public KeyValuePair<int,ItemDescriptor>[] GetItemRange( int startItemPos, int count )
		{
			try
			{
				// Reads straight from the session and leaves the entry cache unchanged.
				return TBAccessor.GetItemRange( viewSession, returnImages, startItemPos, count );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return new KeyValuePair<int,ItemDescriptor>[0];
			}
		}

		/// <summary>
		/// Gets a series of items. Items are not beiing cached.
		/// </summary>
		/// <param name="itemPos">Item positions to retrieve.</param>
		/// <returns>Array of item descriptor.</returns>
		public KeyValuePair<int,ItemDescriptor>[] GetItems(int[] itemPos)
		{
			try
			{
				// Unlike GetItemRange, this passes true for images regardless of ReturnImages.
				return TBAccessor.GetItems( viewSession, true, itemPos );
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return new KeyValuePair<int,ItemDescriptor>[0];
			}
		}

		/// <summary>
		/// Not supported; used only by pre 6.5 client/server communication.
		/// </summary>
		/// <param name="startItemPos">First item that is returned.</param>
		/// <param name="count">Number of items to retrieve.</param>
		public byte[] GetItemRangeZipped( int startItemPos, int count )
		{
			throw new NotSupportedException("Used only by pre 6.5 client/server communication." );
		}

		public byte[] GetItemsZipped(int[] itemPos)
		{
			throw new NotSupportedException("Used only by pre 6.5 client/server communication." );
		}

		/// <summary>
		/// Begins import into this TB.
		/// </summary>
		/// <param name="handler">[out] Interface that can be used for all import operations.</param>
		/// <returns>True if this instance acquired excusive access to the TB.</returns>
		public bool BeginImport ( out ITBImportHandler handler )
		{
			// The loader is stopped and the view session released before the build session is
			// opened, because the import handler needs access the view session would block. Until
			// EndImport or ReacquireViewSession runs, viewSession is null and view operations
			// cannot be used.
			try
			{
				//	Begin exclusive access.
				asyncLoader.Stop();
				viewSession.TryDispose();
				viewSession = null;
				handler = new LocalTBImportHandler( termBase, userName );

				return true;
			}
			catch ( Exception e )
			{
				if ( viewSession == null )
				{
					ReacquireViewSession();
				}
				// When handled, exclusion failures, including those wrapped in
				// TBIdentifiedException, show a session-switch message instead of the generic
				// error path.
				if ( handleExceptions &&
					 ( e is ExclusionException || e is TBExclusionException ||
					   (e is TBIdentifiedException && e.InnerException is TBExclusionException) ) )
				{
					MessageBoxEx.ShowFromUIThread( RentaZoResourceManager.Instance.GetString( "TermBase.TBDirectEdit.SessionSwitchFailed.Text" ),
						AppDefines.AppName,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Hand );
				}
				else
				{
					WrapAndProcess( e );
				}
			}

			//	The operation failed, nothing is changed.
			handler = null;
			return false;
		}

		/// <summary>
		/// Ends import into this TB.
		/// </summary>
		/// <param name="handler">[in, out] Interface that can be used for all import operations. This parameter is set to null.</param>
		/// <returns>True if this instance could reaquire its old view session.</returns>
		public bool EndImport ( ref ITBImportHandler handler )
		{
			// If disposing the handler fails, false is returned and the view session is not
			// reopened.
			try
			{
				//	Dispose handler.
				if ( handler != null )
				{
					handler.Dispose();
					handler = null;
				}
			}
			catch ( Exception e )
			{
				WrapAndProcess( e );
				return false;
			}

			//	Refresh global info, regain view session.
			return ReacquireViewSession();
		}
		#endregion

		#region ITBExportHandler implementation

		/// <summary> Reacquires the viewsession. </summary>
		/// <returns>True if the operation was successful - otherwise false.</returns>
		public bool ReacquireViewSession()
		{
			try
			{
				// Positions and global info may both have changed during import, so the cache and
				// the cached TBInfo are dropped after the session is reopened.
				viewSession = termBase.GetViewSession( userName, isReviewable, LifecycleManagedResourceTag.None, ignoreReadOnly );
				invalidateCache();
				invalidateGlobalInfo();
				if ( asyncResources )
				{
					asyncLoader.Start();
				}
				return true;
			}
			catch ( Exception e )
			{
				if ( handleExceptions &&
					 ( e is ExclusionException || e is TBExclusionException ||
					   (e is TBIdentifiedException && e.InnerException is TBExclusionException) ) )
				{
					MessageBoxEx.ShowFromUIThread( RentaZoResourceManager.Instance.GetString( "TermBase.TBDirectEdit.SessionSwitchFailed.Text" ),
						AppDefines.AppName,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Exclamation );
				}
				else
				{
					WrapAndProcess( e );
				}
				return false;
			}
		}
	
		/// <summary>
		/// Gets or sets whether async image loading is on.
		/// </summary>
		public bool AsyncResources
		{
			get
			{
				return asyncResources;
			}
			// Stopping the loader leaves requests that are already queued in place. Results that
			// still arrive are ignored by asyncLoader_ResourceLoaded.
			set
			{
				asyncResources = value;
				if ( asyncResources )
				{
					asyncLoader.Start();
				}
				else 
				{
					asyncLoader.Stop();
				}
			}
		}

		/// <summary>
		/// Gets/sets whether entry imagess are to be returned by GetItem.
		/// </summary>
		public bool ReturnImages
		{
			get {return returnImages;}
			set {returnImages = value;}
		}
		#endregion

		#region ITBHandlerBase implementation
		/// <summary> Indicates if the session is TB maintainer. </summary>
		public bool IsReviewable
		{
			get
			{
				return isReviewable;
			}
		}

		/// <summary>
		/// Indicates the user name used for this TB handler.
		/// </summary>
		public string UserName
		{
			get { return userName; }
		}
	

		/// <summary>
		/// Gets global terminology information.
		/// </summary>
		public TBInfo Info
		{
			get
			{
				// Built again on first read after invalidateGlobalInfo, so it reflects changes
				// made by an import.
				if ( globalInfoCached == null )
				{
					globalInfoCached = new TBInfo( termBase.Info );
				}
				return (TBInfo)globalInfoCached;
			}
		}
		#endregion

		#region Properties

		public int CacheMaximumSize
		{
			get
			{
				return entryCache.MaximumSize;
			}
			set
			{
				entryCache.MaximumSize = value;
			}
		}
		#endregion

		#region For custom prefix support
		public bool SupportsCustomPrefix
		{
			get { return true; }
		}
		#endregion

		#region Events

		public event ItemUpdatedHandler ItemUpdated;

		#endregion

		#region Private fields
		private ITermBase			termBase;
		private IViewSession		viewSession;	//	if this is null, there is no associated view session on the HRHandler level
		private bool				handleExceptions;
		private bool				asyncResources;
		protected bool				returnImages;
		private string				userName;
		private bool				isReviewable;
		private readonly bool ignoreReadOnly;

		protected TBInfo			globalInfoCached;

		private LRUCache<int, ItemDescriptor> entryCache;	//	cache for entries
		private AsyncResourceLoader asyncLoader;
		#endregion

		private RentaZoVersion clientVersion;

		/// <summary>
		/// With handleExceptions off, the exception is rethrown with "throw e", which resets its
		/// stack trace. With it on, the exception is reported and the caller continues with its
		/// fallback value.
		/// </summary>
		public void WrapAndProcess(Exception e)
		{
			if ( !handleExceptions )
			{
				throw e;
			}

			// Reads Info, which may hit the termbase again when the cached info has been
			// invalidated.
			TBIdentifiedException ex = new TBIdentifiedException(null, Info.Name, e.Message, e);
			RentaZo.Common.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", true);
		}
	}
}
