using System.Collections.Generic;
using System.Linq;

namespace Bridarix.Utils
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// The sequence itself, or an empty one when it is null.
		/// </summary>
		public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items)
		{
			return items ?? Enumerable.Empty<T>();
		}
	}
}
