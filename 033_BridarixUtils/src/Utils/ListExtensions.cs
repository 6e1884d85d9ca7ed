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
	}
}
