/*
 * Exposes an engine-side browsing scope over a memory as a list that can only be read forward. The
 * constructor opens a scope under a unique handle with TMEStart, takes the scope's size, and
 * derives a fetch chunk size from it. On a cache miss the indexer fetches one chunk of entries
 * starting at the requested position. It wraps each engine entry in an NGTMQueryWindowItem and
 * ends the scope once the last position is read. Positions must be read in non-decreasing order.
 * Explicit disposal also ends the scope, while finalization only marks the window as disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;
// using RentaZo.Common.Exception; (no part holds this namespace)
using RentaZo.Common.Job;
using NGTM;
	using NGTM.Model;
	using NGTM.Model.Extensions;
	using NGTM.Model.Commands;
	using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;
using Roles = RentaZo.CoreStructures.Roles;


namespace RentaZo.TranslationMemory
{
	public class NGTMQueryWindowItem : IQueryWindowItem
	{
		private int listPosition;

		public int ListPosition
		{
			get {
				return listPosition;
			}
		}

		private RentaZo.TranslationMemory.Common.TMEntry entry;

		/// <summary>
		/// A non-null engine entry is converted to the RentaZo entry type; null yields a
		/// placeholder with empty segments, minimum dates, empty strings and key -1, so Key and
		/// Entry can still be read.
		/// </summary>
		public NGTMQueryWindowItem(NGTM.Model.Entry NGTMEntry)
		{
			if (NGTMEntry != null) {
				entry = NGTM.Model.Extensions.TMEntryExtensions.ToRentaZoEntry(NGTMEntry);
			} else {
				//mock object
				var builder = new SegmentBuilder();
				entry = new RentaZo.TranslationMemory.Common.TMEntry(builder.ToSegment(), builder.ToSegment(), false, false, default(Roles), DateTime.MinValue, "", "", "", "", "") {
					CreatingUser = "",
					CreationDate = DateTime.MinValue,
					Document = "",
					Key = -1
				};
			}
		}

		public int Key
		{
			get {
				return entry.Key; 
			}
		}

		public TMEntry Entry {
			get {
				return entry;
			}
		}

		public bool Modified {
			get; private set;
		}

		public bool DupClusterHead {
			get { return false;} 
		}

		public bool Flagged {
			get { return false; }
		}
	}



	public class NGTMQueryWindow : IQueryWindow, ITryDisposable, ILifecycleManaged
	{
		private NGTMEngine engine;
		private string tmName;
		private string scopeHandle;
		private int size;
		/// <summary>
		/// Holds only the chunk most recently fetched, keyed by position within the engine scope.
		/// </summary>
		Dictionary<int, NGTM.Model.Entry> cache;

		protected bool disposed = false;
		int chunkSize = 1024;
		const int maxChunkSize = 8192;

		public NGTMQueryWindow(NGTMEngine engine, string tmName, uint windowSize = 0, QueryWindowSortDimension sortDimension = QueryWindowSortDimension.Date, 
				 QueryWindowSortOrder sortOrder = QueryWindowSortOrder.Ascending, QueryFilter filter = null,
				 uint duplicateRemovalOptions = 0 )
		{
			this.engine = engine;
			this.tmName = tmName;
			this.cache = new Dictionary<int, NGTM.Model.Entry>();
			// The Guid makes the handle unique per window, so two windows on the same memory
			// address separate engine scopes.
			this.scopeHandle = "TME" + Guid.NewGuid().ToString();
			this.size = (int)engine.TMEStart(tmName, scopeHandle, sortDimension, sortOrder, filter??new QueryFilter(), duplicateRemovalOptions);
			// The chunk is size/50 + 1, capped at 8192: 10,000 entries give 201, 1,000,000 give
			// 8,192, and an empty scope gives 1.
			this.chunkSize = Math.Min(this.size/50+1, maxChunkSize);
		}

		private void ensureItems(int windowPosition)
		{
			// With an empty scope no engine call is made and the cache stays empty.
			if (AllCount == 0)
				return;

			// Clearing first keeps memory to one chunk; earlier positions are not needed again
			// because reads only move forward.
			cache.Clear();

			List<int> itemsAsked = new List<int>(this.chunkSize);
			// Requests run from the asked position to the chunk end or AllCount, whichever comes
			// first: position 200 with chunk 201 and 300 entries asks for 200 through 299.
			for (int item = windowPosition; item < Math.Min(windowPosition + this.chunkSize, AllCount); item++)
			{
				itemsAsked.Add(item);
			}

			IList<TMEWindowResult.Result> engineResult = engine.TMEWindow(tmName, scopeHandle, itemsAsked);

			foreach (TMEWindowResult.Result item in engineResult)
			{
				// Entries are stored under the ScopeIndex the engine reports, not under the order
				// of the request list.
				this.cache[item.ScopeIndex] = item.Entry;
			}
		}


		#region IQueryWindow

		public int AllCount
		{
			get { return this.size; }
		}


		public int WindowSize
		{
			get { return this.size; }
		}

		public bool IsAtBeginning()
		{
			return true;
		}

		int lastPositionAccessed = -1;



		public IQueryWindowItem this[int windowPosition] {
			get {
				
				// lastPositionAccessed starts at -1, so the first read may be any position;
				// reading the same position again is allowed.
				if (windowPosition < lastPositionAccessed)
				{
					throw new InvalidOperationException("NGTMQueryWindow can be used only for incremental access.");
				}

				lastPositionAccessed = windowPosition;

				if (!cache.ContainsKey(windowPosition))
					ensureItems(windowPosition);
				NGTMQueryWindowItem item = new NGTMQueryWindowItem(cache[windowPosition]);
						
				// Reading the final index (size - 1) ends the engine scope, so only disposal
				// remains after that.
				if (windowPosition >= this.size - 1)
				{
					this.Touch();
					this.engine.TMEEnd(tmName, scopeHandle);
				}

				return item;
			}
		}

		DateTime lastTouch = DateTime.UtcNow;
		public DateTime LastAccessed {
			get { return this.lastTouch; }
		}
			
		public void Touch()
		{
			this.lastTouch = DateTime.UtcNow;
		}

		public bool TryDispose()
		{
			// Both dispose entry points run the same path, and they return true once the window
			// has been disposed.
			this.dispose(true);
			return this.disposed;
		}

		public bool TryDisposeDirect()
		{
			this.dispose(true);
			return this.disposed;
		}

		~NGTMQueryWindow()
		{
			this.dispose(false);
		}

		protected void dispose(bool disposing)
		{
			// The disposed flag makes repeated calls do nothing.
			if (this.disposed)
			{
				return;
			}

			this.disposed = true;
			// Only explicit disposal touches the engine and suppresses the finalizer; the
			// finalizer path only sets the flag, as other managed objects may already be finalized
			// by then.
			if (disposing)
			{
				GC.SuppressFinalize(this);
				this.engine.TMEEnd(tmName, scopeHandle);
			}
		}

		#endregion

		#region Unused Functions
		/// <summary>
		/// Navigation, search, flag and build-session members all throw NotSupportedException, so
		/// callers of this window can only read entries forward through the indexer.
		/// </summary>
		public void MoveTo(int newStartPos)
		{
			throw new NotSupportedException();
		}

		public void Move(int offset)
		{
			throw new NotSupportedException();
		}

		public SearchResult  FindNext(SearchSettingsTM searchSettings, string text, int lastSegmPos)
		{
			throw new NotSupportedException();
		}

		public  bool IsAtEnd()
		{
			throw new NotSupportedException();
		}

		public  void AddOperation(TMOperation operation)
		{
			throw new NotSupportedException();
		}

		public  void SetFlags(TMOperation operation)
		{
			throw new NotSupportedException();
		}

		public  void FilterFlags(bool on)
		{
			throw new NotSupportedException();
		}

		public  void LoadFlags(string user)
		{
			throw new NotSupportedException();
		}

		public  int[] GetLegacyIDsToDelete(int[] positions, bool isInclusive)
		{
			throw new NotSupportedException();
		}

		public  uint FirstNewEntryID {
			get { throw new NotSupportedException();}

		}

		public NGTMDirectBuildSession BuildSession {
			get { throw new NotSupportedException();}
			set { throw new NotSupportedException();}
		}
		#endregion

	}
}
