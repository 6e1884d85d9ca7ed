using System.Collections.Generic;

namespace Bridarix.Utils.ExtensionMethods
{
	/// <summary>
	/// Cuts a sequence into lists of at most the given size, in order (the last one may be shorter).
	/// (In no part of the first commit: written from its caller, 147's RentaZoPreviewControl, which sends its labels in groups.)
	/// </summary>
	public static class SplitExtensions
	{
		public static IEnumerable<List<T>> SplitIntoLists<T>(this IEnumerable<T> items, int size)
		{
			var list = new List<T>(size);
			foreach (T item in items)
			{
				list.Add(item);
				if (list.Count == size)
				{
					yield return list;
					list = new List<T>(size);
				}
			}
			if (list.Count > 0)
				yield return list;
		}
	}
}
