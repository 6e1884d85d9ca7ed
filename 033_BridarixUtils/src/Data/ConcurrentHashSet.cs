using System.Collections.Concurrent;

namespace Bridarix.Utils.Data
{
	/// <summary>
	/// A thread-safe set.
	/// </summary>
	public class ConcurrentHashSet<T>
	{
		private readonly ConcurrentDictionary<T, byte> items = new ConcurrentDictionary<T, byte>();

		public bool Add(T item)
		{
			return items.TryAdd(item, 0);
		}

		public bool Contains(T item)
		{
			return items.ContainsKey(item);
		}
	}
}
