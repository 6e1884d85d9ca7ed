using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.Project
{
	/// <summary>
	/// A read-only list over the given items (the project's package list hands out a snapshot as one).
	/// </summary>
	public sealed class ImmutableList<T> : ReadOnlyCollection<T>
	{
		public ImmutableList(IList<T> items) : base(items)
		{
		}
	}
}
