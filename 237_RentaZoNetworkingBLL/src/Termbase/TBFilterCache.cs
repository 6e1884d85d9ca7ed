using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.DAL;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.BLL.Termbase
{
	/// <summary>
	/// The termbase filters the server's termbase lookups apply, kept in memory by guid. In no part of the first commit: written
	/// from its caller, ServerTermbaseManager, which adds, changes and removes a filter here after it stores the change with
	/// 238's TermbaseDAL, and reads a filter by guid for each filtered lookup; a filter not yet in memory is read from the
	/// database (with its criterion) on first use. Thread-safe.
	/// </summary>
	public static class TBFilterCache
	{
		private static readonly Dictionary<Guid, TBFilterInfo> filters = new Dictionary<Guid, TBFilterInfo>();
		private static readonly object syncRoot = new object();

		public static void AddTBFilter(TBFilterInfo filter)
		{
			lock (syncRoot)
			{
				filters[filter.Guid] = filter;
			}
		}

		public static void UpdateTBFilter(TBFilterInfo filter)
		{
			AddTBFilter(filter);
		}

		public static void RemoveTBFilter(Guid filterGuid)
		{
			lock (syncRoot)
			{
				filters.Remove(filterGuid);
			}
		}

		/// <summary>Drops every filter of a termbase (the termbase is deleted).</summary>
		public static void RemoveTBFilterByTBGuid(Guid tbGuid)
		{
			lock (syncRoot)
			{
				foreach (Guid filterGuid in filters.Where(f => f.Value.TBGuid == tbGuid).Select(f => f.Key).ToList())
				{
					filters.Remove(filterGuid);
				}
			}
		}

		/// <summary>The filter of this guid; null when there is no such filter.</summary>
		public static TBFilterInfo GetTBFilter(Guid filterGuid)
		{
			lock (syncRoot)
			{
				TBFilterInfo filter;
				if (filters.TryGetValue(filterGuid, out filter))
				{
					return filter;
				}
			}

			TBFilterInfo stored = TermbaseDAL.GetTBFilter(filterGuid);
			if (stored != null)
			{
				AddTBFilter(stored);
			}
			return stored;
		}
	}
}
