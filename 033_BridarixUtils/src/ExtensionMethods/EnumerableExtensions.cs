using System.Collections.Generic;

namespace Bridarix.Utils.ExtensionMethods
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// The items of both sequences, duplicates kept (as SQL's UNION ALL).
		/// </summary>
		public static IEnumerable<T> UnionAll<T>(this IEnumerable<T> first, IEnumerable<T> second)
		{
			foreach (T item in first)
				yield return item;
			foreach (T item in second)
				yield return item;
		}
	}
}
