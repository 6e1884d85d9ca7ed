using System.Collections.Generic;

namespace Bridarix.Utils.Utils
{
	public static class ListExtensions
	{
		/// <summary>
		/// Removes from the list every element that the given items contain; returns how many were
		/// removed.
		/// </summary>
		public static int RemoveAll<T>(this List<T> list, IEnumerable<T> items)
		{
			HashSet<T> toRemove = new HashSet<T>(items);
			return list.RemoveAll(toRemove.Contains);
		}

		/// <summary>
		/// Adds the items one by one (a set keeps only the ones it lacks).
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (T item in items)
				collection.Add(item);
		}
	}
}
