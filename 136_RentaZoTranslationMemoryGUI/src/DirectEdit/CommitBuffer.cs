/*
 * Caches translation-memory entries for direct editing and holds edits not yet committed.
 * GetCachedEntry resolves an index by checking deleted marks, then dirty copies, then recently
 * read entries, then new entries, and only then reads through the handler. Callers fill the
 * exposed dirty, new and deleted dictionaries, CommitNeeded reports whether any is non-empty, and
 * Reset empties every cache.
 */
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	class CommitBuffer
	{
		static int minPreferredWindowSize = 10;
		static int thePreferredWindowSize = 50;
		public static int PreferredWindowSize
		{
			get
			{
				return thePreferredWindowSize;
			}
			set
			{
				// Values below the minimum are clamped, so setting 3 stores 10.
				if (value < minPreferredWindowSize)
				{
					thePreferredWindowSize = minPreferredWindowSize;
				}
				else
				{
					thePreferredWindowSize = value;
				}
			}
		}

		ITMDirectEditHandler tmDirectEditHandler;
		int lastReadIndex;
		Dictionary<int, EditedTMEntry> innerCache = new Dictionary<int, EditedTMEntry>();
		int maxInnerCacheSize = 30;
		/// <summary>
		/// Indexes in read order, so the oldest read entry is evicted first.
		/// </summary>
		Queue<int> innerCacheRecents = new Queue<int>();
		Dictionary<int, EditedTMEntry> dirtyCache = new Dictionary<int, EditedTMEntry>();
		Dictionary<int, EditedTMEntry> newEntries = new Dictionary<int, EditedTMEntry>();
		Dictionary<int, int> deletedEntries = new Dictionary<int, int>();

		public CommitBuffer(ITMDirectEditHandler tmDirectEditHandler)
		{
			this.tmDirectEditHandler = tmDirectEditHandler;
		}

		public bool CommitNeeded
		{
			get
			{
				return dirtyCache.Count > 0 || newEntries.Count > 0 || deletedEntries.Count > 0;
			}
		}

		public void Reset()
		{
			this.innerCache.Clear();
			this.innerCacheRecents.Clear();
			this.dirtyCache.Clear();
			this.newEntries.Clear();
			this.deletedEntries.Clear();
		}

		public Dictionary<int, EditedTMEntry> DirtyCache
		{
			get
			{
				return this.dirtyCache;
			}
		}

		public Dictionary<int, EditedTMEntry> NewEntries
		{
			get
			{
				return this.newEntries;
			}
		}

		public Dictionary<int, int> DeletedEntries
		{
			get
			{
				return this.deletedEntries;
			}
		}

		public EditedTMEntry GetCachedEntry(int idx)
		{
			EditedTMEntry entry = null;
			// A deleted mark wins over every cache, so a deleted index returns null even if a
			// dirty copy exists.
			if (deletedEntries.ContainsKey(idx))
			{
				return null;
			}
			// Checking dirty copies first lets pending edits shadow the entry as originally read.
			if (dirtyCache.ContainsKey(idx))
			{
				entry = dirtyCache[idx];
			}
			else if (innerCache.ContainsKey(idx))
			{
				entry = innerCache[idx];
			}
			else if (newEntries.ContainsKey(idx))
			{
				entry = newEntries[idx];
			}
			else
			{
				// The direction comes from the previous fetched index: after reading 5, asking for
				// 6 reads forward and 4 backward.
				bool forward = idx > lastReadIndex;
				this.lastReadIndex = idx;
				IQueryWindowItem item = TMDirectEditHelper.ReadTMEntry(this.tmDirectEditHandler, idx, forward);
				if (item == null) return null;
				TMEntry entryIndexed = item.Entry;
				entry = new EditedTMEntry(entryIndexed, item.Flagged);
				// At 30 cached entries the earliest-read index is dropped before the new one is
				// added.
				if (innerCache.Count >= maxInnerCacheSize)
				{
					innerCache.Remove(innerCacheRecents.Dequeue());
				}
				innerCache.Add(idx, entry);
				innerCacheRecents.Enqueue(idx);
			}
			return entry;
		}
	}
}
