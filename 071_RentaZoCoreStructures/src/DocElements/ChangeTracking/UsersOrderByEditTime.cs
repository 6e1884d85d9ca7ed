using Bridarix.Utils;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures.DocElements.ChangeTracking
{
	/// <summary>
	/// Gives each user an index ordered by the oldest edit time seen for that user; call Sort after
	/// adding edit times and before reading indexes.
	/// </summary>
	public class UsersOrderByEditTime
	{
		/// <summary>
		/// This keeps the last edit timestamps for each user, but only the oldest (this is why we need sorting)
		/// </summary>
		private Dictionary<string, TimeStamp> userWithOldestEditTimestamp = new Dictionary<string, TimeStamp>();
		/// <summary>
		/// This tells the corresponding indexes for each user.
		/// The more recent is the last edit for a given user, the bigger number this index is.
		/// </summary>
		private Dictionary<string, uint> userIndexMap = new Dictionary<string, uint>();

		private bool hasChanges = false;

		public uint GetUserIndex(string userName)
		{
			// Any TryAddUserEditTime that lowered a time since the last Sort makes the indexes
			// stale, so reading them throws until Sort runs again.
			if (hasChanges)
				throw new System.InvalidOperationException("Sort should be called first after at all users have been added.");
			uint result;
			if (userIndexMap.TryGetValue(userName, out result))
			{
				return result;
			}
			else
				return (uint)userIndexMap.Count;
		}

		public void TryAddUserEditTime(string userName, TimeStamp editTime)
		{
			TimeStamp oldTime = null;
			userWithOldestEditTimestamp.TryGetValue(userName, out oldTime);

			// Keeps only the earliest time per user; a later or equal time changes nothing and
			// does not mark the map as changed.
			if (oldTime == null || editTime < oldTime)
			{
				hasChanges = true;
				userWithOldestEditTimestamp[userName] = editTime;
			}
		}

		public void Sort()
		{
			uint currentIndex = 0;

			// The map is rebuilt from scratch, so indexes from an earlier Sort are never kept;
			// users are numbered 0, 1, 2 from the oldest edit.
			userIndexMap = new Dictionary<string, uint>();
			foreach (string userName in userWithOldestEditTimestamp
				.OrderBy(pair => pair.Value)
				.Select(p => p.Key))
			{
				userIndexMap.Add(userName, currentIndex);
				currentIndex++;
			}
			hasChanges = false;
		}

		/// <summary>
		/// Callers get a copy, so changing it does not affect this instance.
		/// </summary>
		public Dictionary<string, uint> GetCopyOfUserIndexMap()
		{
			return new Dictionary<string,uint>(userIndexMap);
		}
	}
}
