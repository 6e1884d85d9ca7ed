using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	/// <summary>
	/// Written from its callers (no part holds it): wraps a few items in a read-only collection
	/// that later changes to the given array do not reach.
	/// </summary>
	public static class ImmutableSmallList
	{
		public static IReadOnlyCollection<T> Wrap<T>(params T[] items)
		{
			return Array.AsReadOnly((T[])items.Clone());
		}
	}
}
