using System.Collections;
using System.Collections.Generic;

namespace Bridarix.Utils.Utils
{
	/// <summary>
	/// A read-only view of a hash set: it wraps the set given (no copy), so later changes to that
	/// set show through. No part holds it: written from its caller (214 DocumentRowsDiff.DiffResult).
	/// </summary>
	public class ReadOnlyHashSet<T> : IReadOnlyCollection<T>
	{
		private readonly HashSet<T> set;

		public ReadOnlyHashSet(HashSet<T> set)
		{
			this.set = set;
		}

		public int Count => set.Count;

		public bool Contains(T item) => set.Contains(item);

		public IEnumerator<T> GetEnumerator() => set.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => set.GetEnumerator();
	}
}
